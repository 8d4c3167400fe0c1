using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's framework rules: asset pools (AssetsBridge) and scene loading (SceneBridge).</summary>
    [Collection(GameCollection.Name)]
    public class FrameworkTests
    {
        readonly GameHarness G;

        public FrameworkTests(GameHarness g)
        {
            G = g;
        }

        [Fact]
        public void Assets_APoolHandsOutReleasedObjectsAgain()
        {
            GameObject parent = new GameObject("pool parent");
            try
            {
                AssetsBridge.ObjectElement first = AssetsBridge.Instance.PoolSpawn("effect", "Fx_test", Vector3.one, Quaternion.identity, Vector3.one, parent.transform);
                AssetsBridge.ObjectElement second = AssetsBridge.Instance.PoolSpawn("effect", "Fx_test", Vector3.zero, Quaternion.identity, Vector3.one, parent.transform);
                Assert.NotSame(first.Assets, second.Assets);
                Assert.Same(parent.transform, first.Assets.transform.parent);
                Assert.Equal(Vector3.one, first.Assets.transform.position);

                first.Release();
                Assert.False(first.Assets.activeSelf);
                AssetsBridge.ObjectElement third = AssetsBridge.Instance.PoolSpawn("effect", "Fx_test", Vector3.zero, Quaternion.identity, Vector3.one, parent.transform);
                Assert.Same(first.Assets, third.Assets);
                Assert.True(third.Assets.activeSelf);
                Assert.Equal(Vector3.zero, third.Assets.transform.position);

                GameObject later = null;
                AssetsBridge.Instance.AsyncSpawnBunlde<GameObject>("effect", "Fx_test", parent.transform, go => later = go);
                G.RunUntil(() => later != null, "the asynchronous spawn");
                Assert.Same(parent.transform, later.transform.parent);
            }
            finally
            {
                Object.DestroyImmediate(parent);
            }
        }

        [Fact]
        public void Scenes_LoadingTheLevelThatIsLoadedIsIgnored()
        {
            G.InLobby();
            BaseApp lobby = SceneBridge.Instance.BaseApp;
            SceneBridge.Instance.OnLoadLevel(SceneBridge.Lobby, LevelType.LobbyApp);
            G.Settle();
            G.Step(30);
            Assert.Same(lobby, SceneBridge.Instance.BaseApp);
            Assert.True(G.Find("UI_Main") != null, G.Shown());
        }
    }
}
