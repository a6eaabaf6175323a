using System.Linq;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("game")]
    public class LoadingTests
    {
        readonly GameFixture g;
        public LoadingTests(GameFixture g) { this.g = g; g.Home(); }

        // The start cached the common prefabs GLController names, from the bundles BundleManager fetched.
        [Fact]
        public void TheStartCachedTheCommonPrefabs()
        {
            foreach (var name in new[] { "Loading", "PopupConfirm", "PopupInfo", "PopupRewardItems", "PopupLevelUp", "EquipMount" })
                Assert.NotNull(GLCommAsset.GetObject(name));
            Assert.Null(GLCommAsset.GetObject("NoSuchPrefab"));
        }

        // ResourceLoader gives a bundle's named prefab, downloaded by BundleManager, and a scene's bundle.
        [Fact]
        public void ResourceLoaderGivesBundlesByName()
        {
            Object asset = null;
            IAssetBundle scene = null;
            ResourceLoader.LoadAsync("SystemNoticeMainPage", o => asset = o);
            ResourceLoader.LoadSceneAsync("Navigation", b => scene = b);
            g.Frames(20);
            Assert.NotNull(((GameObject)asset).GetComponent<UI.SystemNotice.SystemNoticeMainController>());
            Assert.Equal("Navigation", scene.Name);
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(GlobalData.BundleLocalRoot, "base/SystemNoticeMainPage.abdata")));
        }

        // MonoLua runs the "aul" bundle's Lua: the top bar's VIP badge shows the player's VIP level, hidden at 0.
        [Fact]
        public void TheVipBadgeComesFromLua()
        {
            var top = g.Find("Navigation/TopDataPanel").GetComponent<TopDataPanel>();
            int vip = GlobalData.Player.Vip;
            GlobalData.Player.Vip = 4;
            top.RefreshUserInfo();
            Assert.Equal("VIP4", top.Vip.GetComponent<UILabel>().text);
            Assert.True(top.Vip.activeSelf);
            GlobalData.Player.Vip = 0;
            top.RefreshUserInfo();
            Assert.False(top.Vip.activeSelf);
            GlobalData.Player.Vip = vip;
            top.RefreshUserInfo();
        }
    }
}
