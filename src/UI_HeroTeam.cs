/*
 * Shows a team: each slot looks up its hero by id, then is filled and selected or, with no hero,
 * cleared; teamHero must have at least four entries and one per slot.
 */
using System;
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_HeroTeam : MonoBehaviour {
    public UI_Hero_Element[] Teammates;

    public UISprite[] LeaderMark;

    public void Init(int[] teamHero) {
        Hero inTeamHero = null;
        Boolean isLeader = false;
        for (int i = 0; i < this.Teammates.Length; ++i) {
            inTeamHero = PlayerPrefsBridge.Instance.GetHeroById(teamHero[i]);
            if (inTeamHero != null) {
                //如果队长在队伍中则显示队长标记
                isLeader = (teamHero[i] == teamHero[3]);
                this.LeaderMark[i].gameObject.SetActive(isLeader);
                Teammates[i].SetValue(inTeamHero, false);
                Teammates[i].SetChoose(true);
                
            } else {
                this.LeaderMark[i].gameObject.SetActive(false);
                this.Teammates[i].SetChoose(false);
            }
        }
    }
}
