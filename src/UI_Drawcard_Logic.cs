/*
 * Drives a card-drawing screen: OpenUI wires the quit and choose callbacks, spawns one card per
 * draw flag, fills the award list and plays a dealing animation when every card is drawable.
 * Clicking a card either shows a diamond-cost confirmation or, when the "don't confirm" marker is
 * active, passes the card straight to the choose callback. The caller then reports the result
 * through OnPlayDrawCard, which flips the card and runs a goods or hero reveal coroutine.
 * mGameState is shared by these coroutines and makes BuyCard ignore clicks while an animation
 * runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_Drawcard_Logic : BaseUIView {
	
	private UI_Drawcard_View mView;

	/// <summary>
	/// Starts true and is cleared by InitCards when any card is not drawable, so the deal animation
	/// plays only when all cards can be drawn.
	/// </summary>
	private bool isDealCards = true;
	
	private List<UI_Drawcards_Card_View> cardsList = new List<UI_Drawcards_Card_View>();
	
	private GameState mGameState;
	/// <summary>
	/// Diamond cost of one draw, shown in the confirmation text and as the negative amount "-N"
	/// beside the diamond sprite.
	/// </summary>
	private int mDiamondCoun;
	
	private UIEventListener.VoidDelegate mChooseCardDelegate;
	
	
	
	public void OpenUI( 
	                   UIEventListener.VoidDelegate quitDelegate , 
	                   UIEventListener.VoidDelegate chooseCardDelegate ,
					   List<Product> awardList,
					   List<bool> isCanDraw, 
	                   int diamondCoun)
	{
		base.OpenUI();

		mView = gameObject.GetComponent<UI_Drawcard_View>();
		if( null == mView )
		{
			// Without the view nothing can be wired, so the quit callback is invoked with null to
			// let the caller close the screen.
			quitDelegate(null);
			LogListener.LogError(" GetComponent<UI_PlayerFriend_View>()失败，检查prefab!");
			return;
		}
		
		UIEventListener.Get( mView.Quit ).onClick = quitDelegate;
		mChooseCardDelegate = chooseCardDelegate;
		
		mGameState = GameState.AnimOver;
		
		// The click target is the marker's parent, while IsDontConfirm reads the marker itself, so
		// the button stays clickable whether or not the marker is shown.
		UIEventListener.Get( mView.DontConfirm.transform.parent.gameObject).onClick = _OnClickDontConfirm;
		

		
		mView.DiamondNum.text	= "x"+diamondCoun;
		
		mDiamondCoun = diamondCoun;

		// Cards must exist before OnPlayDealCard, which hides them and deals them in again.
		InitCards(isCanDraw);

		mView.AwardParent.SetBoxGoods(awardList);
		
		OnPlayDealCard();
	}
	
	
	public void CloseUI()
	{
		UIEventListener.Get( mView.Quit ).onClick = null;
		
		for( int i=0; i<cardsList.Count; i++ )
		{
			UIEventListener.Get( cardsList[i].gameObject ).onClick = null;
		}
		
		base.ClosedUI ();
	}
	
	private void InitCards(List<bool> isCanDraw )
	{
		if(null == isCanDraw)
			return;

		UI_Drawcards_Card_View temp = null;
		for(int i=0; i<isCanDraw.Count; ++i)
		{
			temp					= Object.Instantiate (mView.CardTemp) as UI_Drawcards_Card_View;
			temp.transform.parent	= mView.CardParent.transform;
			temp.transform.localPosition	= Vector3.zero;
			temp.transform.localScale		= Vector3.one;
			// The name holds the card's index, and this object or its name is what the click path
			// hands on, so the caller can match it to cardPos in OnPlayDrawCard.
			temp.name				= ""+i;
		
			UIEventListener.Get(temp.gameObject).onClick		= BuyCard;
			
			// For flags [true,false,true] three cards are made, the middle one is hidden,
			// isDealCards becomes false and no deal animation plays.
			temp.gameObject.SetActive ( isCanDraw[i] );
			if(!isCanDraw[i])
				isDealCards				= false;
			
			cardsList.Add(temp);
		}
		
		
		
		mView.CardParent.repositionNow 		= true;
	}


	
	void BuyCard(GameObject btn)
	{
		// Clicks during a deal or reveal are dropped.
		if( mGameState == GameState.AnimStart )
			return;

		if(!IsDontConfirm)
		{
			string title 	= LTLocalization.Get(920970040); 
			string contxt 	= LTLocalization.Get(920970041,mDiamondCoun); 
			string leftBtn 	= LTLocalization.Get(920970043); 
			string rightBtn = LTLocalization.Get(928040013); 
			string sprName	= "z_baoshi1.psd";

			string diamond	= "-"+mDiamondCoun;
			
			// The dialog's confirm button calls mChooseCardDelegate; SetWarningBtnName gives the
			// dialog the clicked card's index name.
			GUIBridge.Instance.ShowWarningTips(title,contxt, leftBtn, rightBtn, mChooseCardDelegate, GUIBridge.Instance._OnCloseWarningTipsDelegate, sprName ,diamond);

			GUIBridge.Instance.SetWarningBtnName(btn.name);
		}
		else
			mChooseCardDelegate(btn);
	}
	
	public void OnPlayDealCard()
	{
		if (isDealCards) {
			for (int i = 0; i < cardsList.Count; i++) {
				// Every card is hidden first so the coroutine can show them one by one.
				cardsList [i].gameObject.SetActive (false);
			}
			mView.CardParent.repositionNow 		= true;
			if(null!= cardsList && cardsList.Count>0)
				StartCoroutine(_DealCards());
		}
		
	}
	
	private IEnumerator _DealCards()
	{	
		mGameState = GameState.AnimStart;	
		yield return new WaitForSeconds( 0.1f ); 
		
		UtilPlaySound dealSound		= mView.CardParent.GetComponent<UtilPlaySound>();
		if(dealSound!=null)
			dealSound.Play();
		
		// Each card slides in from 400 units left of its laid-out spot over 0.1 s, 0.05 s apart;
		// with 5 cards clicks reopen after about 0.1 + 5×0.05 + 0.05 + 0.5 = 0.9 s.
		Vector3 startpos				= Vector3.left*400;
		for(int i = 0; i< cardsList.Count; i++ )
		{	
			cardsList[i].gameObject.SetActive(true);
			iTween.MoveFrom( cardsList[i].gameObject, iTween.Hash("islocal", true, "position", startpos, "time", 0.1f, "easetype", iTween.EaseType.linear) );	
		
			yield return new WaitForSeconds( 0.05f );  
		}
		
		yield return new WaitForSeconds( 0.05f );  
		
		// Smooth repositioning lets the grid glide the cards into their final layout.
		mView.CardParent.animateSmoothly 	= true;
		mView.CardParent.repositionNow 		= true;
		
		yield return new WaitForSeconds( 0.5f );
		mGameState = GameState.AnimOver;
	}

	
	public void OnPlayDrawCard( int cardPos, Product award)
	{
		UI_Drawcards_Card_View card = null;
		// A cardPos at or past the card count leaves card null and the call does nothing.
		if( cardPos < cardsList.Count )
			card = cardsList[cardPos];

		if( null == card )
			return;
		
		// The same GoodsIdx is looked up as both a hero and a goods item; whichever lookup returns
		// an object drives the reveal.
		Hero awardHero			= Hero.HeroFetcher.GetHeroCopy( award.GoodsIdx ); 
		Goods awardItem			= Goods.GoodsFetcher.GetGoodsCopy(award.GoodsIdx);
		
		mGameState = GameState.AnimStart;
		
		// The card is enlarged during the reveal; both coroutines restore scale one before hiding
		// it.
		card.transform.localScale = Vector3.one * 1.2f;
		
		// Turning the back face edge-on at -90 degrees, then showing OpenCard and rotating it to
		// zero, reads as a flip.
		iTween.RotateTo(card.NoOpenCard.gameObject, new Vector3(0,-90,0),0.3f);
		
		if(awardItem != null )
		{	
			// The copy's count is replaced so the label shows the amount won.
			awardItem.Count = award.Count;

		
			StartCoroutine(_GetGoods (card, awardItem));
		}

		if(awardHero != null)
		{
			StartCoroutine(_GetHero (card, awardHero));
		}
	}
	
	private IEnumerator _GetGoods(UI_Drawcards_Card_View card, Goods item)
	{
		yield return new WaitForSeconds(0.2f);
		
		GameObject obj = GUIBridge.Instance.CreatEffect("Fx_ui_recruit_ordinary_y");
		if (obj!= null) {
			obj.transform.parent = card.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			obj.gameObject.SetActive (true);
			Destroy(obj,1);
		}

		yield return new WaitForSeconds( 0.1f );
		
		card.NoOpenCard.SetActive( false );
		card.OpenCard.SetActive ( true );
		
		UITexture icon			= card.CardIcon;
		
		card.CardName.text		= item.Name;
		card.CardNum.text 		= item.Count.ToString();
		
		// The icon loads asynchronously and may arrive after the card is already hidden.
		AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, item.Icon, (tex)=>{ 
			if(tex!=null)
			{			
				card.CardIcon.mainTexture				= tex; 	
				card.CardIcon.MakePixelPerfect();
			}
		});
		
		iTween.RotateTo(card.OpenCard, Vector3.zero, 0.2f);
		yield return new WaitForSeconds( 1f );
		
		
		mView.Bag.SetActive(true);
		Vector3 destPos				= mView.Bag.transform.position;
		
		// The trail effect is parented to this screen and flies in world space from the card to
		// the bag.
		GameObject reward			= GUIBridge.Instance.CreatEffect("Fx_ui_trail", card.transform.position, Quaternion.identity, this.transform);
		if(reward!=null)
		{
			iTween.MoveTo(reward.gameObject, iTween.Hash("islocal", false, "position", destPos, "time", 0.2f, "easetype", iTween.EaseType.linear) );
		}
		
		
		yield return new WaitForSeconds( 0.1f );
		
		
		card.gameObject.SetActive(false);
		card.transform.localScale = Vector3.one;
		
		yield return new WaitForSeconds( 0.1f );
		
		UtilPlaySound bgSount		= mView.Bag.GetComponent<UtilPlaySound>();
		if(bgSount != null)
			bgSount.Play();
		
		yield return new WaitForSeconds( 0.2f );
		
		mView.Bag.SetActive(false);
		if(reward!=null)
		{
			reward.gameObject.SetActive(false);
			Destroy(reward);
		}
		
		// Clicks reopen only after the whole sequence: 0.2 + 0.1 + 1 + 0.1 + 0.1 + 0.2 = 1.7 s.
		mGameState = GameState.AnimOver;
	}
	
	private IEnumerator _GetHero(UI_Drawcards_Card_View card, Hero awardHero)
	{
		// A chest with one loot entry carrying the hero index lets the chest UI present the hero,
		// alongside the player's heroes from every non-null slot.
		Chest awardChest 			= new WelbeDex.Classes.DataDesc.Serialize.Chest();
		WelbeDex.Classes.DataDesc.GoodsToDrop chestDrop = new WelbeDex.Classes.DataDesc.GoodsToDrop();
		chestDrop.Idx				= awardHero.Idx;
		awardChest.Loots			= new WelbeDex.Classes.DataDesc.GoodsToDrop[]{chestDrop};

		List<Hero> herolist	 		= new List<Hero>();

		for (int i=0;i<PlayerPrefsBridge.Instance.HerosCount;i++)
		{
			Hero h			= PlayerPrefsBridge.Instance.GetHeroByPos(i);
			if(null!=h)
				herolist.Add(h);
		}
		
		GUIBridge.Instance.OpenChestUI( awardChest, null, false, false, herolist);
		
		yield return new WaitForSeconds( 0.5f );
		
		GUIBridge.Instance.SetIdleDontFly();
		
		card.gameObject.SetActive(false);
		card.transform.localScale = Vector3.one;
		mGameState = GameState.AnimOver;
	}
	
	
	
	/// <summary>
	/// 点击不再确认购买按钮
	/// </summary>
	/// <param name="btn">Button.</param>
	private void _OnClickDontConfirm(GameObject btn)
	{
		string title 	= LTLocalization.Get(920970039); 
		string contxt 	= LTLocalization.Get(920970038); 
		string leftBtn 	= LTLocalization.Get(920190001); 
		string rightBtn = LTLocalization.Get(928040013); 

		
		// The dialog's confirm button runs SetDontConfirmBtn.
		GUIBridge.Instance.ShowWarningTips( title,contxt, leftBtn, rightBtn, SetDontConfirmBtn, GUIBridge.Instance._OnCloseWarningTipsDelegate );
	}

	private void SetDontConfirmBtn(GameObject btn)
	{
		GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
		// Inverts the marker, so each confirmation toggles the preference on or off.
		mView.DontConfirm.SetActive( !IsDontConfirm );
	}

	public bool IsDontConfirm
	{
		// The preference lives only in the marker's activeInHierarchy, so an inactive parent also
		// reads as off.
		get{ return mView.DontConfirm.activeInHierarchy;}
	}
	
	enum GameState
	{
		AnimOver,
		AnimStart,
		
		QuitChooseCard,
	}
}
