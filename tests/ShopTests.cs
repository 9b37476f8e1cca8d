/*
 * Exercises the shop opened from the main menu: balls, themes and trails bought with coins or
 * unlocked by level, switching between windows, real-money purchases through Unibiller, and coin
 * rewards. OpenShop credits coins, opens the shop from the menu, steps once and returns the
 * ShopSystem. Window switches to one of shopWindows by index. Part and Text find named children,
 * including inactive ones. Results are read back from the Savegame, PlayerPrefs, the Unibiller
 * coin balance, labels and error windows. In these tests window 0 sells balls, 1 themes, 2 trails,
 * 3 real-money items and 4 the promo themes.
 */
using System.Linq;
using MiniGolfHost;
using UnityEngine;
using Xunit;

namespace MiniGolf.Tests
{
    public class ShopTests
    {
        /// <summary>
        /// Product ids for the no-adverts item and the seasonal theme, used to look up prices and
        /// names and to complete purchases.
        /// </summary>
        const string NoAds = "com.torvato.multiplayerminigolfnoadverts", Seasonal = "com.fog.golfseasonal";

        /// <summary>
        /// Read from the multiplayer manager on each access, so each test sees the save of the
        /// world it just built.
        /// </summary>
        static Savegame Save { get { return MultiplayerManager.instance.save; } }
        static decimal Coins { get { return Unibiller.GetCurrencyBalance("Coins"); } }

        /// <summary>The menu with the player holding the coins, and the shop opened from it.</summary>
        static ShopSystem OpenShop(int coins)
        {
            MainMenuScreen screen = World.Menu();
            Unibiller.CreditBalance("Coins", coins);
            screen.ShowShop();
            Host.Step();
            return AchievementManager.Instance.shopWindow;
        }

        /// <summary>
        /// Switches to window i with NewWindow and steps once so the window can update, then
        /// returns its component of type T.
        /// </summary>
        static T Window<T>(ShopSystem shop, int i) where T : Component
        {
            shop.NewWindow(shop.shopWindows[i]);
            Host.Step();
            return shop.shopWindows[i].GetComponent<T>();
        }

        static T Part<T>(Component root, string name) where T : Component
        {
            // includeInactive is true so hidden labels are found. The first match by name wins,
            // and null comes back when nothing matches.
            foreach (T c in root.GetComponentsInChildren<T>(true)) if (c.name == name) return c;
            return null;
        }

        static string Text(Component window, string label) { return Part<UILabel>(window, label).text; }

        static ErrorMessage Error(string name) { return Part<ErrorMessage>(AchievementManager.Instance, name); }

        /// <summary>
        /// Awards the XP that GetXPForLevel gives for the level, then steps so the shop can
        /// refresh.
        /// </summary>
        static void ReachLevel(int level)
        {
            AchievementManager.Instance.AwardXP(AchievementManager.Instance.GetXPForLevel(level));
            Host.Step();
        }

        [Fact]
        public void BallShopBuysABallWithCoins()
        {
            ShopSystem shop = OpenShop(1000);
            BallShop balls = shop.shopWindows[0].GetComponent<BallShop>();
            Assert.True(balls.gameObject.activeSelf);
            // The starting ball is equipped, and the next one costs 200.
            Assert.Equal("Equipped", Text(balls, "Price"));
            balls.Next();
            Assert.Equal("Price: 200", Text(balls, "Price"));
            Assert.Equal("BUY", Text(balls, "ButtonText"));
            balls.BuyItem();
            Assert.True(shop.buyWindow.activeSelf);
            shop.YesBuy(shop.buyWindow);
            Host.Step();
            Assert.False(shop.buyWindow.activeSelf);
            // 1000 − 200 leaves 800, which must also show on the blue bar after one step.
            Assert.Equal(800m, Coins);
            Assert.Equal("800", AchievementManager.Instance.BlueBarThing.coins.text);
            // The bought ball is saved as index 3, both in the Savegame and in the CurrentBall and
            // Ball0 preferences, and it earns the ball_1 achievement.
            Assert.Equal(3, Save.GetCurrent(ItemType.BALL));
            Assert.True(Save.GetOwned(3, ItemType.BALL));
            Assert.Equal(3, PlayerPrefs.GetInt("CurrentBall"));
            Assert.Equal(3, PlayerPrefs.GetInt("Ball0"));
            Assert.True(System.Array.Find(AchievementManager.Instance.achievements, a => a.id == "ball_1").earned);
            Assert.Equal("Equipped", Text(balls, "Price"));
            Assert.True(Part<MeshRenderer>(balls, "BallPreview").enabled);
        }

