/*
 * Builds every object, component and field reference the game scripts expect, entirely in code,
 * and returns inactive roots for Host.LoadScene to activate. BuildGame creates the GameScript
 * first. It then fills it through BuildManagers, BuildWorld and BuildGui, which hand each other
 * state through the static fields gs, pluginsBinding and the three button arrays. The call order
 * matters: later builders read the ghost manager, PluginsBinding, the GUI camera, the shop and the
 * new-best badge array that earlier ones created. The helpers at the top create named child
 * objects at local positions and record every GameScript.Button in the shared arrays by its enum
 * value.
 */
using System;
using UnityEngine;

namespace ConsoleHost
{
    /// <summary>
    /// Builds the scenes in code, as the scene files would hold them: the game's objects and
    /// components with every field the scripts read, blank placeholders for art. Each scene is built
    /// under an inactive root, so nothing wakes before Host.LoadScene activates it.
    /// </summary>
    public static class SceneBuilder
    {
        /// <summary>
        /// The hero models cover only ids below RANDOM_HERO, while the character sound table and
        /// the menu's shop icons are sized to Player.Hero.LENGTH.
        /// </summary>
        const int HeroCount = (int)Player.Hero.RANDOM_HERO;   // heroes 0..27
        const int ShopSlots = 22;                            // one per NewShop price
        const int ElementCount = 3, BoxesPerElement = 32, SlotsPerElement = 10;

        /// <summary>
        /// Set by BuildGame and BuildManagers and read by every later builder, so the Build methods
        /// only work when called in BuildGame's order.
        /// </summary>
        static GameScript gs;
        static PluginsBinding pluginsBinding;
        /// <summary>
        /// Indexed by (int)GameScript.Button; BuildGame allocates them before any Button call, and
        /// each Button call fills the three slots of its value. Building the same value twice
        /// overwrites the earlier entries.
        /// </summary>
        static ObserverCollider[] buttons;
        static GameObject[] buttonsHi, buttonsBg;

        #region helpers
        /// <summary>
        /// The transform is reset after parenting, so x, y, z are local to the parent and the
        /// object starts with no rotation and unit scale, whatever the parent's transform is.
        /// </summary>
        static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0)
        {
            GameObject g = new GameObject(name);
            g.transform.parent = parent;
            g.transform.localPosition = new Vector3(x, y, z);
            g.transform.localRotation = Quaternion.identity;
            g.transform.localScale = Vector3.one;
            return g;
        }

        static T Add<T>(string name, Transform parent, float x = 0, float y = 0, float z = 0) where T : Component
        {
            return Obj(name, parent, x, y, z).AddComponent<T>();
        }

        static exSpriteFont Text(string name, Transform parent, string text, float x = 0, float y = 0)
        {
            exSpriteFont f = Add<exSpriteFont>(name, parent, x, y);
            f.text = text;
            return f;
        }

        /// <summary>
        /// The object carries both an exSpriteFont and a Label; Session.TextOf reads the Label
        /// first, so the Label's text is what gets reported.
        /// </summary>
        static Label NewLabel(string name, Transform parent, float x = 0, float y = 0)
        {
            GameObject g = Obj(name, parent, x, y);
            g.AddComponent<exSpriteFont>();
            return g.AddComponent<Label>();
        }

        // A blank mesh with one material, what a sprite or model would draw with.
        static GameObject Mesh(string name, Transform parent, float x = 0, float y = 0, float z = 0)
        {
            GameObject g = Obj(name, parent, x, y, z);
            // Each mesh gets its own new Material named after the object, so no two placeholders
            // share a material.
            g.AddComponent<MeshRenderer>().material = new Material { name = name };
            return g;
        }

        // Named clips with their lengths; the first is the default clip.
        static Animation Anim(GameObject g, params object[] clips)
        {
            Animation a = g.AddComponent<Animation>();
            // clips alternates a name and a length, so an odd count throws
            // IndexOutOfRangeException on the last name. Each length must be passed as a float
            // literal such as 1.0f, because unboxing a boxed int to float fails.
            for (int i = 0; i < clips.Length; i += 2)
            {
                AnimationClip c = new AnimationClip((string)clips[i], (float)clips[i + 1]);
                a.AddClip(c, c.name);
                // Only the first pair becomes the default clip; later pairs are just added under
                // their names.
                if (i == 0) a.clip = c;
            }
            return a;
        }

        static GuiAnim Board(string name, Transform parent, float x = 0, float y = 0)
        {
            return Add<GuiAnim>(name, parent, x, y);
        }

        // A button of GameScript.buttons: named after its Button value, with its normal (Bg) and
        // highlight (Hi) images; a GuiAnim when it shows and hides on its own.
        static GameObject Button(GameScript.Button b, Transform parent, float x, float y, bool guiAnim = true)
        {
            GameObject g = Obj(b.ToString(), parent, x, y);
            // The click area is 6 wide and 2.5 high, centred on the button.
            g.AddComponent<BoxCollider>().size = new Vector3(6, 2.5f, 1);
            // The normal (Bg) and highlight (Hi) images sit 0.5 to the right of the button's
            // centre. Both go into the shared arrays at the button's enum index.
            buttonsBg[(int)b] = Mesh("Bg", g.transform, 0.5f);
            buttonsBg[(int)b].AddComponent<exSprite>();
            buttonsHi[(int)b] = Mesh("Hi", g.transform, 0.5f);
            buttonsHi[(int)b].AddComponent<exSprite>();
            buttons[(int)b] = g.AddComponent<ObserverCollider>();
            // Pass false for buttons that should animate with a parent board instead of on their
            // own; the boards list in BuildMainMenu then holds the parent rather than the button.
            if (guiAnim) g.AddComponent<GuiAnim>();
            return g;
        }

