// The scenes Unity's editor would have authored for the game, built in code from the game's own
// components with the values an inspector would hold: Init, Menu, and one small level layout used for
// every name in GameConstantes.Levels. Objects are made dormant; the game's Awake/OnEnable run when a
// builder returns.
using System.Collections.Generic;
using Anima2D;
using EZCameraShake;
using PlanarMeshGenerator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    public static partial class Scenes
    {
        /// <summary>
        /// Scene names as registered with EngineHost. The level builders are registered under the
        /// names in GameConstantes.Levels instead.
        /// </summary>
        public const string Init = "Init", Menu = "Menu";
        /// <summary>The level that asks the player to rate the game.</summary>
        public const string RateLevel = "Level_W01_S05";

        /// <summary>Registers the Resources and the scenes (Init first, so it is build index 0).</summary>
        public static void Register()
        {
            // This setup comes before any scene builder is handed to EngineHost. BuildMenu,
            // BuildLevel and Block read worldPanelPrefab, levelButtonPrefab, itemPrefabs and wood
            // when they run.
            RegisterResources();
            BuildPrefabs();
            // The project's Script Execution Order: the level end reads what every moving body's Update reported this frame.
            EngineHost.SetExecutionOrder(typeof(MissionsManager), 100);
            EngineHost.RegisterScene(Init, BuildInit);
            EngineHost.RegisterScene(Menu, BuildMenu);
            // Every level name maps to the same BuildLevel. Only RateLevel gets a lambda that
            // builds the level and then RatePrompt in one builder call. For "Level_W01_S05" the
            // Rate object is built beside the level's own objects; for any other name, BuildLevel
            // is registered as it is.
            foreach (string level in GameConstantes.Levels) EngineHost.RegisterScene(level, level == RateLevel ? () => { BuildLevel(); RatePrompt(); } : BuildLevel);
        }

        /// <summary>The first scene: the global singletons, and InitScene, which opens the menu behind its loading panel.</summary>
        static void BuildInit()
        {
            // The three singletons are root objects with no parent, made ahead of Init.
            Node("IAPManager", null, typeof(IAPManager));
            Node("AdsBehaviour", null, typeof(AdsBehaviour));
            Node("ErrorManager", null, typeof(ErrorManager));
            // UIManager and InitScene share the one Init object.
            GameObject init = Node("Init", null, typeof(UIManager), typeof(InitScene));
            // Fields passed to EngineHost.SetField are named by string, so a rename of the field
            // in its component is not caught at compile time. The loading panel built here is a
            // child of Init.
            EngineHost.SetField(init.GetComponent<UIManager>(), "loadingPanel", LoadingScreen(init.transform));
        }

        static void BuildMenu()
        {
            // The menu root holds MenuUIManager and MenuBehavior and is sized to the whole screen.
            GameObject menu = Ui("Menu", null, typeof(MenuUIManager), typeof(MenuBehavior));
            ((RectTransform)menu.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            MenuUIManager ui = menu.GetComponent<MenuUIManager>();
            // The loading panel and the leave prompt are children of the menu root, not of Home.
            // They are therefore not hidden when Home is swapped for the settings or shop panel.
            EngineHost.SetField(ui, "loadingPanel", LoadingScreen(menu.transform));
            LeavePanel(menu.transform);

            GameObject home = Ui("Home", menu.transform);
            // Worlds is as wide as the screen and 70 percent of its height, e.g. 720 gives 504.
            GameObject worlds = Ui("Worlds", home.transform);
            ((RectTransform)worlds.transform).sizeDelta = new Vector2(Screen.width, Screen.height * 0.7f);
            WorldsWiewContentManager content = worlds.AddComponent<WorldsWiewContentManager>();
            content.rectTransform = (RectTransform)worlds.transform;
            content.worldPanel = worldPanelPrefab;
            content.levelButton = levelButtonPrefab;
            content.speed = 10f;
            // Previous and Next sit on Home, not inside Worlds. Their Button objects are kept by
            // content, and their clicks are wired to its PreviousPanel and NextPanel.
            content.previousButton = Btn(home.transform, "Previous", content.PreviousPanel);
            content.nextButton = Btn(home.transform, "Next", content.NextPanel);

            GameObject settings = Panel(menu.transform, "SettingsPanel");
            ChangeCulture culture = settings.AddComponent<ChangeCulture>();
            // The language label starts empty; nothing in this builder fills it.
            EngineHost.SetField(culture, "currentCultureText", Txt(settings.transform, "Language", ""));
            Btn(settings.transform, "PreviousLanguage", culture.PreviousCulure);
            Btn(settings.transform, "NextLanguage", culture.NextCulure);
            ChangeSoundsVolume volumes = settings.AddComponent<ChangeSoundsVolume>();
            EngineHost.SetField(volumes, "sliderMusic", Sld(settings.transform, "Music", 1f, false));
            EngineHost.SetField(volumes, "sliderFX", Sld(settings.transform, "Effects", 1f, false));
            QualitySlider quality = settings.AddComponent<QualitySlider>();
            // QualitySettings.names.Length - 1 is the index of the last quality level, e.g. 5 with
            // six levels. This is the only slider here built with true as the last argument.
            quality.qualitySlider = Sld(settings.transform, "Quality", QualitySettings.names.Length - 1, true);
            // The listener drops the slider value and calls ChangeQualityLevel with no argument.
            quality.qualitySlider.onValueChanged.AddListener(value => quality.ChangeQualityLevel());
            ResetTutos tutos = settings.AddComponent<ResetTutos>();
            Btn(settings.transform, "ResetTutos", tutos.RestTutos);
            // RestGame runs first and LoadMenu second.
            Btn(settings.transform, "ResetGame", () => { ui.RestGame(); ui.LoadMenu(); });
            // Settings and Home replace each other through Swap: each panel's button hides its own
            // panel and shows the other.
            Btn(settings.transform, "Back", () => Swap(settings, home));
            Btn(home.transform, "Settings", () => Swap(home, settings));

            GameObject shop = Panel(menu.transform, "ShopPanel");
            ShopPanel shopPanel = shop.AddComponent<ShopPanel>();
            shopPanel.message = Tmp(shop.transform, "Message", "");
            // Buttons groups BuyNoAds and Close under one object that ShopPanel holds. ShopPanel
            // holds Price and BackButton separately. Close and Back both return to Home.
            shopPanel.Buttons = Ui("Buttons", shop.transform);
            Btn(shopPanel.Buttons.transform, "BuyNoAds", shopPanel.BuyNoAds);
            Btn(shopPanel.Buttons.transform, "Close", () => Swap(shop, home));
            TextMeshProUGUI price = Tmp(shop.transform, "Price", "");
            // TextPrice goes on the price text's own object, which ShopPanel also keeps as Price.
            price.gameObject.AddComponent<TextPrice>();
            shopPanel.Price = price.gameObject;
            shopPanel.BackButton = Btn(shop.transform, "Back", () => Swap(shop, home)).gameObject;
            Btn(home.transform, "Shop", () => Swap(home, shop));

            GameObject infos = Panel(menu.transform, "InfosPanel");
            InfosPanel infosPanel = infos.AddComponent<InfosPanel>();
            infosPanel.text = Txt(infos.transform, "Message", "");
            infosPanel.messages = new List<InfosPanel.Message>
            {
                new InfosPanel.Message { key = "INFO_WELCOME", message = "Drag items from the inventory into the structures,\\nthen set them off." },
                new InfosPanel.Message { key = "INFO_SETTINGS", message = "Music, effects, quality and language are in the settings." }
            };
            Btn(infos.transform, "Ok", infosPanel.Next);
            // Infos only shows its panel and leaves Home active, unlike Settings and Shop, which
            // use Swap.
            Button infosButton = Btn(home.transform, "Infos", () => infos.SetActive(true));
            InfosButton highlight = infosButton.gameObject.AddComponent<InfosButton>();
            highlight.text = Tmp(infosButton.transform, "InfosLabel", "i");
            highlight.normalGradient = Gradient("Normal");
            highlight.hightLightGradient = Gradient("Highlight");
            Contact contact = Ui("Contact", home.transform, typeof(Contact)).GetComponent<Contact>();
            EngineHost.SetField(contact, "address", "contact@example.com");
            Btn(contact.transform, "Mail", contact.SendMail);
            // InfosPanel gets Home as startPanel and the contact object as mailPanel.
            infosPanel.startPanel = home;
            infosPanel.mailPanel = contact.gameObject;

            // The version label starts empty, with DisplayVersion on the same object.
            Tmp(home.transform, "Version", "").gameObject.AddComponent<DisplayVersion>();
        }

        /// <summary>One small level: a camera, a ground, three blocks and, on the middle one, a wall (a column) of three bricks, a bush and a tree in front, the level UI, the missions and the starting items.</summary>
        static void BuildLevel()
        {
            // The main camera carries the shaker and ParallaxOption, so CameraShaker.Instance and
            // the parallax option are found on this object.
            GameObject camera = Node("Main Camera", null, typeof(Camera), typeof(CameraController), typeof(CameraShaker), typeof(ParallaxOption));
            // Camera.main looks for the MainCamera tag. At z -10 the camera stays in front of the
            // level objects placed at z 0.
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 0f, -10f);
            camera.GetComponent<CameraController>().minOrthographicSize = 3f;

            GameObject level = Node("LevelContainer", null, typeof(LevelContainer));
            // The bounds match the ground: Left -12 to Right 12 is 24 wide, the width of the
            // ground collider centred on x 0.
            EngineHost.SetField(level.GetComponent<LevelContainer>(), "levelSize", new LevelSize { Left = -12f, Right = 12f, Top = 10f, Bottom = -6f });
            GameObject ground = Node("Ground", level.transform, typeof(MeshGenerator), typeof(MeshRenderer), typeof(BoxCollider2D), typeof(Ground));
            ground.tag = Ground.Tag;
            ground.layer = 31; // the blast layer: PhysicDamageRadius's linecasts stop at the ground
            // The ground's centre at y -3 with a collider 1 high puts its top at -2.5. Blocks
            // centred at y -2 and 0.95 high reach down to -2.475, so they start 0.025 above it.
            ground.transform.position = new Vector3(0f, -3f);
            ground.GetComponent<BoxCollider2D>().size = new Vector2(24f, 1f);
            // Three loose blocks at x 2, 3 and 4, all at y -2.
            for (int i = 0; i < 3; i++) Block("Block" + (i + 1), level.transform, new Vector2(2f + i, -2f), true);
            GameObject wall = Node("Wall", level.transform, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(VelocityHelper), typeof(Wall));
            // The wall sits over the middle block at (3, -1). Its bricks are placed in world space
            // at x 3 and y -1, 0 and 1, so Brick1 shares the wall's origin. None of the bricks is
            // loose.
            wall.transform.position = new Vector3(3f, -1f);
            for (int i = 0; i < 3; i++) Block("Brick" + (i + 1), wall.transform, new Vector2(3f, -1f + i), false);
            // The bush and the tree stand left of the blocks, at x -3 and x -5.
            Node("Bush", level.transform, typeof(SpriteRenderer), typeof(SeeThroughIfDragClose)).transform.position = new Vector3(-3f, -2f);
            Node("Tree", level.transform, typeof(SpriteMeshInstance), typeof(SeeThroughIfDragCloseAnima2D)).transform.position = new Vector3(-5f, -1.5f);

            GameObject canvas = Ui("LevelUI", null, typeof(LevelUIManager));
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            LevelUIManager ui = canvas.GetComponent<LevelUIManager>();
            EngineHost.SetField(ui, "loadingPanel", LoadingScreen(canvas.transform));
            // The leave prompt is a child of the canvas, outside InGame, which is the one object
            // in hideOnPause.
            LeavePanel(canvas.transform);
            GameObject inGame = Ui("InGame", canvas.transform);
            // InGame is both the in-game container and the only entry of hideOnPause, so
            // everything built under it goes with it.
            EngineHost.SetField(ui, "inGameUiContainer", inGame);
            EngineHost.SetField(ui, "hideOnPause", new List<GameObject> { inGame });
            Btn(inGame.transform, "Pause", ui.PauseGame);
            GameObject explosion = Ui("ExplosionButton", inGame.transform, typeof(Image), typeof(Button), typeof(ExplosionButton));
            // The button's click is wired to ExplosionButton.Click on the same object.
            explosion.GetComponent<Button>().onClick.AddListener(explosion.GetComponent<ExplosionButton>().Click);
            ScoreBar(inGame.transform);
            Ui("Inventory", inGame.transform, typeof(Inventory));
            GameObject zoom = Ui("ZoomPreview", inGame.transform, typeof(ZoomCameraController));
            Ui("Panel", zoom.transform, typeof(Image));
            // The zoom preview has a second camera of its own, with TouchZoom set to an
            // AutoZoomMagnitude of 0.1.
            Node("Camera", zoom.transform, typeof(Camera), typeof(TouchZoom)).GetComponent<TouchZoom>().AutoZoomMagnitude = 0.1f;
            Ui("ItemDropFail", inGame.transform, typeof(Image), typeof(ItemDropFailBehaviour));
            Ui("MissionsUI", inGame.transform, typeof(MissionUI));

            GameObject pause = Panel(canvas.transform, "PausePanel");
            ResetButton retry = pause.AddComponent<ResetButton>();
            Btn(pause.transform, "Resume", ui.ResumeGame);
            // Retry here first calls ResetButton.Click and then reloads the scene. The Retry
            // buttons on the success and fail panels reload without that click.
            Btn(pause.transform, "Retry", () => { retry.Click(); ui.ReloadCurrentScene(); });
            Btn(pause.transform, "Menu", ui.LoadMenu);
            EngineHost.SetField(ui, "pausePanel", pause);

            GameObject success = Panel(canvas.transform, "SuccessPanel");
            SuccessPanel successPanel = success.AddComponent<SuccessPanel>();
            EngineHost.SetField(successPanel, "scoreText", Txt(success.transform, "Score", ""));
            // The stars image starts on the no-star art. The one-, two- and three-star sprites are
            // handed over as separate fields.
            Image stars = Ui("Stars", success.transform, typeof(Image)).GetComponent<Image>();
            stars.sprite = Art("no star");
            EngineHost.SetField(successPanel, "stars", stars);
            EngineHost.SetField(successPanel, "star1", Art("1 star"));
            EngineHost.SetField(successPanel, "star2", Art("2 stars"));
            EngineHost.SetField(successPanel, "star3", Art("3 stars"));
            // Linear(0, 0, 1, 1) returns its input on 0..1, e.g. 0.25 gives 0.25. The fail panel
            // gets the same curve.
            EngineHost.SetField(successPanel, "progressScoreCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            // Only the success panel has a Next button.
            Btn(success.transform, "Next", ui.NextScene);
            Btn(success.transform, "Retry", ui.ReloadCurrentScene);
            Btn(success.transform, "Menu", ui.LoadMenu);
            EngineHost.SetField(ui, "levelSuccessPanel", success);

            GameObject fail = Panel(canvas.transform, "FailPanel");
            FailPanel failPanel = fail.AddComponent<FailPanel>();
            EngineHost.SetField(failPanel, "scoreText", Txt(fail.transform, "Score", ""));
            // missionHeight takes the text's game object, not the text component.
            EngineHost.SetField(failPanel, "missionHeight", Txt(fail.transform, "HeightMission", "Too high!").gameObject);
            EngineHost.SetField(failPanel, "progressScoreCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            Btn(fail.transform, "Retry", ui.ReloadCurrentScene);
            Btn(fail.transform, "Menu", ui.LoadMenu);
            EngineHost.SetField(ui, "levelFailPanel", fail);

            MissionsManager missions = Node("MissionsManager", null, typeof(MissionsManager)).GetComponent<MissionsManager>();
            // From block breaks alone, six blocks at 10 points each (three loose, three bricks)
            // give 60 if all break. Two breaks reach bronze at 20, four reach silver at 40, and
            // six reach gold at 60.
            EngineHost.SetField(missions, "scoreBronzeStar", 20);
            EngineHost.SetField(missions, "scoreSilverStar", 40);
            EngineHost.SetField(missions, "scoreGoldStar", 60);

            List<ItemStarter.ItemStart> starts = new List<ItemStarter.ItemStart>();
            // One ItemStart per prefab in itemPrefabs, each with quantity 1. An empty list leaves
            // itemsStart an empty array.
            foreach (GameObject item in itemPrefabs)
            {
                ItemStarter.ItemStart start = new ItemStarter.ItemStart();
                EngineHost.SetField(start, "item", item);
                EngineHost.SetField(start, "quantity", 1);
                starts.Add(start);
            }
            EngineHost.SetField(Node("ItemStarter", null, typeof(ItemStarter)).GetComponent<ItemStarter>(), "itemsStart", starts.ToArray());
        }

        /// <summary>The rating prompt: it hides the level UI until the player answers.</summary>
        static void RatePrompt()
        {
            // The Rate object is a root with no parent. Its panel is both its child and its
            // ratePanel.
            RateBehaviour rate = Ui("Rate", null, typeof(RateBehaviour)).GetComponent<RateBehaviour>();
            GameObject panel = Panel(rate.transform, "RatePanel");
            Tmp(panel.transform, "Question", "Enjoying the game? Rate it!");
            // RateNow and NoThanks call the same Rate, with true and with false.
            Btn(panel.transform, "RateNow", () => rate.Rate(true));
            Btn(panel.transform, "NoThanks", () => rate.Rate(false));
            EngineHost.SetField(rate, "ratePanel", panel);
        }

        /// <summary>A breakable wooden block worth 10 points; loose blocks can also burn and take a clamp bomb.</summary>
        static void Block(string name, Transform parent, Vector2 position, bool loose)
        {
            GameObject block = Node(name, parent, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(Destructible));
            // A burning block hands its fire on when it breaks, before DisableOnBroke turns it off.
            if (loose) block.AddComponent<FireableDestructible>();
            block.AddComponent<DisableOnBroke>();
            block.AddComponent<AddScoreOnBroke>();
            block.transform.position = position;
            // useAutoMass makes Unity work out the body's mass from its colliders' area and
            // density.
            block.GetComponent<Rigidbody2D>().useAutoMass = true;
            BoxCollider2D box = block.GetComponent<BoxCollider2D>();
            // At 0.95 wide with centres 1 apart, neighbouring blocks and stacked bricks keep a
            // 0.05 gap.
            box.size = new Vector2(0.95f, 0.95f);
            Destructible destructible = block.GetComponent<Destructible>();
            destructible.IsBreakable = true;
            destructible.materialProperties = wood;
            destructible.colliders2D = new Collider2D[] { box };
            // Only loose blocks are clampable, the same ones that get FireableDestructible.
            EngineHost.SetField(destructible, "isClampable", loose);
            AddScoreOnBroke score = block.GetComponent<AddScoreOnBroke>();
            // Each break adds 10 points with a score pop.
            EngineHost.SetField(score, "score", 10);
            EngineHost.SetField(score, "scorePop", true);
        }

        /// <summary>
        /// The score bar and the three medal markers are sliders that take no input.
        /// </summary>
        static void ScoreBar(Transform parent)
        {
            ScoreUI score = Ui("ScoreUI", parent, typeof(ScoreUI)).GetComponent<ScoreUI>();
            EngineHost.SetField(score, "tmp", Tmp(score.transform, "Score", "0"));
            Slider bar = Sld(score.transform, "ScoreBar", 1f, false);
            bar.interactable = false;
            EngineHost.SetField(score, "scoreSlider", bar);
            EngineHost.SetField(score, "fill", Ui("Fill", bar.transform, typeof(Image)));
            // Marker fields are named from the medal, e.g. "gold" builds the object goldMarker and
            // sets the field goldSlider.
            foreach (string medal in new[] { "bronze", "silver", "gold" })
            {
                Slider marker = Sld(score.transform, medal + "Marker", 1f, false);
                marker.interactable = false;
                marker.handleRect = (RectTransform)Ui("Handle", marker.transform, typeof(Image)).transform;
                EngineHost.SetField(score, medal + "Slider", marker);
            }
            // GoldStar is assigned directly, unlike the fields above.
            score.GoldStar = Art("GoldStar");
        }

        /// <summary>
        /// Builds a LoadingPanel and returns its object for a UI manager's loadingPanel field. The
        /// progress text and the slider both carry the name Progress.
        /// </summary>
        static GameObject LoadingScreen(Transform parent)
        {
            GameObject panel = Panel(parent, "LoadingPanel");
            LoadingPanel loading = panel.AddComponent<LoadingPanel>();
            loading.progressText = Tmp(panel.transform, "Progress", "0%");
            loading.Slider = Sld(panel.transform, "Progress", 1f, false);
            loading.Slider.interactable = false;
            return panel;
        }

        /// <summary>
        /// Quit calls LeaveGamePanel.LeaveGame; Stay only hides the panel.
        /// </summary>
        static void LeavePanel(Transform parent)
        {
            GameObject panel = Panel(parent, "LeavePanel");
            LeaveGamePanel leave = panel.AddComponent<LeaveGamePanel>();
            Tmp(panel.transform, "Question", "Leave the game?");
            Btn(panel.transform, "Quit", leave.LeaveGame);
            Btn(panel.transform, "Stay", () => panel.SetActive(false));
        }

        /// <summary>
        /// Hides first and then shows, so passing the same object for both leaves it active.
        /// </summary>
        static void Swap(GameObject hide, GameObject show)
        {
            hide.SetActive(false);
            show.SetActive(true);
        }
    }
}
