/*
 * Configures one difficulty entry. SetValue writes the label, toggles the lock icon and the button
 * state, and picks one background sprite for the difficulty level through SetBg.
 */
using UnityEngine;

public class UI_ChooseMap_Difficulty_View : MonoBehaviour
{
	public enum DifficultyLv
	{
		LVOne,
		LVTwo,
		LVThr,
		LVFour
	}

    public UILabel DifficultyName;

    public GameObject DifficultyLock;

    public UISprite[] DifficultyBg;

    /// <summary>
    /// Indexed in DifficultyLv order, so LVThr selects the third name; a new level needs a matching
    /// name here.
    /// </summary>
    string[] BgName = new string[] { "daditudaohang-chuji", "daditudaohang-zhongji",
     "daditudaohang-gaoji", "daditudaohang-zhuanjia" };

    public void SetValue(string label, bool isLock, DifficultyLv DifficultyLv)
    {

        if (DifficultyName != null)
        {
            DifficultyName.text = label;
            DifficultyName.transform.localPosition = Vector3.zero;
            // A locked entry uses font size 20 and an unlocked one 25.
            DifficultyName.fontSize = isLock ? 20 : 25;

        }

         // The lock and button are first reset to unlocked, then locked again only when isLock is
         // true. A locked label also moves 13 units right of the origin it was just given.
         if (DifficultyLock != null)
         {
             DifficultyLock.SetActive(false);
             GUIBridge.ActiveBtn(this.gameObject, false, Color.white);
             if (isLock)
             {
                 DifficultyName.transform.localPosition = Vector3.right * 13f;
                 DifficultyLock.SetActive(true);
                 GUIBridge.DeactiveBtn(this.gameObject, false, Color.white);
             }

         }

        // Backgrounds change only when at least two sprites are assigned.
        if (DifficultyBg != null && DifficultyBg.Length > 1)
        {
            switch (DifficultyLv)
            {
                case DifficultyLv.LVOne:
                    SetBg(0);
                    break;
                case DifficultyLv.LVTwo:
                    SetBg(1);
                    break;

                case DifficultyLv.LVThr:
                    SetBg(2);
                    break;
                case DifficultyLv.LVFour:
                    SetBg(3);
                    break;
            }

        }

    }

    /// <summary>
    /// Gives every background sprite the same name, BgName[key].
    /// </summary>
    void SetBg(int key)
    {
        for (int i = 0; i < DifficultyBg.Length; i++)
        {
            DifficultyBg[i].spriteName = BgName[key];
        }
    }
}