        // A hero model: a body and legs per hero, named after Player.Hero.
        static Player Hero(string name, Transform parent)
        {
            GameObject g = Obj(name, parent);
            // The Animation is added before Player, and p.anim below picks up this same component.
            Anim(g, "jump", 0.35f, "jump2", 0.45f, "kuc", 0.2f);
            GameObject[] bodies = new GameObject[HeroCount];
            GameObject[] legs = new GameObject[HeroCount];
            // Each hero id gets its own body (raised 1 unit) and legs, named after the enum value,
            // e.g. duckBody and duckLegs for Player.Hero.duck.
            for (int i = 0; i < HeroCount; i++)
            {
                string hero = ((Player.Hero)i).ToString();
                bodies[i] = Mesh(hero + "Body", g.transform, 0, 1);
                legs[i] = Mesh(hero + "Legs", g.transform);
            }
            Player p = g.AddComponent<Player>();
            p.anim = g.GetComponent<Animation>();
            p.heroBody = bodies;
            p.heroLegs = legs;
            return p;
        }
        #endregion

        public static GameObject BuildGame()
        {
            GameObject root = new GameObject("Game");
            // Deactivating the root before anything is added keeps every component's Awake from
            // running while the tree is half built.
            root.SetActive(false);
            Transform r = root.transform;
            // One slot per Button value up to and including none, so (int)b is a valid index for
            // every value passed to Button.
            int n = (int)GameScript.Button.none + 1;
            buttons = new ObserverCollider[n];
            buttonsHi = new GameObject[n];
            buttonsBg = new GameObject[n];

            // GameScript wakes first: PluginsBinding and the others reach it in their Awake.
            gs = Add<GameScript>("GameScript", r);
            gs.buttons = buttons;
            gs.buttonsHi = buttonsHi;
            // The normal Bg images are handed to GameScript as the objects to hide while a
            // button's highlight shows.
            gs.buttonsDisableOnHi = buttonsBg;
            // An empty array rather than null, so code that loops over it has nothing to do
            // instead of failing.
            gs.objectsToDisableOnFb = new GameObject[0];

            // Order is required: BuildWorld uses gs.ghostManager and pluginsBinding from
            // BuildManagers. BuildGui needs the world to exist first.
            BuildManagers(r);
            BuildWorld(Obj("World", r).transform);
            BuildGui(Obj("Gui", r).transform);
            return root;
        }

