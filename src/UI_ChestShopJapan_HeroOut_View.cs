/*
 * Holds the widgets for one hero card in the hero-out list: type, title, name, out label,
 * background, corners, icon, stars and an extra marker object.
 */
using UnityEngine;


     public class UI_ChestShopJapan_HeroOut_View : MonoBehaviour
     {
		 public UISprite  heroType;
		 public UILabel heroTitle;
		 public UILabel heroName;
		 public UILabel heroOut;
		 public UISprite heroBg;
		 public GameObject qualityCorners;
		 public UITexture heroIcon;
		 public UISprite[] heroStars;
        public GameObject RestrictUP;
     }
