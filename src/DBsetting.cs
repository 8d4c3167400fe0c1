/*
 * Holds numeric presets for open time and open distance.
 */
using Pathfinding;
using WelbeDex.Classes.DataDesc.Serialize;
using static WelbeDex.Classes.DataDesc.Serialize.Skill;

public enum Open_Time {
    OT_Short = 1,
    OT_Long = 3,
}

public enum Open_Distance {
    near = 8,
    far = 12,
    
}

/// <summary>
/// Signature for choosing which controllers a skill damages.
/// </summary>
public delegate ArrayList<Controller> GetDamageTarget(Controller attacker, SkillType type, SkillState skillState);