        static void BuildManagers(Transform r)
        {
            // Kept in the static field so BuildWorld can later give it the screenshot camera.
            PluginsBinding pb = pluginsBinding = Add<PluginsBinding>("PluginsBinding", r);
            pb.iconAdsBg = Mesh("IconAdsBg", pb.transform);
            pb.iconAdsCamera = Add<Camera>("IconAdsCamera", pb.transform);
            pb.savedImage = new Texture2D(64, 64) { name = "savedImage" };
            Add<EventManager>("EventManager", r);
            Add<AchievementsManager>("AchievementsManager", r);

            SoundManager sm = Add<SoundManager>("SoundManager", r);
            // One SoundParameter per SoundManager.Sound name, with the name as its file name and
            // in enum order, so the array index equals the enum value. Only jungleAmbient loops.
            string[] names = Enum.GetNames(typeof(SoundManager.Sound));
            sm.sounds = new SoundManager.SoundParameter[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                sm.sounds[i] = new SoundManager.SoundParameter { fileName = names[i], loop = names[i] == "jungleAmbient" };
            }
            names = Enum.GetNames(typeof(SoundManager.Music));
            sm.musics = new SoundManager.SoundParameter[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // Every music track loops.
                sm.musics[i] = new SoundManager.SoundParameter { fileName = names[i], loop = true };
            }

            // Per character id: its jump sounds and the range of its random sounds, if it has one.
            CharacterSoundsController cs = Add<CharacterSoundsController>("CharacterSounds", r);
            // Sized by Player.Hero.LENGTH, so each character id has an entry even without random
            // sounds.
            cs.sounds = new CharacterSoundsController.CharacterSndInfo[(int)Player.Hero.LENGTH];
            for (int i = 0; i < cs.sounds.Length; i++)
            {
                // Every character starts with the shared smallJump and bigJump sounds; the switch
                // below overrides only the cases it lists.
                var info = new CharacterSoundsController.CharacterSndInfo { nameTmp = ((Player.Hero)i).ToString(), smallJump = SoundManager.Sound.smallJump, bigJump = SoundManager.Sound.bigJump };
                string first = null, last = null;
                switch ((Player.Hero)i)
                {
                    // The sound names need not match the hero names: pinguin uses
                    // penguin1..penguin3 and cobra uses snake1..snake4. Enum.Parse throws
                    // ArgumentException if a name is not a SoundManager.Sound value.
                    case Player.Hero.duck: first = "duck1"; last = "duck3"; break;
                    case Player.Hero.elephant: first = "elephant1"; last = "elephant3"; break;
                    case Player.Hero.hippo: first = "hippo1"; last = "hippo3"; break;
                    case Player.Hero.lion: first = "lion1"; last = "lion3"; break;
                    case Player.Hero.pinguin: first = "penguin1"; last = "penguin3"; break;
                    case Player.Hero.pig: first = "pig1"; last = "pig3"; break;
                    case Player.Hero.cobra: first = "snake1"; last = "snake4"; break;
                    case Player.Hero.squirrel: first = "squirrel1"; last = "squirrel4"; break;
                    // square, circles and flatLine only swap their jump sounds. first stays null,
                    // so they get no random-sound range; flatLine uses one sound for both jumps.
                    case Player.Hero.square: info.smallJump = SoundManager.Sound.squareSmallJump; info.bigJump = SoundManager.Sound.squareBigJump; break;
                    case Player.Hero.circles: info.smallJump = SoundManager.Sound.circlesSmallJump; info.bigJump = SoundManager.Sound.circlesBigJump; break;
                    case Player.Hero.flatLine: info.smallJump = info.bigJump = SoundManager.Sound.flatLineJump; break;
                }
                // Only the animals named above get random sounds, ranging from firstSnd to
                // lastSnd, e.g. squirrel1 through squirrel4.
                if (first != null)
                {
                    info.enableRandomSounds = true;
                    info.firstSnd = (SoundManager.Sound)Enum.Parse(typeof(SoundManager.Sound), first);
                    info.lastSnd = (SoundManager.Sound)Enum.Parse(typeof(SoundManager.Sound), last);
                }
                cs.sounds[i] = info;
            }
            gs.characterSoundController = cs;

            // A separate 64×64 placeholder texture from the one PluginsBinding holds.
            Add<SavedGamesScript>("SavedGamesScript", r).savedImage = new Texture2D(64, 64) { name = "savedImage" };
            Add<PushNotificationsAndroid>("PushNotifications", r);
            gs.ghostManager = Add<GhostsManager>("GhostsManager", r);

            AndroidPerformanceCheck pc = Add<AndroidPerformanceCheck>("PerformanceCheck", r);
            // Starts with empty text, so Session.TextOf treats it as having no text until the
            // script writes one.
            pc.txt = Text("PerformanceTxt", pc.transform, string.Empty);

            GameObject t = Obj("testsc", r);
            // Both components sit on the same object, and testsc is given the other one directly.
            t.AddComponent<testsc>().tj = t.AddComponent<TapjoyUnity.Internal.TapjoyComponent>();
        }

