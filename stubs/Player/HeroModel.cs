// Stand-in for the animator controller of the hero and monster models (prefab content, not
// written): the plainest controller that lets the fight code run, given to the Animator of every
// placeholder that carries a TSprite. It has a state for each name of Hero.AnimationName (the
// code plays no others on a model), every clip lasts ClipLength seconds, the model starts in
// "idle" and a state whose clip has played goes back to "idle"; the standing, walking and death
// states stay (their clips loop).
//
// Which attack state plays which clip: TSprite.SetAnimationEvent puts the hits and skill effects
// of a hero's rows 0-3 of OnHitDamageTimeServ/OnSkillEffectTimeServ on the clips Attack1,
// Attack2, Attack3 and ProSkill, and Controller plays "attack" for a base (or any other) skill,
// "normal_attack" for a Normal card, "magic_attack" for a Magic skill and "unique_attack" for a
// Unique card; the code names no pairing, so they pair in the order both lists are written:
// attack plays Attack1 (the first, plain attack), normal_attack Attack2, magic_attack Attack3,
// and unique_attack ProSkill (the one clip that is not an "Attack": the hero's own skill).
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public static class HeroModel
{
    /// <summary>Length of every clip: past the latest hit or effect time of the heroes' rows.</summary>
    public const float ClipLength = 1f;

    static readonly Dictionary<string, string> AttackClips = new Dictionary<string, string>
    {
        { Hero.AnimationName.attack.ToString(), Hero.AnimationName.Attack1.ToString() },
        { Hero.AnimationName.normal_attack.ToString(), Hero.AnimationName.Attack2.ToString() },
        { Hero.AnimationName.magic_attack.ToString(), Hero.AnimationName.Attack3.ToString() },
        { Hero.AnimationName.unique_attack.ToString(), Hero.AnimationName.ProSkill.ToString() },
    };

    /// <summary>The states that stay until another is played: standing, walking, lying dead.</summary>
    static readonly Hero.AnimationName[] Staying =
    {
        Hero.AnimationName.idle, Hero.AnimationName.Idle, Hero.AnimationName.IDLE, Hero.AnimationName.IDLE1,
        Hero.AnimationName.AN_IDLE, Hero.AnimationName.AN_HOLD, Hero.AnimationName.E_Idle, Hero.AnimationName.eStand,
        Hero.AnimationName.Fight_Stand, Hero.AnimationName.Stand, Hero.AnimationName.STAND, Hero.AnimationName.stand_loop,
        Hero.AnimationName.wait, Hero.AnimationName.look, Hero.AnimationName.run, Hero.AnimationName.RUN,
        Hero.AnimationName.running, Hero.AnimationName.walk, Hero.AnimationName.E_Walk, Hero.AnimationName.eRun,
        Hero.AnimationName.Fly, Hero.AnimationName.dizzy, Hero.AnimationName.Frozen, Hero.AnimationName.die,
        Hero.AnimationName.Dead, Hero.AnimationName.eDie, Hero.AnimationName.AN_DIE, Hero.AnimationName.Falldown,
        Hero.AnimationName.fail,
    };

    /// <summary>EngineHost.PlaceholderAnimatorController: a model's controller, none for other objects.</summary>
    public static RuntimeAnimatorController AnimatorController(GameObject go)
    {
        if (go.GetComponents<TSprite>().Length == 0) return null;
        Dictionary<string, string> states = new Dictionary<string, string>();
        foreach (Hero.AnimationName state in Enum.GetValues(typeof(Hero.AnimationName)))
        {
            string clip;
            if (!AttackClips.TryGetValue(state.ToString(), out clip)) clip = state.ToString();
            states[state.ToString()] = clip;
        }
        List<string> looping = new List<string>();
        foreach (Hero.AnimationName state in Staying) looping.Add(state.ToString());
        return EngineHost.AnimatorController(go.name, Hero.AnimationName.idle.ToString(), states, looping, ClipLength);
    }
}
