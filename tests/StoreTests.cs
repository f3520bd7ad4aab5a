using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using NewIAPSetup;
using PlayFab;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using PrizeType = PrizeMachineObject.PrizeMachinePrizeType;

/// <summary>
/// The prize machine, in-app purchases and the shop.
/// </summary>
public class StoreTests
{
    /// <summary>
    /// Slot names are appended to this prefix with "(Clone)" because the shop instantiates its
    /// slots from prefabs.
    /// </summary>
    private const string Shop = "Canvas/Shop/IAPShop/";

    [Fact]
    public void PrizeMachineDrawsOnlyWhatIsStillLockedAndGivesIt()
    {
        var data = TestGame.Start();
        // A fixed seed makes the sequence of draws repeat on every run.
        Random.InitState(7);
        for (int i = 0; i < 20; i++)
        {
            Assert.Equal("Character:offroad_sheriff", ContentProvider.Instance.GetRandomPrize().GetPrize());
        }
        ContentProvider.Instance.GivePrize(ContentProvider.Instance.GetRandomPrize());
        Assert.Contains((int)CarID.offroad_sheriff, data.openCarIds);

        // Once the sheriff is open, 200 draws must contain no character, yet still the desert
        // arena and upgrade points for that car.
        PrizeMachineObject[] later = Enumerable.Range(0, 200).Select(_ => ContentProvider.Instance.GetRandomPrize()).ToArray();
        Assert.DoesNotContain(later, prize => prize.PrizeType == PrizeType.Character);
        Assert.Contains(later, prize => prize.GetPrize() == "Arena:desert");
        Assert.Contains(later, prize => prize is PrizeMachineItemUpgradePoint points && points.Character == CarID.offroad_sheriff);
        int coins = data.coins;
        ContentProvider.Instance.GivePrize(later.First(prize => prize.PrizeType == PrizeType.Coin));
        // A coin prize adds exactly 50 coins.
        Assert.Equal(coins + 50, data.coins);

        // A list whose remaining prizes all weigh 0 is never drawn, and the draws end.
        var all = (PrizeMachineComposite)typeof(ContentProvider).GetField("AllPrizes", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ContentProvider.Instance);
        SceneHelpers.Set(((PrizeMachineComposite)all.ListOfPrizeObjects[2]).ListOfPrizeObjects[0], "weight", 0);
        // The draws run on a task so that a draw loop that never ends fails the ten-second Wait
        // instead of hanging the test run.
        Task<PrizeMachineObject[]> draws = Task.Run(() => Enumerable.Range(0, 200).Select(_ => ContentProvider.Instance.GetRandomPrize()).ToArray());
        Assert.True(draws.Wait(10000));
        Assert.DoesNotContain(draws.Result, prize => prize.PrizeType == PrizeType.Arena);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void OddsPrintoutStartsAtAHundredPercentAndAddsUpToItEachTime()
    {
        TestGame.Start(d => d.openCarIds.Add((int)CarID.offroad_sheriff));
        // The printout is run twice, so the second run shows that the first left no state behind
        // that breaks the totals.
        for (int i = 0; i < 2; i++)
        {
            string odds = Commands.Run("call GameManager ContentProvider.CalculateProbabilities");
            Assert.Contains("<AllPrizes Probability='100.00%'", odds);
            Assert.Contains("Consecutive sum: 100.00", odds);
        }
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void UnpaidPurchaseGivesNothing()
    {
        var data = TestGame.Start();
        // PaymentsSucceed is not set here, so the store call is logged but nothing is paid:
        // tickets stay at the starting 5 and no validation is requested.
        BuyFromShop("TicketBundleSlot(Clone)");
        TestGame.Frames(1);
        Assert.Contains(("InitiatePurchase", "sku_tickets_bundle"), StoreStandIn.Calls);
        Assert.Equal(5, data.tickets);
        Assert.Empty(data.PurchasedProducts);
        Assert.DoesNotContain(PlayFabStandIn.Calls, call => call.Method == "ValidateGooglePlayPurchase");
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void PaidConsumableArrivesAfterValidationAndItsReceiptCountsOnce()
    {
        // An earlier purchase of the product was recorded as broken: the new one is still validated.
        var data = TestGame.Start(d => d.purchaseReceipts.Add("sku_tickets_bundle"));
        StoreStandIn.PaymentsSucceed = true;
        BuyFromShop("TicketBundleSlot(Clone)");
        // Validation is requested as soon as the buy button is clicked, but the tickets arrive
        // only after frames run, going from 5 to 15.
        Assert.Contains(PlayFabStandIn.Calls, call => call.Method == "ValidateGooglePlayPurchase");
        Assert.Equal(5, data.tickets);
        TestGame.Frames(0.1f);
        Assert.Equal(15, data.tickets);

        // The store controller is read by reflection so that the same receipt can be fed to
        // ProcessPurchase a second time.
        var store = (IStoreController)typeof(IAPManager).GetField("_StoreController", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(IAPManager.Instance);
        IAPManager.Instance.ProcessPurchase(store.products.WithID("sku_tickets_bundle").receipt, "sku_tickets_bundle");
        TestGame.Frames(0.1f);
        // Replaying the receipt adds no tickets, and the product's Amount stays at 1.
        Assert.Equal(15, data.tickets);
        Assert.Equal(1, data.PurchasedProducts.Single().Amount);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void PurchaseMadeWhileSignedOutArrivesAtTheNextStart()
    {
        var data = TestGame.Start();
        // Resetting PlayFabStandIn after start is what puts the game into the signed-out state, so
        // the paid purchase is not credited within a second.
        PlayFabStandIn.Reset();
        StoreStandIn.PaymentsSucceed = true;
        BuyFromShop("TicketBundleSlot(Clone)");
        TestGame.Frames(1);
        Assert.Equal(5, data.tickets);

        data = TestGame.Restart();
        Assert.Equal(15, data.tickets);
        Assert.Contains(("ConfirmPendingPurchase", "sku_tickets_bundle"), StoreStandIn.Calls);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void BoughtBundleArrivesAndItsShopSlotFallsBackToAnotherPack()
    {
        var data = TestGame.Start();
        StoreStandIn.PaymentsSucceed = true;
        BuyFromShop("StarterBundleSlot(Clone)");
        TestGame.Frames(2);
        Assert.Contains((int)LevelID.desert, data.openLevelIds);
        Assert.Contains("rookie_racer_goldCar", data.UnlockedParts);
        // The bought bundle's slot is removed and the CoinChampion pack is shown in its place.
        Assert.Null(SceneHelpers.Find(Shop + "StarterBundleSlot(Clone)"));
        Assert.True(TestGame.Shown(Shop + "CoinChampionSlot(Clone)"));

        // A bought pack with no fallback keeps its slot.
        var packs = (IAPShopPackPrefabsScriptable[])typeof(NewIAPShop).GetField("_iapPackInfos", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(SceneHelpers.Find("Canvas/Shop/IAPShop").GetComponent<NewIAPShop>());
        // Clearing _backupBack leaves the MaxTickets pack with no fallback pack.
        SceneHelpers.Set(packs.Single(pack => pack.IAPPackID == IAPPackID.MaxTickets), "_backupBack", null);
        TestGame.Click(Shop + "MaxTicketsSlot(Clone)");
        int maxTickets = data.MaxTickets;
        TestGame.Click(Shop + "MaxTicketsSlot(Clone)/Details/BuyButton", 2);
        // Buying it raises MaxTickets by 5 and its slot stays on screen.
        Assert.Equal(maxTickets + 5, data.MaxTickets);
        Assert.True(TestGame.Shown(Shop + "MaxTicketsSlot(Clone)"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TimedBundleRunningOutInTheOpenShopFallsBackToAnotherPack()
    {
        // First seen 1439 minutes ago, one minute short of 24 hours, so the bundle is still
        // offered when the shop opens.
        var data = TestGame.Start(d => d.TimedBundleSeen["sku_starter_bundle"] = System.DateTime.Now.AddMinutes(-1439));
        TestGame.Click("Canvas/MainMenu/NavigationBar/Bar/ShopButton", 2);
        Assert.True(TestGame.Shown(Shop + "StarterBundleSlot(Clone)"));
        // Moving the time to 1441 minutes puts it past 24 hours, and two seconds of frames are
        // enough for the open shop to swap the slot.
        data.TimedBundleSeen["sku_starter_bundle"] = System.DateTime.Now.AddMinutes(-1441);
        TestGame.Frames(2);
        Assert.Null(SceneHelpers.Find(Shop + "StarterBundleSlot(Clone)"));
        Assert.True(TestGame.Shown(Shop + "CoinChampionSlot(Clone)"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void BundleSkinAlreadyOwnedIsPaidBackInCoins()
    {
        var data = TestGame.Start(d => d.UnlockedParts.AddRange(new[] { "rookie_racer_goldHelmet", "rookie_racer_goldCar", "rookie_racer_goldEffects" }));
        StoreStandIn.PaymentsSucceed = true;
        int coins = data.coins;
        // The purchase is raised as a BuyItem sports event, with the product id and "Shop", which
        // skips the UI.
        SportsEventManager.AddSportsEvent(SportsEvents.BuyItem, new[] { "sku_starter_bundle", "Shop" });
        TestGame.Frames(1);
        Assert.Contains((int)LevelID.desert, data.openLevelIds);
        // With all three gold parts already owned, the bundle pays back 150 coins in total and
        // still opens the desert level.
        Assert.Equal(coins + 150, data.coins);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ShopOpensItsSlotsAndATapMakesTheSlotActive()
    {
        TestGame.Start();
        TestGame.Click("Canvas/MainMenu/NavigationBar/Bar/ShopButton", 2);
        NewIAPShop shop = SceneHelpers.Find("Canvas/Shop/IAPShop").GetComponent<NewIAPShop>();
        IAPSlot[] slots = shop.GetComponentsInChildren<IAPSlot>();
        // Slots are expected in this order; the indexes used below depend on it.
        Assert.Equal(new[] { "StarterBundle", "CharacterBundle", "MaxTickets", "TicketBundle" }, slots.Select(slot => slot.IAPPackID.ToString()));
        Assert.Null(shop.ActiveSlot);

        TestGame.Click(Shop + "StarterBundleSlot(Clone)");
        Assert.Same(slots[0], shop.ActiveSlot);
        Assert.True(TestGame.Shown(Shop + "StarterBundleSlot(Clone)/Details"));
        TestGame.Click(Shop + "MaxTicketsSlot(Clone)");
        // Selecting another slot moves ActiveSlot to it and hides the previous slot's details.
        Assert.Same(slots[2], shop.ActiveSlot);
        Assert.False(TestGame.Shown(Shop + "StarterBundleSlot(Clone)/Details"));
        Assert.True(TestGame.Shown(Shop + "MaxTicketsSlot(Clone)/Details"));
        Assert.Empty(Host.Exceptions);
        Assert.All(slots, slot => Assert.Equal(Vector3.one, slot.transform.localScale));
    }

    /// <summary>
    /// Opens the shop with two seconds of frames, selects the slot with one second, then clicks buy
    /// without running any frames, so callers decide how much game time passes before they check
    /// the result.
    /// </summary>
    private static void BuyFromShop(string slot)
    {
        TestGame.Click("Canvas/MainMenu/NavigationBar/Bar/ShopButton", 2);
        TestGame.Click(Shop + slot);
        Commands.Run("click " + Shop + slot + "/Details/BuyButton");
    }
}
