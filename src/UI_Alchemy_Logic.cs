/*
 * Holds the state of the alchemy slots and works out the gold cost of shortening a running slot.
 * AlchemyBotting adds an item to a botting description and derives that cost from the time left.
 * AlchemyUIController creates two slots when opened and builds a sorted list of compound items of
 * a requested item type.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeDex.Classes.Net;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Net.Protocol.NetPacket;

public class AlchemyBotting : WelbeDex.Classes.DataDesc.BottingDesc
{
    public WelbeDex.Classes.DataDesc.Serialize.Item Item;
    
    public int ShortCost
    {
        get
        {
            if (Item == null)
            {
                return 0;
            }
            // Time left (EndTime minus ServerTime) is divided by ShortenTime * 1000 and multiplied
            // by ShortenTimeGold, plus 1. Example: 120000 left, ShortenTime 60 and ShortenTimeGold
            // 5 give 2 * 5 + 1 = 11.
            return (int)(((EndTime - GameClient.ServerTime) / (Item.ShortenTime * 1000L)) * Item.ShortenTimeGold + 1);
        }
    }
}

public class AlchemyUIController : MonoBehaviour
{
    private GameApp mGameApp;
    private UIEventListener.VoidDelegate OnClosedDelegate;

    public List<AlchemyBotting> AlchemyBotList;
    public int ExpendCost = 300;

    public void OpenAlchemyUI(GameApp app, UIEventListener.VoidDelegate closedDelegate)
    {
        mGameApp = app;
        OnClosedDelegate = closedDelegate;
        AlchemyBotList = new List<AlchemyBotting>();
        // Replaces any earlier list with two fresh slots, Idx 0 and Idx 1.
        for (int i = 0; i < 2; i++)
        {
            AlchemyBotting bot = new AlchemyBotting();
            bot.Idx = i;
            AlchemyBotList.Add(bot);
        }
    }

    private void _OnEnterAddItemUI(GameObject btn)
    {
        List<CompoundItem> showItemList = GetAlchemyItemListByGoodsType(WelbeDex.Classes.DataDesc.Serialize.Item.Type.Potion);
    }

    private List<CompoundItem> GetAlchemyItemListByGoodsType(WelbeDex.Classes.DataDesc.Serialize.Item.Type type)
    {
        // Every query uses the Equipment goods type; the type argument only filters the results by
        // IType.
        WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsType itemType = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsType.Equipment;
        List<CompoundItem> itemList = new List<CompoundItem>();
        List<WelbeDex.Classes.DataDesc.Serialize.Item> tempList = new List<WelbeDex.Classes.DataDesc.Serialize.Item>();
        // Quality values 0 to 4 are each cast to DescObject.Quality and fetched in turn.
        for (int qulity = 0; qulity < 5; qulity++)
        {
            tempList = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetAllItemByQuality(itemType, (WelbeDex.Classes.DataDesc.DescObject.Quality)qulity);
            if (tempList != null && tempList.Count > 0)
            {
                for (int i = 0; i < tempList.Count; i++)
                {
                    if (tempList[i] != null && tempList[i].IType == type)
                    {
                        itemList.Add(new CompoundItem(tempList[i]));
                    }
                }
                tempList.Clear();
            }
        }
        // Sorting uses CompoundItem.CompareTo: lower quality first, then lower Idx.
        itemList.Sort();
        return itemList;
    }

    private void _OnEnterItemDetailUI(GameObject btn)
    {
        CompoundItem choosedItem = null;
    }

    private void _OnChooseHero(GameObject btn)
    {
        int eventId = 80;
    }

    private void _OnEnsureChooseHero(GameObject btn)
    {
    }

    private void _OnRecieveRewards(GameObject btn)
    {
    }

    private void _OnShortTime(GameObject btn)
    {
        AlchemyBotting choosedBot = null;
        if (GUIBridge.CheckIfDiamondFit(choosedBot.ShortCost, mGameApp.GotoBuyDiamond))
        {
        }
    }

    public void CloseAlchemyUI()
    {
    }
}
