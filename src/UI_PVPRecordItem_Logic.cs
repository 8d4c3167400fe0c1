/*
 * Fills one row of the PVP battle record: opponent name, fight time, win or loss styling, and the
 * stage reached afterwards. The public SetValue checks that the view has at least two Parent
 * entries and shows only the left or the right one. It then calls the private SetValue, which
 * writes the same data into every per-side widget array. Whether a battle counts as a promotion
 * depends on the stage the fight was in and the next stage passed in.
 */
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using static WelbeDex.Classes.DataDesc.Serialize.MultiActivity;
using UnityEngine;

    public class UI_PVPRecordItem_Logic : MonoBehaviour
    {


        private UI_PVPRecordItem_View mView;

        private readonly Color WinEnemyName = new Color(0.5137255f, 0.27058825f, 0.17254902f);
        private readonly Color LoseEnemyName = new Color(0.9529412f, 0.94509804f, 0.7607843f);
        private readonly Color WinBattleTime = new Color(0.43137255f, 0.4f, 0.3764706f);
        private readonly Color LoseBattleTime = new Color(1f, 0.91764706f, 0.8392157f);

        /// <summary>
        /// Indexed by (int)PVPLevel, so the element order is what maps each level to its label.
        /// </summary>
        private string[] StageNames = new string[]
        {
            LTLocalization.Get(920150058),
            LTLocalization.Get(920150059),
            LTLocalization.Get(920150060),
            LTLocalization.Get(920150061),
            LTLocalization.Get(920150063),
            LTLocalization.Get(920150062),
            LTLocalization.Get(920150064)
        };

        private void SetValue(PVPBattleResult result,PVP nextStage)
        {
            if (mView == null)
            {
                mView = gameObject.GetComponent<UI_PVPRecordItem_View>();
                if (mView == null)
                {
                    return;
                }
            }

            // Every result other than Failure counts as a win, including StreakVictory.
            bool isWin = result.Result != PVPBattleResult.FightResult.Failure;
            // The stage the fight took place in, looked up by the result's PvpIdx.
            PVP curStage=MultiActivityFetcher.GetMultiActivityCopy(result.PvpIdx) as PVP;

            string timeFormat = "yy/MM/dd HH:mm:ss";
            // English dates put the day first; every other language uses year-first order.
            if (LTLocalization.Instance.Language == "EN")
            {
                timeFormat = "dd/MM/yy HH:mm:ss";
            }

            bool isPromotion = false;

            // At Stage7 a change of level is not compared; a win whose PvpIdx differs from the
            // next stage's Idx counts as a promotion instead.
            if (nextStage.PVPLevel==PVP.PvpLevel.Stage7)
            {
                if (isWin && result.PvpIdx != nextStage.Idx)
                {
                    isPromotion = true;
                }
            }
            else
            {
                // Outside Stage7, any change of level or of PVPLevel sets the flag, including
                // after a loss. In that case the panel shows with the loss background sprite and
                // the loss text key.
                if (curStage.Level != nextStage.Level || curStage.PVPLevel != nextStage.PVPLevel)
                {
                    isPromotion = true;
                }
            }

            int languageKey = isWin ? 920150075 : 920150073;
            // Example: a next stage at PVPLevel index 2 with Level 3 gives the third name followed
            // by "3".
            string stageInfo = StageNames[(int) nextStage.PVPLevel] + nextStage.Level;

            // Each widget array is bounds-checked against i, so a side may have fewer widgets than
            // there are Parent entries.
            for (int i = 0; i < mView.Parent.Length; i++)
            {

                if (i < mView.EnemyName.Length)
                {
                    mView.EnemyName[i].text = result.EnemyName;
                }

                if (i < mView.BattleTime.Length)
                {
                    mView.BattleTime[i].text = TUtils.FormatTime(result.FightTime, timeFormat);
                }

                if (i < mView.WinStreakTips.Length)
                {
                    mView.WinStreakTips[i].SetActive(result.Result == PVPBattleResult.FightResult.StreakVictory);
                }

                if (i < mView.ResultIcon.Length)
                {
                    mView.ResultIcon[i].spriteName = isWin ? "zhansheng1" : "zhanbai1";
                    mView.ResultIcon[i].MakePixelPerfect();

                    mView.ResultWord[i].text = isWin ? LTLocalization.Get(920150004) : LTLocalization.Get(920150025);
                }

                if (i < mView.ResultIcon.Length)
                {
                    // Clears the icon's existing children, passing an empty list, before a win
                    // trail is added, so a reused row does not stack effects.
                    GUIBridge.ClearChildren(mView.ResultIcon[i].transform, new List<Transform>());
                    if (isWin)
                    {
                        var fxWinTrail = GUIBridge.Instance.CreatEffect("Fx_ui_fight_win_trail", Vector3.zero,
                            Quaternion.identity, mView.ResultIcon[i].transform);

				        if (fxWinTrail != null)
				        {
					        fxWinTrail.transform.localScale = Vector3.one;
					        fxWinTrail.transform.localPosition = Vector3.zero;
					        fxWinTrail.transform.localRotation = Quaternion.identity;
				        }
                    }
                }

                if (i < mView.PromotionInfoParent.Length)
                {
                    mView.PromotionInfoParent[i].SetActive(isPromotion);
                }

                if (i < mView.PromotionBg.Length)
                {
                    // At Stage7 the background is hidden on a promotion and shown otherwise. On
                    // other stages its active state is left as the prefab or an earlier call set
                    // it.
                    if (nextStage.PVPLevel == PVP.PvpLevel.Stage7)
                    {
                        mView.PromotionBg[i].gameObject.SetActive(!isPromotion);
                    }
                    mView.PromotionBg[i].spriteName = isWin ? "jinjiwei1" : "jiangjiwei1";
                }

                if (i < mView.PromotionInfo.Length)
                {
                    mView.PromotionInfo[i].text = LTLocalization.Get(languageKey, stageInfo);
                }

                if (i < mView.WinBg.Length)
                {
                    mView.WinBg[i].gameObject.SetActive(isWin);
                }

                if (i < mView.LoseBg.Length)
                {
                    mView.LoseBg[i].gameObject.SetActive(!isWin);
                }

                if (i < mView.EnemyName.Length)
                {
                    mView.EnemyName[i].color = isWin ? WinEnemyName : LoseEnemyName;
                }

                if (i < mView.BattleTime.Length)
                {
                    mView.BattleTime[i].color = isWin ? WinBattleTime : LoseBattleTime;
                }
            }
        }

        public void SetValue(bool isLeft, PVPBattleResult result, PVP nextStage)
        {

            if (mView == null)
            {
                mView = gameObject.GetComponent<UI_PVPRecordItem_View>();
                if (mView == null)
                {
                    return;
                }
            }

            // A view with fewer than two Parent entries cannot show a side, so the whole row is
            // hidden.
            if (mView.Parent == null || mView.Parent.Length < 2)
            {
                gameObject.SetActive(false);
                return;
            }

            if (mView.Parent[0] != null)
            {
                mView.Parent[0].gameObject.SetActive(isLeft);
            }

            if (mView.Parent[1] != null)
            {
                mView.Parent[1].gameObject.SetActive(!isLeft);
            }

            SetValue(result, nextStage);
        }

        /// <summary>
        /// Returns 125 for every activeSide value.
        /// </summary>
        public int GetRecordHeight(int activeSide)
        {
            int height = 125;

            return height;
        }
    }
