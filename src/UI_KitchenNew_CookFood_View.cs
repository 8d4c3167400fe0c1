using UnityEngine;

public class UI_KitchenNew_CookFood_View : MonoBehaviour
{
    /// <summary>
    /// 食物名字
    /// </summary>
    public UILabel FoodName;

    /// <summary>
    /// 食物拥有数量
    /// </summary>
    public UILabel FoodHave;

    /// <summary>
    /// 食物获取经验
    /// </summary>
    public UILabel FoodExp;

    /// <summary>
    /// 食物状态
    /// </summary>
    public UILabel FoodState;

    /// <summary>
    /// 食物图标
    /// </summary>
    public UI_Goods_Element FoodIcon;

    /// <summary>
    /// 食物原材料
    /// </summary>
    public GameObject FoodMatParent;

    /// <summary>
    /// 花费数目
    /// </summary>
    public UILabel Gold;

    /// <summary>
    /// 花费时间
    /// </summary>
    public UILabel Time;

    /// <summary>
    /// 可制作数量
    /// </summary>
    public UILabel[] DoFoodNum;

    /// <summary>
    /// 可制作数量选择按钮
    /// </summary>
    public GameObject[] FoodNumChoose;

    /// <summary>
    /// 开始烹饪按钮
    /// </summary>
    public GameObject BeginBtn;
}