        static void BuildWorld(Transform w)
        {
            // The player hangs under PlayerParent, so gs can move the parent rather than the
            // Player object itself.
            gs.playerParent = Obj("PlayerParent", w).transform;
            gs.player = Hero("Player", gs.playerParent);
            gs.cameraTargetTransform = Obj("CameraTarget", w).transform;
            gs.cameraParentTrans = Obj("CameraParent", w).transform;
            // Placed at 12 up and 10 back and tilted 45° down, the camera's centre ray meets the
            // ground plane at z = −10 + 12 = 2 in the camera parent's space.
            Camera cam = Add<Camera>("Main Camera", gs.cameraParentTrans, 0, 12, -10);
            cam.transform.localRotation = Quaternion.Euler(45, 0, 0);
            cam.gameObject.AddComponent<AudioListener>();

            GameObject ghost = Obj("GhostPlayer", w);
            // Needs gs.ghostManager, which BuildManagers set; the ghost's name label floats 3
            // units above it.
            gs.ghostManager.ghost = Hero("Ghost", ghost.transform);
            gs.ghostManager.ghostNameTxt = NewLabel("ghostName", gs.ghostManager.ghost.transform, 0, 3);

            // The scenery prefab: kept under an inactive holder, as a prefab is outside the scene.
            GameObject prefabs = Obj("Prefabs", w);
            // Each SceneryType gets one child mesh named after it, at the same index as its enum
            // value.
            gs.sceneryPrefab = Obj("Scenery", prefabs.transform);
            string[] sceneryNames = Enum.GetNames(typeof(Scenery.SceneryType));
            Scenery sc = gs.sceneryPrefab.AddComponent<Scenery>();
            sc.sceneryTypes = new GameObject[(int)Scenery.SceneryType.LENGTH];
            for (int i = 0; i < sc.sceneryTypes.Length; i++)
            {
                sc.sceneryTypes[i] = Mesh(sceneryNames[i], gs.sceneryPrefab.transform);
                // This relies on the enum order: every type up to and including tree_winter counts
                // as a tree and gets a Top mesh 2 units up and a RandomTree.
                if (i <= (int)Scenery.SceneryType.tree_winter)
                {
                    Mesh("Top", sc.sceneryTypes[i].transform, 0, 2);
                    sc.sceneryTypes[i].AddComponent<RandomTree>();
                }
            }
            // Deactivated only after all its children are added; the scenery under it stays
            // inactive until something copies it.
            prefabs.SetActive(false);

            // The element ring: 32 boxes 2.75 apart, slots for scenery beside them.
            Transform elements = Obj("Elements", w).transform;
            // Three elements, each with its own 32 boxes and 10 slots; gs.elementBufor holds them
            // in build order.
            gs.elementBufor = new Element[ElementCount];
            for (int e = 0; e < ElementCount; e++)
            {
                GameObject eg = Mesh("Element" + e, elements);
                Element el = eg.AddComponent<Element>();
                el.boxesParent = Obj("Boxes", eg.transform).transform;
                el.slotsParent = Obj("Slots", eg.transform).transform;
                // The summer, autumn and winter variants are all built and all active; which one
                // shows is left to Element.
                el.summerObj = Mesh("Summer", eg.transform);
                el.autumnObj = Mesh("Autumn", eg.transform);
                el.winterObj = Mesh("Winter", eg.transform);
                // Box i sits at z = 2.75·i, so one element's boxes run from z 0 to z 85.25.
                for (int i = 0; i < BoxesPerElement; i++)
                {
                    BuildBox(el.boxesParent, i);
                }
                for (int i = 0; i < SlotsPerElement; i++)
                {
                    // Two inside (trees), two near, the rest along the border.
                    float z = i < 2 ? -1.5f : i < 4 ? 5f : 15f + (i - 4) * 12f;
                    // Even slots go on the left at x −7 and odd slots on the right at x 7, so each
                    // z row has a slot on both sides.
                    Obj("Slot" + i, el.slotsParent, (i % 2 == 0) ? -7 : 7, 0, z);
                }
                gs.elementBufor[e] = el;
            }

            GameObject splash = Obj("WaterSplash", w);
            Anim(splash, "splash", 1.0f);
            Mesh("Water", splash.transform);
            Mesh("Drops", splash.transform, 0, 0.5f);
            // WaterSplash is added after its Animation and meshes exist on the same object.
            gs.waterSplash = splash.AddComponent<WaterSplash>();

            GameObject coinAnim = Obj("CoinAnim", w);
            gs.coinAnim = coinAnim.AddComponent<CoinAnim>();
            // The coin animation keeps the Animation that Anim returns, whose default clip is
            // coinCollect.
            gs.coinAnim.anim = Anim(coinAnim, "coinCollect", 0.6f);
            Mesh("CoinSparkle", coinAnim.transform);

            // Starts 2 units to the right and inactive.
            gs.hiscoreIndicator = Add<HiscoreIndicator>("HiscoreIndicator", w, 2);
            Mesh("Flag", gs.hiscoreIndicator.transform);
            gs.hiscoreIndicator.gameObject.SetActive(false);

            // The rig sits 100 units below the world origin, holding its own hero model and a
            // camera 3 up and 6 back.
            Transform shot = Obj("ScreenshotRig", w, 0, -100).transform;
            gs.screenshotPlayer = Hero("ScreenshotPlayer", shot);
            Camera shotCam = Add<Camera>("ScreenshotCamera", shot, 0, 3, -6);
            shotCam.gameObject.SetActive(false);
            // The screenshot camera starts inactive and is reachable only through PluginsBinding.
            pluginsBinding.screenShotCamera = shotCam;

            gs.menuBgAnimsParent = Obj("MenuBg", w);
            GameObject bgAnim = Mesh("MenuBgAnim", gs.menuBgAnimsParent.transform);
            bgAnim.AddComponent<exSprite>();
            gs.menuBgAnim = bgAnim.AddComponent<SpriteAnim>();
            // The sprite animation is told to hide itself in Awake, which runs once LoadScene
            // activates the root.
            gs.menuBgAnim.hideAtAwake = true;
        }

        static void BuildBox(Transform parent, int index)
        {
            // Named by index, e.g. "5" at z 13.75.
            GameObject g = Obj(index.ToString(), parent, 0, 0, 2.75f * index);
            // One mesh per BoxType, named after it and stored at its enum index; Box.boxTypes
            // relies on that index.
            string[] typeNames = Enum.GetNames(typeof(Box.BoxType));
            GameObject[] types = new GameObject[(int)Box.BoxType.LENGTH];
            for (int i = 0; i < types.Length; i++)
            {
                types[i] = Mesh(typeNames[i], g.transform);
            }

            // The crocodile jaw hangs under the crocodile0 type only, 0.5 up and 1 forward. Its
            // upper half is the part Jaw is given to move.
            Jaw jaw = Add<Jaw>("Jaw", types[(int)Box.BoxType.crocodile0].transform, 0, 0.5f, 1);
            jaw.jawUp = Mesh("JawUp", jaw.transform).transform;
            Mesh("JawDown", jaw.transform);

            // The piranha sits 1.5 to the right inside its own parent, with an open and closed jaw
            // pair. The upper jaw is 0.3 higher.
            GameObject pp = Obj("PiranhaParent", types[(int)Box.BoxType.piranha].transform);
            GameObject pg = Mesh("Piranha", pp.transform, 1.5f);
            Anim(pg, "piranhaJump", 1.0f);
            Piranha piranha = pg.AddComponent<Piranha>();
            piranha.jawDown = Mesh("JawDown", pg.transform).transform;
            piranha.jawUp = Mesh("JawUp", pg.transform, 0, 0.3f).transform;

            // The two moving types each get their own MovingBox, which Box receives as
            // movingForward and movingBackward.
            MovingBox forward = types[(int)Box.BoxType.movingForward].AddComponent<MovingBox>();
            MovingBox backward = types[(int)Box.BoxType.movingBackward].AddComponent<MovingBox>();

            // Every box carries a coin 1.2 above it, whatever its type.
            Coin coin = Add<Coin>("Coin", g.transform, 0, 1.2f);
            coin.fbx = Mesh("CoinFbx", coin.transform).transform;

            // Box is added last, after every object it points to exists.
            Box box = g.AddComponent<Box>();
            box.boxTypes = types;
            box.jaw = jaw;
            box.piranha = piranha;
            box.movingForward = forward;
            box.movingBackward = backward;
            box.myCoin = coin;
        }

