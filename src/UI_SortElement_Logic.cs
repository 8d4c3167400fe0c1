/*
 * One row of a sort menu. SetValue stores a SortType and uses its integer value as an index into
 * three parallel arrays: label text, icon sprite name and icon size. SetSelectState shows or hides
 * the row's selection marker.
 */
using UnityEngine;

public class UI_SortElement_Logic : MonoBehaviour
{
	/// <summary>元素排序类别</summary>
	public enum SortType
	{
		/// <summary>
		/// The rest of the values run from 0 to 16, matching the 17 entries in each array below;
		/// SetValue indexes the arrays directly, so only those values are valid.
		/// </summary>
		None = -1,
		Rarity,//稀有度
		Char,//首字母
		Level,//等级
		Quility,//阶级
		FightPoint,//战斗力
		Time,//获得时间
		PhysicsAtkValue,
		PhysicsDefValue,
		MagicAtkValue,
		MagicDefValue,
		LifeValue,
		PhysicsAtkProfession,
		MagicAtkProfession,
		PhysicsDefProfession,
		MagicDefProfession,
		PhysicsSupProfession,
		MagicSupProfession
	}

	private UI_SortElement_View mView;
	private SortType mSType;

	/// <summary>
	/// Entry n belongs to the SortType whose value is n. A new type needs an entry at the same
	/// position here, in Size and in tName.
	/// </summary>
	private string[] spriteName = new string[] { "s1", "xingyuncao1", "lv1", "s-xing1.psd", "zhandou3", "shijian12", "wugong1", "wufang1", "mogong1", "mofang1", "shengming1", "shuchu0", "mogong0","fangyu0","fangyu1","fuzhu0","fuzhu1"};

	private Vector2[] Size = new Vector2[]{
		new Vector2(22,22),
		new Vector2(28,28),
		new Vector2(30,30),
		new Vector2(22,22),
		new Vector2(28,27),
		new Vector2(30,30),
		new Vector2(28,28),
		new Vector2(28,30),
		new Vector2(34,36),
		new Vector2(28,30),
		new Vector2(34,30),
		new Vector2(25,28),
		new Vector2(25,28),
		new Vector2(25,28),
		new Vector2(25,28),
		new Vector2(25,28),
		new Vector2(25,28)
		};

	/// <summary>
	/// Field initializers run when the component is created, so these texts follow the localization
	/// in effect at that moment.
	/// </summary>
	private string[] tName = new string[] {
		LTLocalization.Get (920840009),
		LTLocalization.Get (920840010),
		LTLocalization.Get (920840011),
		LTLocalization.Get (920840012),
		LTLocalization.Get (920070023),
		LTLocalization.Get (920840013),
		LTLocalization.Get (920840014),
		LTLocalization.Get (920840015),
		LTLocalization.Get (920840016),
		LTLocalization.Get (920840017),
		LTLocalization.Get (920840018),
		LTLocalization.Get (920840019),
		LTLocalization.Get (920840020),
		LTLocalization.Get (920840021),
		LTLocalization.Get (920840022),
		LTLocalization.Get (920840023),
		LTLocalization.Get (920840024)
		};

	public SortType SType { get { return mSType; } }

	#region 全局方法
	public void SetValue(SortType type)
	{
		mSType = type;

		mView = GetComponent<UI_SortElement_View>();

		if (mView == null)
		{
			LogListener.LogError("获取UI_SortElement_View组件失败");
			return;
		}

		int index = (int)type;
		mView.Label.text = tName[index];
		mView.Icon.spriteName = spriteName[index];
		// Example: Level (value 2) gets the third sprite name and a 30×30 icon.
		mView.Icon.width = (int)Size[index].x;
		mView.Icon.height = (int)Size[index].y;
	}
	#endregion

	public void SetSelectState(bool isSelect)
	{
		// Does nothing until SetValue has found the view.
		if (mView != null && mView.SelectIcon != null)
		{
			mView.SelectIcon.SetActive(isSelect);
		}
	}

}