        [Fact]
        public void BallLabelsKeepTheirOrderBrowsingWrapsAndFreeOrOwnedBallsEquip()
        {
            ShopSystem shop = OpenShop(0);
            BallShop balls = shop.shopWindows[0].GetComponent<BallShop>();
            // Balls 1 and 5 are marked owned with no coins spent.
            Save.SetOwned(1, ItemType.BALL);
            Save.SetOwned(5, ItemType.BALL);
            balls.Previous();
            Assert.Equal("Free", Text(balls, "Price"));
            balls.Previous();
            balls.Previous();
            // Three Previous steps from the start wrap round to "Ball 21", which needs level 9.
            Assert.Equal("Ball 21", Text(balls, "ItemName"));
            Assert.Equal("Level: 9", Text(balls, "Price"));
            balls.Next();
            Assert.Equal("Ball 1", Text(balls, "ItemName"));
            // Buying the "Ball 1" entry must equip save index 0.
            balls.BuyItem();
            Assert.Equal(0, Save.GetCurrent(ItemType.BALL));
            Assert.Equal("Equipped", Text(balls, "Price"));
            for (int i = 0; i < 5; i++) balls.Next();
            Assert.Equal("Owned", Text(balls, "Price"));
            // An owned ball equips straight away without the buy window, and CurrentBall becomes
            // 5.
            balls.BuyItem();
            Assert.False(shop.buyWindow.activeSelf);
            Assert.Equal(5, PlayerPrefs.GetInt("CurrentBall"));
        }

        [Fact]
        public void ShortOfCoinsNothingIsDebited()
        {
            ShopSystem shop = OpenShop(100);
            BallShop balls = shop.shopWindows[0].GetComponent<BallShop>();
            balls.Next();
            // With 100 coins the 200-coin ball raises the Not Enough Coins error. The buy window
            // stays closed and nothing is debited.
            balls.BuyItem();
            ErrorMessage error = Error("ShopError");
            Assert.True(error.gameObject.activeSelf);
            Assert.Equal("Not Enough Coins", error.title.text);
            Assert.False(shop.buyWindow.activeSelf);
            Assert.Equal(100m, Coins);

            // The coins run short while the buy window is open.
            Unibiller.CreditBalance("Coins", 100);
            balls.BuyItem();
            Assert.True(shop.buyWindow.activeSelf);
            Unibiller.DebitBalance("Coins", 150);
            // YesBuy with only 50 coins left keeps the buy window open, debits nothing more and
            // grants no ball.
            shop.YesBuy(shop.buyWindow);
            Assert.True(shop.buyWindow.activeSelf);
            Assert.Equal(50m, Coins);
            Assert.False(Save.GetOwned(3, ItemType.BALL));
        }

        [Fact]
        public void ThemeBrowsingSkipsDisabledItemsAndTellsAnXPItemsLevel()
        {
            ShopSystem shop = OpenShop(0);
            // Opening window 1 must hide window 0.
            ThemeShop themes = Window<ThemeShop>(shop, 1);
            Assert.False(shop.shopWindows[0].activeSelf);
            Assert.Equal("Equipped", Text(themes, "Price"));
            themes.Next();
            Assert.Equal("Price: 1000", Text(themes, "Price"));
            themes.Next();
            Assert.Equal("Level: 5", Text(themes, "Price"));
            // A level-locked theme raises Reward Unlock, keeps the trail preview hidden and leaves
            // the current theme at 0.
            themes.BuyItem();
            Assert.Equal("Reward Unlock", Error("ShopError").title.text);
            Assert.False(Part<Transform>(themes, "BallTrail").gameObject.activeSelf);
            Assert.Equal(0, Save.GetCurrent(ItemType.THEME));
            themes.Next();
            Assert.Equal("Volcano", Text(themes, "ItemName"));
            themes.Previous();
            Assert.Equal("Temple", Text(themes, "ItemName"));
        }