        static void BuildGui(Transform u)
        {
            // The GUI camera: 32 units high, so the GUI spans x -10.7..10.7, y -16..16.
            Camera guiCam = Add<Camera>("GuiCamera", u, 0, 0, -10);
            guiCam.orthographicSize = 16;

            // The dimmer and black plane sit at z −1, in front of the GUI, with the vignette
            // behind at z 1. The dimmer's enable colour is black at 75% opacity.
            DimmerAnim dimmer = Mesh("Dimmer", u, 0, 0, -1).AddComponent<DimmerAnim>();
            dimmer.enableColor = new Color(0, 0, 0, 0.75f);
            Mesh("BlackPlane", u, 0, 0, -1).AddComponent<BlackPlane>();
            gs.vinietteTrans = Mesh("Viniette", u, 0, 0, 1).transform;

            // The TextMesh is added first so GalmeLorFps can be given it from the same object.
            GalmeLorFps fps = Obj("Fps", u, -8, -15).AddComponent<TextMesh>().gameObject.AddComponent<GalmeLorFps>();
            fps.txt = fps.GetComponent<TextMesh>();

            gs.coinGuiTrans = Obj("Coins", u).transform;
            // The coin icon sits 1.5 right of the coin label.
            Mesh("CoinIcon", gs.coinGuiTrans, 1.5f);
            gs.coinsTxt = NewLabel("coins", gs.coinGuiTrans);

            BuildMainMenu(Obj("MainMenu", u).transform);
            BuildSettings(Obj("Settings", u).transform);
            BuildCoinShop(Obj("CoinShop", u).transform);
            BuildShop(u);
            BuildHud(Obj("Hud", u).transform);
            BuildPopups(u);
        }

        static void BuildMainMenu(Transform m)
        {
            // Both reward states are placed at the same offset, (2, 1) from the multiplayer
            // button; only the "before" one holds a reward text.
            GameObject mp = Button(GameScript.Button.multiplayer, m, -5, 2);
            gs.beforeMpObj = Obj("mpBefore", mp.transform, 2, 1);
            gs.mpReward = Text("mpReward", gs.beforeMpObj.transform, string.Empty);
            gs.afterMpObj = Obj("mpAfter", mp.transform, 2, 1);

            GameObject settings = Button(GameScript.Button.settings, m, 5, 2);
            // The icon sits 0.1 nearer the GUI camera than the button's images.
            Mesh("Ico", settings.transform, 0, 0, -0.1f);

            GameObject play = Button(GameScript.Button.play, m, 0, 6);
            GameObject shopCharacter = Button(GameScript.Button.shopCharacter, m, -5, -2);
            GameObject shopCoin = Button(GameScript.Button.shopCoin, m, 5, -2);

            // One social button at a time: rate, like, follow.
            GuiAnim social = Board("Social", m, 0, -6);
            // The three social buttons share one spot and have no GuiAnim of their own; they show
            // and hide with the Social board.
            GameObject rate = Button(GameScript.Button.rateMe, social.transform, 0, 0, false);
            GameObject fb = Button(GameScript.Button.socialFacebook, social.transform, 0, 0, false);
            GameObject tw = Button(GameScript.Button.socialTwitter, social.transform, 0, 0, false);
            gs.socialButtonsObj = new GameObject[] { rate, fb, tw };
            gs.beforeRateObj = Obj("rateBefore", rate.transform, 2, 1);
            gs.rateReward = Text("rateReward", gs.beforeRateObj.transform, string.Empty);
            gs.afterRateObj = Obj("rateAfter", rate.transform, 2, 1);
            gs.beforeFbObj = Obj("fbBefore", fb.transform, 2, 1);
            gs.fbReward = Text("fbReward", gs.beforeFbObj.transform, string.Empty);
            gs.afterFbObj = Obj("fbAfter", fb.transform, 2, 1);
            gs.beforeTwObj = Obj("twBefore", tw.transform, 2, 1);
            gs.twReward = Text("twReward", gs.beforeTwObj.transform, string.Empty);
            gs.afterTwObj = Obj("twAfter", tw.transform, 2, 1);

            GameObject achievements = Button(GameScript.Button.achievements, m, -5, -10);
            GameObject leaderboards = Button(GameScript.Button.leaderboards, m, 5, -10);
            GameObject video = Button(GameScript.Button.menuVideoFreeCoins, m, 5, -13);
            gs.videoReward = Text("videoReward", video.transform, string.Empty, 2, 1);

            GuiAnim shareSlot = Board("ShareSlot", m, -5, -13);
            gs.shareButtonGameObject = Button(GameScript.Button.share, shareSlot.transform, 0, 0, false);
            GuiAnim moreSlot = Board("MoreGamesSlot", m, 0, -13);
            gs.moregamesButtonGameObject = Button(GameScript.Button.moreGames, moreSlot.transform, 0, 0, false);

            GuiAnim stats = Board("Stats", m, 0, 11);
            gs.lastTxt = NewLabel("last", stats.transform, -6);
            gs.bestTxt = NewLabel("best", stats.transform, 0);
            gs.gamesPlayedTxt = NewLabel("gamesPlayed", stats.transform, 6);
            GameObject menuBadge = Text("newBest", stats.transform, "new best", 0, 2).gameObject;

            // The chosen character, shown in the menu; one icon per character id and the random one.
            GuiAnim heroIcon = Board("Hero", m, 0, 9);
            // The shop is created here, under Gui, because the menu's hero icons belong to it.
            // BuildShop later reuses gs.shop, so BuildMainMenu must run first.
            NewShop shop = gs.shop = Add<NewShop>("Shop", m.parent);
            shop.shopIconCharacterBody = new GameObject[(int)Player.Hero.LENGTH];
            shop.shopIconCharacterLegs = new GameObject[(int)Player.Hero.LENGTH];
            // One body and legs icon per id up to Player.Hero.LENGTH, all stacked in the Hero
            // board.
            for (int i = 0; i < shop.shopIconCharacterBody.Length; i++)
            {
                string hero = ((Player.Hero)i).ToString();
                shop.shopIconCharacterBody[i] = Mesh(hero + "IconBody", heroIcon.transform, 0, 1);
                shop.shopIconCharacterLegs[i] = Mesh(hero + "IconLegs", heroIcon.transform);
            }

            // For buttons built with guiAnim true this is their own GuiAnim. For grouped ones it
            // is the board holding them.
            gs.mainBoard = new GuiAnim[] { mp.GetComponent<GuiAnim>(), settings.GetComponent<GuiAnim>(), play.GetComponent<GuiAnim>(),
                shopCharacter.GetComponent<GuiAnim>(), shopCoin.GetComponent<GuiAnim>(), social, achievements.GetComponent<GuiAnim>(),
                leaderboards.GetComponent<GuiAnim>(), video.GetComponent<GuiAnim>(), shareSlot, moreSlot, stats, heroIcon };
            // The challenge button has a GuiAnim but is kept apart from mainBoard.
            gs.challangeAFriendButtonGuiAnim = Button(GameScript.Button.challangeAFriend, m, -5, 4.5f).GetComponent<GuiAnim>();
            // The second badge is filled in by BuildPopups with the game-over popup's badge, so
            // the array must exist before BuildPopups runs.
            gs.newBestBadges = new GameObject[] { menuBadge, null };
        }

