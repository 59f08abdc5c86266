// The scenes in build order (0 MainMenu, 1 SelectionMenu, 2 GamePlay), built in code as the engine
// would load them: only the objects that the game's scripts look up or hold, with their inspector
// fields set and each button's click pointed at its method. Art and sound are blank placeholders.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The order of these calls fixes the build indices that Engine.LoadScene(int) looks up.
    /// </summary>
    public static void Register()
    {
        Engine.Register("MainMenu", MainMenu);
        Engine.Register("SelectionMenu", SelectionMenu);
        Engine.Register("GamePlay", GamePlay);
    }

    /// <summary>
    /// While Engine.Load builds a scene, SetActive and AddComponent wake nothing; Awake and
    /// OnEnable come only in the refresh after the whole scene exists, so any script's Awake can
    /// look up every object created here.
    /// </summary>
    static GameObject Go(string name, GameObject parent, bool active = true)
    {
        var g = new GameObject(name);
        // With no parent, or a destroyed one, the object stays a root.
        if (parent) g.transform.SetParent(parent.transform);
        g.SetActive(active);
        return g;
    }

    static T Add<T>(string name, GameObject parent, bool active = true) where T : Component => Go(name, parent, active).AddComponent<T>();

    /// <summary>
    /// The listener runs only when the button is clicked while interactable and active in the
    /// hierarchy; a button created with active false can't be clicked until it is shown.
    /// </summary>
    static GameObject Button(string name, GameObject parent, UnityAction click, bool active = true)
    {
        var b = Add<Button>(name, parent, active);
        b.onClick.AddListener(click);
        return b.gameObject;
    }

    static Text Label(string name, GameObject parent) => Add<Text>(name, parent);
    static AudioClip Clip(string name) => new AudioClip { name = name };
    static Sprite Art(string name) => new Sprite { name = name };

    /// <summary>
    /// Tagged MainCamera so that Camera.main finds it; its AudioSource carries the menu music clip.
    /// </summary>
    static void MenuCamera()
    {
        var cam = Go("Main Camera", null);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioSource>().clip = Clip("menu music");
    }

    /// <summary>A progress bar: an Image whose first child is the fill, holding the "N/20" Text.</summary>
    static GameObject TopBar(GameObject parent)
    {
        // The hierarchy is topBar, then progress, then count, so the Text sits under the fill.
        var bar = Add<Image>("topBar", parent).gameObject;
        Label("count", Add<Image>("progress", bar).gameObject);
        return bar;
    }

    /// <summary>
    /// Both buttons of a pair call the same method; index 0 is the On button and index 1 the Off
    /// button.
    /// </summary>
    static GameObject[] Pair(string name, GameObject parent, UnityAction click) =>
        new[] { Button(name + "On", parent, click), Button(name + "Off", parent, click) };

    static void MainMenu()
    {
        MenuCamera();
        var canvas = Go("Canvas", null);
        var menu = Add<MainMenuManager>("MainMenuManager", canvas);
        menu.gameObject.AddComponent<S_AdsOnEnable>().Select_Banner = S_AdsOnEnable.Banner_Ad.Show;
        menu.ButtonSound = Clip("click");
        menu.dialogeSound = Clip("dialog");
        menu.musicBtn = Pair("Music", canvas, menu.musicOnOff);
        menu.soundBtn = Pair("Sound", canvas, menu.soundOnOff);
        menu.loading = Go("Loading", canvas, false);
        menu.topBar = TopBar(canvas);
        // Dialoges and each dialog beneath it start inactive, so a dialog shows only when both it
        // and Dialoges are active.
        menu.Dialoges = Go("Dialoges", canvas, false);
        var exit = Go("Exit", menu.Dialoges, false);
        exit.AddComponent<S_AdsOnEnable>().Select_Ad = S_AdsOnEnable.Interstitial_Ads.Show;
        Button("Yes", exit, menu.OnYes);
        Button("No", exit, menu.OnNo);
        var setting = Go("Setting", menu.Dialoges, false);
        setting.AddComponent<S_AdsOnDisable>().Select_Banner = S_AdsOnDisable.Banner_Ad.Hide;
        menu.qualitySlider = Add<Slider>("Quality", setting);
        Button("Close", setting, () => menu.OnSetting(false));
        Button("Play", canvas, menu.OnPlay);
        Button("MoreApps", canvas, menu.OnMoreApps);
        Button("RateUs", canvas, menu.OnRateUs);
        Button("Quit", canvas, () => menu.OnExit(true));
        Button("Settings", canvas, () => menu.OnSetting(true));

        // Ads is a root of its own, outside the Canvas.
        var ads = new GameObject("Ads");
        ads.AddComponent<S_AdsSetting>();
        // The IAP is looked up, not added, so this relies on adding S_AdsSetting having put an IAP
        // on the same object; without one, iap is null and the product loop below throws.
        var iap = ads.GetComponent<Sdkbox.IAP>();
        var shop = ads.AddComponent<S_IAP_Handler>();
        // These names are the keys BuyProduct matches; none is marked paid, so buying any of them
        // reports a failure.
        foreach (var (name, price) in new[] { ("removead", "0.99"), ("unlockall", "1.99"), ("offerone", "2.99"), ("offertwo", "4.99") })
            iap.products.Add(new Sdkbox.Product { name = name, price = price });
        // Every callback is set during the build, before the first frame, in which IAP's Start
        // calls onInitialized.
        iap.onInitialized = shop.onInitialized;
        iap.onSuccess = shop.onSuccess;
        iap.onFailure = shop.onFailure;
        iap.onCanceled = shop.onCanceled;
        iap.onRestored = shop.onRestoredCallback;
        iap.onProductRequestSuccess = shop.onProductRequestSuccess;
        iap.onProductRequestFailure = shop.onProductRequestFailure;
        iap.onRestoreComplete = shop.onRestoreComplete;
        // The strings passed to OnPurchase must equal the product names above, or BuyProduct
        // reports an unknown product.
        shop.RemoveAd_Button = Button("RemoveAds", canvas, () => shop.OnPurchase("removead"));
        shop.UnlockLevels_Button = Button("UnlockAll", canvas, () => shop.OnPurchase("unlockall"));
        Button("Restore", canvas, shop.OnRestore);
        Button("Products", canvas, shop.getProducts);
        Button("Refresh", canvas, shop.Refresh);

        // The Image goes on the button's own object so that Button.image finds it.
        var promotion = Add<Button>("Promotion", canvas);
        promotion.gameObject.AddComponent<Image>();
        Add<S_MoreGames>("MoreGames", canvas).Promotion_Button = promotion;

        var links = Add<S_AdsOnClick>("AdsOnClick", canvas);
        Button("ShowAd", canvas, links.ShowInterstitialAd);
        Button("Banner", canvas, links.ShowBannerAd);
        Button("ClearData", canvas, links.ClearPlayPref);
        Button("Store", canvas, () => links.OpenURL("https://play.google.com/store/apps/details?id=com.example.drivinggame"));
        Button("Reload", canvas, () => links.loadScene(0));
    }

    static void SelectionMenu()
    {
        MenuCamera();
        var canvas = Go("Canvas", null);
        var menu = Add<SelectionMenuManager>("SelectionMenuManager", canvas);
        var reward = menu.gameObject.AddComponent<S_Rewardedvideo>();
        menu.ButtonSound = Clip("click");
        menu.musicBtn = Pair("Music", canvas, menu.musicOnOff);
        menu.soundBtn = Pair("Sound", canvas, menu.soundOnOff);
        menu.LoadingDialogue = Go("Loading", canvas, false);
        // Twenty slots, filled ten per screen by the loops below.
        menu.levels = new GameObject[20];
        for (int s = 0; s < 2; s++)
        {
            // The type argument gives the screen a RectTransform so anchoredPosition can be set:
            // the first screen sits at -110 and is active, the second sits at 1766 and starts
            // inactive.
            var screen = new GameObject("Screen" + (s + 1), typeof(RectTransform));
            screen.transform.SetParent(canvas.transform);
            screen.GetComponent<RectTransform>().anchoredPosition = new Vector2(s == 0 ? -110 : 1766, 0);
            screen.SetActive(s == 0);
            menu.SecreenList.Add(screen);
            for (int i = s * 10; i < s * 10 + 10; i++)
            {
                // A C# for loop shares one variable across iterations; without this copy, every
                // level button clicked after the loop would call SelectLevel(20).
                int level = i;
                menu.levels[i] = Button("Level" + (i + 1), screen, () => menu.SelectLevel(level));
                // Each level button gets a Lock child and an inactive wv button that asks for the
                // selection reward.
                Go("Lock", menu.levels[i]);
                Button("wv", menu.levels[i], () => reward.ShowRewardedVideo("selection"), false);
            }
        }
        Button("Left", canvas, menu.OnLeftArrowClick);
        Button("Right", canvas, menu.OnRightArrowClick);
        menu.settingDialoge = Go("Setting", canvas, false);
        menu.qualitySlider = Add<Slider>("Quality", menu.settingDialoge);
        Button("Close", menu.settingDialoge, () => menu.OnSetting(false));
        Button("Settings", canvas, () => menu.OnSetting(true));
        menu.topBar = TopBar(canvas);
        // The same NoVideo object is held by both the reward script and the menu.
        reward.NovideoAvlaible_Dialog = menu.noVideoDialoge = Go("NoVideo", canvas, false);
        Button("OK", menu.noVideoDialoge, menu.OnOkNoReward);
        Button("Back", canvas, menu.OnBack);
        Button("RateUs", canvas, menu.rateUs);
        Button("MoreGames", canvas, menu.moreGame);
    }

    /// <summary>A result dialog with its "t/level" line and its Restart and Home buttons.</summary>
    static GameObject Dialog(string name, GameObject parent, GameManager gm)
    {
        // Result dialogs start inactive, and their Text sits at t/level under the dialog.
        var d = Go(name, parent, false);
        Label("level", Go("t", d));
        Button("Restart", d, gm.onRestart);
        Button("Home", d, gm.onHome);
        return d;
    }

    static void GamePlay()
    {
        var canvas = Go("Canvas", null);
        // One root object carries the game manager, the control switcher, an audio source and the
        // reward script.
        var game = Go("GameManager", null);
        var gm = game.AddComponent<GameManager>();
        var controls = game.AddComponent<CustomControls>();
        game.AddComponent<AudioSource>();
        var reward = game.AddComponent<S_Rewardedvideo>();
        // The LevelManager has its own root object; gm.lm and lm are the same component.
        var lm = gm.lm = Add<LevelManager>("LevelManager", null);
        gm.d = Art("D");
        gm.n = Art("N");
        gm.r = Art("R");
        gm.ButtonSound = Clip("click");
        gm.DialogeSound = Clip("dialog");
        gm.gearBox = Add<Scrollbar>("GearBox", canvas);
        Add<Image>("icon", Go("handle", gm.gearBox.gameObject));
        gm.healthBar = Go("healthBar", canvas);
        Add<Image>("health", gm.healthBar);
        // One timer object, with its timeReverse script, is shared by the game and level managers;
        // the RCC camera below is shared the same way.
        gm.timer = lm.timer = Label("timer", canvas).gameObject;
        gm.timer.AddComponent<timeReverse>();
        gm.RCCCamera = lm.RCCCamera = Add<RCC_Camera>("RCCCamera", null).gameObject;
        var rcc = gm.RCCCanvas = Add<RCC_MobileButtons>("RCCCanvas", canvas).gameObject;
        // Of the control objects, LeftRightButton, SteeringWheel, LeftMove and RightMove start
        // active, while SteeringButton and MobileTiltButton start hidden.
        controls.SteeringButton = Go("SteeringButton", rcc, false);
        controls.LeftRightButton = Go("LeftRightButton", rcc);
        controls.MobileTiltButton = Go("MobileTiltButton", rcc, false);
        controls.SteeringWheel = Go("SteeringWheel", rcc);
        controls.LeftMove = Go("LeftMove", rcc);
        controls.RightMove = Go("RightMove", rcc);
        Button("ChangeControl", rcc, controls.ChangeControl);
        gm.fade = Add<Image>("fade", canvas, false).gameObject;
        gm.fadeRed = Add<Image>("fadeRed", canvas, false).gameObject;
        gm.loading = Go("Loading", canvas, false);

        var dialogs = gm.Dialoges = Go("Dialoges", canvas, false);
        var watch = Go("WatchVideo", dialogs, false);
        Add<Image>("filler", watch);
        Label("msg", watch);
        // The three reward buttons start hidden and differ only in the tag string they pass to
        // ShowRewardedVideo.
        Button("nowHealth", watch, () => reward.ShowRewardedVideo("health"), false);
        Button("nowTime", watch, () => reward.ShowRewardedVideo("time"), false);
        Button("nowFuel", watch, () => reward.ShowRewardedVideo("fuel"), false);
        Button("Later", watch, gm.onLaterVid);
        var complete = Dialog("LevelComplete", dialogs, gm);
        Button("Next", complete, gm.onNext);
        complete.AddComponent<S_AdsOnEnable>().Select_Ad = S_AdsOnEnable.Interstitial_Ads.Show;
        // The final dialog gets RateUs and MoreGames in place of Next and has no ad setting.
        var final = Dialog("LevelCompleteFinal", dialogs, gm);
        Button("RateUs", final, gm.rateUs);
        Button("MoreGames", final, gm.moreGame);
        // LevelFailed keeps only Restart and Home and gets the same interstitial setting as
        // LevelComplete.
        Dialog("LevelFailed", dialogs, gm).AddComponent<S_AdsOnEnable>().Select_Ad = S_AdsOnEnable.Interstitial_Ads.Show;
        var pause = Dialog("PauseD", dialogs, gm);
        Label("msg", pause);
        Button("Resume", pause, gm.onResume);
        reward.NovideoAvlaible_Dialog = gm.novidDialoge = Go("NoVideo", canvas, false);
        Button("OK", gm.novidDialoge, gm.onNovidOk);

        // The speed meter is held by no field here.
        Add<Slider>("kphMeter", canvas);
        Button("Pause", canvas, gm.onPause);
        Button("Engine", canvas, lm.onEngine);
        lm.levelno = Go("levelno", canvas);
        var bar = Add<Image>("fill", Go("bar", lm.levelno)).gameObject;
        // Twenty inactive children named 1 to 20 sit under levelno/bar/fill.
        for (int i = 1; i <= 20; i++) Go("" + i, bar, false);
        lm.mode = Go("mode", canvas);
        Label("label", lm.mode);
        lm.fuelneedle = Go("fuelneedle", canvas);
        // One parking sign, inactive with fill 0, is shared by the parking script of every level,
        // and so is the wrong-way message.
        var sign = Add<Image>("parkingSign", canvas, false);
        sign.fillAmount = 0;
        var wrong = Go("wrongWay", canvas, false);
        lm.miniMapTarget = Add<bl_MiniMap>("MiniMap", canvas).gameObject;
        lm.objectiveDialoge = Go("objectiveDialoge", canvas, false);
        var panel = Go("panel", lm.objectiveDialoge);
        // Close starts not interactable, so clicks on it do nothing until a script sets
        // interactable.
        Button("Close", panel, lm.onCloseObjective).GetComponent<Button>().interactable = false;
        Label("objective", panel);

        lm.levels = Go("levels", null);
        lm.cars = new GameObject[20];
        for (int i = 0; i < 20; i++)
        {
            // Every level starts inactive, so until one is activated the player's car lookup finds
            // no active Player and "drive" is unknown.
            var level = Go("Level" + (i + 1), lm.levels, false);
            var car = lm.cars[i] = Go("Car", level);
            car.tag = "Player";
            car.AddComponent<RCC_CarControllerV3>();
            car.AddComponent<VehicleControl>();
            car.AddComponent<BoxCollider>();
            car.AddComponent<AudioSource>().clip = Clip("engine");
            var front = Go("Front", car);
            // Front has its own collider and the tag wrong, apart from the car body's collider.
            front.tag = "wrong";
            front.AddComponent<BoxCollider>();
            var wheel = Go("Wheel", car);
            // The wheel sits at (0, 1, 0.5) and the grips 0.2 to either side of it; these are the
            // objects handed to the driver's IK fields below.
            wheel.transform.position = new Vector3(0, 1, 0.5f);
            var ik = Add<IKControl>("Driver", car);
            ik.ikActive = true;
            ik.lookObj = wheel.transform;
            ik.leftHandObj = Go("LeftGrip", wheel).transform;
            ik.rightHandObj = Go("RightGrip", wheel).transform;
            ik.leftHandObj.position = new Vector3(-0.2f, 1, 0.5f);
            ik.rightHandObj.position = new Vector3(0.2f, 1, 0.5f);
            var parking = Go("Parking", level);
            parking.AddComponent<BoxCollider>();
            var park = parking.AddComponent<parkingScript>();
            park.parkingSignImage = sign.gameObject;
            park.wrongMsg = wrong;
            // i counts from zero: i 2 gives Level3 a passenger, i 10 to 14 give Level11 to Level15
            // a key and gate, and i 15 to 19 give Level16 to Level20 a hint.
            if (i == 2) Passenger(level, car);
            if (i >= 10 && i < 15) Key(level);
            if (i >= 15) Hint(level);
        }
        // Wall and Road are roots shared by all levels, and the road is tagged road.
        Go("Wall", null).AddComponent<BoxCollider>();
        var road = Go("Road", null);
        road.tag = "road";
        road.AddComponent<BoxCollider>();
    }

    static void Passenger(GameObject level, GameObject car)
    {
        var passenger = Go("Passenger", level);
        passenger.AddComponent<Animator>();
        passenger.AddComponent<BoxCollider>();
        var control = passenger.AddComponent<PassangerControl>();
        // The in-car passenger waits, inactive, inside the car.
        control.InCarPassenger = Go("InCarPassenger", car, false);
        control.camera = Go("PassengerCamera", level);
        control.camera.AddComponent<Camera>();
    }

    static void Key(GameObject level)
    {
        var key = Go("Key", level);
        key.AddComponent<SpriteRenderer>();
        key.AddComponent<BoxCollider>();
        key.AddComponent<bl_MiniMapItem>().Icon = Art("key");
        var control = key.AddComponent<KeyControl>();
        // OpenGate starts hidden and Gate starts shown.
        control.toOpen = Go("OpenGate", level, false);
        control.toClose = Go("Gate", level);
        control.Camera = Go("KeyCamera", level, false);
        control.Camera.AddComponent<Camera>();
        control.messageDialouge = Go("KeyMessage", level, false);
        // This OK button gets no listener here.
        Add<Button>("OK", Go("panel", control.messageDialouge));
    }

    static void Hint(GameObject level)
    {
        var hint = Go("Hint", level);
        hint.AddComponent<BoxCollider>();
        // The hint text is placed under the level, not under the hint, and starts inactive.
        var text = Add<Text>("HintText", level, false);
        // Graphic.color is a field, so setting .a changes the stored colour in place; through a
        // property this line would not compile. The text is fully transparent, and Show lists
        // "alpha 0" for it once it is active.
        text.color.a = 0;
        hint.AddComponent<detector>().gb = text.gameObject;
    }
}
