/*
 * Builds and drives a scrolling list of activity entries and a detail view for one selected entry.
 * OpenUI fills the list from the ADInfo list by reusing existing child elements or cloning a
 * prefab, then shows list mode. Clicking an entry copies its data into a single reused element
 * under ContentParent and switches to detail mode, saving the scroll bar position.
 * CloseContentActiv switches back, reloads entries whose title image is missing and restores the
 * saved scroll position. The background height is recomputed on every switch.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class UI_ActivitiesList_Logic : BaseUIView {

    private UI_ActivitiesList_View mView;
    /// <summary>
    /// Last element created by OpenUI, or the detail copy after a click; ChangeShowContent does
    /// nothing while this is null, so an empty activity list never toggles any view.
    /// </summary>
    private UI_ActivitiesElement_Logic activTemp;
    private bool isShowContent;
    /// <summary>
    /// Scroll bar value saved on entering detail mode and restored by SetBar.
    /// </summary>
    private float barValue;
    private List<UI_ActivitiesElement_Logic> mActivList=new List<UI_ActivitiesElement_Logic> ();//当前执行的活动列表
    private int MaxBgHeight=690;
    public bool IsContentOpen{
        get{ return  isShowContent;}
    }
    /// <summary>
    ///执行活动 默认图片自匹配数据
    /// </summary>
    public void OpenUI(List<ADBridge.ADInfo> activList, UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate activShwoDelegate) {
	
        base.OpenUI ();
        mView = base.GetComponent<UI_ActivitiesList_View> ();
        if (mView==null){
            LogListener.LogError ("GetComponent<UI_ActivitiesList_View>()错误");
            return;
        }
        RegistClickDelegate (mView.Quit,quitDelegate);
        RegistClickDelegate (mView.ChooseSprit,activShwoDelegate);
        // Elements are reused by child index, so the tracking list is rebuilt from scratch on each
        // open.
        if(mActivList!=null && mActivList.Count>0){
            mActivList.Clear();
        }
        if(activList!=null && activList.Count>0){
            UI_ActivitiesElement_Logic temp=null;
            for(int i=0;i<activList.Count;i++){
                temp=CreateActivElement (i);
                // Each element is named after its idx, which makes entries findable by activity
                // index in the hierarchy.
                temp.name=activList[i].idx+string.Empty;
                temp.SetValue(this, activList[i], _OnClickAcitiv);
                if(i==activList.Count-1){
                    activTemp=temp;
                }
                if(mActivList!=null){
                    mActivList.Add(temp);
                }
            }    
        }
        ChangeShowContent (false);
        bool temState= PlayerPrefsBridge.Instance.ShowActivityState==PlayerPrefsBridge.ShowActivity.Always;
        // The indicator sprite is shown only when the saved preference is not Always.
        ChangeShowActivState (!temState);
        mView.ActivitiesParent.repositionNow=true;
    }
    public void CloseUI() {

        UIEventListener.Get (this.mView.Quit).onClick=null;
        UIEventListener.Get (this.mView.ChooseSprit).onClick=null;
        base.ClosedUI (0f);
	}
    /// <summary>
    /// 关闭具体显示活动界面
    /// </summary>
    /// <param name="btn">Button.</param>
    public void CloseContentActiv(GameObject btn){
        isShowContent=false;
        ChangeShowContent (false);
        RefeshAllActiv ();
        // Invoke finds SetBar by name, so renaming that method silently stops the scroll position
        // from being restored; the value is applied 0.05 s after switching back.
        this.Invoke ("SetBar", 0.05f);
    }
    private void SetBar(){
        if(mView.ActivBar!=null){
            mView.ActivBar.value=barValue;
        }
    }
    private void _OnClickAcitiv(GameObject btn){
        activTemp=btn.GetComponentInParent<UI_ActivitiesElement_Logic> ();
        if(activTemp==null){
            LogListener.LogError ("对象错误");
            return ;
        }
        barValue=mView.ActivBar.value;
        UI_ActivitiesElement_Logic temp=null;
        // Only one detail element is ever kept: the first child is reused if present, otherwise
        // the clicked entry is cloned once.
        if (mView.ContentParent.transform.childCount>0){
            temp=mView.ContentParent.transform.GetChild(0).GetComponent<UI_ActivitiesElement_Logic>();
        }else{
            temp= (UnityEngine.Object.Instantiate(activTemp)as UI_ActivitiesElement_Logic);
            temp.transform.parent=mView.ContentParent.transform;
            temp.transform.localScale=Vector3.one;
            temp.transform.localPosition=Vector3.zero;
        }
        temp.RefeshActiveties (activTemp.ActivData);
        // From here on activTemp is the detail copy, which is the element ChangeShowContent and
        // RefeshBgHeight act on.
        activTemp=temp;
        ChangeShowContent (true);
        isShowContent=true;
        mView.ActivBar.value=0;
    }
    /// <summary>
    /// True shows the detail view and hides the list, the chooser and the scroll bar; false does
    /// the reverse.
    /// </summary>
    private void ChangeShowContent(bool isOne){
        if(activTemp==null){
            
            return;
        }
        mView.ContentParent.gameObject.SetActive(isOne);
        activTemp.ShowContent (isOne);
        RefeshBgHeight (!isOne);
        mView.ActivitiesParent.gameObject.SetActive(!isOne);
        mView.ChooseSprit.transform.parent.gameObject.SetActive(!isOne);

        mView.ActivBar.alpha =isOne?0:1;
	}
    /// <summary>
    /// List mode sums child heights until reaching 690, detail mode uses one height; the result is
    /// capped at 690 and padded by 110 when in list mode or capped, otherwise 150. Example: list
    /// heights 200, 300, 250 sum to 750, capped to 690, giving 800; one detail of 400 gives 550.
    /// </summary>
    private void RefeshBgHeight(bool isAll){
        int temHeight= activTemp.BgHeight;
        if(isAll){
            temHeight=0;
            UI_ActivitiesElement_Logic temp=null;
            for(int i=0;i<mView.ActivitiesParent.transform.childCount;i++){
                temp=mView.ActivitiesParent.transform.GetChild(i).GetComponent<UI_ActivitiesElement_Logic>();
                if(temp!=null){
                    temHeight+=temp.BgHeight;
                    if(temHeight>=MaxBgHeight){
                        break;
                    }
                }
            }
        }
        if (temHeight>=MaxBgHeight)
            temHeight=MaxBgHeight;
		int temPlusHeight=(isAll || temHeight==MaxBgHeight )? 110:150;
        mView.Bg.height=temHeight+temPlusHeight;
    }
    private UI_ActivitiesElement_Logic CreateActivElement(int pos){
        UI_ActivitiesElement_Logic temp=null;
        // An existing child without the logic component is not reused; a fresh prefab copy is made
        // instead.
        if(pos<mView.ActivitiesParent.transform.childCount){
            temp=mView.ActivitiesParent.transform.GetChild(pos).GetComponent<UI_ActivitiesElement_Logic>();
        }
        if(temp==null){
            GameObject temp1=(UnityEngine.Object.Instantiate(mView.ActivElement) as UI_ActivitiesElement_View).gameObject;
            temp=temp1.AddComponent<UI_ActivitiesElement_Logic>();
        }
        temp.transform.parent=mView.ActivitiesParent.transform;
        temp.transform.localScale=Vector3.one;
        temp.transform.localPosition=Vector3.zero;
        temp.gameObject.SetActive(true);
        return temp;
    }
    /// <summary>
    /// 设置活动是否自动执行显示
    /// </summary>
    /// <param name="isShow">If set to <c>true</c> is show.</param>
    public void ChangeShowActivState(bool isShow){
         mView.IsShowSprit.SetActive(isShow);
    }
   
    private void RefeshAllActiv(){
        if(mActivList!=null && mActivList.Count>0){
            
            for(int i=0;i<mActivList.Count;i++){
                // Only entries whose title texture is still empty are reloaded, so loaded images
                // are not fetched again.
                if(mActivList[i]!=null && mActivList[i].TitleTexture.mainTexture==null){
                    mActivList[i].RefeshActiveties(mActivList[i].ActivData);
                }
            }
        }
    }
}
