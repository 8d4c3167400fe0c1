/*
 * Holds the kitchen team widgets: hero parent, food grid, food time and technique gold labels, and
 * change and confirm buttons.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.UI;
using WelbeDex.Classes.Utils.TipsTransfer;

 public class UI_ChangeTeam_Kitchen_View : MonoBehaviour {
     public GameObject HeroParent;

     public UIGrid FoodListParent;

     public UILabel FoodTime;
     public UILabel TechniqueGold;

     public GameObject ChangeButton;
     public GameObject ConfirmButton;

     public GameObject mChangeTeam;
}
