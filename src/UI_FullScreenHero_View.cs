using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize.Client.Hero;

/// <summary>
/// Bindings for the full-screen hero showcase with its evaluation and scrolling comment (danmu)
/// panels.
/// </summary>
public class UI_FullScreenHero_View:MonoBehaviour
{
    /// <summary>
    /// AnimPart is the root that the entry and exit animations act on.
    /// </summary>
    public GameObject AnimPart;

    /// <summary>
    /// 退出布阵界面
    /// </summary>
    public GameObject QuitBtn;
    /// <summary>
    /// 进入英雄评价
    /// </summary>
    public GameObject InEvaluateBtn;
    /// <summary>
    /// 开启,关闭弹幕
    /// </summary>
    public GameObject DanMuBtn;
    /// <summary>
    /// 进入输入界面
    /// </summary>
    public GameObject InInputBtn;
    /// <summary>
    /// 返回上一级界面
    /// </summary>
    public GameObject InputWaitBtn;
    /// <summary>
    /// 返回布阵界面
    /// </summary>
    public GameObject BackFullScreenBtn;
    /// <summary>
    /// 输入框提交内容
    /// </summary>
    public GameObject InputYesBtn;
    /// <summary>
    /// 从输入界面返回评价英雄界面
    /// </summary>
    public GameObject BackEvaluateBtn;

    /// <summary>
    /// Hero, evaluation and input panels are separate roots that the logic switches between.
    /// </summary>
    public GameObject HeroPanel;                      //英雄容器面板
    public GameObject EvaluatePanel;                  //英雄评价面板
    public GameObject AllEvaluate;                    //所有评价父节点动态显示
    public GameObject InputPanel;                    //输入弹幕界面
    public UILabel HeroName;                          //英雄名
    public UILabel HeroTalk;                          //英雄台词
    public UILabel HeroDsc;                           //描述
    public UISprite HeroTypeIcon;                     //英雄类型

    public UITexture HeroIcon;                       //英雄头像

    public GameObject HeroParent;                     //英雄容器父节点
    /// <summary>
    /// Templates are cloned under their matching parent nodes.
    /// </summary>
    public GameObject DanmuTemple;                    //弹幕
    public GameObject DanmuParent;                    //弹幕父节点
    public TweenPosition DanMuBtnTween;               //弹幕按钮移动训话
    public GameObject EvaluateTemple;                 //评价模板
    public UILabel Leftwords;				//评价模板内容
    public UISlider Slider;                           //输入进度条
    public UIInput InputScript;                       //输入框脚本
    public Transform Blur;
}
