/*
 * Per-slot references: three buttons, a goods element, labels, and a UISlider whose value runs
 * from 0 to 1.
 */
using UnityEngine;

public class UI_KitchenNew_Temp_View : MonoBehaviour
{
   public GameObject AddFoodBtn;
   public GameObject WaitFoodBtn;
   public GameObject GetFoodBtn;
   public UI_Goods_Element FoodGood;
   public UILabel DoubleChance;
   public UISlider sliderBar;
   public UILabel sliderTime;
   public UILabel DimondNum;
}