        static void BuildSettings(Transform s)
        {
            // Back sits at the top left (−7, 13); the other buttons run down the centre 4 units
            // apart.
            GameObject back = Button(GameScript.Button.backSettings, s, -7, 13);
            GameObject sound = Button(GameScript.Button.settingsSound, s, 0, 8);
            gs.sndON = Text("sndON", sound.transform, "sound on").gameObject;
            GameObject restore = Button(GameScript.Button.settingsRestore, s, 0, 4);
            GameObject mode = Button(GameScript.Button.gameDifficulty, s, 0, 0);
            gs.modeButtonController = mode.AddComponent<ModeButtonController>();
            gs.modeButtonController.modeTxt = Text("modeTxt", mode.transform, string.Empty);
            GameObject notifications = Button(GameScript.Button.androidNotifications, s, 0, -4);
            GameObject gameCenter = Button(GameScript.Button.androidGameCenter, s, 0, -8);
            GameObject loadGame = Button(GameScript.Button.androidLoadGame, s, 0, -12);

            // s.parent.parent is the Game root (Settings, then Gui, then Game), so these managers
            // hang directly under the root.
            AndroidButtonsManager abm = Add<AndroidButtonsManager>("AndroidButtonsManager", s.parent.parent);
            abm.gameCenterButton = gameCenter;
            abm.loadGameButton = loadGame;
            abm.gameCenterButtonTxt = Text("gameCenterTxt", gameCenter.transform, string.Empty);
            abm.notificationButtonTxt = Text("notificationTxt", notifications.transform, string.Empty);

            SceneArranger sa = Add<SceneArranger>("SceneArranger", s.parent.parent);
            // Empty arrays rather than null for the other platforms, so SceneArranger always has
            // an array to go through.
            sa.onlyAndroidObjects = new GameObject[] { notifications, gameCenter, loadGame };
            sa.onlyIosObjects = new GameObject[0];
            sa.onlyWindowsPhoneObjects = new GameObject[0];
            sa.onlyWebplayerObjects = new GameObject[0];
            sa.onlyStandaloneObjects = new GameObject[0];

            // Every settings button was built with its own GuiAnim, so each GetComponent finds
            // one.
            gs.settingsBoard = Array.ConvertAll(new[] { back, sound, restore, mode, notifications, gameCenter, loadGame }, g => g.GetComponent<GuiAnim>());
        }

        static void BuildCoinShop(Transform c)
        {
            GameScript.Button[] bs = { GameScript.Button.backCoinShop, GameScript.Button.coinPack0, GameScript.Button.coinPack1,
                GameScript.Button.coinPack2, GameScript.Button.coinPack3, GameScript.Button.unlockAllCoinShop };
            gs.coinShopBoard = new GuiAnim[bs.Length];
            for (int i = 0; i < bs.Length; i++)
            {
                // Back goes to (−7, 13); packs 1..5 stack at x 0 with y = 10 − 4i, i.e. 6, 2, −2,
                // −6, −10.
                gs.coinShopBoard[i] = Button(bs[i], c, i == 0 ? -7 : 0, i == 0 ? 13 : 10 - 4 * i).GetComponent<GuiAnim>();
            }
        }

