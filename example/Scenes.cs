// The game's scenes as Unity would load them, built in code: every field and every button's
// onClick wired as the scene wires it, with blank placeholder art (sprites, textures and clips
// that have names only). 0 boot, 1 menu, 2 to 4 the maps.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    public static readonly string PrivacyUrl = "https://example.com/privacy";

    /// <summary>
    /// Index 0 builds the boot scene and 1 the menu; every other index goes to Map with one
    /// subtracted, so index 2 gives Map(1) and 4 gives Map(3).
    /// </summary>
    public static void Build(int index)
    {
        if (index == 0) Boot();
        else if (index == 1) Menu();
        else Map(index - 1);
    }

    /// <summary>
    /// The object is parented first with worldPositionStays false, so x and z are offsets from the
    /// parent and y is always 0; activation is set last, so an object asked for as inactive still
    /// gets its transform set.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, bool active = true, float x = 0, float z = 0)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, 0, z);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Each label is a Text on its own new object under the parent, so the screen print lists it by
    /// that object's name.
    /// </summary>
    static Text Label(string name, Transform parent, string text = "", bool active = true)
    {
        var t = Obj(name, parent, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Every button gets an Image on its object; a null onClick adds no listener, which leaves
    /// wiring to the caller, as RemoveAds, Bonus and StartNewRound show.
    /// </summary>
    static Button Btn(string name, Transform parent, UnityAction onClick, bool active = true)
    {
        var b = Obj(name, parent, active).AddComponent<Button>();
        b.gameObject.AddComponent<Image>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>
    /// Only the maximum is set; the slider's minimum and value stay at their defaults.
    /// </summary>
    static Slider Bar(string name, Transform parent, float max)
    {
        var s = Obj(name, parent).AddComponent<Slider>();
        s.maxValue = max;
        return s;
    }

    /// <summary>
    /// Placeholder art is a fresh object whose only content is its name, which is what the screen
    /// print shows for sprites.
    /// </summary>
    static T Art<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

    /// <summary>
    /// The icon is a blank texture named after the item, and cards defaults to 0 for shop items
    /// that give no cards.
    /// </summary>
    static Consumable Item(int id, string name, float cost, int cards = 0)
    {
        var c = ScriptableObject.CreateInstance<Consumable>();
        c.id = id; c.objName = name; c.cost = cost; c.cardsAmount = cards; c.icon = Art<Texture2D>(name);
        return c;
    }

    /// <summary>
    /// The root holds a child named Model with an Animator and, when flare is true, a LensFlare
    /// that starts disabled.
    /// </summary>
    static GameObject Model(string name, bool flare = true)
    {
        var root = Obj(name);
        var model = Obj("Model", root.transform);
        model.AddComponent<Animator>();
        if (flare) model.AddComponent<LensFlare>().enabled = false;
        return root;
    }

    /// <summary>
    /// All five managers share one Managers object.
    /// </summary>
    static void Boot()
    {
        var managers = Obj("Managers");
        managers.AddComponent<GameManager>();
        managers.AddComponent<AdsManager>();
        managers.AddComponent<SettingsManager>();
        managers.AddComponent<GPManager>();
        managers.AddComponent<PurchaseManager>();
    }

    static void Menu()
    {
        Obj("Language").AddComponent<LangHelper>();
        Obj("FPS").AddComponent<FPSCounter>();
        Obj("Cursor").AddComponent<Test>();
        // Car and garage models, and the hidden-car label, are parented to this turntable, so they
        // sit where it rotates.
        var turntable = Obj("Turntable").AddComponent<CameraMoveAround>().transform;
        var canvas = Obj("Canvas").transform;
        // Canvases on the menu canvas holds the main UI and the preroll, which other code reaches
        // through FindObjectOfType<Canvases>, as GPManager does to show the prize button.
        var canvases = canvas.gameObject.AddComponent<Canvases>();

        // Only Main starts active; the other panels start hidden and are shown by the buttons
        // wired below.
        var main = Obj("Main", canvas);
        var mainUI = canvases.mainUI = main.AddComponent<MainUI>();
        var shop = Obj("Shop", canvas, false);
        var shopUI = shop.AddComponent<ShopUI>();
        var packs = Obj("Packs", canvas, false);
        var maps = Obj("Maps", canvas, false);
        var settings = Obj("Settings", canvas, false);
        var rate = Obj("Rate", canvas, false);
        var privacy = Obj("Privacy", canvas, false);
        var loading = Obj("Loading", canvas, false);
        var preroll = canvases.preroll = loading.AddComponent<Preroll>();

        mainUI.cardsAmount = Label("Cards", main.transform);
        mainUI.carName = Label("CarName", main.transform);
        mainUI.carLevel = Label("CarLevel", main.transform);
        mainUI.levelSlider = Bar("CarLevelBar", main.transform, 4);
        mainUI.bestResult = Label("Best", main.transform);
        mainUI.debugText = Label("Debug", main.transform);
        mainUI.shopUI = shopUI;
        mainUI.ratePanel = rate;
        mainUI.privacyPanel = privacy;
        Btn("Play", main.transform, () => maps.SetActive(true));
        Btn("Shop", main.transform, () => shop.SetActive(true));
        Btn("CardPacks", main.transform, () => packs.SetActive(true));
        // RemoveAds is created without a listener because its NoAdsUI lives on the button's own
        // object, so BuyNoAds can only be added once that component exists.
        var noAds = Btn("RemoveAds", main.transform, null);
        noAds.onClick.AddListener(noAds.gameObject.AddComponent<NoAdsUI>().BuyNoAds);
        Btn("Options", main.transform, () => settings.SetActive(true));
        mainUI.leaderboardBtn = Btn("Leaderboard", main.transform, mainUI.ShowLeaderboardsUI).gameObject;
        Btn("Exit", main.transform, mainUI.ExitApp);
        // The prize button starts hidden; GPManager.CurrentDateTime calls mainUI.ShowPrizeBtn when
        // the saved session date differs from today.
        mainUI.prizeBtn = Btn("Prize", main.transform, mainUI.GetPrize, false).gameObject;

        Label("RateMessage", rate.transform, "Enjoying the game? Rate it!");
        Btn("RateNow", rate.transform, mainUI.RateTheGame);
        Btn("Later", rate.transform, () => rate.SetActive(false));

        var policy = privacy.AddComponent<SetPrivacyPolicy>();
        Label("PrivacyMessage", privacy.transform, "May we show personalised ads?");
        // Accept passes 1 and Decline passes 0 to SetPolicy, and both then close the privacy
        // panel.
        Btn("Accept", privacy.transform, () => { policy.SetPolicy(1); privacy.SetActive(false); });
        Btn("Decline", privacy.transform, () => { policy.SetPolicy(0); privacy.SetActive(false); });

        // The car and garage models on the turntable, and the shop that browses them.
        shopUI.consCars = Enumerable.Range(0, 16).Select(i => Item(i, "Car " + (i + 1), i == 14 ? -1000 : i == 15 ? 3000 : i * 150)).ToArray();
        // One hidden model per shop car, kept in the same order, so consCars[i] and cars[i]
        // describe the same car.
        shopUI.cars = Enumerable.Range(0, 16).Select(i => Obj("CarModel" + i, turntable, false)).ToArray();
        // Garage ids start at 1, while car ids start at 0, and the three garage models below
        // follow the same order.
        shopUI.consGarages = new[] { Item(1, "Garage 1", 0), Item(2, "Garage 2", 500), Item(3, "Garage 3", 1500) };
        shopUI.garages = Enumerable.Range(0, 3).Select(i => Obj("GarageModel" + i, turntable, false)).ToArray();
        shopUI.hiddenCar = Label("HiddenCar", turntable, "?", false).gameObject;
        shopUI.cardsAmount = Label("ShopCards", shop.transform);
        shopUI.objName = Label("ItemName", shop.transform);
        shopUI.objLevel = Label("ItemLevel", shop.transform);
        shopUI.objLevelSlider = Bar("ItemLevelBar", shop.transform, 4);
        shopUI.locked = Obj("Locked", shop.transform).AddComponent<Image>();
        // Three star labels, Star1 to Star3, each showing a star.
        shopUI.stars = Enumerable.Range(1, 3).Select(i => Label("Star" + i, shop.transform, "★").gameObject).ToArray();
        shopUI.newLevelPanel = Obj("NewLevel", shop.transform).AddComponent<Animator>();
        shopUI.achievmentPanel = Obj("NewCar", shop.transform).AddComponent<Animator>();
        shopUI.upgradeSource = shop.AddComponent<AudioSource>();
        shopUI.upgrSound = Art<AudioClip>("upgrade");
        shopUI.highlightColor = new Color(1, 0.8f, 0);
        // The Cars and Garages buttons switch the shop through SetCar(true) and SetCar(false);
        // their Images are kept on shopUI.
        shopUI.carBtn = Btn("Cars", shop.transform, () => shopUI.SetCar(true)).image;
        shopUI.garageBtn = Btn("Garages", shop.transform, () => shopUI.SetCar(false)).image;
        Btn("Previous", shop.transform, shopUI.SetPreviousConsumable);
        Btn("Next", shop.transform, shopUI.SetNextConsumable);
        var buy = Btn("Buy", shop.transform, shopUI.BuyUgrade);
        shopUI.buyButton = buy.gameObject;
        var buyUI = buy.gameObject.AddComponent<PurchaseButtonUI>();
        buyUI.arrowTop = Obj("UpgradeArrow", buy.transform);
        buyUI.coinImg = Obj("Coin", buy.transform);
        // The price on the buy button doubles as its message (garage cap, distance to earn a car).
        buyUI.errorText = shopUI.objCost = Label("Cost", buy.transform);
        // The inactive GarageWord writer prints its one phrase into the same Cost label (show is
        // errorText) and has no phrase timings.
        buyUI.errorOutputtext = Obj("GarageWord", buy.transform, false).AddComponent<Outputtext>();
        buyUI.errorOutputtext.phrase = new[] { "Garage" };
        buyUI.errorOutputtext.time = new float[0];
        buyUI.errorOutputtext.show = buyUI.errorText;
        // Closing the shop calls ShowPlayerData, so the main screen's texts reflect whatever the
        // shop changed.
        shopUI.equipButton = Btn("Equip", shop.transform, shopUI.SetCurrentItem).gameObject;
        Btn("CloseShop", shop.transform, () => { shop.SetActive(false); mainUI.ShowPlayerData(); });

        var packShop = packs.AddComponent<ConsumableShop>();
        // Three packs with ids 0 to 2, priced 0.99, 2.99 and 9.99 for 100, 500 and 2000 cards,
        // matching PurchaseManager.C_PRODUCTS by position.
        packShop.cons = new[] { Item(0, "Small pack", 0.99f, 100), Item(1, "Big pack", 2.99f, 500), Item(2, "Huge pack", 9.99f, 2000) };
        packShop.cardsAmount = Label("PackCards", packs.transform);
        packShop.currentIcon = Obj("PackIcon", packs.transform).AddComponent<RawImage>();
        packShop.currentCardsGiven = Label("PackGives", packs.transform);
        packShop.currentCost = Label("PackPrice", packs.transform);
        Btn("PackPrevious", packs.transform, packShop.SetPreviousConsumable);
        Btn("PackNext", packs.transform, packShop.SetNextConsumable);
        Btn("BuyPack", packs.transform, packShop.PurchaseItem);
        Btn("ClosePacks", packs.transform, () => { packs.SetActive(false); mainUI.ShowPlayerData(); });

        var mapPanel = maps.AddComponent<MapPanelUI>();
        // Map1 through Map3 load scenes 2 through 4 via the preroll; only Map2 and Map3 are handed
        // to MapPanelUI, together with their lock labels.
        Btn("Map1", maps.transform, () => preroll.ActivateLoadingScene(2));
        mapPanel.secondMap = Btn("Map2", maps.transform, () => preroll.ActivateLoadingScene(3));
        mapPanel.thirdMap = Btn("Map3", maps.transform, () => preroll.ActivateLoadingScene(4));
        mapPanel.secondLocker = Label("Map2Lock", maps.transform, "locked: garage 2").gameObject;
        mapPanel.thirdLocker = Label("Map3Lock", maps.transform, "locked: garage 3").gameObject;
        Btn("CloseMaps", maps.transform, () => maps.SetActive(false));

        var settingsUI = settings.AddComponent<SettingsUI>();
        // The language buffer is 0 for English and 1 for Russian; each button's Outline starts
        // disabled.
        settingsUI.engButton = Btn("English", settings.transform, () => settingsUI.SetLangBuffer(0));
        settingsUI.rusButton = Btn("Russian", settings.transform, () => settingsUI.SetLangBuffer(1));
        settingsUI.engButton.gameObject.AddComponent<Outline>().enabled = false;
        settingsUI.rusButton.gameObject.AddComponent<Outline>().enabled = false;
        Btn("Apply", settings.transform, settingsUI.ApplySettings);
        Btn("PrivacyPolicy", settings.transform, () => settingsUI.OpenURL(PrivacyUrl));
        Btn("CloseSettings", settings.transform, () => settings.SetActive(false));

        // The loading bar runs from 0 to a maximum of 1.
        preroll.loadingProgress = Bar("LoadingBar", loading.transform, 1);
        var tip = Obj("TipPanel", loading.transform);
        var tipText = tip.AddComponent<Outputtext>();
        tipText.phrase = new[] { "Tip1" };
        tipText.time = new float[0];
        tipText.show = Label("Tip", tip.transform);
        // Tips holds three tip keys, and the tip writer starts on the first of them.
        tip.AddComponent<Tips>().tips = new[] { "Tip1", "Tip2", "Tip3" };
    }

    /// <summary>One builder for the three maps; only the road's tiles differ.</summary>
    static void Map(int map)
    {
        // Each map gets three inactive road tiles named after its number, so Map(2) builds
        // Map2Tile1 to Map2Tile3, with firstPos at z 0 and secondPos at z 10.
        var road = Obj("Road");
        var environment = road.AddComponent<EnvironmentManager>();
        road.AddComponent<AudioSource>();
        environment.movObjects = Enumerable.Range(1, 3).Select(i => Obj($"Map{map}Tile{i}", road.transform, false).transform).ToArray();
        environment.firstPos = new Vector3(0, 0, 0);
        environment.secondPos = new Vector3(0, 0, 10);

        var canvas = Obj("HUD").transform;
        var canvases = canvas.gameObject.AddComponent<Canvases>();
        // The HUD object itself serves as the input canvas and holds all of the round's on-screen
        // parts.
        canvases.inputCanvas = canvas.gameObject;
        canvases.coinAnim = Obj("CoinPopup", canvas).AddComponent<Animator>();

        var player = Obj("Player");
        var hero = player.AddComponent<Player>();
        // Sixteen hero models, as many as the shop's cars, each built by Model and passed through
        // Engine.Asset.
        player.AddComponent<PlayerSetup>().playerModels = Enumerable.Range(0, 16).Select(i => Engine.Asset(Model("HeroCar" + i))).ToArray();
        player.AddComponent<AudioSource>();
        // Three inactive hit effects hang under the player, each carrying a DeactivateOnTime of
        // half a second.
        hero.hitParticles = Enumerable.Range(1, 3).Select(i =>
        {
            var hit = Obj("Hit" + i, player.transform, false);
            hit.AddComponent<DeactivateOnTime>().time = 0.5f;
            return hit.transform;
        }).ToArray();
        // The particle offsets are 1 unit to each side and half a unit up, with the center one
        // half a unit ahead.
        hero.leftParticles = new Vector3(-1, 0.5f, 0);
        hero.rightParticles = new Vector3(1, 0.5f, 0);
        hero.centerParticles = new Vector3(0, 0.5f, 0.5f);
        // Two bonus icons, shield and then reversed controls, both hidden at the start.
        hero.bonusIcons = new[] { Label("Shield", canvas, "shield", false).gameObject, Label("Reversed", canvas, "reversed controls", false).gameObject };
        hero.roundStart = Art<AudioClip>("round start");
        hero.coinEffect = Art<AudioClip>("coin");
        hero.bonusOff = Art<AudioClip>("bonus off");

        // Lanes 2 units to each side; five cars a step of 1 apart, the nearest level with the
        // hero's ray (0.5 behind him), so a tap hits only the nearest car on that side.
        var traffic = Obj("Traffic");
        var carManager = traffic.AddComponent<CarManager>();
        Obj("LaneLeft", traffic.transform, true, -2, -5.5f);
        Obj("LaneRight", traffic.transform, true, 2, -5.5f);
        carManager.numberOfCars = 5;
        // One wreck object with a 2 second DestroyOnTime serves as the die particles of every
        // traffic car and every fake car.
        var wreck = Engine.Asset(Obj("Wreck"));
        wreck.AddComponent<DestroyOnTime>().time = 2;
        // Sedan, Truck and Bus go through Engine.Asset with box colliders.
        carManager.carPrefabs = new[] { "Sedan", "Truck", "Bus" }.Select(n => Engine.Asset(TrafficCar(n, wreck, true))).ToArray();
        // The fake cars are scene objects built without colliders and left inactive, six in all
        // across the two arrays.
        carManager.fakeCarsOne = Enumerable.Range(1, 3).Select(i => FakeCar("WreckedSedan" + i, wreck)).ToArray();
        carManager.fakeCarsTwo = Enumerable.Range(1, 3).Select(i => FakeCar("WreckedTruck" + i, wreck)).ToArray();

        var bonuses = Obj("Bonuses");
        var bonusManager = bonuses.AddComponent<BonusManager>();
        bonuses.AddComponent<AudioSource>();
        var bonusButton = Btn("Bonus", canvas, null, false);
        bonusManager.bonusUI = bonusButton;
        // The bonus pickup starts inactive under a spawn point placed 12 units ahead.
        bonusManager.bonusObj = Obj("BonusPickup", Obj("BonusSpawn", bonuses.transform, true, 0, 12).transform, false).AddComponent<BonusObj>();
        bonusManager.carHelpersAnimator = Obj("HelperCars", bonuses.transform).AddComponent<Animator>();
        bonusManager.wind = Obj("Wind", bonuses.transform).AddComponent<ParticleSystem>();
        bonusManager.windFast = Obj("WindFast", bonuses.transform).AddComponent<ParticleSystem>();
        // Seven bonus sprites, kept in this order.
        bonusManager.bonusSprites = new[] { "TimeFreeze", "CarHelpers", "Nitro", "Shield", "EngineDeath", "Reverse", "Card" }.Select(Art<Sprite>).ToArray();
        bonusManager.bonusPopupSound = Art<AudioClip>("popup");
        bonusManager.hornEffect = Art<AudioClip>("horn");
        bonusManager.nitroEffect = Art<AudioClip>("nitro");

        var timer = Obj("Timer", canvas);
        var timeManager = timer.AddComponent<TimeManager>();
        // The round timer bar goes up to 300 and the bonus timer up to 10.
        var timeBar = Bar("Time", timer.transform, 300);
        timeManager.bonusSlider = Bar("BonusTime", canvas, 10);
        var timerUI = canvases.timeManagerUI = timer.AddComponent<TimeManagerUI>();
        // The timer's fill Image sits on the time bar; sliderColor and oldSliderColor give light
        // blue and white.
        timerUI.fillImage = timeBar.gameObject.AddComponent<Image>();
        timerUI.sliderColor = new Color(0.5f, 0.8f, 1);
        timerUI.oldSliderColor = new Color(1, 1, 1);
        timerUI.snowflakes = Label("Frozen", canvas, "time frozen", false).gameObject;

        var info = canvases.playerInfoUI = canvas.gameObject.AddComponent<PlayerInfoUI>();
        info.distanceText = Label("Distance", canvas);
        info.cardsAmount = Label("Cards", canvas);

        // The tutorial starts hidden and holds three phrases of 2 seconds each.
        var tutorial = canvases.tutorialPanel = Obj("Tutorial", canvas, false);
        var tutorialText = tutorial.AddComponent<Outputtext>();
        tutorialText.phrase = new[] { "Tutorial1", "Tutorial2", "Tutorial3" };
        tutorialText.time = new[] { 2f, 2f, 2f };
        tutorialText.show = Label("TutorialText", tutorial.transform);

        var over = Obj("GameOver", canvas, false);
        var gameOver = canvases.gameOverUI = over.AddComponent<GameOverUI>();
        // The new-record marker starts hidden inside the game-over panel.
        gameOver.newRecord = Obj("NewRecord", over.transform, false);
        gameOver.distanceText = Label("BestDistance", over.transform);
        gameOver.cardsAmount = Label("CardsEarned", over.transform);
        // StartNewRound gets no listener here and is handed to GameOverUI.
        gameOver.startNewRound = Btn("StartNewRound", over.transform, null);
        // Menu loads scene 1 through GameManager.singleton, which the boot scene created.
        Btn("Menu", over.transform, () => GameManager.singleton.LoadSceneAsync(1));
        // The watch-ad button starts hidden.
        gameOver.rewardedBtn = Btn("WatchAd", over.transform, null, false).gameObject;
        gameOver.rewardedPanel = Obj("RewardPanel", over.transform).AddComponent<Animator>();
    }

    /// <summary>
    /// Each traffic car moves 1 unit per step with 0.05 s per step; when collider is true, its box
    /// is 1.5 wide, 1 high and 0.9 deep and sits half a unit up, so it meets the hero's ray.
    /// </summary>
    static GameObject TrafficCar(string name, GameObject wreck, bool collider)
    {
        var root = Model(name);
        var car = root.AddComponent<Car>();
        car.stepDistance = 1;
        car.timeToStep = 0.05f;
        car.dieParticles = new[] { wreck };
        car.idleParticles = Obj("Exhaust", root.transform).AddComponent<ParticleSystem>();
        if (collider)
        {
            var box = root.AddComponent<BoxCollider>();
            box.center = new Vector3(0, 0.5f, 0);
            box.size = new Vector3(1.5f, 1, 0.9f);
        }
        return root;
    }

    /// <summary>
    /// FakeCar returns the Car component of a collider-less, inactive copy, which Program.Screen
    /// then leaves out of the lanes.
    /// </summary>
    static Car FakeCar(string name, GameObject wreck)
    {
        var fake = TrafficCar(name, wreck, false);
        fake.SetActive(false);
        return fake.GetComponent<Car>();
    }
}
