/*
 * Holds the hero list parent and the three team sub-panels: fight, kitchen and chapter bot.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.UI;


 public class UI_ChangeTeam_View : MonoBehaviour {

     public GameObject      HeroListParent;

     public UI_ChangeTeam_Fight_View      mFight;
     public UI_ChangeTeam_Kitchen_View    mKitchen;
     public UI_ChangeTeam_ChapterBot_View mChapterBot;

	 
 }
