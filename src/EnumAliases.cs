/// <summary>
/// Other names that the first commit's files give to members of its own enums (the enums stay as
/// they are). Each is the same value as the member it names: a lost fight is PVEApp's Fail, the
/// card game's normal (crown) card its WinCard, a skill card that needs a level the Locked one and
/// an unlocked card out of the pool the Empty one, a fitted piece the smithy's Fit, a won QTE the
/// trap's Win, a single player's activity SinglePlayer, and the horn (the world channel, whose
/// line the hall prefixes with the world's text as the lobby does) WorldChat. The fight screen's
/// PVE is its normal PVE fight (BattleApp counts the enemy's cards on that fight's label, other
/// fights on the PVP one); a team's attacker and defender are Player and Monster, and
/// InitialTeam, the count of teams, follows Monster.
/// </summary>
public static class EnumAliases
{
    extension(PVEApp.BattleResult)
    {
        public static PVEApp.BattleResult Lost => PVEApp.BattleResult.Fail;
    }

    extension(MultiCardEventBehaviour.CardType)
    {
        public static MultiCardEventBehaviour.CardType Normal => MultiCardEventBehaviour.CardType.WinCard;
    }

    extension(UI_SkillCard_Logic.CardState)
    {
        public static UI_SkillCard_Logic.CardState NeedLevel => UI_SkillCard_Logic.CardState.Locked;
        public static UI_SkillCard_Logic.CardState DeactiveUnlocked => UI_SkillCard_Logic.CardState.Empty;
    }

    extension(UI_Equip_Element.EquipPlace)
    {
        public static UI_Equip_Element.EquipPlace Fitting => UI_Equip_Element.EquipPlace.Fit;
    }

    extension(UI_FrozenTrapEvent_Logic.QTEGameResule)
    {
        public static UI_FrozenTrapEvent_Logic.QTEGameResule Sucess => UI_FrozenTrapEvent_Logic.QTEGameResule.Win;
    }

    extension(UI_BranchActivity_Logic.ChallengeGameMode)
    {
        public static UI_BranchActivity_Logic.ChallengeGameMode Single => UI_BranchActivity_Logic.ChallengeGameMode.SinglePlayer;
    }

    extension(UI_GuildChat_Logic.ChatType)
    {
        public static UI_GuildChat_Logic.ChatType HornChat => UI_GuildChat_Logic.ChatType.WorldChat;
    }

    extension(UI_OnFight_Logic.BattleType)
    {
        public static UI_OnFight_Logic.BattleType PVE => UI_OnFight_Logic.BattleType.NormalPVEBattle;
    }

    extension(Controller.HTeam)
    {
        public static Controller.HTeam Attacker => Controller.HTeam.Player;
        public static Controller.HTeam Defender => Controller.HTeam.Monster;
        public static Controller.HTeam InitialTeam => Controller.HTeam.Monster + 1;
    }
}
