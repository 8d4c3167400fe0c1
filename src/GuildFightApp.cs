/*
 * Sets up a guild-fight battle when its level loads. It turns the battle root toward the player's
 * team, builds the player's heroes from the preset queue and takes the opposing heroes from
 * SceneBridge. It then starts the battle. On exit it records the outcome and loads the lobby.
 */
using ElvaZoEngine.Handle;
using ElvaZoEngine.IO;
using ElvaZoEngine.Res;
using ElvaZoEngine.Net;
using UnityEngine;
using ElvaZoEngine.Unity.Graphics;
using System.IO;
using WelbeDex.Classes.Interface; 
using WelbeDex.Service;
using WelbeDex.Net;
using WelbeDex.Classes.DataDesc.Logic;
using WelbeDex.Classes.DataDesc.Serialize;
using ElvaZoEngine.Core;
using ElvaZoEngine.Unity.UI;
using WelbeDex.Classes.Logic;
using WelbeDex.Classes.Enums;

public class GuildFightApp : PVEApp
{
	public GuildFightApp()
	{
	}

	public override void OnLevelLoaded(UnityEngine.GameObject root, IPacket iPacket)
	{
	    base.OnLevelLoaded(root,iPacket);;

		GameObject battle = GameObject.Find("Battle");
		// Scales 180 degrees about Y by mPlayerTeam, so 0 keeps the default facing and 1 turns the
		// arena half around.
		if (battle != null)
			battle.transform.eulerAngles = mPlayerTeam * Vector3.up * 180;


		Hero[] heros = new Hero[PlayerPrefsBridge.Instance.MultiPresetQueue.Length];
		for (int i = 0; i < heros.Length; i++)
		{
			heros[i] = PlayerPrefsBridge.Instance.GetHeroById(PlayerPrefsBridge.Instance.MultiPresetQueue[i]);
		}

        Hero[] heros2 = SceneBridge.GuildFightHeroInfo;
		
		InitApp(heros, heros2, GameSetting.Instance.SuppressionFix, false, root);

		mAppLoaded = true;

		StartBattleProcess();

        mExitBattleApp = new OnExitBattleApp(OnGuildFightResult);

        // Cleared once InitApp has consumed it, so this fight's opponent list is not left set for
        // later loads.
        SceneBridge.GuildFightHeroInfo = null;
		
		LocalAppSetting.Instance.ChangeBGM(LocalAppSetting.BGM_EndlessTower);
    }

	override protected void OnServLoaded(BinaryReader ios)
	{
	}

    private void OnGuildFightResult(bool isWin)
    {
        SceneBridge.LastScene = SceneBridge.GuildFight;
        SceneBridge.IsGuildFightWin = isWin;
        SceneBridge.Instance.OnLoadLevel(SceneBridge.Lobby, LevelType.LobbyApp);
    }
}