        // The character shop's scene: its buttons and a scroller of character slots (one shown at a
        // time, 12 units apart), then the random character.
        static void BuildShop(Transform u)
        {
            NewShop shop = gs.shop;
            // The shop scene hangs under the NewShop object made in BuildMainMenu.
            GameObject scene = Obj("ShopScene", shop.transform);
            shop.shopSceneParent = scene;
            Button(GameScript.Button.backCharacterShop, scene.transform, -7, 13);
            Button(GameScript.Button.shopLeft, scene.transform, -8, 0);
            Button(GameScript.Button.shopRight, scene.transform, 8, 0);
            Button(GameScript.Button.shopChoose, scene.transform, 0, -8);

            GuiAnim carousel = Board("Carousel", scene.transform);
            GameObject sg = Obj("Scroller", carousel.transform);
            Scroller scroller = shop.scroller = sg.AddComponent<Scroller>();
            // Needs BuildGui to have made GuiCamera first; Find returns null otherwise and
            // GetComponent would throw.
            scroller.scrollerCamera = u.Find("GuiCamera").GetComponent<Camera>();
            scroller.itemsDeltaPosition = -12;
            // One item per character slot plus the trailing random slot, 23 in all.
            scroller.itemsCount = ShopSlots + 1;
            scroller.scrollAreaStart = 0.3f;
            scroller.scrollAreaEnd = 0.7f;

            // Slot i shows hero ids[i], e.g. slot 0 shows hero 1 and slot 10 shows hero 0. Exactly
            // ShopSlots entries are needed.
            int[] ids = { 1, 4, 2, 5, 10, 8, 9, 6, 7, 11, 0, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22 };
            shop.shopCharacters = new ShopCharacter[ShopSlots];
            shop.prices = new GameObject[ShopSlots];
            for (int i = 0; i < ShopSlots; i++)
            {
                // Slot i sits at x = 12·i, e.g. slot 3 at 36.
                GameObject item = Obj("Slot" + i, sg.transform, 12 * i);
                string hero = ((Player.Hero)ids[i]).ToString();
                Text("name", item.transform, hero, 0, 5);
                GameObject ch = Obj(hero, item.transform);
                Mesh("Body", ch.transform, 0, 1);
                Mesh("Legs", ch.transform);
                Anim(ch, "defaultPos", 0.5f);
                shop.shopCharacters[i] = ch.AddComponent<ShopCharacter>();
                // The price label starts empty, 4 below the character, with a coin icon 2 to its
                // right.
                shop.prices[i] = Text("price", item.transform, string.Empty, 0, -4).gameObject;
                Mesh("CoinIcon", shop.prices[i].transform, 2);
            }
            // The random slot has only a name and no ShopCharacter or price, so the shopCharacters
            // and prices arrays stop at ShopSlots.
            Text("name", Obj("Slot" + ShopSlots, sg.transform, 12 * ShopSlots).transform, "random", 0, 5);
        }

        static void BuildHud(Transform h)
        {
            gs.playerScoreOnScene = Board("Score", h, 0, 12);
            gs.pointsTxt = NewLabel("points", gs.playerScoreOnScene.transform);
            gs.pauseButtonTrans = Obj("PauseAnchor", h, 0, 13).transform;
            // The pause button's GuiAnim is stored, sitting at (−8, 13) through its anchor.
            gs.pauseButton = Button(GameScript.Button.pause, gs.pauseButtonTrans, -8, 0).GetComponent<GuiAnim>();
            gs.hiScoreParent = Obj("HiScoreParent", h, 0, 10).transform;
            gs.hiScoreGuiAnim = Board("HiScore", gs.hiScoreParent);
            gs.hiScoreTxt = NewLabel("hiScore", gs.hiScoreGuiAnim.transform);

            GameObject t1 = Obj("TutorialSmallHop", h, -5, -6);
            // The small-hop hint sits left and the big-hop hint right, both 6 below centre.
            gs.tutorialLeftTxtTrans = Text("tutorialLeft", t1.transform, "tap left: small hop").transform;
            GameObject t2 = Obj("TutorialBigHop", h, 5, -6);
            gs.tutorialRightTxtTrans = Text("tutorialRight", t2.transform, "tap right: big hop").transform;
            gs.tutorialObjects = new GameObject[] { t1, t2 };
        }

