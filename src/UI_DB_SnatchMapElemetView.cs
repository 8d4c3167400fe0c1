/*
 * Sets up one map page of a stepped sign-in track. InitMap names each step with its day number,
 * marks steps up to curpos as passed, then loads a range of SevenDaySign records and hands them to
 * InitRewards. InitRewards shows the goods of each record that has a chest, in record order, in
 * the Rewards slots and wires their press handler.
 */
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;

public class UI_DB_SnatchMapElemetView : MonoBehaviour {

    public int MapId = 0;
    public Transform[] Step;
    public UI_Goods_Element[] Rewards;

    [HideInInspector]
    public int[] Stepidx;
    [HideInInspector]
    public Material SuipianMat;

    void Start()
    {
    }
    void Update()
    {

    }

    public void InitMap(int curpos,UIEventListener.BoolDelegate pressGoodsDelegate)
    {
        Stepidx = new int[Step.Length];
        int day = 0;
        for (int i = 0; i < Step.Length; ++i)
        {
            // On the first map the loop starts at step 1, so step 0 keeps its name and state.
            if (MapId == 0 && i == 0)
            {
                i = 1;
            }

            // Later maps continue the day numbering after the first map's days. Example: with 16
            // steps, MapId 2 and i 0 give 25 + 16 + 0 + 1 = 42.
            day = MapId == 0 ? i : 25 + Step.Length * (MapId - 1) + i + 1;
            Step[i].name = day + "";

            if (day == 209) {
                Step[i].transform.localPosition += Vector3.up;
            }

            if (day == 210) {
                Step[i].transform.localPosition += Vector3.up * 150f;
            }
            else if (day > 210) {
                Step[i].gameObject.SetActive(false);
            }
            // A step counts as passed when its day is at or before curpos.
            if (day <= curpos)
            {
                Step[i].Find("notpass").gameObject.SetActive(false);
                Step[i].Find("pass").gameObject.SetActive(true);
            }
            else
            {
                Step[i].Find("notpass").gameObject.SetActive(true);
                Step[i].Find("pass").gameObject.SetActive(false);
            }
        }

        List<SevenDaySign> sevenDays;
        // After the loop, day holds the last step's day number, and that value chooses the record
        // range loaded below.
        if (MapId != 0 && day > 25) {
            if (day < 202) {
                sevenDays = SevenDaySign.SevenDaySignFetcher.GetSevenDaySignRange(day - 16, 16);
            }else{
                sevenDays = SevenDaySign.SevenDaySignFetcher.GetSevenDaySignRange(202, 8);
            }
        }
        else {
            sevenDays = SevenDaySign.SevenDaySignFetcher.GetSevenDaySignRange(0, 25);
        }

        InitRewards(sevenDays,pressGoodsDelegate);
    }

    public void InitRewards(List<SevenDaySign> signs,UIEventListener.BoolDelegate pressGoodsDelegate)
    {
        int minLen = Rewards.Length;

        List<int> chests = new List<int>();
        for (int i = 0; i < signs.Count; i++)
        {
            if (signs[i].ChestIdx != 0)
            {
                chests.Add(signs[i].ChestIdx);
            }
        }


        // Slot i gets the i-th non-zero ChestIdx. Slots after the last chest, and slots whose
        // goods lookup returns null, keep what they showed before.
        for (int i = 0; i < chests.Count; i++)
        {
            Goods goods = Goods.GoodsFetcher.GetGoodsCopy(chests[i]);
            if (goods != null)
            {
                Rewards[i].SetValue(goods, false);
                // The icon object's name and the element's Id both carry the goods id.
                Rewards[i].Icon.gameObject.name = goods.Idx + "";
                Rewards[i].Id = goods.Idx;
                UIEventListener.Get(Rewards[i].Icon.gameObject).onPress = pressGoodsDelegate;
            }
          
        }
    }

}