        [Fact]
        public void TrailsAreBoughtThroughTheBuyWindowAndFreeOwnedOrReachedOnesEquip()
        {
            ShopSystem shop = OpenShop(200);
            ThemeShop trails = Window<ThemeShop>(shop, 2);
            GameObject preview = Part<Transform>(trails, "BallTrail").gameObject;
            trails.Next();
            // The trail preview is hidden while the buy window is open and shows again once the
            // purchase goes through.
            trails.BuyItem();
            Assert.True(shop.buyWindow.activeSelf);
            Assert.False(preview.activeSelf);
            shop.YesBuy(shop.buyWindow);
            Host.Step();
            // The 200-coin trail uses up the whole balance. It is saved as trail 1, and its button
            // shows equipped while trail 0's shows bought.
            Assert.Equal(0m, Coins);
            Assert.Equal(1, Save.GetCurrent(ItemType.TRAIL));
            Assert.Equal(1, PlayerPrefs.GetInt("Trail0"));
            Assert.True(preview.activeSelf);
            Assert.Equal("Equipped", Text(trails, "Price"));
            Assert.True(shop.trails[1].equipped.activeSelf);
            Assert.True(shop.trails[0].bought.activeSelf);

            trails.Previous();
            Assert.Equal("Free", Text(trails, "Price"));
            trails.BuyItem();
            Assert.Equal(0, Save.GetCurrent(ItemType.TRAIL));
            trails.Next();
            Assert.Equal("Owned", Text(trails, "Price"));
            trails.BuyItem();
            Assert.Equal(1, Save.GetCurrent(ItemType.TRAIL));

            // Three Previous steps from trail 1 land on a trail that needs level 4. Once that
            // level is reached it reads Owned and equips as CurrentTrail 11.
            trails.Previous();
            trails.Previous();
            trails.Previous();
            Assert.Equal("Level: 4", Text(trails, "Price"));
            ReachLevel(4);
            Assert.Equal("Owned", Text(trails, "Price"));
            trails.BuyItem();
            Assert.Equal(11, PlayerPrefs.GetInt("CurrentTrail"));
        }

        [Fact]
        public void ShopWindowsSwitchByNameAndThePromoOpensItsOwn()
        {
            MainMenuScreen screen = World.Menu();
            screen.ShowPromoShop();
            Host.Step();
            ShopSystem shop = AchievementManager.Instance.shopWindow;
            GameObject[] w = shop.shopWindows;
            Assert.True(w[4].activeSelf);
            Assert.False(w[0].activeSelf);
            // NewWindow gets a fresh object named CoinWindow, not one of w, yet w[3] opens and
            // w[4] closes.
            shop.NewWindow(new GameObject("CoinWindow"));
            Assert.True(w[3].activeSelf);
            Assert.False(w[4].activeSelf);
            // SwitchScreen shows its first argument and hides its second.
            shop.SwitchScreen(w[2], w[3]);
            Assert.True(w[2].activeSelf);
            Assert.False(w[3].activeSelf);
            shop.gameObject.SetActive(false);
            // Reopening from the menu after deactivating the shop must start on w[0] again.
            screen.ShowShop();
            Assert.True(w[0].activeSelf);
            Assert.False(w[2].activeSelf);
        }