        static void BuildPopups(Transform u)
        {
            // Three elements in order: the panel 4 up, resume at the centre, and menu 4 down.
            PausePopup pause = gs.pausePopup = Add<PausePopup>("PausePopup", u);
            pause.elements = new GuiAnim[] { Board("PausePanel", pause.transform, 0, 4),
                Button(GameScript.Button.pauseResume, pause.transform, 0, 0).GetComponent<GuiAnim>(),
                Button(GameScript.Button.pauseMenu, pause.transform, 0, -4).GetComponent<GuiAnim>() };
            Text("paused", pause.elements[0].transform, "paused");

            // The game-over popup: countdown bar, save-me for coins, video continue, exit.
            GameOverPopup go = gs.gameOverPopup = Add<GameOverPopup>("GameOverPopup", u);
            // The panel, the save-me button and the video slot all share this parent.
            gs.gameOverPopupParent = Obj("GameOverParent", go.transform).transform;
            GuiAnim panel = Board("GameOverPanel", gs.gameOverPopupParent, 0, 4);
            Text("title", panel.transform, "game over", 0, 4);
            // Fills the slot BuildMainMenu left null.
            gs.newBestBadges[1] = Text("newBest", panel.transform, "new best", 0, 2).gameObject;
            go.bgIndicatorParent = Mesh("IndicatorBg", panel.transform).transform;
            go.indicatorBar = Mesh("IndicatorBar", go.bgIndicatorParent, -18.2f).transform;
            // The exit button has no GuiAnim of its own, so it animates with the panel, the
            // popup's only element.
            go.buttonExitObj = Button(GameScript.Button.gameoverExit, panel.transform, 0, -3, false);
            go.elements = new GuiAnim[] { panel };
            go.buttonForCoin = Button(GameScript.Button.gameoverSaveMe, gs.gameOverPopupParent, 0, -4).GetComponent<GuiAnim>();
            gs.saveMePriceTxt = NewLabel("saveMePrice", go.buttonForCoin.transform, 2);
            // gs gets the slot object that holds the video button, not the button itself.
            gs.gameOverPopupVideoButton = Obj("VideoSlot", gs.gameOverPopupParent, 0, -8);
            go.buttonForVideo = Button(GameScript.Button.gameoverVideo, gs.gameOverPopupVideoButton.transform, 0, 0).GetComponent<GuiAnim>();

            // The message popup: one layout per Popup.Type, its icons and the button that closes it.
            GameObject pg = Obj("Popup", u);
            Popup popup = gs.popup = pg.AddComponent<Popup>();
            pg.AddComponent<GuiAnim>();
            Add<exSpriteBorder>("Border", pg.transform);
            string[] types = Enum.GetNames(typeof(Popup.Type));
            // One child layout per Popup.Type name, at its enum index.
            popup.typeObjects = new GameObject[types.Length];
            for (int i = 0; i < types.Length; i++)
            {
                popup.typeObjects[i] = Obj(types[i], pg.transform);
            }
            // The label and description live only in the first type's layout.
            popup.label = Text("label", popup.typeObjects[0].transform, string.Empty, 0, 6);
            popup.description = Text("description", popup.typeObjects[0].transform, string.Empty, 0, 2);
            // The three icons share one spot, 2 up in the download layout.
            Transform dl = popup.typeObjects[(int)Popup.Type.downloadGame].transform;
            popup.gameNameTxt = Text("gameName", dl, string.Empty, 0, 6);
            popup.birdIcon = Mesh("birdIcon", dl, 0, 2);
            popup.spiderIcon = Mesh("spiderIcon", dl, 0, 2);
            popup.turdzanIcon = Mesh("turdzanIcon", dl, 0, 2);
            // This button is not made through Button, so it gets a default-size collider and no
            // entry in GameScript's button arrays.
            popup.buttonObject = Obj("popupButton", pg.transform, 0, -6);
            popup.buttonObject.AddComponent<BoxCollider>();
            popup.buttonObject.AddComponent<ObserverCollider>();
            popup.buttonTxt = Text("popupButtonTxt", popup.buttonObject.transform, string.Empty);

            MultiplayerPopup mp = gs.mpPopup = Add<MultiplayerPopup>("MultiplayerPopup", u);
            GuiAnim mpPanel = Board("MultiplayerPanel", mp.transform, 0, 4);
            Text("mpInfo", mpPanel.transform, "play multiplayer and win", 0, 2);
            gs.mpReward2 = Text("mpReward2", mpPanel.transform, string.Empty);
            // The panel comes first, then the OK button 4 below the popup.
            mp.elements = new GuiAnim[] { mpPanel, Button(GameScript.Button.mpPopupOk, mp.transform, 0, -4).GetComponent<GuiAnim>() };
        }

        /// <summary>
        /// The cross-promo demo: a camera and CrossPromoDemo with blank placeholder textures.
        /// </summary>
        public static GameObject BuildCrossPromo()
        {
            GameObject root = new GameObject("CrossPromo");
            // Inactive from the start, like the game root, until LoadScene activates it.
            root.SetActive(false);
            Add<Camera>("Main Camera", root.transform, 0, 0, -10);
            CrossPromoDemo demo = Add<CrossPromoDemo>("CrossPromoDemo", root.transform);
            // Each texture is a blank placeholder sized as given, in pairs for three screen sizes,
            // plus a 64×64 one.
            demo.cp1 = Blank("cp1", 1024, 768);
            demo.cp2 = Blank("cp2", 1024, 768);
            demo.cp1_phone4 = Blank("cp1_phone4", 960, 640);
            demo.cp2_phone4 = Blank("cp2_phone4", 960, 640);
            demo.cp1_phone5 = Blank("cp1_phone5", 1136, 640);
            demo.cp2_phone5 = Blank("cp2_phone5", 1136, 640);
            demo.redCross = Blank("redCross", 64, 64);
            return root;
        }

        static Texture2D Blank(string name, int width, int height)
        {
            return new Texture2D(width, height) { name = name };
        }
    }
}
