// The start: does the engine's part for the game on the engine stand-in. It registers the scenes
// (0 splash, 1 garage, 2-4 the maps) and the few assets whose code needs more than a blank
// placeholder, loads scene 0 and runs frames, and drives the game by typed commands, reading the
// screen back as text. The tests reuse it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class GameHost
{
    // Game time a command gets to settle before the screen is read, and the bound on the start.
    const float SettleSeconds = 0.5f;
    const float StartSeconds = 30f;

    // The parts of the GUI prefabs that the code plays animations on.
    static readonly string[] animatedParts = { "ps_bgr", "btn_bgr", "go_top_comps", "go_bottom_comps", "go_left_comps", "go_right_comps",
        "ps_score", "lbl_damagetaken", "lbl_plusscore", "go_speed_comp", "fx_revive",
        "ps_new_record_distance", "ps_new_record_kills", "ps_new_record_combo" };

    // The buttons whose code sets a notification badge through their ZButton.
    static readonly string[] badgeButtons = { "btn_weapon_select", "btn_garage" };

    // The GUI screens loaded from Resources by name (MenuLayer, PopupLayer); the rest are their p_ prefab fields.
    static readonly string[] screens = { "MainMenuGUI", "GarageGUI", "OptionsGUI", "DailyBonusGUI", "MapGUI", "Check18GUI", "CloudCheckGUI",
        "SpecialOfferPopupGUI", "OfferDoubleCashGUI", "OfferGoPremiumGUI", "TutorialGUI", "GameCreditsGUI", "OfferFacebookLikeGUI",
        "QuitPopupGUI", "WhatsNewGUI", "UserStatisticGUI" };

    // ---- the start ----

    /// <summary>A fresh engine, the scenes and assets registered, scene 0 loaded and run until the main
    /// menu is up (or StartSeconds of game time passed). Answers whether the main menu is up.</summary>
    public static bool Start()
    {
        Engine.Reset();
        Application.SimulateNetwork(true);
        CGame.lastGarageMenu = 0;  // fresh as in a new process: the garage scene opens on the main menu
        Engine.RegisterScene(0, "Splash", BuildSplash);
        Engine.RegisterScene(1, "Garage", () => BuildLevel(true));
        Engine.RegisterScene(2, "game_city", () => BuildLevel(false));
        Engine.RegisterScene(3, "game_desert", () => BuildLevel(false));
        Engine.RegisterScene(4, "game_winter", () => BuildLevel(false));
        RegisterAssets();
        Engine.StartScene(0);
        for (int frame = 0; frame < StartSeconds * 60 && !MainMenuUp(); frame++) Engine.Frame();
        Wait(SettleSeconds);
        return MainMenuUp();
    }

    static bool MainMenuUp()
    {
        // A popup on top (18+ check, what's new) may keep the menu hidden and not yet started.
        return Splash.instance == null && CGame.menuLayer != null && CGame.menuLayer.GetComponentsInChildren<MainMenuGUI>(true).Length > 0;
    }

    static GameObject Make(string name, params Type[] components)
    {
        var g = new GameObject(name);
        foreach (Type t in components) g.AddComponent(t);
        return g;
    }

    // Scene 0: the splash with its camera and its two logo planes, and the sound manager, which
    // stays for the whole game (DontDestroyOnLoad).
    static void BuildSplash()
    {
        Splash splash = Make("Splash", typeof(Camera), typeof(Splash)).GetComponent<Splash>();
        splash.camera = splash.GetComponent<Camera>();
        splash.zenneZaPlane = Make("zenneZaPlane", typeof(MeshRenderer)).GetComponent<Renderer>();
        splash.garvivioPlane = Make("garvivioPlane", typeof(MeshRenderer)).GetComponent<Renderer>();

        SoundManager sound = Make("SoundManager", typeof(SoundManager)).GetComponent<SoundManager>();
        for (SoundManager.eSounds s = 0; s < SoundManager.eSounds.Count; s++) sound.sounds.Add(new AudioClip { name = s.ToString() });
        sound.Sound2dSource = new GameObject("Sound2dSource");
        sound.Sound2dSource.transform.parent = sound.transform;
    }

    // Scenes 1-4: what CGame and the code of the garage or of a map look up. CGame is made before the
    // scripts whose Awake reads its player (CameraLogic, ParticleManager), so it wakes first.
    static void BuildLevel(bool garage)
    {
        Camera guiCamera = Make("GUICamera", typeof(Camera)).GetComponent<Camera>();
        Make("Localization", typeof(Localization));
        CGame game = Make("CGame", typeof(CGame), typeof(UIManager)).GetComponent<CGame>();
        game.GUICamera = guiCamera;
        game.p_menuLayer = Resources.Load<MenuLayer>("MenuLayer");
        game.p_popupLayer = Resources.Load<PopupLayer>("PopupLayer");
        Make("Storage", typeof(Storage));
        Make("TimerManager", typeof(TimerManager));
        Make("UController", typeof(UController));
        Make("LocalNotification", typeof(LocalNotification));

        GameObject mainCamera = Make("Main Camera", typeof(Camera), typeof(ZBlur), garage ? typeof(GarageCamera) : typeof(CameraLogic));
        mainCamera.tag = "MainCamera";
        if (garage)
        {
            Make("3DScene", typeof(GarageScene));
            return;
        }
        Gamelogic logic = Make("Gamelogic", typeof(Gamelogic)).GetComponent<Gamelogic>();
        logic.StartGameScenePrefab = Resources.Load<StartGameScene>("StartGameScene").gameObject;
        Make("RoadGenerator", typeof(RoadGenerator));
        RoadObjectGenerator objects = Make("RoadObjectGenerator", typeof(RoadObjectGenerator)).GetComponent<RoadObjectGenerator>();
        objects.poolObject = objects.transform;
        foreach (RoadObject.eType type in pooled)
            objects.objectPoolItems.Add(new RoadObjectGenerator.ObjectPoolItem { type = type, startCount = 3, paths = new List<string> { "RoadObject_" + type } });
        objects.globalPatternsParent = Patterns();
        Make("RoadControll", typeof(RoadControll));
        ParticleManager particles = Make("ParticleManager", typeof(ParticleManager)).GetComponent<ParticleManager>();
        for (ParticleManager.eParticleType p = 0; p < ParticleManager.eParticleType.Max; p++)
        {
            GameObject fx = Resources.Load<ParticleSystem>(p.ToString()).gameObject;
            particles.particles.Add(new ParticleItem { particleHigh = fx, particleLow = fx, poolDepth = 1 });
        }
    }

    // The road object types that the patterns below make: the coin patterns become single coins, and the
    // generator draws each powerup anew among ammo, fuel, repair kit and nitro.
    static readonly RoadObject.eType[] pooled = { RoadObject.eType.zombie_normal, RoadObject.eType.zombie_jumper, RoadObject.eType.zombie_striker,
        RoadObject.eType.roadblock_brick, RoadObject.eType.explosive_barrel_01, RoadObject.eType.powerup_coin, RoadObject.eType.powerup_ammo,
        RoadObject.eType.powerup_nitro, RoadObject.eType.powerup_fuel, RoadObject.eType.powerup_repairkit };

    // A map's road object patterns, one a line: "difficulty length: type x z, ..." with x across the road
    // (half width 6) and z along the pattern. Difficulty -1 is the desert's start in the first days.
    static readonly string[] patterns = {
        "-1 200: zombie_normal 0 40, powerup_coin_pattern_line -1 70, zombie_normal 1 110, zombie_normal -3 130, powerup_fuel 0 150, zombie_normal 0 180",
        "-1 200: powerup_coin_pattern_right -4 20, zombie_normal -1 60, roadblock_brick 0 100, zombie_normal 3 120, explosive_barrel_01 4 150, zombie_normal 0 170",
        "0 200: zombie_normal 0 30, zombie_jumper 1 70, powerup_coin_pattern_left 3 90, powerup_nitro 0 130, zombie_normal -1 160, explosive_barrel_01 -2 190",
        "1 250: zombie_normal -1 30, zombie_striker 1 80, roadblock_brick 0 120, powerup_coin_pattern_double 0 150, powerup_repairkit 1 190, zombie_normal 0 220",
        "2 250: zombie_striker 0 40, zombie_jumper -2 80, explosive_barrel_01 0 110, powerup_ammo 0 140, roadblock_brick 3 170, zombie_normal 1 200, zombie_normal -1 230",
        "3 250: zombie_striker -1 30, zombie_striker 1 60, roadblock_brick 0 100, zombie_jumper 2 130, powerup_fuel -1 160, explosive_barrel_01 1 190, zombie_normal 0 220" };

    // The patterns under one parent, as a map scene holds them; a coin pattern's coins are its children.
    static Transform Patterns()
    {
        Transform parent = new GameObject("RoadObjectPatterns").transform;
        for (int i = 0; i < patterns.Length; i++)
        {
            string[] parts = patterns[i].Split(':');
            string[] values = parts[0].Split(' ');
            RoadObjectPattern pattern = Make("Pattern" + i, typeof(RoadObjectPattern)).GetComponent<RoadObjectPattern>();
            pattern.transform.parent = parent;
            pattern.id = i;
            pattern.difficulty = int.Parse(values[0]);
            pattern.length = float.Parse(values[1], CultureInfo.InvariantCulture);
            foreach (string element in parts[1].Split(','))
            {
                string[] e = element.Trim().Split(' ');
                var type = (RoadObject.eType)Enum.Parse(typeof(RoadObject.eType), e[0]);
                Transform slot = Element(pattern.transform, type, new Vector3(float.Parse(e[1], CultureInfo.InvariantCulture), 0, float.Parse(e[2], CultureInfo.InvariantCulture)));
                if (!e[0].StartsWith("powerup_coin_pattern")) continue;
                for (int c = 0; c < 5; c++)
                    foreach (float x in type == RoadObject.eType.powerup_coin_pattern_double ? new[] { -1.5f, 1.5f }
                        : new float[] { type == RoadObject.eType.powerup_coin_pattern_left ? -c : type == RoadObject.eType.powerup_coin_pattern_right ? c : 0 })
                        Element(slot, type, new Vector3(x, 0, 4 * c));
            }
        }
        return parent;
    }

    static Transform Element(Transform parent, RoadObject.eType type, Vector3 localPosition)
    {
        RoadObjectPatternElement element = Make(type.ToString(), typeof(RoadObjectPatternElement)).GetComponent<RoadObjectPatternElement>();
        element.type = type;
        element.transform.parent = parent;
        element.transform.localPosition = localPosition;
        return element.transform;
    }

    // The assets whose code needs more than a blank placeholder.
    static void RegisterAssets()
    {
        // A vehicle prefab knows its id and has the centre of mass as a child; it drives on its capsule
        // (bottom at the car's origin) and crashes on its box.
        for (Vehicle.eVehicleID id = Vehicle.eVehicleID.OldCar; id <= Vehicle.eVehicleID.Car10; id++)
        {
            Vehicle.eVehicleID vehicle = id;
            Engine.RegisterAsset("Vehicle_" + (id == Vehicle.eVehicleID.Hotrod ? "HotRod" : id.ToString()), g =>
            {
                g.GetComponent<Vehicle>().type = vehicle;
                Child(g, "CenterOfMass");
                g.GetComponent<CapsuleCollider>().radius = 1;
                g.GetComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
                g.GetComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4.5f);
                g.GetComponent<BoxCollider>().center = new Vector3(0, 0.75f, 0);
            });
        }
        // The car's sparks on a roadblock are emitted by an emitter.
        Engine.RegisterAsset(ParticleManager.eParticleType.fxCollisionSparks.ToString(), g => g.AddComponent<ParticleEmitter>());
        // A road object prefab knows its type; zombies and powerups are triggers, roadblocks solid.
        foreach (RoadObject.eType type in pooled)
        {
            RoadObject.eType t = type;
            Engine.RegisterAsset("RoadObject_" + t, g =>
            {
                g.AddComponent<RoadObject>().type = t;
                Collider collider = t < RoadObject.eType.endZombie ? g.AddComponent<CapsuleCollider>() : (Collider)g.AddComponent<BoxCollider>();
                collider.isTrigger = t < RoadObject.eType.beginRoadblock || t > RoadObject.eType.endRoadblock;
                collider.center = new Vector3(0, 1, 0);
                if (t == RoadObject.eType.roadblock_brick) ((BoxCollider)collider).size = new Vector3(3, 2, 1);
            });
        }
        // A weapon prefab knows its id and its fire sound.
        var fire = new Dictionary<Weapon.eWeaponID, SoundManager.eSounds> { { Weapon.eWeaponID.MachineGun, SoundManager.eSounds.Ingame_MachineGun_Shoot },
            { Weapon.eWeaponID.ShotGun, SoundManager.eSounds.Ingame_ShotGun_Shoot }, { Weapon.eWeaponID.RocketLauncher, SoundManager.eSounds.Ingame_Missile_Shoot },
            { Weapon.eWeaponID.FlameThrower, SoundManager.eSounds.Ingame_FlameThrower_Shoot } };
        foreach (var weapon in fire)
            Engine.RegisterAsset("Weapon_" + weapon.Key, g =>
            {
                g.GetComponent<Weapon>().ID = weapon.Key;
                g.GetComponent<Weapon>().SFX_fire = new[] { weapon.Value };
            });
        foreach (string screen in screens) Engine.RegisterAsset(screen, Gui);
        foreach (Type layer in new[] { typeof(MenuLayer), typeof(PopupLayer) })
            foreach (var f in layer.GetFields())
                if (f.Name.StartsWith("p_")) Engine.RegisterAsset(layer.Name + "/" + f.Name, Gui);
        // The HUD's revive offer is one group that the HUD shows and hides.
        Engine.RegisterAsset("MenuLayer/p_HUD_p", g =>
        {
            Gui(g);
            g.transform.Find("go_comboRank").gameObject.AddComponent<MeshRenderer>();
            Transform group = g.transform.Find("go_revive_comps");
            foreach (Transform part in g.transform)
                if (part.name.Contains("revive") && part != group) part.parent = group;
        });
        // The early unlock sits on the lock overlay, which the garage hides for unlocked vehicles.
        Engine.RegisterAsset("GarageGUI", g =>
        {
            Gui(g);
            Transform overlay = g.transform.Find("btn_lock");
            foreach (string part in new[] { "btn_early_unlock_vehicle", "lbl_early_unlock_vehicle_price", "lbl_early_unlock_vehicle_title" })
                g.transform.Find(part).parent = overlay;
        });
        // The main menu's story scrolls through five labels.
        Engine.RegisterAsset("MainMenuGUI", g =>
        {
            Gui(g);
            var labels = new List<SpriteText>();
            for (int i = 1; i <= 5; i++)
            {
                Child(g, "lbl_story_" + i);
                labels.Add(g.transform.Find("lbl_story_" + i).gameObject.AddComponent<SpriteText>());
            }
            g.GetComponent<MainMenuGUI>().storyLabels = labels.ToArray();
        });
        // The level-up popup plays its own sound.
        Engine.RegisterAsset("PopupLayer/p_levelUpGUI_p", g => { Gui(g); g.AddComponent<AudioSource>(); });
        // The backdrop behind every popup is a button sprite drawn with the blurred 3D view.
        Engine.RegisterAsset("GUIPopup/blackBGPrefab", g => g.AddComponent<UIButton>());
        // The map list: one tile per map.
        Engine.RegisterAsset("MapGUI", g =>
        {
            Gui(g);
            foreach (Map.eMapId id in new[] { Map.eMapId.desert, Map.eMapId.city, Map.eMapId.winter })
                g.GetComponent<MapGUI>().p_mapItemGUIs.Add(Resources.Load<MapItemGUI>("MapItemGUI_" + id));
        });
        foreach (Map.eMapId id in new[] { Map.eMapId.desert, Map.eMapId.city, Map.eMapId.winter })
            Engine.RegisterAsset("MapItemGUI_" + id, g => { ListItem(g); g.GetComponent<MapItemGUI>().MapId = id; });
        foreach (string item in new[] { "GameCreditsGUI/p_GameCreditsTitle", "GameCreditsGUI/p_GameCreditsName", "GameCreditsGUI/p_GameCreditsStartEmpty",
            "GameCreditsGUI/p_GameCreditsEmpty", "ResultsGUI/p_resultsFriendGUI", "IAPScreenGUI/p_IAPScreenGUIItem", "WhatsNewGUI/p_WhatsNewItemGUI" })
            Engine.RegisterAsset(item, ListItem);
    }

    static void Child(GameObject parent, string name) { new GameObject(name).transform.parent = parent.transform; }

    // A UIScrollList item: its container and the sprite that gives its height.
    static void ListItem(GameObject g)
    {
        g.AddComponent<UIListItemContainer>();
        if (g.GetComponent<SpriteRoot>() == null) g.AddComponent<PackedSprite>();
    }

    // A GUI screen: its animated parts get their Animation, its badge buttons their ZButton.
    static void Gui(GameObject g)
    {
        if (Array.IndexOf(animatedParts, g.name) >= 0 && g.GetComponent<Animation>() == null) g.AddComponent<Animation>();
        if (Array.IndexOf(badgeButtons, g.name) >= 0 && g.GetComponent<ZButton>() == null) g.AddComponent<ZButton>();
        foreach (Transform child in g.transform) Gui(child.gameObject);
    }

    // ---- the screen ----

    // The open GUI layers, bottom first: the menus, then the popups by depth (the top one is nearest).
    static List<GUILayer> Layers()
    {
        var open = GUILayer.layers.FindAll(l => l != null && l.gameObject.activeInHierarchy);
        var menus = open.FindAll(l => !(l is GUIPopup));
        var popups = open.FindAll(l => l is GUIPopup);
        popups.Sort((a, b) => b.transform.localPosition.z.CompareTo(a.transform.localPosition.z));
        menus.AddRange(popups);
        return menus;
    }

    /// <summary>The screen as text: each open menu and popup, top last, with its visible labels and buttons; the
    /// button that a connected controller has highlighted is marked.</summary>
    public static string Screen()
    {
        var text = new StringBuilder();
        if (Splash.instance != null) text.Append("== Splash ==\n");
        foreach (GUILayer layer in Layers())
        {
            text.Append("== ").Append(layer.GetType().Name).Append(" ==\n");
            var buttonTexts = new List<SpriteText>();
            UIButton[] buttons = layer.GetComponentsInChildren<UIButton>();
            foreach (UIButton button in buttons)
            {
                if (button.name.StartsWith("blackBGPrefab")) continue;  // the backdrop behind a popup
                if (button.spriteText != null) buttonTexts.Add(button.spriteText);
                string label = Plain(button.Text);
                text.Append("  [").Append(ButtonName(button, buttons)).Append("]").Append(label.Length > 0 ? " " + label : "")
                    .Append(button.controlState == UIButton.CONTROL_STATE.OVER ? "  <- highlighted" : "").Append('\n');
            }
            foreach (SpriteText label in layer.GetComponentsInChildren<SpriteText>())
            {
                string shown = Plain(label.guiText != null ? label.guiText.text : label.Text);
                bool transparent = (label.guiText != null ? label.guiText.color : label.color).a <= 0f;
                if (shown.Length > 0 && !transparent && !buttonTexts.Contains(label)) text.Append("  ").Append(label.name).Append(": ").Append(shown).Append('\n');
            }
        }
        return text.ToString();
    }

    // A button's name, or "parent/name" where several buttons of the layer share the name (the items of a list),
    // numbered "parent/name#N" where that is not enough either.
    static string ButtonName(UIButton button, UIButton[] buttons)
    {
        if (Array.FindAll(buttons, b => b.name == button.name).Length < 2) return button.name;
        string name = button.transform.parent.name.Replace("(Clone)", "") + "/" + button.name;
        UIButton[] same = Array.FindAll(buttons, b => b.name == button.name && b.transform.parent.name == button.transform.parent.name);
        return same.Length < 2 ? name : name + "#" + (Array.IndexOf(same, button) + 1);
    }

    // Without the colour tags ("<color=...>", "</color>", "[#RRGGBB]") and on one line.
    static string Plain(string s)
    {
        return Regex.Replace(s ?? "", @"</?color[^>]*>|\[#[0-9A-Fa-f]{6}\]", "").Replace("\n", " / ").Trim();
    }

    // ---- input ----

    /// <summary>Taps the visible button named NAME (or "parent/name" as the screen shows it), searching from the
    /// top layer down; false when there is none or it takes no tap (disabled, input blocked).</summary>
    public static bool Tap(string name)
    {
        UIButton button = FindButton(name);
        if (button == null) return false;
        bool taken = true;
        // A script's exception is logged and the game goes on, as in the engine.
        try { taken = button.SimulateTap(); }
        catch (Exception e) { Debug.LogException(e); }
        Wait(SettleSeconds);
        return taken;
    }

    static UIButton FindButton(string name)
    {
        var layers = Layers();
        for (int i = layers.Count - 1; i >= 0; i--)
        {
            UIButton[] buttons = layers[i].GetComponentsInChildren<UIButton>();
            foreach (UIButton button in buttons)
                if (button.name == name || ButtonName(button, buttons) == name) return button;
        }
        return null;
    }

    public static void Wait(float seconds) { Engine.RunSeconds(seconds); }

    /// <summary>A key pressed for a frame (Escape is the device's back button); false for an unknown key.</summary>
    public static bool Key(string name)
    {
        KeyCode key;
        if (!Enum.TryParse(name, true, out key) || !Enum.IsDefined(typeof(KeyCode), key)) return false;
        Input.SimulateKeyDown(key);
        Wait(SettleSeconds);
        return true;
    }

    /// <summary>A finger down (or moved) at screen point (x, y), y up from the bottom; it stays down until Release.</summary>
    public static void Touch(float x, float y)
    {
        Input.SimulateTouch(x, y);
        Wait(SettleSeconds);
    }

    public static void Release()
    {
        Input.SimulateRelease();
        Wait(SettleSeconds);
    }

    // ---- typed commands ----

    /// <summary>Carries out one typed command; answers the screen, or one line saying why it could not.</summary>
    public static string Execute(string commandLine)
    {
        string[] words = commandLine.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return Screen();
        string command = words[0].ToLowerInvariant();
        float x, y;
        switch (command)
        {
            case "tap":
                if (words.Length != 2) return "usage: tap NAME\n";
                if (FindButton(words[1]) == null) return "no button " + words[1] + " on the screen\n";
                return Tap(words[1]) ? Screen() : "button " + words[1] + " takes no tap now (disabled or input blocked)\n";
            case "wait":
                if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) || x < 0) return "usage: wait SECONDS\n";
                Wait(x);
                return Screen();
            case "key":
                if (words.Length != 2) return "usage: key NAME\n";
                return Key(words[1]) ? Screen() : "no key " + words[1] + "\n";
            case "touch":
                if (words.Length != 3 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                    || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) return "usage: touch X Y\n";
                Touch(x, y);
                return Screen();
            case "release":
                Release();
                return Screen();
            case "screen":
                return Screen();
            case "controller":
                if (words.Length != 2 || words[1] != "on" && words[1] != "off") return "usage: controller on|off\n";
                Input.SimulateController(words[1] == "on");
                Wait(SettleSeconds);
                return Screen();
            case "background":
            case "foreground":
                Engine.SendApplicationPause(command == "background");
                Wait(SettleSeconds);
                return Screen();
            case "tilt":
                if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)) return "usage: tilt X\n";
                Input.SimulateAcceleration(new Vector3(x, 0, -1));
                Wait(SettleSeconds);
                return Screen();
            case "network":
                if (words.Length != 2 || words[1] != "on" && words[1] != "off") return "usage: network on|off\n";
                Application.SimulateNetwork(words[1] == "on");
                return Screen();
            case "quit":
                Application.Quit();
                return "";
            default:
                return "unknown command " + words[0] + " (tap NAME, wait SECONDS, key NAME, touch X Y, release, controller on|off, background, foreground, tilt X, network on|off, screen, quit)\n";
        }
    }
}
