// The one scene of the game, built in code the way the Unity scene wires it: every object and
// component the scripts reach, with the inspector values they read. Art is blank placeholders.
using Assets.Scripts;
using FreeDraw;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the whole scene in code. Host registers Build under Name with SceneManager, so Build runs
/// when that scene loads, not when the class is first used.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// The key under which Host registers Build with SceneManager.
    /// </summary>
    public const string Name = "Main";

    /// <summary>
    /// Tag and position are set before parenting and activation, so x and y are given in world
    /// terms. Callers add components after this returns, so an object made inactive gets its
    /// components while already inactive.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true, string tag = "Untagged", float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.position = new Vector3(x, y, 0);
        if (parent != null) go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// A UI Text on its own object with a starting text. A null parent leaves it at the root.
    /// </summary>
    static Text Label(string name, GameObject parent, string text = "")
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// AlphaChange.setAlpha looks up the Image on the same object, so both components are added
    /// together here.
    /// </summary>
    static GameObject Button(string name, GameObject parent, bool active = true, string tag = "Untagged")
    {
        GameObject button = Make(name, parent, active, tag);
        button.AddComponent<Image>();
        button.AddComponent<AlphaChange>();
        return button;
    }

    /// <summary>
    /// A blank 1×1 sprite. Its name is the only thing telling one placeholder from another, for
    /// example when shown through the get command.
    /// </summary>
    static Sprite Art(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        sprite.name = name;
        return sprite;
    }

    static AudioClip Sound(string name) { return new AudioClip { name = name }; }

    /// <summary>
    /// The template object carries a SpriteRenderer, plus a Star when withStar is set. Player's
    /// prefab fields hold the transform that Engine.MakePrefab returns.
    /// </summary>
    static Transform Prefab(string name, bool withStar = false)
    {
        GameObject go = Make(name);
        go.AddComponent<SpriteRenderer>();
        if (withStar) go.AddComponent<Star>();
        return Engine.MakePrefab(go).transform;
    }

    /// <summary>
    /// Pickups have no parent and differ only by name, tag and position. Each one is a trigger
    /// circle collider.
    /// </summary>
    static GameObject Pickup(string name, string tag, float x, float y)
    {
        GameObject pickup = Make(name, null, true, tag, x, y);
        pickup.AddComponent<CircleCollider2D>().isTrigger = true;
        return pickup;
    }

    /// <summary>
    /// Later steps read fields filled by earlier ones: the store's buttons are parented to
    /// cam.storeView, Handle reuses player.mat, and the badges and LNLink hang under
    /// ui.rewardsView. The server address reaches APIHandler, whose Start asks serverAddress +
    /// "/hub".
    /// </summary>
    public static void Build(string serverAddress)
    {
        Make("DataService").AddComponent<DataService>();
        Make("LangCont").AddComponent<LangCont>();
        Make("API").AddComponent<APIHandler>().serverAddress = serverAddress;
        GameObject music = Make("Music");
        // The Music component's theMusic is the AudioSource on the same object.
        music.AddComponent<Music>().theMusic = music.AddComponent<AudioSource>();
        Make("GameItems").AddComponent<GameItems>();

        // The world.
        GameObject playerObject = Make("Player", null, true, "Player");
        // At mass 100 the player is ten times the Weight's mass of 10.
        Rigidbody2D body = playerObject.AddComponent<Rigidbody2D>();
        body.mass = 100;
        playerObject.AddComponent<SpriteRenderer>().sprite = Art("halfMonkey");
        // Kept in a local so it can be handed to player.effects further down.
        AudioSource effects = playerObject.AddComponent<AudioSource>();
        playerObject.AddComponent<BoxCollider2D>();
        playerObject.AddComponent<CircleCollider2D>();
        playerObject.AddComponent<PolygonCollider2D>();
        // The Weight sits at (-1, 0) and is handed to player.weight.
        GameObject weight = Make("Weight", null, true, "Untagged", -1, 0);
        weight.AddComponent<Rigidbody2D>().mass = 10;
        GameObject ground = Make("Ground", null, true, "Ground", 0, -5);
        ground.AddComponent<BoxCollider2D>();
        GameObject checky = Pickup("checky", "checky", 3, 0);
        // Named Banana1 to Banana3, all tagged Banana, at x = 5, 10 and 15 with y = 1.
        for (int i = 1; i <= 3; i++) Pickup("Banana" + i, "Banana", 5 * i, 1);
        Pickup("Coin", "Coin", 20, 2);
        Pickup("CoinSilver", "CoinSilver", 25, 2);
        // This one transform is given to both player.theAuror and player.auror.
        GameObject aura = Make("Aura");
        GameObject powerUpType = Make("PowerUpType");
        // The four ropes sit at x = 0, 6, 12 and 18. Cam.grabToClosest hinges the player to a
        // rope's Rigidbody2D only within grabReach (3 by default). For example, the player starts
        // at (0, 0), so Rope1 is at distance 0 and is the one chosen.
        GameObject[] ropes = new GameObject[4];
        for (int i = 0; i < ropes.Length; i++)
        {
            ropes[i] = Make("Rope" + (i + 1), null, true, "Rope", 6 * i, 0);
            ropes[i].AddComponent<Rigidbody2D>();
        }
        GameObject[] birds = new GameObject[3];
        // Bird0 to Bird2, all at (0, 8), later set as player.bird0 to bird2.
        for (int i = 0; i < birds.Length; i++) birds[i] = Make("Bird" + i, null, true, "Untagged", 0, 8);

        // The views.
        GameObject cameraObject = Make("MainCamera", null, true, "MainCamera");
        // Overrides Make's z of 0 so the camera sits in front of the z = 0 plane.
        cameraObject.transform.position = new Vector3(0, 0, -10);
        Camera camera = cameraObject.AddComponent<Camera>();
        Cam cam = cameraObject.AddComponent<Cam>();
        cam.mainCamera = camera;
        cam.mainMenu = Make("MainMenu");
        // Cam reads these objects' names as flags: play() renames showMenu to "false", and
        // hideButtons renames showButtons to "false". Both start as objects named "true".
        cam.showMenu = Make("true");
        cam.showButtons = Make("true");
        // The six power-up buttons below are active themselves but stay hidden while this parent
        // is inactive.
        cam.powerUpsView = Make("PowerUpsView", null, false);
        cam.powerUpsViewText = Make("PowerUpsViewText", cam.powerUpsView);
        cam.jetPowerUpImageSmall = Button("JetButton", cam.powerUpsView);
        cam.bananaPowerUpImageSmall = Button("BananaButton", cam.powerUpsView);
        cam.springPowerUpImageSmall = Button("SpringButton", cam.powerUpsView);
        cam.gliderPowerUpImageSmall = Button("GliderButton", cam.powerUpsView);
        cam.bombPowerUpImageSmall = Button("BombButton", cam.powerUpsView);
        cam.mushroomPowerUpImageSmall = Button("MushroomButton", cam.powerUpsView);
        // Cam.Update overwrites the "0m" text with the flown distance plus "m".
        cam.currentDistance = Label("CurrentDistance", null, "0m");
        cam.currentBananas = Label("CurrentBananas", null, "0");
        // Left empty; Cam.Start fills it through setPlaysNum.
        cam.playsNumText = Label("PlaysNum", null);
        // Cam.Update does nothing while storeView is active.
        cam.storeView = Make("StoreView", null, false);
        cam.storeDistance = Label("StoreDistance", cam.storeView);
        cam.storeBananas = Label("StoreBananas", cam.storeView);
        cam.storeBonus = Label("StoreBonus", cam.storeView);
        cam.highscoreText = Label("Highscore", cam.storeView);
        cam.storeViewSwingThing = Make("SwingStoreView", null, false);
        cam.storeSwing = Label("StoreSwing", cam.storeViewSwingThing);
        cam.storeBananasSwing = Label("StoreBananasSwing", cam.storeViewSwingThing);
        cam.highscoreTextSwing = Label("HighscoreSwing", cam.storeViewSwingThing);
        cam.alertView = Make("AlertView", null, false);
        cam.alertText = Label("AlertText", cam.alertView);
        cam.alertButton = Make("AlertButton", cam.alertView);
        cam.alertButtonText = Label("AlertButtonText", cam.alertButton);
        // The order must match Cam.letterKeys, because showLetters pairs marks[i] with keys[i].
        // Each letter also names its mark (MarkS…) and its Cam field (sLetterGame…).
        string[] letters = { "s", "a", "r", "u", "t", "o", "b", "i" };
        cam.letters = new GameObject[letters.Length];
        for (int i = 0; i < letters.Length; i++)
        {
            cam.letters[i] = Make("Mark" + letters[i].ToUpper(), cam.storeView, false);
            // The field name is built as letter + "LetterGame". The pickups sit at x = 30 + 5i and
            // y = 3, so "s" is at 30 and "i" (index 7) at 65.
            typeof(Cam).GetField(letters[i] + "LetterGame").SetValue(cam, Pickup(letters[i] + "Letter", letters[i] + "Letter", 30 + 5 * i, 3));
        }
        // "i2" tells the second i apart: SwingMarkI2, i2SwingLetterGame. The order must match
        // Cam.swingLetterKeys.
        string[] swingLetters = { "b", "i", "t", "c", "o", "i2", "n" };
        cam.swingLetters = new GameObject[swingLetters.Length];
        for (int i = 0; i < swingLetters.Length; i++)
        {
            cam.swingLetters[i] = Make("SwingMark" + swingLetters[i].ToUpper(), cam.storeViewSwingThing, false);
            // Swing letters sit at x = 3 + 6i and y = 4, giving 3, 9, … 39.
            typeof(Cam).GetField(swingLetters[i] + "SwingLetterGame").SetValue(cam, Pickup(swingLetters[i] + "SwingLetter", swingLetters[i] + "SwingLetter", 3 + 6 * i, 4));
        }
        cam.ropes = ropes;
        cam.heartCount = 1;
        // This is only the fallback: Cam.Start replaces it with the "playsNum" pref when that pref
        // exists.
        cam.playsNum = 5;
        cam.bonusToAdd = 10;
        cam.bananaBuyPrice = 10;
        cam.smallTipAmount = 100;
        cam.largeTipAmount = 1000;
        // Once the flown distance reaches 100, Cam.Update sets the hasBadgeChannelStep1 pref.
        cam.getChannelDist = 100;
        cam.cameraDistOffset = 10;

        Player player = playerObject.AddComponent<Player>();
        player.player = playerObject.transform;
        player.camera = camera;
        player.weight = weight;
        player.checky = checky;
        player.powerUpType = powerUpType;
        player.bird0 = birds[0];
        player.bird1 = birds[1];
        player.bird2 = birds[2];
        player.theAuror = aura.transform;
        // Only the Stars prefab carries a Star component.
        player.stars = Prefab("Stars", true);
        player.jet = Prefab("Jet");
        player.dust = Prefab("Dust");
        player.poof = Prefab("Poof");
        player.explosion = Prefab("Explosion");
        player.auror = aura.transform;
        player.SprinyMat = new PhysicsMaterial2D { name = "Springy" };
        player.mat = new PhysicsMaterial2D { name = "Monkey" };
        player.fireButtonTexture = new Texture2D(1, 1) { name = "fire" };
        player.detonateButtonTexture = new Texture2D(1, 1) { name = "detonate" };
        player.guiStyleFlash = new GUIStyle();
        player.guiStyleFlashSmall = new GUIStyle();
        player.effects = effects;
        // Every public Sprite or AudioClip field of Player gets a blank asset named after the
        // field, so new fields of those types are filled without edits here. None of the fields
        // assigned above has either type, so nothing set earlier is overwritten.
        foreach (System.Reflection.FieldInfo field in typeof(Player).GetFields())
        {
            if (field.FieldType == typeof(Sprite)) field.SetValue(player, Art(field.Name));
            if (field.FieldType == typeof(AudioClip)) field.SetValue(player, Sound(field.Name));
        }

        // Handle shares the camera and the "Monkey" physics material with the player.
        Handle handle = Make("Handle").AddComponent<Handle>();
        handle.camera = camera;
        handle.mat = player.mat;
        foreach (System.Reflection.FieldInfo field in typeof(Handle).GetFields())
            if (field.FieldType == typeof(Sprite)) field.SetValue(handle, Art(field.Name));

        // The store.
        StoreViewController store = Make("Store").AddComponent<StoreViewController>();
        store.rakuGakiButton = Button("RakuGakiButton", cam.storeView);
        store.drawButton = Button("DrawButton", cam.storeView);
        store.bananaPriceText = Label("BananaPriceText", cam.storeView);
        store.smallTip = Button("SmallTip", cam.storeView);
        store.smallTipText = Label("SmallTipText", store.smallTip);
        store.largeTip = Button("LargeTip", cam.storeView);
        store.largeTipText = Label("LargeTipText", store.largeTip);
        // The button is built inline as the label's parent; only its text is kept on the store.
        store.smallTipSwingText = Label("SmallTipSwingText", Button("SmallTipSwing", null, true, "smallTipSwing"));
        store.largeTipSwingText = Label("LargeTipSwingText", Button("LargeTipSwing", null, true, "largeTipSwing"));

        // Rewards, badges, dialogs and the drawing mode.
        UIScripts ui = Make("UI").AddComponent<UIScripts>();
        ui.alertConf = Make("AlertConf", null, false);
        ui.alertConfText = Label("AlertConfText", ui.alertConf);
        // denryuOuter starts inactive, so everything placed under it starts hidden with it.
        ui.denryuOuter = Make("Denryu", null, false);
        ui.nodeUriView = Make("NodeUriView", null, false);
        ui.nodeUriField = Make("NodeUriField", ui.nodeUriView).AddComponent<InputField>();
        ui.otherLapps = Label("OtherLapps", ui.nodeUriView);
        ui.getStartedButton = Label("GetStarted", ui.denryuOuter);
        ui.descriptionTitle = Label("DescriptionTitle", ui.denryuOuter);
        ui.descriptionText = Label("DescriptionText", ui.denryuOuter);
        ui.rewardsView = Make("RewardsView", ui.denryuOuter, false);
        ui.lightningInstructions = Make("LightningInstructions", ui.denryuOuter, false);
        ui.recommenedLapps = Make("RecommendedLapps", ui.denryuOuter, false);
        // badge1Loading starts hidden, while badge1Instructions is visible whenever rewardsView
        // is.
        ui.badge1Loading = Make("Badge1Loading", ui.rewardsView, false);
        ui.badge1Instructions = Make("Badge1Instructions", ui.rewardsView);
        // Fills badge1… to badge3… fields by name through reflection. The fade views, titles and
        // texts go under rewardsView; the Got views sit at the root, inactive.
        for (int i = 1; i <= 3; i++)
        {
            typeof(UIScripts).GetField("badge" + i + "FadeView").SetValue(ui, Make("Badge" + i + "FadeView", ui.rewardsView));
            typeof(UIScripts).GetField("badge" + i + "GotView").SetValue(ui, Make("Badge" + i + "GotView", null, false));
            typeof(UIScripts).GetField("badge" + i + "Title").SetValue(ui, Label("Badge" + i + "Title", ui.rewardsView));
            typeof(UIScripts).GetField("badge" + i + "Text").SetValue(ui, Label("Badge" + i + "Text", ui.rewardsView));
        }

        LNLink link = Make("LNLink").AddComponent<LNLink>();
        link.linkButton = Make("LinkButton", ui.rewardsView);
        link.linkButtonText = Label("LinkButtonText", link.linkButton);
        // The unlink button starts hidden, with the text "Unlink".
        link.unLinkButton = Make("UnlinkButton", ui.rewardsView, false);
        link.unLinkButtonText = Label("UnlinkButtonText", link.unLinkButton, "Unlink");

        ui.drawingStuff = Make("DrawingStuff", null, false);
        GameObject board = Make("DrawingBoard", ui.drawingStuff);
        ui.drawingBoard = board.AddComponent<SpriteRenderer>();
        // A 64×64 texture at 8 pixels per unit makes an 8×8 unit board, pivoted at its centre.
        ui.drawingBoard.sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f), 8);
        board.AddComponent<Drawable>();
        DrawingSettings tools = Make("DrawingTools", ui.drawingStuff).AddComponent<DrawingSettings>();
        tools.loadingText = Make("LoadingText", ui.drawingStuff);
        tools.satText = Label("SatText", ui.drawingStuff);
    }
}