        [Fact]
        public void UnlockThemeEquipsFreeOrReachedThemesAndOffersTheRestForSale()
        {
            ShopSystem shop = OpenShop(1000);
            themeButton[] t = shop.themes;
            // t[4] is level-locked, so only the Reward Unlock error appears and the buy window
            // stays closed.
            shop.UnlockTheme(t[4]);
            Assert.Equal("Reward Unlock", Error("ShopError").title.text);
            Assert.False(shop.buyWindow.activeSelf);
            ReachLevel(5);
            shop.UnlockTheme(t[2]);
            Assert.Equal(2, Save.GetCurrent(ItemType.THEME));
            shop.UnlockTheme(t[0]);
            Assert.Equal(0, Save.GetCurrent(ItemType.THEME));
            shop.UnlockTheme(t[1]);
            Assert.True(shop.buyWindow.activeSelf);
            // While the buy window is open for t[1], clicking t[2] leaves the current theme at 0.
            shop.UnlockTheme(t[2]);
            Assert.Equal(0, Save.GetCurrent(ItemType.THEME));
            // YesBuy charges for t[1], the theme the window was opened for: 1000 coins down to 0,
            // and theme 1 becomes owned.
            shop.YesBuy(shop.buyWindow);
            Assert.Equal(0m, Coins);
            Assert.True(Save.GetOwned(1, ItemType.THEME));
            shop.UnlockTheme(t[0]);
            // t[1] is now owned, so it equips with no buy window.
            shop.UnlockTheme(t[1]);
            Assert.Equal(1, Save.GetCurrent(ItemType.THEME));
            Assert.False(shop.buyWindow.activeSelf);

            // Reopened, the shop marks each button as the save holds it.
            shop.gameObject.SetActive(false);
            AchievementManager.Instance.ShowShop();
            Host.Step();
            // Expected buttons: t[1] equipped, t[0] and t[2] bought, t[3] and t[4] unmarked.
            Assert.Equal(new[] { "bought", "equipped", "bought", "none", "none" },
                t.Select(b => b.equipped.activeSelf ? "equipped" : b.bought.activeSelf ? "bought" : "none"));
        }

        [Fact]
        public void RealMoneyPurchaseFailsAndRestoreGrantsNothing()
        {
            ShopSystem shop = OpenShop(0);
            MicroTrans trans = Window<MicroTrans>(shop, 3);
            Purchase noAds = Part<Purchase>(trans, "NoAdvertsButton");
            // Each price label must show Unibiller's localized price string for its product id.
            Assert.Equal(Unibiller.GetPurchasableItemById(NoAds).localizedPriceString, Text(noAds, "Price"));
            Assert.Equal(Unibiller.GetPurchasableItemById(Seasonal).localizedPriceString, Text(Part<CoinButton>(trans, "SeasonalButton"), "Price"));
            string failure = null;
            Unibiller.onPurchaseFailed += e => failure = e.Message;
            // The purchase fails here, and the error window's message must be the same text the
            // onPurchaseFailed handler received. Adverts stay on.
            trans.MakePurchase(noAds);
            Host.Step();
            ErrorMessage error = Error("PurchaseError");
            Assert.True(error.gameObject.activeSelf);
            Assert.Equal("Purchase Failed", error.title.text);
            Assert.NotNull(failure);
            Assert.Equal(failure, error.message.text);
            Assert.False(Save.GetAdvert());

            error.HideMessageBox();
            // Restoring shows Transactions Restored but grants neither no-adverts nor theme 3.
            trans.RestorePurchases();
            Host.Step();
            Assert.True(error.gameObject.activeSelf);
            Assert.Equal("Transactions Restored", error.title.text);
            Assert.False(Save.GetAdvert());
            Assert.False(Save.GetOwned(3, ItemType.THEME));
        }

