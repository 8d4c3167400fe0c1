/*
 * Declares integer-backed enums for the kinds of scene entry a level can use and for three
 * movement states.
 */
using WelbeDex.Classes.DataDesc.Serialize;
using static WelbeDex.Classes.DataDesc.Serialize.Hero;
using static WelbeDex.Classes.DataDesc.Serialize.Skill;

public enum LevelType {
    AppLaucher = 0,
    LobbyApp = 1,
    DungeonsApp = 2,     //副本场景入口
    PVEApp = 3,
    PVPApp = 4,
    /// <summary>
    /// Members from here on take implicit values counting up from PVPApp's 4, so EndLessTower is 5
    /// and ChallengeApp is 14.
    /// </summary>
    EndLessTower,
    WorldApp,
    GoblinTrapApp,
    LurKerTrapApp,
    NewGuideApp,   //新手引导场景入口
    MultiDungeonsApp,
    GuildTrialApp,
    MultiCampsiteApp,
    GVGApp,
    ChallengeApp,
}

public enum State {
    State_Stay = 0,
    State_Rotate = 1,
    State_AlMove = 2,
}
