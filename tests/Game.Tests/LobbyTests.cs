using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection(GameCollection.Name)]
    public class LobbyTests
    {
        readonly GameHarness G;
        public LobbyTests(GameHarness g) { G = g; }

        static void Dump(Transform t, string indent, List<string> o)
        {
            if (!t.gameObject.activeInHierarchy) return;
            UILabel l = t.GetComponent<UILabel>();
            string comps = string.Join(",", t.GetComponents<Component>().Select(c => c.GetType().Name).Where(n => n != "Transform"));
            o.Add(indent + t.name + " {" + comps + "}" + (l != null ? " \"" + l.text + "\"" : ""));
            foreach (Transform c in t) Dump(c, indent + "  ", o);
        }

        [Fact]
        public void ExploreFA()
        {
            var o = new List<string>();
            try { G.InLobby(); } catch (System.Exception e) { o.Add(e.Message); }
            foreach (GameObject go in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject)) Dump(go.transform, "", o);
            File.WriteAllLines("/tmp/fa/tree.log", o);
        }
    }
}