        [Fact]
        public void CompletedPurchasesGrantNoAdvertsAndTheSeasonalTheme()
        {
            ShopSystem shop = OpenShop(0);
            MicroTrans trans = Window<MicroTrans>(shop, 3);
            ErrorMessage error = Error("PurchaseError");
            // Completing the no-adverts purchase titles the error window with the item's name and
            // sets the advert flag and AdsDisabled to 1. It leaves theme 3 unowned.
            Unibiller.CompletePurchase(NoAds);
            Assert.Equal(Unibiller.GetPurchasableItemById(NoAds).name, error.title.text);
            Assert.True(Save.GetAdvert());
            Assert.Equal(1, PlayerPrefs.GetInt("AdsDisabled"));
            Assert.False(Save.GetOwned(3, ItemType.THEME));
            Unibiller.CompletePurchase(Seasonal);
            Assert.True(Save.GetOwned(3, ItemType.THEME));
            Assert.Equal(3, PlayerPrefs.GetInt("CurrentTheme"));
            // A second one-time purchase of an owned item must give Item Already Owned.
            trans.MakeOneTimePurchase(Part<Purchase>(trans, "NoAdvertsButton"));
            Assert.Equal("Item Already Owned", error.title.text);
        }

        [Fact]
        public void ThemeShopSellsTheSeasonalThemeForRealMoney()
        {
            ShopSystem shop = OpenShop(0);
            ThemeShop themes = Window<ThemeShop>(shop, 4);
            // Three Next steps reach the seasonal theme, priced in real money.
            for (int i = 0; i < 3; i++) themes.Next();
            Assert.Equal("Price: " + Unibiller.GetPurchasableItemById(Seasonal).localizedPriceString, Text(themes, "Price"));
            // BuyItem alone grants nothing. Only a completed purchase makes theme 3 owned and
            // equipped and sends a Premium analytics hit with the product id.
            themes.BuyItem();
            Host.Step();
            Assert.False(Save.GetOwned(3, ItemType.THEME));
            Unibiller.CompletePurchase(Seasonal);
            Host.Step();
            ErrorMessage error = Error("ShopError");
            Assert.Equal(Unibiller.GetPurchasableItemById(Seasonal).name, error.title.text);
            Assert.Equal(3, Save.GetCurrent(ItemType.THEME));
            Assert.Equal("Equipped", Text(themes, "Price"));
            Assert.Contains(Analytics.gua.sentHits, h => h.category == "Premium" && h.screenName == Seasonal);
            themes.MakeOneTimePurchase(Seasonal);
            Assert.Equal("Item Already Owned", error.title.text);
        }

        [Fact]
        public void GiveCoinsAddsFiveHundredAndSaves()
        {
            MainMenuScreen screen = World.Menu();
            // Each GiveCoins adds 500, so two calls give 1000, shown on the bar and written to the
            // log.
            screen.GiveCoins();
            screen.GiveCoins();
            Assert.Equal(1000m, Coins);
            Assert.Equal("1000", AchievementManager.Instance.BlueBarThing.coins.text);
            Assert.Contains("[SaveGame] Coins: 1000", Host.Log);
        }

        [Fact]
        public void EarnCoinsFindsNoVideoAndADeliveredRewardIsCredited()
        {
            World.Menu();
            BlueBarThing bar = AchievementManager.Instance.BlueBarThing;
            ErrorMessage reward = Error("RewardWindow");
            // With no video found, five steps later nothing is credited and the reward window
            // stays hidden.
            bar.EarnCoins();
            Host.Step(5);
            Assert.Equal(0m, Coins);
            Assert.False(reward.gameObject.activeSelf);
            // A bar that was built again and destroyed takes no part in the reward.
            GameObject copy = (GameObject)Object.Instantiate(bar.gameObject);
            Host.Step();
            Object.Destroy(copy);
            Host.Step();
            // After the copy is destroyed, one delivery of 250 must leave the balance at exactly
            // 250. The reward window shows the amount, and an AdFullyWatched hit is sent.
            SponsorPayPluginMonoBehaviour.PluginInstance.DeliverCurrency(250);
            Assert.Equal(250m, Coins);
            Assert.Equal("250", bar.coins.text);
            Assert.True(reward.gameObject.activeSelf);
            Assert.Equal("Reward", reward.title.text);
            Assert.Contains("250", reward.message.text);
            Assert.Contains(Analytics.gua.sentHits, h => h.action == "AdFullyWatched");
        }
    }
}
