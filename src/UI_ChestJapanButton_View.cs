/*
 * Holds a chest button's quality and its price and free-time labels. ChestType names the free and
 * diamond single and ten draws.
 */
using WelbeDex.Classes.DataDesc.Serialize;


 public class UI_ChestJapanButton_View : UnityEngine.MonoBehaviour
 {
     public enum ChestType
	 {
		 None		= 0,
		 OneFree	= 1,
		 TenFree	= 2,
		 OneDiamond		= 3,
		 TenDiamond		= 4
	 }

	public WelbeDex.Classes.DataDesc.DescObject.Quality BtnQuality;
     public UILabel Price;
     public UILabel FreeTime;
 }
