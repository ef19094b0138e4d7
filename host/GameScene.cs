/*
 * Builds the whole game scene in code and returns its root. Build makes an inactive "Scene" object
 * and puts the manager components on one "GameManager" object. It then calls BuildLevels,
 * BuildPlayer, BuildMenus and BuildMenusVR, which hang their objects under that root and write
 * references back into the managers handed to them. GameManager, ThemeManager, SkylightManager and
 * SetToModeVR are each filled in by several builders, so the order of those calls matters. The
 * helpers at the end (Make, Ui, Img, Label, Btn, Hidden, Textures, Mat) create named objects, UI
 * rects, placeholder textures and materials, so every object carries the name the scripts look it
 * up by.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using VelnoLia;
using VelnoLia.TunnelRush;

namespace Host
{
    /// <summary>
    /// The game's scene as the Unity editor held it, built in code: objects named as the scripts
    /// find them, every field the scripts use wired, blank named placeholders for the art. It is
    /// built under an inactive root, so every behaviour wakes with its fields already set.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// Eleven themes in the order Build assigns them: index 0 becomes DefaultThemes and index N
        /// becomes ThemesN. Each name yields the textures "&lt;name&gt; 1" and "&lt;name&gt; 2".
        /// ThemeCarousel also shows these names as labels and derives its roll distance from this
        /// array's length.
        /// </summary>
        static readonly string[] themeNames = { "Classic", "Sci-fi", "Matrix", "Autumn", "Ice", "Fire", "Neon", "Desert", "Ocean", "Space", "Candy" };
        /// <summary>
        /// Six obstacle texture names. Build makes one array from them, which
        /// ThemeManager.ObstacleTexture and ObstacleLoad.obstacleTextureArray both hold. The shop's
        /// obstacle choice count of 6 in BuildShop is a separate literal that matches this length.
        /// </summary>
        static readonly string[] obstacleNames = { "Fire", "Golden", "Ice", "Metal", "Rock", "Default" };
        /// <summary>
        /// The clips are created in this order, so SoundManager.clips index k holds the clip named
        /// soundNames[k]; for example, index 4 is "Explosion".
        /// </summary>
        static readonly string[] soundNames = { "IntroLoop", "GameLoop", "ButtonPress", "Pause", "Explosion", "Speed", "Shield", "Coin" };

        public static GameObject Build()
        {
            // Pickup puts every Interactable on layer 9, so this name is given to layer 9 before
            // any pickup is built.
            LayerMask.Register(9, "Interactable");
            GameObject root = new GameObject("Scene");
            // Deactivating the root before any child exists keeps every object created below
            // inactive in the hierarchy until the root is switched on at the end of Build.
            root.SetActive(false);

            GameObject managers = Make(root.transform, "GameManager");
            GameManager gm = managers.AddComponent<GameManager>();
            ThemeManager themes = managers.AddComponent<ThemeManager>();
            SkylightManager sky = managers.AddComponent<SkylightManager>();
            SetToModeVR modes = managers.AddComponent<SetToModeVR>();
            // One FacebookController instance is assigned to both GameManager fields.
            gm.fbControl = gm.fbController = managers.AddComponent<FacebookController>();
            // The chained assignment stores one texture array, not a copy, in both
            // ThemeManager.ObstacleTexture and ObstacleLoad.obstacleTextureArray.
            themes.ObstacleTexture = managers.AddComponent<ObstacleLoad>().obstacleTextureArray = Textures(obstacleNames);
            SoundManager sound = managers.AddComponent<SoundManager>();
            // LerpVolume is added disabled, so Unity runs none of its per-frame callbacks until
            // something enables it.
            managers.AddComponent<LerpVolume>().enabled = false;
            managers.AddComponent<TimeColorAsync>();
            // These are placeholder clips that carry only their names, taken in soundNames order.
            sound.clips = Array.ConvertAll(soundNames, n => new AudioClip { name = n });
            // The GameManager object holds two AudioSources. Music gets the first one added and
            // effects get the second, so the two never share a source.
            sound.musicSource = managers.AddComponent<AudioSource>();
            sound.sfxSource = managers.AddComponent<AudioSource>();

            // Each theme becomes a two-texture set. For example, sets[1] holds "Sci-fi 1" and
            // "Sci-fi 2", and sets[10] holds "Candy 1" and "Candy 2".
            Texture2D[][] sets = Array.ConvertAll(themeNames, n => Textures(n + " 1", n + " 2"));
            // Index 0 (Classic) is the default set. The next ten lines map sets[N] to ThemesN, so
            // the index order of themeNames decides which theme each field holds.
            themes.DefaultThemes = sets[0];
            themes.Themes1 = sets[1];
            themes.Themes2 = sets[2];
            themes.Themes3 = sets[3];
            themes.Themes4 = sets[4];
            themes.Themes5 = sets[5];
            themes.Themes6 = sets[6];
            themes.Themes7 = sets[7];
            themes.Themes8 = sets[8];
            themes.Themes9 = sets[9];
            themes.Themes10 = sets[10];
            // Two untextured skybox materials. BuildShop sizes its sky toggles from this array's
            // length, so this assignment must come before BuildMenus runs.
            sky.SkyLights = new[] { Mat("Skybox Day", null), Mat("Skybox Night", null) };

            // The order of these calls follows the shared state: BuildLevels fills ThemeManager's
            // level lists, BuildPlayer sets its brokenParticle, and BuildMenus needs SkyLights
            // from above. The last two lines need the menu, the player cameras and the VR menu
            // that these calls return.
            BuildLevels(root.transform, themes);
            PlayerControl player = BuildPlayer(root.transform, themes);
            MenuSystem menu = BuildMenus(root.transform, gm, themes, sky, modes);
            GameObject vr = BuildMenusVR(root.transform, gm, modes);
            // Each group pairs a UI root with a camera: the normal menu with PlayerCamera, and
            // MenuSystemVR with PlayerVRCamera. Both cameras exist under the player; these two
            // arrays are the only place that says which mode each belongs to.
            modes.normalModeObjs = new[] { menu.gameObject, player.PlayerCamera };
            modes.vrModeObjs = new[] { vr, player.PlayerVRCamera };

            // Activation comes last, after every field across the tree has been assigned.
            root.SetActive(true);
            return root;
        }

        /// <summary>
        /// Block prefabs under an inactive holder, and the sections built from them: normal 0 (behind
        /// the menus) to 8, Ex 0 to 10, each ended by a block holding a SectionBreak; section 4 goes
        /// outside the tunnel and back in. A section is 53 blocks of 50, so eight fill the normal
        /// run's 21300 and ten the Ex run's 26700.
        /// </summary>
        static void BuildLevels(Transform root, ThemeManager themes)
        {
            // The prefab holder is inactive, so the template blocks and their colliders never
            // appear in the scene. The sections built later reference these same LevelBlock
            // instances; no copies are made here.
            Transform prefabs = Hidden(Make(root, "Prefabs")).transform;
            // A single tunnel material is shared by every block made below.
            Material tunnel = Mat("Tunnel", new Texture2D { name = "Grid" });
            Material obstacle = Mat("Obstacle", null);

            LevelBlock coins = Block(prefabs, "Coins", tunnel);
            // z takes the values 10, 20, 30 and 40, which puts four coins along the 50-long block
            // at y -8, the player's own height under PlayerRoot.
            for (int z = 10; z < 50; z += 10)
            {
                Pickup<ItemMoney>(coins.transform, "Coin", new Vector3(0f, -8f, z));
            }
            // The lamp sits at the top of the tunnel (y 9), halfway along the block.
            Make(coins.transform, "Lamp", new Vector3(0f, 9f, 25f)).AddComponent<PositionInTunnel>();
            LevelBlock pillar = Block(prefabs, "Pillar", tunnel);
            // The pillar is 6 tall and centred at y -7, so it spans y -10 to -4 and covers the
            // player's line at -8. The slab below uses the same band but is 12 wide instead of 3.
            Obstacle(pillar.transform, "Pillar", new Vector3(0f, -7f, 25f), new Vector3(3f, 6f, 2f), obstacle);
            LevelBlock slab = Block(prefabs, "Slab", tunnel);
            Obstacle(slab.transform, "Slab", new Vector3(0f, -7f, 25f), new Vector3(12f, 6f, 2f), obstacle);
            LevelBlock spinner = Block(prefabs, "Spinner", tunnel);
            // The axle sits on the tunnel's centre line. The arm's local centre of y -5 and height
            // 10 make it reach from the axle out to 10, which is the tunnel's half-width from the
            // 20-wide mesh bounds, so the rotating arm sweeps the full cross-section.
            GameObject axle = Make(spinner.transform, "Axle", new Vector3(0f, 0f, 25f));
            axle.AddComponent<Rotator>().speed = 60f;
            Obstacle(axle.transform, "Arm", new Vector3(0f, -5f, 0f), new Vector3(2f, 10f, 1f), obstacle);
            LevelBlock items = Block(prefabs, "Items", tunnel);
            // The four pickups sit on four sides of the tunnel: bottom (0,-8), right (8,0), top
            // (0,8) and left (-8,0). They are staggered along z at 15, 25, 35 and 25.
            Pickup<ItemHealth>(items.transform, "Shield", new Vector3(0f, -8f, 15f));
            Pickup<ItemBoost>(items.transform, "Boost", new Vector3(8f, 0f, 25f));
            Pickup<ItemSlow>(items.transform, "Slow", new Vector3(0f, 8f, 35f));
            Pickup<ItemMoney>(items.transform, "Coin", new Vector3(-8f, 0f, 25f));

            LevelBlock end = Block(prefabs, "SectionEnd", tunnel);
            // Passing 30 as the size gives a 30×30×1 collider, wider than the tunnel's 20×20
            // bounds, so the break spans the whole cross-section at z 25.
            Pickup<SectionBreak>(end.transform, "SectionBreak", new Vector3(0f, 0f, 25f), 30f).message = "Level Up";
            LevelBlock outside = Block(prefabs, "GoOutside", tunnel);
            // GoOutside sets insideTunnel to false, while BackInside below leaves the field at its
            // default.
            outside.gameObject.AddComponent<SwitchInsideOutside>().insideTunnel = false;
            LevelBlock inside = Block(prefabs, "BackInside", tunnel);
            inside.gameObject.AddComponent<SwitchInsideOutside>();
            // BackInside replaces SectionEnd as the last block of section 4, so it carries its own
            // SectionBreak.
            Pickup<SectionBreak>(inside.transform, "SectionBreak", new Vector3(0f, 0f, 25f), 30f).message = "Level Up";

            LevelManager levels = Make(root, "LevelManager").AddComponent<LevelManager>();
            // Every section gets this one array, not a copy, so changing it affects all sections
            // in both runs.
            LevelBlock[] blocks = { coins, pillar, slab, spinner, items };
            // Passing 9 makes Normal0 to Normal8, and passing 11 makes Ex0 to Ex10. LevelManager
            // and ThemeManager hold the same array instance.
            themes.levelsNormal = levels.sectionsNormal = Sections(levels.transform, "Normal", 9, blocks, end, outside, inside);
            themes.levelsEx = levels.sectionsEx = Sections(levels.transform, "Ex", 11, blocks, end, outside, inside);
        }

        /// <summary>
        /// Creates count sections named name + index under parent. All of them share the blocks
        /// array and a sectionLength of 52. Section 4 starts with GoOutside and ends with
        /// BackInside; every other section has no first block and ends with SectionEnd. Index 4 is
        /// chosen in both the Normal and Ex lists.
        /// </summary>
        static LevelSection[] Sections(Transform parent, string name, int count, LevelBlock[] blocks, LevelBlock end, LevelBlock outside, LevelBlock inside)
        {
            LevelSection[] sections = new LevelSection[count];
            for (int i = 0; i < count; i++)
            {
                sections[i] = Make(parent, name + i).AddComponent<LevelSection>();
                sections[i].blocks = blocks;
                sections[i].sectionLength = 52f;
                // The index test is the only thing that places the outside trip, so it applies at
                // position 4 whatever count is.
                sections[i].firstBlock = i == 4 ? outside : null;
                sections[i].lastBlock = i == 4 ? inside : end;
            }
            return sections;
        }

        /// <summary>
        /// A tunnel piece 50 long (tagged "Tunnel", its texture named "Grid") as a LevelBlock.
        /// </summary>
        static LevelBlock Block(Transform parent, string name, Material tunnel)
        {
            GameObject block = Make(parent, name);
            GameObject piece = Make(block.transform, "Tunnel");
            // The "Tunnel" tag sits on the child that holds the mesh, not on the LevelBlock object
            // itself.
            piece.tag = "Tunnel";
            // The mesh has only bounds, no geometry. Its centre of z 25 and length 50 make it span
            // z 0 to 50 locally, 20 wide and 20 tall around the block's origin.
            piece.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Tunnel", bounds = new Bounds(new Vector3(0f, 0f, 25f), new Vector3(20f, 20f, 50f)) };
            piece.AddComponent<MeshRenderer>().sharedMaterial = tunnel;
            return block.AddComponent<LevelBlock>();
        }

        /// <summary>
        /// Builds a tagged obstacle whose mesh bounds and BoxCollider are both centred on the
        /// object and both equal to size, so the visible extent and the hit box match. No layer is
        /// set, so obstacles stay on the default layer, unlike pickups.
        /// </summary>
        static void Obstacle(Transform parent, string name, Vector3 position, Vector3 size, Material material)
        {
            GameObject go = Make(parent, name, position);
            go.tag = "Obstacle";
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = name, bounds = new Bounds(Vector3.zero, size) };
            go.AddComponent<MeshRenderer>().sharedMaterial = material;
            go.AddComponent<BoxCollider>().size = size;
        }

        /// <summary>
        /// An Interactable on the "Interactable" layer with a square collider, thin along the tunnel.
        /// </summary>
        static T Pickup<T>(Transform parent, string name, Vector3 position, float size = 2f) where T : Interactable
        {
            GameObject go = Make(parent, name, position);
            // Layer 9 is the index that Build registers as "Interactable".
            go.layer = 9;
            go.AddComponent<BoxCollider>().size = new Vector3(size, size, 1f);
            // Returning the typed component lets callers set fields on it directly, as the
            // SectionBreak message does.
            return go.AddComponent<T>();
        }

        /// <summary>
        /// The turning root, the player 8 below its centre with its normal and VR cameras, and the
        /// broken-glass and star particles.
        /// </summary>
        static PlayerControl BuildPlayer(Transform root, ThemeManager themes)
        {
            // The player sits 8 below PlayerRoot, the same height as the bottom coins and inside
            // the obstacles' y -10 to -4 band.
            GameObject go = Make(Make(root, "PlayerRoot").transform, "Player", new Vector3(0f, -8f, 0f));
            PlayerControl player = go.AddComponent<PlayerControl>();
            // LerpSpeed starts disabled.
            go.AddComponent<LerpSpeed>().enabled = false;
            player.PlayerCamera = PlayerCamera(go.transform, "PlayerCamera");
            player.PlayerVRCamera = PlayerCamera(go.transform, "PlayerVRCamera");
            // BrokenGlass starts inactive. Its ParticleSystem goes to PlayerControl with a
            // 50-particle cap, and its renderer goes to ThemeManager with its own material.
            GameObject broken = Hidden(Make(go.transform, "BrokenGlass"));
            player.brokenParticle = broken.AddComponent<ParticleSystem>();
            player.brokenParticle.maxParticles = 50;
            themes.brokenParticle = broken.AddComponent<ParticleSystemRenderer>();
            themes.brokenParticle.sharedMaterial = Mat("BrokenGlass", null);
            // Stars sit 8 above the player, which puts them on PlayerRoot's centre line, and 30
            // ahead.
            GameObject stars = Make(go.transform, "Stars", new Vector3(0f, 8f, 30f));
            player.starParticle = stars.AddComponent<ParticleSystem>();
            player.starParticle.maxParticles = 100;
            stars.AddComponent<ParticleTurbulence>();
            return player;
        }

        /// <summary>
        /// Both cameras get this identical stack and the MainCamera tag. FadingHealth,
        /// FadeBloodScreenOverlay and MotionBlur start disabled; FlashWhiteScreen, CameraShake and
        /// CameraLookAhead start enabled.
        /// </summary>
        static GameObject PlayerCamera(Transform parent, string name)
        {
            GameObject go = Make(parent, name);
            go.tag = "MainCamera";
            go.AddComponent<Camera>();
            go.AddComponent<FadingHealth>().enabled = false;
            go.AddComponent<FadeBloodScreenOverlay>().enabled = false;
            go.AddComponent<FlashWhiteScreen>();
            go.AddComponent<MotionBlur>().enabled = false;
            go.AddComponent<CameraShake>();
            go.AddComponent<CameraLookAhead>();
            return go;
        }

        /// <summary>
        /// The normal UI: MenuSystem with its screens, HUD, teleport button, control choice and
        /// tutorial.
        /// </summary>
        static MenuSystem BuildMenus(Transform root, GameManager gm, ThemeManager themes, SkylightManager sky, SetToModeVR modes)
        {
            // The normal UI root goes into GameManager.menuSystem, and every screen below is a
            // child of it.
            MenuSystem menu = gm.menuSystem = Menu(root, "MenuSystem");
            Transform ui = menu.transform;

            GameObject hud = Ui(ui, "HUD");
            hud.AddComponent<CanvasGroup>();
            menu.HUD = hud.AddComponent<HUD>();
            // Each panel holds a Text with the same name and no text. For example, "DistancePanel"
            // holds "Distance".
            foreach (string panel in new[] { "Distance", "Money", "Speed", "Shield" })
            {
                Label(Ui(hud.transform, panel + "Panel").transform, panel);
            }
            Img(hud.transform, "LeftArrow");
            Img(hud.transform, "RightArrow");
            // The pause button lives on the HUD and calls GameManager.PauseGame directly.
            Btn(hud.transform, "Pause", gm.PauseGame);
            gm.progressBar = Progress(hud.transform);
            // The teleport button is a child of the menu root, not the HUD, and starts hidden.
            // GameManager keeps the Button component of that hidden object.
            gm.teleBtn = Hidden(Btn(ui, "Teleport", gm.OnClickTele).gameObject).GetComponent<Button>();

            MainMenu main = Screen<MainMenu>(menu, "MainMenu");
            Transform m = main.transform;
            // GameManager and MainMenu share one Text for the gold amount.
            gm.goldText = main.goldText = Label(m, "Gold");
            main.notiImg = Img(m, "DailyBadge");
            // The count label is a child of the daily badge image, so hiding the badge also hides
            // the count.
            main.notiText = Label(main.notiImg.transform, "Count");
            Btn(m, "Start", gm.OnStartBtnClick);
            Btn(m, "Store", gm.GoStore);
            Btn(m, "Shop", gm.GoSettingMenu);
            Btn(m, "GoPro", gm.UpgradeProMainClick);
            // Both VR buttons call the same toggle handler, and both start active.
            gm.VrOnButton = Btn(m, "VrOn", gm.VRToogleButtonClick).gameObject;
            gm.VrOffButton = Btn(m, "VrOff", gm.VRToogleButtonClick).gameObject;
            // For the Ex mode and colour pairs, the "On" button starts hidden and the "Off" button
            // shown.
            gm.ExModeOnBtn = Hidden(Btn(m, "ExModeOn", gm.ExModeToggleButtonClick).gameObject);
            gm.ExModeOffBtn = Btn(m, "ExModeOff", gm.ExModeToggleButtonClick).gameObject;
            gm.exTrialImg = Img(m, "ExTrial");
            gm.exExpiredImg = Img(m, "ExExpired");
            gm.ColorOnButton = Hidden(Btn(m, "ColorOn", gm.ColorToogleButtonClick).gameObject);
            gm.ColorOffButton = Btn(m, "ColorOff", gm.ColorToogleButtonClick).gameObject;
            gm.trialImg = Img(m, "ColorTrial");
            // expireImg holds a button object, whose click opens the colour-expired menu.
            gm.expireImg = Btn(m, "ColorExpired", gm.GoXColorExpireMenu).gameObject;
            // SoundGO is the Image of the Sound button. The two sprites set below are the ones
            // available for it.
            gm.SoundGO = Btn(m, "Sound", gm.SoundButtonClick).GetComponent<Image>();
            Btn(m, "StatusLeft", gm.LeftButtonStatusClick);
            Btn(m, "StatusRight", gm.RightButtonStatusClick);
            Btn(m, "Share", gm.ShareButtonClick);
            Btn(m, "Rate", gm.RateButtonClick);
            Btn(m, "MoreGames", gm.MoreGame);
            gm.SoundOnImg = new Sprite { name = "SoundOn" };
            gm.SoundOffImg = new Sprite { name = "SoundOff" };
            // The carousels sit 150 above and 150 below the main menu's centre. Each writes its
            // empty status Text straight into a GameManager field through the out parameter.
            themes.themeSwipe = ThemeCarousel(m, "ThemeCarousel", 150f, out gm.statusThemeMainText2);
            themes.themeNormalSwipe = ThemeCarousel(m, "ThemeCarouselNormal", -150f, out gm.statusThemeNormal);

            Transform pause = Screen<MenuScreen>(menu, "PauseMenu").transform;
            Btn(pause, "Resume", gm.ResumeGame);
            // Btn adds listeners in argument order, so RestartGame runs before AddRestartCount on
            // every click.
            Btn(pause, "Restart", gm.RestartGame, gm.AddRestartCount);
            Btn(pause, "Home", gm.OnShowMainMenu, gm.AddHomeCount);
            Transform dead = Screen<MenuScreen>(menu, "RestartMenu").transform;
            // The Continue label starts with the text "Continue?".
            gm.continueTxt = Label(dead, "Continue", "Continue?");
            gm.reviveBtn = Btn(dead, "Revive", gm.OnClickButtonRevive);
            // The revive type RawImage gets no texture here; the two textures set next are kept by
            // GameManager.
            gm.reviveTyoeImg = Ui(dead, "ReviveType").AddComponent<RawImage>();
            gm.videoAds = new Texture2D { name = "VideoAds" };
            gm.goldTexture = new Texture2D { name = "Gold" };
            // The death screen has two restart/home pairs wired to the same handlers; only the
            // field each is stored in differs.
            gm.restartBtn = Btn(dead, "Restart", gm.RestartGame, gm.AddRestartCount);
            gm.homeBtn = Btn(dead, "Home", gm.OnShowMainMenu, gm.AddHomeCount);
            gm.restartLastBtn = Btn(dead, "RestartLast", gm.RestartGame, gm.AddRestartCount);
            gm.homeLastBtn = Btn(dead, "HomeLast", gm.OnShowMainMenu, gm.AddHomeCount);
            gm.image = new Texture2D { name = "ShareImage" };

            StoreMenu store = Screen<StoreMenu>(menu, "StoreMenu");
            Transform s = store.transform;
            // The products order is also the index order of BuyObject and OwnedObject. Entries 3
            // and 4 (Theme2, Skylight) are plain images, not buttons.
            string[] products = { "NoAds", "Pro", "Theme1", "Theme2", "Skylight" };
            store.BuyObject = new[] { Btn(s, "BuyNoAds", gm.NoAdsButtonClick).gameObject, Btn(s, "BuyPro", gm.UpgradeProButtonClick).gameObject,
                Btn(s, "BuyTheme1", store.BuyTheme1Detail).gameObject, Img(s, "BuyTheme2"), Img(s, "BuySkylight") };
            store.OwnedObject = Array.ConvertAll(products, p => Img(s, "Owned" + p));
            store.TrialButton = Btn(s, "Trial", store.TrialTheme1Detail).gameObject;
            store.timeTrial = Label(s, "TrialTimes");
            store.TrialDetail = Hidden(Img(s, "TrialDetail"));
            store.BuyDetail = Hidden(Img(s, "BuyDetail"));
            Label(store.BuyDetail.transform, "Text", "Sci-fi: 2500 credits in the VR store");
            // A click first calls GameManager's share handler, then StoreMenu's disable method for
            // the same button.
            store.FbButton = Btn(store.TrialDetail.transform, "FacebookShare", gm.FacebookShareTrialButtonClick, store.SetDisableFBButton);
            store.TwitterButton = Btn(store.TrialDetail.transform, "TwitterShare", gm.TwitterShareTrialButtonClick, store.SetDisableTwitterButton);
            Btn(store.TrialDetail.transform, "TrialVideo", gm.WatchVideoAdsTrialButtonClick);
            Btn(s, "Exit", store.ExitStore);

            Transform end = Screen<MenuScreen>(menu, "EndGame").transform;
            gm.normalRestartBtn = Btn(end, "Restart", gm.NormalRestart, gm.AddRestartCount);
            Btn(end, "Home", gm.OnShowMainMenu, gm.AddHomeCount);
            Transform suggest = Screen<MenuScreen>(menu, "SuggestionMenu").transform;
            Btn(suggest, "Skip", gm.SuggestionGoToMain);
            Btn(suggest, "Shop", gm.SuggestToStore);
            GameObject suggestion = Ui(suggest, "SuggestionCarousel");
            SuggestionScroll art = suggestion.AddComponent<SuggestionScroll>();
            // CarouselParts always returns panel, centre, left arrow and right arrow, in that
            // order.
            RectTransform[] parts = CarouselParts(suggestion.transform);
            art.panelTransform = parts[0];
            art.center = parts[1];
            art.btnLeft = parts[2];
            art.btnRight = parts[3];
            art.imgArray = new RawImage[6];
            for (int i = 0; i < 6; i++)
            {
                // The six images sit 200 apart on the sliding panel, at x = 0, 200, up to 1000,
                // and each gets a named placeholder texture.
                art.imgArray[i] = Ui(parts[0], "Suggestion" + i, i * 200f).AddComponent<RawImage>();
                art.imgArray[i].texture = new Texture2D { name = "Suggestion" + i };
            }
            art.distanceRoll = 600f;

            // The shop screen is built here and stored as GameManager.settingMenu.
            gm.settingMenu = BuildShop(menu, gm, themes, sky);
            ExModeMenu exOffer = Screen<ExModeMenu>(menu, "ExModeMenu");
            Label(exOffer.transform, "Text", "Ex mode comes with Pro");
            Btn(exOffer.transform, "Upgrade", exOffer.OnClickUpgrade);
            Btn(exOffer.transform, "Exit", exOffer.OnClickExit);
            XColorTrialMenu colorTrial = Screen<XColorTrialMenu>(menu, "XColorTrialMenu");
            colorTrial.trialText = Label(colorTrial.transform, "TrialText", "Watch a video: 5 colour runs").gameObject;
            colorTrial.expireText = Label(colorTrial.transform, "ExpireText", "Colour trial over").gameObject;
            colorTrial.trialBtn = Btn(colorTrial.transform, "Trial", colorTrial.OnClickTrial);
            Label(colorTrial.trialBtn.transform, "Text", "Watch video");
            Btn(colorTrial.transform, "Upgrade", colorTrial.OnClickUpgrade);
            Btn(colorTrial.transform, "BuyColor", colorTrial.OnClickBuyXColor);
            Btn(colorTrial.transform, "Exit", colorTrial.OnClickExit);
            XColorExpireMenu colorOffer = Screen<XColorExpireMenu>(menu, "XColorExpireMenu");
            Label(colorOffer.transform, "Text", "Colour runs used up");
            Btn(colorOffer.transform, "BuyColor", colorOffer.OnClickUpgrade);
            Btn(colorOffer.transform, "Exit", colorOffer.OnClickExit);

            DailyMenu daily = gm.dailyMenu = Screen<DailyMenu>(menu, "DailyGiftMenu");
            // Gift amounts are indexed by day 0 to 6; for example, day 6 pays 100.
            daily.giftGold = new[] { 10, 20, 30, 40, 50, 60, 100 };
            daily.giftButtons = new Button[7];
            for (int i = 0; i < 7; i++)
            {
                // The loop variable is copied because a C# for-loop variable is shared by every
                // lambda. Without the copy, every gift button would call OnClickGift(7) once the
                // loop ends.
                int day = i;
                daily.giftButtons[i] = Btn(daily.transform, "Gift" + i, () => daily.OnClickGift(day));
            }
            // The three state sprites are ordered locked, ready, collected.
            daily.stateSprites = new[] { new Sprite { name = "GiftLocked" }, new Sprite { name = "GiftReady" }, new Sprite { name = "GiftCollected" } };
            daily.doublePanel = Btn(daily.transform, "Double", daily.OnClickDouble).gameObject;
            Btn(daily.transform, "Back", daily.OnClickBack);

            // The control chooser starts hidden and is a direct child of the menu root.
            // SetToModeVR keeps a reference to it.
            GameObject choose = Hidden(Ui(ui, "ChooseControl"));
            ChooseControl control = choose.AddComponent<ChooseControl>();
            control.timeText = Label(choose.transform, "Time");
            // The Touch and Tilt marks are images inside their buttons, stored on ChooseControl.
            control.touchMark = Img(Btn(choose.transform, "Touch", control.ChooseTouch).transform, "TouchSelected");
            control.acceMark = Img(Btn(choose.transform, "Tilt", control.ChooseAcce).transform, "TiltSelected");
            Btn(choose.transform, "Go", gm.StartRaceAfterChoose);
            modes.ChooseControl = choose;

            // The tutorial panel is itself a Button created without handlers. Its listener is
            // added after TutorialPanel exists, because the handler is a method of that component.
            Button tutorialButton = Btn(ui, "TutorialPanel");
            gm.TutorialPanel = Hidden(tutorialButton.gameObject);
            TutorialPanel tutorial = gm.TutorialPanel.AddComponent<TutorialPanel>();
            tutorial.steps = new[] { Img(tutorialButton.transform, "Step1"), Img(tutorialButton.transform, "Step2"), Img(tutorialButton.transform, "Step3") };
            tutorialButton.onClick.AddListener(tutorial.OnClickTutorial);
            return menu;
        }

        /// <summary>
        /// The shop (SettingMenu): five tabs in Tab order, eleven theme and six obstacle choices with
        /// a lock and a grey picture for each that can be bought, and the skybox choices.
        /// </summary>
        static SettingMenu BuildShop(MenuSystem menu, GameManager gm, ThemeManager themes, SkylightManager sky)
        {
            SettingMenu shop = Screen<SettingMenu>(menu, "SettingMenu");
            Transform t = shop.transform;
            GrayLockShop gray = shop.grayShop = shop.gameObject.AddComponent<GrayLockShop>();
            shop.imgActive = new Sprite { name = "TabOn" };
            shop.imgDeactive = new Sprite { name = "TabOff" };
            // Enum.GetValues returns Tab values in numeric order, and tabClicks, Tabs and
            // TabContents are all indexed by (int)tab. The handler list must therefore follow
            // Tab's numeric values, and those values must run 0 to 4 without gaps, or the index
            // goes out of range.
            Tab[] tabs = Enum.GetValues<Tab>();
            UnityAction[] tabClicks = { shop.OnClickExtra, shop.OnClickTheme, shop.OnClickObstacle, shop.TabSkylightClick, shop.OnClickCharacter };
            shop.Tabs = Array.ConvertAll(tabs, tab => Btn(t, "Tab" + tab, tabClicks[(int)tab]).gameObject);
            // Each tab's content object is named after the tab with "Items" appended, for example
            // "ExtraItems".
            shop.TabContents = Array.ConvertAll(tabs, tab => Ui(t, tab + "Items"));
            Transform extra = shop.TabContents[(int)Tab.Extra].transform;
            // Prices are ordered Pro, NoAds, XColor.
            shop.prices = new[] { Btn(extra, "ProPrice", shop.UnlockProClick).gameObject, Btn(extra, "NoAdsPrice", shop.UnlockNoAdsClick).gameObject,
                Btn(extra, "XColorPrice", shop.UnlockXColorClick).gameObject };
            Btn(extra, "Gold1000", shop.Unlock1kGoldClick);
            Btn(extra, "VideoGold", shop.OnClickVideoEarnGold);
            Btn(extra, "Restore", gm.RestoreButtonClick);

            // With 11 theme slots, LockThemes and themeImages each get 10 entries, because the
            // first theme has no lock. The out parameters write straight into the shop and
            // GrayLockShop fields.
            shop.toggleTheme = Choices<ButtonCheckTheme>(shop.TabContents[(int)Tab.Color].transform, "Theme", 11, shop.UnlockThemesClick, out shop.LockThemes, out gray.themeImages);
            themes.toggleThemes = shop.toggleTheme;
            for (int i = 0; i < 11; i++)
            {
                // Each theme toggle carries a ThemeButtonClick that holds its own index.
                ThemeButtonClick click = shop.toggleTheme[i].gameObject.AddComponent<ThemeButtonClick>();
                click.index = i;
                // A toggle group also reports the toggle it switches off, so only the turn-on
                // event picks a theme. The lambda captures click, which is a fresh local on each
                // iteration.
                shop.toggleTheme[i].onValueChanged.AddListener(on => { if (on) click.ChooseThisIndex(); });
            }
            // With 6 obstacle slots, LockObs and obsImages each get 5 entries.
            themes.toggleObstacles = Choices<ButtonCheckObstacle>(shop.TabContents[(int)Tab.Obstacle].transform, "Obstacle", 6, shop.UnlockObsClick, out shop.LockObs, out gray.obsImages);
            // toggleObs holds the game objects of the same toggles that ThemeManager holds.
            shop.toggleObs = Array.ConvertAll(themes.toggleObstacles, toggle => toggle.gameObject);

            Transform skies = shop.TabContents[(int)Tab.Background].transform;
            ToggleGroup skyGroup = skies.gameObject.AddComponent<ToggleGroup>();
            // The toggle count follows SkyLights.Length (2 from Build), so adding a skybox
            // material there adds a toggle here. Sky toggles get no lock or grey picture.
            sky.togglesSkylight = new Toggle[sky.SkyLights.Length];
            for (int i = 0; i < sky.SkyLights.Length; i++)
            {
                // Made with no click handlers. Selection comes from the Toggle in the group and
                // from SkylightButtonClick's index.
                GameObject go = Btn(skies, "SkyToggle" + i).gameObject;
                sky.togglesSkylight[i] = go.AddComponent<Toggle>();
                sky.togglesSkylight[i].group = skyGroup;
                go.AddComponent<SkylightButtonClick>().index = i;
                go.AddComponent<ButtonCheckSkylight>();
            }
            shop.toggleSky = Array.ConvertAll(sky.togglesSkylight, toggle => toggle.gameObject);

            shop.goldText = Label(t, "Gold");
            Btn(t, "TeleportInfo", shop.OnClickTeleport);
            shop.panelTele = Hidden(Img(t, "TeleportPanel"));
            // The teleport panel starts hidden and carries its own close button.
            Label(shop.panelTele.transform, "Text", "Teleport: past 10000 m, then 200 gold a jump");
            Btn(shop.panelTele.transform, "Close", shop.ExitPanelTele);
            shop.lockTele = Img(t, "TeleportLock");
            Btn(t, "DailyGift", shop.OnClickDaiLyGift);
            shop.dailyNoti = Img(t, "DailyBadge");
            shop.dailyTxt = Label(shop.dailyNoti.transform, "Count");
            shop.dailyImgAnim = Img(t, "DailyBlink");
            // The not-enough-gold panel starts hidden; its Ok button calls HideConfirmPanel.
            shop.confirmPanel = Hidden(Img(t, "NotEnoughGold"));
            Btn(shop.confirmPanel.transform, "Ok", shop.HideConfirmPanel);
            Btn(t, "Exit", shop.ExitSetting);
            return shop;
        }

        /// <summary>
        /// Choice slots in one toggle group: slot i shows a picture and holds the toggle "NameToggle{i}"
        /// (Button, Toggle and the check T that flips it, on one object); every slot but the first also holds a
        /// lock, the button that buys item i - 1, and its picture is the one the shop greys.
        /// </summary>
        static Toggle[] Choices<T>(Transform parent, string name, int count, UnityAction<int> buy, out GameObject[] locks, out Image[] pictures) where T : MonoBehaviour
        {
            ToggleGroup group = parent.gameObject.AddComponent<ToggleGroup>();
            Toggle[] toggles = new Toggle[count];
            // The arrays are one shorter than count, so count must be at least 1; a count of 0
            // would ask for a negative array size and throw.
            locks = new GameObject[count - 1];
            pictures = new Image[count - 1];
            for (int i = 0; i < count; i++)
            {
                GameObject slot = Img(parent, name + "Slot" + i);
                GameObject go = Btn(slot.transform, name + "Toggle" + i).gameObject;
                toggles[i] = go.AddComponent<Toggle>();
                toggles[i].group = group;
                go.AddComponent<T>();
                if (i > 0)
                {
                    // item is copied per iteration for the lambda. For example, slot 3's lock
                    // calls buy(2).
                    int item = i - 1;
                    locks[item] = Btn(slot.transform, name + "Lock" + i, () => buy(item)).gameObject;
                    // The picture is the Image that Img added to the slot, not the toggle's own
                    // image.
                    pictures[i - 1] = slot.GetComponent<Image>();
                }
            }
            return toggles;
        }

        /// <summary>
        /// MenuSystemVR, shown in VR only: a left and a right MenuSystem with the death, pause and
        /// credits store screens, and a gaze button that clicks itself.
        /// </summary>
        static GameObject BuildMenusVR(Transform root, GameManager gm, SetToModeVR modes)
        {
            GameObject vr = Ui(root, "MenuSystemVR");
            MenuSystemVR menus = gm.menuSystemVR = vr.AddComponent<MenuSystemVR>();
            // The left and right menus are full MenuSystems, and each has its own progress bar,
            // stored in the matching GameManager field.
            menus.menuLeft = MenuVR(vr.transform, "MenuLeft", gm, out gm.progressBarLeft);
            menus.menuRight = MenuVR(vr.transform, "MenuRight", gm, out gm.progressBarRight);
            // Transform.Find also finds inactive children, which is needed because the RestartMenu
            // screen was made hidden. Only the left menu gets the gaze button.
            Button gaze = Btn(menus.menuLeft.transform.Find("RestartMenu"), "GazeHome");
            AutoClickButton auto = gaze.gameObject.AddComponent<AutoClickButton>();
            auto.button = gaze;
            // AutoClickButton gets the button it clicks plus delayTime 2 and deActiveTime 0.3.
            // BackFromVR is wired directly on the button as well.
            auto.delayTime = 2f;
            auto.deActiveTime = 0.3f;
            gaze.onClick.AddListener(gm.BackFromVR);
            // The VR info image starts hidden; SetToModeVR keeps its Image and the text child.
            modes.imageInfo = Hidden(Img(vr.transform, "VRInfo")).GetComponent<Image>();
            modes.textInfo = Label(modes.imageInfo.transform, "Text", "Put the phone in the VR headset");
            return vr;
        }

        /// <summary>
        /// Builds one VR menu: a death screen, a pause screen and a StoreMenu2 credits store. It
        /// returns the MenuSystem and hands back its progress bar through progress.
        /// </summary>
        static MenuSystem MenuVR(Transform parent, string name, GameManager gm, out ProgressBar progress)
        {
            MenuSystem menu = Menu(parent, name);
            progress = Progress(menu.transform);
            Transform dead = Screen<MenuScreen>(menu, "RestartMenu").transform;
            // The VR screens count restarts with AddRestartVRCount, not AddRestartCount.
            Btn(dead, "Restart", gm.RestartGame, gm.AddRestartVRCount);
            Btn(dead, "Store", gm.GoStore);
            Transform pause = Screen<MenuScreen>(menu, "PauseMenu").transform;
            Btn(pause, "Resume", gm.ResumeGame);
            Btn(pause, "Restart", gm.RestartGame, gm.AddRestartVRCount);
            StoreMenu2 store = Screen<StoreMenu2>(menu, "StoreMenu");
            Transform s = store.transform;
            store.CreditsText = Label(s, "Credits");
            // Each status field holds the Text child of its button, not the button itself.
            store.StatusReward = Status(s, "Reward", store.RewardButtonClick);
            store.StatusTheme1 = Status(s, "Scifi", store.ScifiThemepackButtonClick);
            store.StatusTheme2 = Status(s, "Matrix", store.MatrixThemepackButtonClick);
            store.StatusTheme3 = Status(s, "Autumn", store.SoccerThemepackButtonClick);
            store.StatusSkylight = Status(s, "Skylight", store.SkylightThemeButtonClick);
            store.StatusPro = Status(s, "Pro", store.UpgradeProButtonClick);
            store.StatusNoAds = Status(s, "NoAds", store.BuyNoAdsButtonClick);
            Btn(s, "Exit", store.ExitStore);
            return menu;
        }

        /// <summary>
        /// A credits-store button with its status text.
        /// </summary>
        static Text Status(Transform parent, string name, UnityAction click)
        {
            // The label is named "Status", sits inside the button, and starts empty.
            return Label(Btn(parent, name, click).transform, "Status");
        }

        /// <summary>
        /// A MenuSystem with its info popup, black fader (on at launch) and white flash.
        /// </summary>
        static MenuSystem Menu(Transform parent, string name)
        {
            MenuSystem menu = Ui(parent, name).AddComponent<MenuSystem>();
            GameObject popup = Ui(menu.transform, "InfoPopup");
            // The popup starts at alpha 0 but stays active.
            popup.AddComponent<CanvasGroup>().alpha = 0f;
            menu.infoPopup = popup.AddComponent<InfoPopup>();
            menu.infoPopup.messageText = Label(popup.transform, "Message");
            // The fader's CanvasGroup keeps Unity's default alpha of 1, which is why it is opaque
            // at launch; the flash is set to 0 just below.
            menu.fader = Img(menu.transform, "Fader").AddComponent<CanvasGroup>();
            menu.flash = Img(menu.transform, "Flash").AddComponent<CanvasGroup>();
            menu.flash.alpha = 0f;
            return menu;
        }

        /// <summary>
        /// A screen of a MenuSystem: hidden, with the CanvasGroup its fades use.
        /// </summary>
        static T Screen<T>(MenuSystem menu, string name) where T : MenuScreen
        {
            // A screen starts both inactive and at alpha 0.
            GameObject go = Hidden(Ui(menu.transform, name));
            go.AddComponent<CanvasGroup>().alpha = 0f;
            return go.AddComponent<T>();
        }

        static ProgressBar Progress(Transform parent)
        {
            ProgressBar bar = Ui(parent, "ProgressBar").AddComponent<ProgressBar>();
            // The fill image is 400 wide at the bar's centre, while the record label and record
            // line use the default 100 width.
            bar.progressBar = Ui(bar.transform, "Fill", 0f, 0f, 400f).AddComponent<Image>();
            bar.recordTxt = Label(bar.transform, "Record");
            bar.recordLine = Ui(bar.transform, "RecordLine");
            return bar;
        }

        /// <summary>
        /// A main-menu theme carousel: the eleven theme names 200 apart on a sliding panel.
        /// </summary>
        static SwipeScrollView ThemeCarousel(Transform parent, string name, float y, out Text status)
        {
            GameObject go = Ui(parent, name, 0f, y);
            SwipeScrollView view = go.AddComponent<SwipeScrollView>();
            RectTransform[] parts = CarouselParts(go.transform);
            view.panelTransform = parts[0];
            view.center = parts[1];
            view.btnLeft = parts[2];
            view.btnRight = parts[3];
            view.textArray = new Text[themeNames.Length];
            for (int i = 0; i < themeNames.Length; i++)
            {
                // Label i sits at x = i × 200, so Autumn (index 3) is at 600. The roll distance is
                // 11 × 100 = 1100.
                view.textArray[i] = Label(parts[0], "Theme" + i, themeNames[i], i * 200f);
            }
            view.distanceRoll = themeNames.Length * 100f;
            // The status label sits 60 below the carousel's centre and starts empty.
            status = Label(go.transform, "Status", "", 0f, -60f);
            return view;
        }

        /// <summary>
        /// The sliding panel, the centre mark and the two arrows ("BtnLeft", "BtnRight") of a carousel.
        /// </summary>
        static RectTransform[] CarouselParts(Transform parent)
        {
            // The arrows sit 300 to the left and right of centre. Callers index the result 0 to 3,
            // so this order must not change.
            GameObject[] parts = { Ui(parent, "Panel"), Ui(parent, "Center"), Ui(parent, "BtnLeft", -300f), Ui(parent, "BtnRight", 300f) };
            return Array.ConvertAll(parts, go => (RectTransform)go.transform);
        }

        /// <summary>
        /// Creates a named object under parent. SetParent keeps the world position first, then the
        /// local position is overwritten, so position is always taken relative to parent.
        /// </summary>
        static GameObject Make(Transform parent, string name, Vector3 position = default)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent);
            go.transform.localPosition = position;
            return go;
        }

        /// <summary>
        /// Returns the same object so the call can wrap a constructor inline.
        /// </summary>
        static GameObject Hidden(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// The object is created with a RectTransform from the start. Its height is always 100;
        /// only the width can be changed, with 100 as the default.
        /// </summary>
        static GameObject Ui(Transform parent, string name, float x = 0f, float y = 0f, float width = 100f)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent);
            RectTransform rect = (RectTransform)go.transform;
            rect.anchoredPosition = new Vector2(x, y);
            rect.sizeDelta = new Vector2(width, 100f);
            return go;
        }

        /// <summary>
        /// The text defaults to empty, and position is passed through to Ui.
        /// </summary>
        static Text Label(Transform parent, string name, string text = "", float x = 0f, float y = 0f)
        {
            Text label = Ui(parent, name, x, y).AddComponent<Text>();
            label.text = text;
            return label;
        }

        /// <summary>
        /// Returns the GameObject rather than the Image, so callers can use it as a plain object,
        /// parent or button base.
        /// </summary>
        static GameObject Img(Transform parent, string name)
        {
            GameObject go = Ui(parent, name);
            go.AddComponent<Image>();
            return go;
        }

        /// <summary>
        /// A button whose clicks call the given handlers in order, as the inspector wired them.
        /// </summary>
        static Button Btn(Transform parent, string name, params UnityAction[] clicks)
        {
            Button button = Img(parent, name).AddComponent<Button>();
            // With no handlers the button has no listeners; the tutorial and toggle callers wire
            // it up afterwards.
            foreach (UnityAction click in clicks)
            {
                button.onClick.AddListener(click);
            }
            return button;
        }

        static Texture2D[] Textures(params string[] names)
        {
            // Each name becomes an empty Texture2D that carries only that name.
            return Array.ConvertAll(names, n => new Texture2D { name = n });
        }

        static Material Mat(string name, Texture2D texture)
        {
            // The material uses the shader found under "Standard"; a null texture leaves it
            // untextured.
            return new Material(Shader.Find("Standard")) { name = name, mainTexture = texture };
        }
    }
}
