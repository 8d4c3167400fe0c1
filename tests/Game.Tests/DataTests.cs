using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The data the jobs read (ConfigDatabase and its fetchers, LTLocalization, ServerSetting).
    /// </summary>
    [Collection(GameCollection.Name)]
    public class DataTests
    {
        readonly GameHarness G;

        public DataTests(GameHarness g)
        {
            G = g;
        }

        [Fact]
        public void Config_RowsComeFromTheShippedTable()
        {
            // The table is read from disk on its own, so both the row count and each row are
            // checked against the JSON rather than against the database's own view.
            JsonData rows = JsonMapper.ToObject(File.ReadAllText(Path.Combine(ConfigDatabase.ConfigPath, "Item.json")));
            Assert.Equal(rows.Count, ConfigDatabase.Instance.GetList<Item>().Count);
            foreach (JsonData row in rows)
            {
                Item item = ConfigDatabase.Instance.Get<Item>((int)row["Idx"]);
                Assert.Equal((string)row["Name"], item.Name);
                // The JSON holds the type as its enum name.
                Assert.Equal(System.Enum.Parse(typeof(Item.Type), (string)row["IType"]), item.IType);
                // The field is optional. Rows without it skip this check, and rows with it must
                // match its first two numbers.
                if (row.ContainsKey("CompoundMaterial1"))
                {
                    Assert.Equal(new[] { (int)row["CompoundMaterial1"][0], (int)row["CompoundMaterial1"][1] }, item.CompoundMaterial1);
                }
            }
            // An Idx that is not in the table gives null rather than an exception.
            Assert.Null(ConfigDatabase.Instance.Get<Item>(-1));
        }

        [Fact]
        public void Config_FetchersHandOutCopiesFromEveryGoodsTable()
        {
            Item row = ConfigDatabase.Instance.GetList<Item>()[0];
            Goods copy = Goods.GoodsFetcher.GetGoodsCopy(row.Idx);
            Assert.NotSame(row, copy);
            copy.Name = "changed";
            // Renaming one copy must not reach the next one, so each call hands out a fresh
            // object.
            Assert.NotEqual("changed", Goods.GoodsFetcher.GetGoodsCopy(row.Idx).Name);

            Chest chest = ConfigDatabase.Instance.GetList<Chest>()[0];
            Assert.IsType<Chest>(Goods.GoodsFetcher.GetGoodsCopy(chest.Idx));
            Assert.Null(Goods.GoodsFetcher.GetGoodsCopy(-1));

            Hero hero = ConfigDatabase.Instance.GetList<Hero>()[0];
            Hero heroCopy = Hero.HeroFetcher.GetHeroCopy(hero.Idx);
            // The copy turns the skill ids into skill objects, keeping their count and order.
            Assert.Equal(hero.SkillId.Length, heroCopy.SkillList.Length);
            Assert.Equal(hero.SkillId[0], heroCopy.SkillList[0].Idx);
        }

        /// <summary>
        /// The player-info screens (lobby, map, dungeon: MultiBaseApp.OnCheckPlayerInfoDelegate reads
        /// each row's NextExp without a check) look up every foster kind but the third at the
        /// player's level of it, 0 until the server syncs one; a kind's other spelling shares its row.
        /// </summary>
        [Fact]
        public void Config_EveryFosterKindThePlayerInfoReadsHasARowAtTheStartingLevel()
        {
            GamePlayer player = new GamePlayer();
            for (int i = 0; i < player.ExpFoster.GetLength(0); i++)
            {
                if (i == 2) continue;
                EventFoster row = EventFoster.EventFosterFetcher.GetEventFosterByLevel((EventFoster.EType)i, player.ExpFoster[i, 0]);
                Assert.True(row != null && row.NextExp > 0, "a level-0 row of " + (EventFoster.EType)i);
            }
        }

        [Fact]
        public void Localization_FormatsArgumentsAndShowsAMissingId()
        {
            JsonData texts = JsonMapper.ToObject(File.ReadAllText(LTLocalization.FilePath))["Texts"];
            // This picks a text with a {1} place and no {2}, so the two arguments 3 and "x" fill
            // it.
            string twoPlaces = texts.Keys.First(k => ((string)texts[k]).Contains("{1}") && !((string)texts[k]).Contains("{2}"));
            string text = (string)texts[twoPlaces];
            int id = int.Parse(twoPlaces);
            Assert.Equal(string.Format(text, 3, "x"), LTLocalization.Get(id, 3, "x"));
            Assert.Equal(text, LTLocalization.Get(id));
            // Too few arguments for the places: the text unformatted.
            Assert.Equal(text, LTLocalization.Get(id, 3));
            // An id with no text comes back as its own digits.
            Assert.Equal("123", LTLocalization.Get(123));
        }

        [Fact]
        public void ServerSetting_AStoppedServerShowsItsStatusOnConnect()
        {
            int running = ServerSetting.Instance.ServStatus;
            // The status number is also a text id, and that text is the message the warning must
            // show.
            ServerSetting.Instance.ServStatus = 920010009;
            try
            {
                G.Register(G.NewAccount());
                G.RunUntil(() => G.Warning != null, "the server status message");
                Assert.Contains(LTLocalization.Get(920010009), G.Texts(G.Warning.gameObject));
            }
            finally
            {
                // The harness is shared across the collection, so the running status must come
                // back even when the test fails.
                ServerSetting.Instance.ServStatus = running;
            }
        }
    }
}
