// Stand-in for Unity's script attributes (UnityEngine.HideInInspector, Range, RequireComponent,
// SerializeField) and UnityEngine.Serialization.FormerlySerializedAs. RequireComponent is acted
// on by AddComponent; SerializeField marks a private field as saved state (copied by
// Instantiate, filled on placeholders); the inspector ones only describe.
using System;

namespace UnityEngine
{
    // No usage limit, as in Unity (UI_OfflineResult puts it on a property).
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    /// <summary>AddComponent first adds the named component when the object lacks it.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type0;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>Names a field's former serialized name (only the namespace is used by the game: a
    /// using in GVGStrongPointEventBehaviour.cs).</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public class FormerlySerializedAsAttribute : Attribute
    {
    }
}

namespace UnityEngine.iOS
{
    /// <summary>iOS notification scheduling; not available here (only the namespace is used by
    /// the game: a using in LocalAppSetting.cs).</summary>
    public static class NotificationServices
    {
    }
}
