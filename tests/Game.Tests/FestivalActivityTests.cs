/*
 * Drives each festival activity from where the player starts it: the delivery tab, the exchange,
 * shop conversion, the park entrance, video rewards, hot-air balloons and balloons on cars. Each
 * test then checks the wallet, phase and popup state that the activity leaves behind. Most tests
 * place the park first. They then move simulated time forward with Pass, Frames and
 * PlayerLoop.Step, so that timed production, accrual and phase changes run. Popups are opened by
 * requests or clicks and read back through Popups.CurrentPopup, so the order of clicks and closes
 * matters: each assertion about the current popup depends on what the step before it pushed. After
 * Reload, tests look the building up again from its grid index instead of reusing the earlier
 * reference.
 */
using System;
using System.Linq;
using System.Reflection;
using IXBERO.Core;
using IXBERO.Storage;
using LanvoRix;
using LanvoRix.Ads;
using PELNEZA;
using PELNEZAFestivalSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The festival's activities and their screens, each from where the player starts it.
/// </summary>
public class FestivalActivityTests : FestivalTest
{
    /// <summary>
    /// Read on every use, so it always returns the wallet of the festival the fixture currently
    /// holds.
    /// </summary>
    private static FestivalWallet Wallet { get { return Festival.Wallet; } }

    /// <summary>
    /// Opens the festival popup on the given tab and returns that tab's content. On the way it
    /// asserts that the request was accepted, that the festival popup is on top and that the tab is
    /// open. If T does not match the tab's content type, the cast throws.
    /// </summary>
    private static T Content<T>(FestivalPopupTab tab) where T : BaseContent
    {
        // DoRequestIfAvailable returns false when the tab can't be shown, so the test fails here
        // before the popup is cast.
        Assert.True(FestivalPopupRequest.DoRequestIfAvailable(tab));
        var popup = Assert.IsType<FestivalPopupState>(Popups.CurrentPopup);
        var content = (T)((FestivalPopupView)popup.View).GetContent(tab);
        Assert.True(content.IsOpen);
        return content;
    }

    /// <summary>
    /// Places a Shop at (u, v) and passes its full construction time. It then steps the player loop
    /// once, so per-frame updates run on the finished building before it is returned.
    /// </summary>
    private CommercialFestivalBuilding BuildShop(int u, int v)
    {
        var shop = Build<CommercialFestivalBuilding>("Shop", u, v);
        Pass(shop.constructionTime);
        PlayerLoop.Step(0.1f);
        return shop;
    }

    /// <summary>
    /// Matches an icon by the enum name as a prefix of the child's name, including inactive
    /// children. It returns null when there is none, which several tests use to assert that an icon
    /// is absent.
    /// </summary>
    private static GridTileIcon Icon(Component building, PELNEZAEnums.GridTileIconType type)
    {
        return building.GetComponentsInChildren<GridTileIcon>(true).FirstOrDefault(i => i.name.StartsWith(type.ToString()));
    }

    [Fact]
    public void DeliveryTabDeliversTheWalletsCurrenciesAndRefusesWhenShort()
    {
        var park = BuildPark();
        // Opens the tab the way a player would, through the park's delivery icon; true makes
        // inactive children searchable too.
        park.GetComponentInChildren<FestivalDeliveryGridTileIcon>(true).OnClicked();
        var content = (DeliveryContent)((FestivalPopupView)Assert.IsType<FestivalPopupState>(Popups.CurrentPopup).View).GetContent(FestivalPopupTab.Delivery);
        var delivery = Manager.GetFirstRequirement<FestivalDeliveryRequirement>();
        // Nine crates: one short of the ten the first delivery takes, as the two passes below
        // show.
        Wallet.Earn(new FestivalCurrency(FestivalCurrencyType.Crate, 9), null);

        // A delivery the wallet can't pay for is refused, and the crates stay in the wallet
        // untouched.
        content.OnDeliverClicked();
        Assert.False(delivery.IsCompleted);
        Assert.Equal(9, Wallet.GetValue(FestivalCurrencyType.Crate));

        // 9 + 1 = 10 meets the price; the delivery spends all ten and leaves 0.
        Wallet.Earn(new FestivalCurrency(FestivalCurrencyType.Crate, 1), null);
        content.OnDeliverClicked();
        Assert.True(delivery.IsCompleted);
        Assert.Equal(0, Wallet.GetValue(FestivalCurrencyType.Crate));

        // One day (86400 s) after delivering, the phase moves on to delivery2. The tab stays open
        // through the change and no error is logged.
        Pass(86400);
        Assert.Equal("funFairFestival1_delivery2", Phase);
        Assert.True(content.IsOpen);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void DeliveryItemThanksOnceTheWalletHoldsItsGoods()
    {
        BuildPark();
        // Last() picks the final item view in hierarchy order; its message changes only because
        // the wallet now holds ten crates, with no delivery made.
        var item = Content<DeliveryContent>(FestivalPopupTab.Delivery).GetComponentsInChildren<FestivalDeliveryItemView>().Last();
        Wallet.Earn(new FestivalCurrency(FestivalCurrencyType.Crate, 10), null);

        // Single fails if no label, or more than one, is named _messageLabel.
        Assert.Equal("Thanks! The stalls have all the boxes they need.", item.GetComponentsInChildren<LocalizedText>(true).Single(t => t.name == "_messageLabel").LocalizedString.Translate());
    }

    [Fact]
    public void DeliveryIntroPresentsTheCharactersOnceThenTheDeliveryTabOpens()
    {
        // The park is placed directly here, not through BuildPark, so the intro sequence plays
        // from an empty popup stack.
        Popups.CloseRecursive();
        var park = Build<FestivalBuilding>("funFairFestival1_building", 2, 2);
        Pass(park.constructionTime);
        PlayerLoop.Step(0.1f);
        // The building intro must be closed before the delivery intro becomes the current popup.
        Assert.IsType<FestivalBuildingIntroPopupState>(Popups.CurrentPopup).ClosePopup();
        var intro = Assert.IsType<FestivalDeliveryIntroPopupState>(Popups.CurrentPopup);
        var message = intro.GetComponentsInChildren<FestivalDeliveryCharacterMessageView>().Last();
        // Twenty frames give the last character message time to finish its animation.
        Frames(20);
        Assert.False(message.IsPlayingAnimation);

        intro.View.GetComponent<FestivalDeliveryIntroPopupView>().OnCloseClicked();
        // A few frames pass after the close before the test reads which popup is on top.
        Frames(5);

        Assert.IsType<FestivalPopupState>(Popups.CurrentPopup);
        // The Shown flag is what the reload below relies on to keep the intro from coming back.
        Assert.True(Manager.GetFirstActivity<FestivalCharacterDeliveryIntroMessage>().Shown);
        Popups.CloseRecursive();
        // With the intro marked shown, nothing is requested again after the reload, so the stack
        // ends empty.
        Reload();
        Popups.CloseRecursive();
        Frames(2);
        Assert.Null(Popups.CurrentPopup);
    }

    [Fact]
    public void DeliveryThatEndsThePhaseClosesTheTabOnce()
    {
        BuildPark();
        // Deliveries 1 and 2, each followed by a day so that the next delivery phase starts.
        for (int delivery = 1; delivery < 3; delivery++)
        {
            Deliver();
            Pass(86400);
        }
        // An extra idle day. The third delivery is still accepted after it, since the click below
        // completes it.
        Pass(86400);
        Popups.CloseRecursive();
        var content = Content<DeliveryContent>(FestivalPopupTab.Delivery);
        // Earns exactly what the current requirement asks for, so the test does not depend on the
        // third delivery's price.
        Wallet.Earn(Manager.GetFirstRequirement<FestivalDeliveryRequirement>().Props.Currencies, null);

        // The completing delivery moves the phase to end3 and closes the tab within this one call.
        content.OnDeliverClicked();

        Assert.Equal("funFairFestival1_end3", Phase);
        Assert.False(content.IsOpen);
    }

    [Fact]
    public void ExchangeBuysTokensWithGoldUpToTheWalletsCap()
    {
        BuildPark();
        GameState.EarnCurrencies(new Currencies("Gold", 300), null);
        var content = Content<ExchangeContent>(FestivalPopupTab.Exchange);
        // Takes the ExchangeItems not directly under the content, in hierarchy order, and picks
        // the second of them.
        var large = content.GetComponentsInChildren<ExchangeItem>().Where(i => i.transform.parent != content.transform).ElementAt(1);

        // Five clicks end at 1000 tokens with 200 of the 300 gold spent, so the clicks after the
        // cap was reached took nothing.
        for (int i = 0; i < 5; i++)
            large.OnBuyClicked();

        Assert.Equal(1000, Wallet.GetValue(FestivalCurrencyType.Token));
        Assert.Equal(100m, GameState.Balance.GetValue("Gold"));
        Assert.Contains("[Analytics] festival1_exchange_large", Debug.Messages);

        // Empties the whole gold balance, so the next purchase can't be paid for.
        GameState.SpendCurrencies(GameState.Balance, null);
        Wallet.Spend(new FestivalCurrencies(FestivalCurrencyType.Token, 1000), null);
        large.OnBuyClicked();
        // With no gold, the buy leaves the emptied token wallet at 0.
        Assert.Equal(0, Wallet.GetValue(FestivalCurrencyType.Token));
    }

    [Fact]
    public void ConvertedShopProducesForTheWalletAndWhatAFullWalletCantTakeWaitsForMoreRoom()
    {
        BuildPark();
        var shop = BuildShop(6, 6);
        // A character message comes before the conversion offer and has to be closed first.
        EventSystem.Click(Icon(shop, PELNEZAEnums.GridTileIconType.FestivalCommercialConversion).gameObject);
        Assert.IsType<FestivalCharacterMessagePopupState>(Popups.CurrentPopup).ClosePopup();
        var offer = Assert.IsType<FestivalCommercialConversionPopupState>(Popups.CurrentPopup);

        ((FestivalCommercialConversionPopupView)offer.View).OnConvertClicked();
        // With no tokens, converting leads to a generic popup. Its green button sends the player
        // to the Exchange tab, and the shop stays unconverted.
        Assert.IsType<GenericPopupState>(Popups.CurrentPopup).GreenButton();
        Assert.True(((FestivalPopupView)Assert.IsType<FestivalPopupState>(Popups.CurrentPopup).View).GetContent(FestivalPopupTab.Exchange).IsOpen);
        Popups.CloseRecursive();
        Assert.False(shop.IsFestivalProducer);

        // 60 tokens in, 10 left after converting, so the conversion took 50. A successful
        // conversion leaves no popup open.
        Wallet.Earn(new FestivalCurrency(FestivalCurrencyType.Token, 60), null);
        EventSystem.Click(Icon(shop, PELNEZAEnums.GridTileIconType.FestivalCommercialConversion).gameObject);
        ((FestivalCommercialConversionPopupView)Popups.CurrentPopup.View).OnConvertClicked();
        Assert.True(shop.IsFestivalProducer);
        Assert.Equal(10, Wallet.GetValue(FestivalCurrencyType.Token));
        Assert.Null(Popups.CurrentPopup);

        // One step lets the producing icon appear before it is clicked.
        PlayerLoop.Step(0.1f);
        ((FestivalProducingGridTileIcon)Icon(shop, PELNEZAEnums.GridTileIconType.FestivalProducing)).OnProducingIconClicked();
        // No profit icon after 599 s; one more second makes it appear, so production takes 600 s
        // from the click.
        Pass(599);
        Assert.Null(Icon(shop, PELNEZAEnums.GridTileIconType.FestivalProfit));
        Pass(1);
        // 22 crates leave room for only 3 more under the crate cap of 25.
        Wallet.Earn(new FestivalCurrency(FestivalCurrencyType.Crate, 22), null);
        var profit = (FestivalProfitGridTileIcon)Icon(shop, PELNEZAEnums.GridTileIconType.FestivalProfit);
        // Six clicks, but only three crates fit. What remains stays on the shop and the
        // cap-raising popup opens.
        for (int i = 0; i < 6; i++)
            profit.OnClicked();
        Frames(10);

        Assert.Equal(25, Wallet.GetValue(FestivalCurrencyType.Crate));
        // The view is identified by type name, and its green button is invoked through reflection,
        // without referring to the type itself.
        var room = Popups.CurrentPopup.View;
        Assert.Equal("FestivalIncreaseCapPopupView", room.GetType().Name);
        // The 10 gold granted here is used up in raising the crate cap from 25 to 50.
        GameState.EarnCurrencies(new Currencies("Gold", 10), null);
        room.GetType().GetMethod("OnGreenButtonClicked").Invoke(room, null);
        Assert.Equal(50, Wallet.SoftCap.GetValue(FestivalCurrencyType.Crate));
        Assert.Equal(0m, GameState.Balance.GetValue("Gold"));

        Reload();
        // After Reload the shop is fetched again from grid index (6, 6).
        shop = City.isometricIsland.grid[6, 6].Tile.GetComponent<CommercialFestivalBuilding>();
        Assert.True(shop.IsFestivalProducer);
        Frames(2);
        profit = (FestivalProfitGridTileIcon)Icon(shop, PELNEZAEnums.GridTileIconType.FestivalProfit);
        // The 2 crates that did not fit before the reload are still waiting on the shop.
        Assert.Equal("2", profit.GetComponentsInChildren<LocalizedText>(true).Single(t => t.name == "_profitAmountLabel").LocalizedString.Translate());
        for (int i = 0; i < 2; i++)
            profit.OnClicked();
        Frames(10);
        // 25 + 2 = 27 fits under the new cap of 50. Once the profit is collected, the producing
        // icon shows again.
        Assert.Equal(27, Wallet.GetValue(FestivalCurrencyType.Crate));
        Assert.NotNull(Icon(shop, PELNEZAEnums.GridTileIconType.FestivalProducing));
    }

    [Fact]
    public void AShopPlacedFromItsPreviewOffersTheConversion()
    {
        BuildPark();
        // Enough cash and gold for the shop's price, so the preview's buy step can go ahead.
        GameState.EarnCurrencies(new Currencies("Cash", 1000) + new Currencies("Gold", 100), null);
        Popups.RequestPopup(new BuildingPopupRequest(City.isometricIsland.Builder.GetPrefab("Shop").GetComponent<PELNEZABuilding>(), PELNEZAEnums.BuildingPopupContent.Preview));
        ((BuildingPopupState)Popups.CurrentPopup).BuyOrUpgrade(true);
        // Buying from the preview switches to the placement popup, which is then moved and
        // confirmed.
        var placing = (BuildConfirmPopupState)Popups.CurrentPopup;
        placing.MoveTo(new GridIndex(6, 6));
        // Frames between the move and the confirm let the placement update before it is confirmed.
        Frames(2);
        placing.Confirm();
        Frames(2);

        Assert.NotNull(Icon(City.isometricIsland.grid[6, 6].Tile, PELNEZAEnums.GridTileIconType.FestivalCommercialConversion));
    }

    [Fact]
    public void AtMostMaxConversionsShopsAreConvertedAndOneOffersItAtATime()
    {
        BuildPark();
        var shops = new[] { BuildShop(6, 6), BuildShop(6, 2), BuildShop(2, 6) };
        // Of the three finished shops, only one shows the conversion offer at a time.
        Assert.Single(shops, s => Icon(s, PELNEZAEnums.GridTileIconType.FestivalCommercialConversion) != null);
        Wallet.Earn(new FestivalCurrency(FestivalCurrencyType.Token, 500), null);

        // Two conversions at 50 tokens each take 500 down to the 400 asserted below.
        Assert.True(shops[0].ConvertToFestivalBuilding());
        Assert.True(shops[1].ConvertToFestivalBuilding());
        PlayerLoop.Step(0.1f);

        // After two conversions the third shop can't be converted, and its offer icon is gone.
        Assert.False(shops[2].CanConvertToFestivalBuilding);
        Assert.False(shops[2].ConvertToFestivalBuilding());
        Assert.Null(Icon(shops[2], PELNEZAEnums.GridTileIconType.FestivalCommercialConversion));
        Assert.Equal(400, Wallet.GetValue(FestivalCurrencyType.Token));
    }

    [Fact]
    public void ParkEntranceMakesTokensThatATapCollects()
    {
        var park = BuildPark();
        // After 60 s the entrance holds 5 tokens, and a tap moves them into the wallet.
        Pass(60);
        var entrance = park.GetComponentInChildren<FestivalEntranceGridTileIcon>(true);

        entrance.OnClicked();
        Assert.Equal(5, Wallet.GetValue(FestivalCurrencyType.Token));

        // 120 s more, with a reload in between, add 10 more: 5 per 60 s, and the accrual survives
        // the reload.
        Pass(120);
        Reload();
        City.isometricIsland.grid[2, 2].Tile.GetComponentInChildren<FestivalEntranceGridTileIcon>(true).OnClicked();
        Assert.Equal(15, Wallet.GetValue(FestivalCurrencyType.Token));
    }

    [Fact]
    public void WatchedVideosMultiplyTheRewardTwiceAtMostThenItIsCollected()
    {
        Restart();
        // The save is written after Restart and before Start, so Start loads the videos already
        // unlocked.
        WriteSave(StorageLifecycle.Forever, "{\"VideoRewards2\":{\"dictionary\":{\"UnlockStartTime\":0}}}");
        Start();
        // The video manager is set up here with fixed limits, before the park is built.
        Singleton<VideoRewards2Manager>.Instance.Initialize(TimeSpan.FromDays(1), 10, TimeSpan.Zero, TimeSpan.FromMinutes(10));
        BuildPark();
        Assert.True(FestivalPopupRequest.DoRequestIfAvailable(FestivalPopupTab.WatchVideo));
        var popup = Assert.IsType<FestivalVideoRewardPopupState>(Popups.CurrentPopup);
        var videos = Manager.GetFirstActivity<FestivalVideoWatching>();
        // Captured before any ad is watched, to compare against after the two ads.
        var baseReward = videos.VideoWatchReward.Amount;

        popup.ShowVideoAd();
        popup.ShowVideoAd();
        // After two ads and one step, the reward is twice the base and no further ad may be shown.
        PlayerLoop.Step(0.1f);
        Assert.Equal(2 * baseReward, videos.VideoWatchReward.Amount);
        Assert.False(videos.CanShowVideoAd);
        // A third call is refused; the private _isShowingAd flag, read through reflection, shows
        // that no ad was started.
        popup.ShowVideoAd();
        Assert.False((bool)typeof(FestivalVideoRewardPopupState).GetField("_isShowingAd", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popup));

        popup.CollectVideoReward();
        // The reward is paid as Battery and Citizen together, and their sum equals the doubled
        // amount.
        Assert.Equal(2 * baseReward, Wallet.GetValue(FestivalCurrencyType.Battery) + Wallet.GetValue(FestivalCurrencyType.Citizen));
        Assert.False(videos.CanCollectReward);
    }

    [Fact]
    public void HotAirBalloonOfAVisitedIslandPaysOnce()
    {
        BuildPark();
        var balloons = Manager.GetFirstActivity<FestivalFindHotAirBalloons>();
        // Pairs of 50 made-up players with every Island value except the first, as candidates for
        // a balloon.
        var visits = Enumerable.Range(0, 50).SelectMany(player => Enum.GetValues(typeof(Island)).Cast<Island>().Skip(1).Select(island => new { uuid = "player" + player, island }));
        // First throws if no pair may spawn a balloon.
        var found = visits.First(v => balloons.MaySpawnBalloon(v.uuid, v.island));

        SingletonMonobehaviour<PELNEZAVisitingIslandsManager>.Instance.Visit(new VisitingPlayer { InstallUuid = found.uuid, Island = found.island });
        EventSystem.Click(GameObject.Find("HotAirBalloon"));

        Assert.Equal(20, Wallet.GetValue(FestivalCurrencyType.Token));
        // Once collected, the same player and island may no longer spawn a balloon.
        Assert.False(balloons.MaySpawnBalloon(found.uuid, found.island));
    }

    [Fact]
    public void BalloonsOnCarsHintAtTheFestivalThenCarryItsCurrency()
    {
        Popups.CloseRecursive();
        // Eight road tiles along row 9, so that cars can drive before the park exists.
        for (int u = 0; u < 8; u++)
            Build<GridTile>("Road", u, 9);
        Frames(60);
        // Sixty frames let a car spawn and pick up a balloon; First throws if none has one.
        var car = City.isometricIsland.grid.GetComponentsInChildren<Vehicle>().First(v => v.Balloon != null);
        var hint = Assert.IsType<FestivalHintBalloon>(car.Balloon);
        // Before the park exists, the balloon is a hint: clicking it opens a generic popup and
        // removes the balloon from the car.
        EventSystem.Click(car.GetComponentInChildren<FestivalHintBalloonView>().gameObject);
        Assert.IsType<GenericPopupState>(Popups.CurrentPopup);
        Assert.Null(car.Balloon);

        BuildPark();
        Frames(60);
        car = City.isometricIsland.grid.GetComponentsInChildren<Vehicle>().First(v => v.Balloon != null);
        // With the park built, balloons carry festival currency instead.
        var balloon = Assert.IsType<FestivalCurrencyBalloon>(car.Balloon);
        EventSystem.Click(car.GetComponentsInChildren<BalloonView>().First(v => v.Balloon == balloon).gameObject);
        // One click pays 2 Citizen and leaves 2 balloons remaining.
        Assert.Equal(2, Wallet.GetValue(FestivalCurrencyType.Citizen));
        Assert.Equal(2, Manager.GetFirstActivity<FestivalBalloons>().RemainingBalloons);
    }
}
