// Stands in for the game's four Unity scene files: when a scene loads, it creates that scene's objects with the
// game's components and wires their fields, as the scene file would. What Unity keeps as prefab assets are
// active objects under one inactive holder, so that only their clones run. Every sound is a blank clip.
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds each scene's objects in code when SceneManager reports the scene loaded; Register must
/// run before the first LoadScene, or that scene comes up without them.
/// </summary>
public static class Scenes
{
    static bool registered;

    public static void Register()
    {
        // Guarded so that a second Session does not hook Build twice, which would build every
        // scene's objects twice over.
        if (!registered)
        {
            registered = true;
            SceneManager.sceneLoaded += Build;
        }
    }

    /// <summary>
    /// Chooses by scene name only; the load mode is ignored, and any other name builds nothing.
    /// </summary>
    static void Build(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "Main Screen")
        {
            MainButtons menu = Menu();
            // The menu buttons sit under MainScreen, so once MainScreen is inactive they are
            // inactive too, and the click command no longer finds them.
            Click("Play", menu.LoadGameSettings, menu.MainScreen.transform);
            Click("UpdateInfo", menu.ShowUpdateInfo, menu.MainScreen.transform);
            Click("Exit", menu.ExitGame, menu.MainScreen.transform);
            Text("UpdateNotes", "Update info", menu.UpdateInfo1.transform);
            Add<highscore>(Make("highscore")).hiscore = Text("hiscore", "");
        }
        else if (scene.name == "NewGame")
        {
            MainButtons menu = Menu();
            Click("Difficulty", menu.SwitchDif, menu.MainScreen.transform);
            Click("Quality", menu.SwitchQuality, menu.MainScreen.transform);
            Click("Speed", menu.SwitchSpeed, menu.MainScreen.transform);
            Click("Start", menu.StartGame, menu.MainScreen.transform);
            Click("Back", menu.LoadMainScreen, menu.MainScreen.transform);
        }
        else if (scene.name == "Loading")
        {
            GameObject loader = Make("LoadManager");
            Add<Animator>(loader);
            // The Animator is attached first, so it is already there for any Awake that
            // LoadManager runs inside Add; the Loading text is assigned only after that Awake.
            Add<LoadManager>(loader).Loading = Text("Loading", "Loading.");
        }
        else if (scene.name == "Battle1")
        {
            Battle();
        }
    }

    /// <summary>
    /// Shared by Main Screen and NewGame, so each load makes a fresh MainButtons with its own
    /// texts; UpdateInfo1 starts inactive, and survived has no parent, so it does not follow
    /// MainScreen.
    /// </summary>
    static MainButtons Menu()
    {
        MainButtons menu = Add<MainButtons>(Make("MainButtons"));
        menu.MainScreen = Make("MainScreen");
        menu.UpdateInfo1 = Make("UpdateInfo1", null, false);
        menu.gamestart = Text("gamestart", "Start adventure", menu.MainScreen.transform);
        menu.diff = Text("diff", "Normal", menu.MainScreen.transform);
        menu.quality = Text("quality", "High Quality", menu.MainScreen.transform);
        menu.speedtxt = Text("speedtxt", "30s", menu.MainScreen.transform);
        menu.survived = Text("survived", "");
        return menu;
    }

    static void Battle()
    {
        // Objects made under this inactive holder never awaken and never show up in the Find
        // methods, but Instantiate clones them at root level with their own active flag on, so
        // only the clones run.
        Transform prefabs = Make("Prefabs", null, false).transform;
        // The player first: its Start marks the player's cells before the map fills
        GameObject player = Make("Player", null, true, "Player");
        Circle(player, 0.5f, false);
        Movement movement = Add<Movement>(player);
        foreach (string name in new[] { "xp", "bigxp" })
        {
            GameObject xp = Make(name);
            // Placed at (300, 300), far outside Show's view box around a player at the origin.
            xp.transform.position = new Vector3(300, 300, 0);
            Add<XpAI>(xp).player = player;
            Circle(xp, 0.3f, true);
        }

        AttackController attacks = Add<AttackController>(Make("AttackController"));
        attacks.player = player;
        // Orb1 starts active and the others inactive; each offset becomes a trigger circle of
        // radius 0.5, so Orb2 has two at (0, ±2) and Orb3 has three at distance 2, 120 degrees
        // apart (1.73 ≈ 2 × sin 60°).
        attacks.Orb1 = Orb("Orb1", true, new Vector2(0, 2));
        attacks.Orb2 = Orb("Orb2", false, new Vector2(0, 2), new Vector2(0, -2));
        attacks.Orb3 = Orb("Orb3", false, new Vector2(0, 2), new Vector2(1.73f, -1), new Vector2(-1.73f, -1));
        attacks.dagger = Circle(Make("dagger", prefabs), 0.3f, true);
        Add<DaggerAttackAI>(attacks.dagger);
        attacks.shot = Circle(Make("shot", prefabs), 0.5f, true);
        Add<PowerShotAttackAI>(attacks.shot);
        attacks.LavaRain = Circle(Make("LavaRain", prefabs), 0.3f, true);
        Add<LavaRainAttackAI>(attacks.LavaRain);
        // The pulse is not a prefab but a single inactive object at root, so its FirePulseAI
        // awakens only when something activates it.
        attacks.pulse = Circle(Make("pulse", null, false), 2.5f, true);
        Add<FirePulseAI>(attacks.pulse).player = player;

        GameObject black = Make("BackgroundBlack", null, false);
        GameObject ui = Make("UI");
        // global:: picks the game's own Button class, as distinct from the UnityEngine.UI.Button
        // that Click attaches.
        global::Button menu = Add<global::Button>(ui);
        menu.FullStats = Make("FullStats");
        menu.PauseAura = Make("PauseAura");
        menu.BackroundBlack = black;
        menu.survived = Text("survived", "", menu.PauseAura.transform);
        // Pause and Info sit at root; Close is under PauseAura, so it is clickable only while
        // PauseAura is active.
        GameObject pause = Click("Pause", menu.PauseGame, null);
        Click("Info", menu.ToggleInfo, null);
        Click("Close", menu.CloseGame, menu.PauseAura.transform);

        GameObject[] upgrades = { Make("Upgrade1", null, false, "Upgrade1"), Make("Upgrade2", null, false, "Upgrade2"), Make("Upgrade3", null, false, "Upgrade3") };
        // Every card gets the same attack objects and references to all three cards, plus itself
        // as Upgrade; only its click listener, title and description are its own, numbered 1 to 3
        // so Show lists them apart.
        for (int i = 0; i < 3; i++)
        {
            Upgrading upgrading = Add<Upgrading>(upgrades[i]);
            Listen(upgrades[i], upgrading.Ugrade);
            upgrading.Orb1 = attacks.Orb1;
            upgrading.Orb2 = attacks.Orb2;
            upgrading.Orb3 = attacks.Orb3;
            upgrading.Upgrade = upgrades[i];
            upgrading.shot = attacks.shot;
            upgrading.rain = attacks.LavaRain;
            upgrading.pulse = attacks.pulse;
            upgrading.Upgrade1 = upgrades[0];
            upgrading.Upgrade2 = upgrades[1];
            upgrading.Upgrade3 = upgrades[2];
            upgrading.UpTitle = Text("UpTitle" + (i + 1), "", upgrades[i].transform);
            upgrading.UpDesc = Text("UpDesc" + (i + 1), "", upgrades[i].transform);
            upgrading.BackgroundBlack = black;
            upgrading.pause = pause;
        }

        // These are set long after Add<Movement>, so Movement's Awake ran with them unset; only
        // code that runs later, such as Start, can rely on them.
        movement.Camera = Make("Camera");
        movement.PlayerBack = Make("PlayerBack", null, false);
        movement.BaseAttack = attacks.Orb1;
        movement.Shot = attacks.shot;
        movement.rain = attacks.LavaRain;
        movement.ring = attacks.pulse;
        movement.XpFill = Make("XpFill");
        movement.HpBarfill = Make("HpBarfill");
        movement.XpUnFill = Make("XpUnFill");
        movement.HpBarUnfill = Make("HpBarUnfill");
        movement.pause = pause;
        movement.DashSensor = Make("DashSensor");
        movement.HealSensor = Make("HealSensor");
        movement.BackgroundBlack = black;
        movement.Upgrade1 = upgrades[0];
        movement.Upgrade2 = upgrades[1];
        movement.Upgrade3 = upgrades[2];
        movement.HealthGainParticles = Make("HealthGainParticles");
        movement.HealthGainParticlesActive = Make("HealthGainParticlesActive", null, false);
        movement.DashParticles = Make("DashParticles");
        movement.FullDisplay = Text("FullDisplay", "", menu.FullStats.transform);
        movement.StatDisplay = Text("StatDisplay", "", menu.FullStats.transform);
        movement.XpDisplay = Text("XpDisplay", "");
        movement.LevelDisplay = Text("LevelDisplay", "1");
        movement.FPSDisplay = Text("FPSDisplay", "");
        movement.HpDisplay = Text("HpDisplay", "");

        EnemyManager enemies = Add<EnemyManager>(Make("EnemyManager"));
        enemies.player = player;
        enemies.wavedisplay = Text("wavedisplay", "");
        // Each enemy kind is a prefab under the holder, told apart by its tag: Enemy, SmallEnemy
        // or BigEnemy.
        enemies.broccoli = Enemy<BroccoliAI>("broccoli", "Enemy", prefabs, player);
        enemies.tofu = Enemy<TofuAI>("tofu", "SmallEnemy", prefabs, player);
        enemies.carrot = Enemy<CarrotAI>("carrot", "BigEnemy", prefabs, player);

        NdMapGenerator map = Add<NdMapGenerator>(Make("NdMapGenerator"));
        map.player = player;
        foreach (string name in new[] { "mushroom1", "mushroom2", "mushroom3", "stone1", "stone2", "stone3", "stone4", "grass1", "grass2", "grass3", "grass4", "smallgrass1", "smallgrass2", "smallgrass3", "leaf1", "leaf2", "wall", "verticalwall", "egg1" })
        {
            // Sets the public field of the same name; a name that matches no public field makes
            // GetField return null, and SetValue then throws.
            typeof(NdMapGenerator).GetField(name).SetValue(map, Make(name, prefabs));
        }
        map.barrel = Circle(Make("barrel", prefabs, true, "LootBox"), 0.5f, false);
        Add<BarrelAI>(map.barrel);
        Add<Renderer>(map.barrel);
        map.barrel2 = Circle(Make("barrel2", prefabs, true, "BigLootBox"), 0.5f, false);
        Add<RareBarrelAI>(map.barrel2);
        Add<Renderer>(map.barrel2);
        map.apple = Circle(Make("apple", prefabs), 0.4f, false);
        Add<AppleAI>(map.apple);

        SoundFXManager sound = Add<SoundFXManager>(Make("SoundFXManager"));
        AudioSource source = Add<AudioSource>(Make("SoundFXObject", prefabs));
        // soundFXObject is not public, so it is reached through reflection with NonPublic and
        // Instance; the source lives under the holder, so only its clones play.
        typeof(SoundFXManager).GetField("soundFXObject", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sound, source);
        Add<TimeManager>(Make("TimeManager")).TimeDisplay = Text("TimeDisplay", "0");

        IconManager icons = Add<IconManager>(Make("IconManager"));
        foreach (string name in new[] { "Orb", "Dagger", "Shot", "LavaRain", "FireRing" })
        {
            GameObject icon = Make(name + "Icon");
            icon.transform.position = new Vector3(40, 1040, 0);
            // The field name is the icon name plus "Text": "Orb" sets IconManager.OrbText to a
            // text object named OrbText under OrbIcon.
            typeof(IconManager).GetField(name + "Text").SetValue(icons, Text(name + "Text", "", icon.transform));
        }

        DayNightCycleManager cycle = Add<DayNightCycleManager>(Make("DayNightCycleManager"));
        // Sun is the Light2D, and sun is a plain object placed at (2000, 0, 0); the two lights
        // start at intensity 0.5 and 0.6.
        cycle.Sun = Add<Light2D>(Make("Sun"));
        cycle.Sun.intensity = 0.5f;
        cycle.map = Add<Light2D>(Make("map"));
        cycle.map.intensity = 0.6f;
        cycle.sun = Make("sun");
        cycle.sun.transform.position = new Vector3(2000, 0, 0);
        cycle.player = player;
        Add<DiscordController>(Make("DiscordController"));
    }

    /// <summary>
    /// An orb is one object with BaseAttackAI and one trigger circle per offset; with no offsets it
    /// gets none.
    /// </summary>
    static GameObject Orb(string name, bool active, params Vector2[] offsets)
    {
        GameObject orb = Make(name, null, active);
        Add<BaseAttackAI>(orb);
        foreach (Vector2 offset in offsets)
        {
            CircleCollider2D collider = orb.AddComponent<CircleCollider2D>();
            collider.radius = 0.5f;
            collider.isTrigger = true;
            collider.offset = offset;
        }
        return orb;
    }

    /// <summary>
    /// Made active but under the inactive holder, so the template itself stays asleep; its clones
    /// get player through the field copy that Instantiate makes.
    /// </summary>
    static GameObject Enemy<T>(string name, string tag, Transform prefabs, GameObject player) where T : Component, new()
    {
        GameObject enemy = Make(name, prefabs, true, tag);
        Add<MeleeFollow>(enemy).player = player;
        Add<Rotation>(enemy).player = player;
        Add<T>(enemy);
        Circle(enemy, 0.5f, false);
        Add<Renderer>(enemy);
        return enemy;
    }

    /// <summary>
    /// Tag, then parent, then activity: nothing awakens here, because the new object has no
    /// behaviours yet; whether later Adds awaken depends on the active flag and the parent chosen.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true, string tag = "Untagged")
    {
        GameObject made = new GameObject(name);
        made.tag = tag;
        made.transform.SetParent(parent);
        made.SetActive(active);
        return made;
    }

    // A component whose sound fields each get a blank clip
    static T Add<T>(GameObject target) where T : Component, new()
    {
        // AddComponent sends Awake at once on an active object, so Awake runs before the clips
        // below are set.
        T component = target.AddComponent<T>();
        // GetFields without flags returns public fields only, so a non-public AudioClip field is
        // left unset; each blank clip is 22050 samples at 44100 Hz, half a second long.
        foreach (FieldInfo field in typeof(T).GetFields())
        {
            if (field.FieldType == typeof(AudioClip))
            {
                field.SetValue(component, AudioClip.Create(field.Name, 22050, 1, 44100, false));
            }
        }
        return component;
    }

    /// <summary>
    /// Returns the object rather than the collider, so a call can be assigned straight to a
    /// GameObject field.
    /// </summary>
    static GameObject Circle(GameObject target, float radius, bool trigger)
    {
        CircleCollider2D collider = target.AddComponent<CircleCollider2D>();
        collider.radius = radius;
        collider.isTrigger = trigger;
        return target;
    }

    static TMP_Text Text(string name, string text, Transform parent = null)
    {
        TMP_Text shown = Make(name, parent).AddComponent<TMP_Text>();
        shown.text = text;
        return shown;
    }

    static GameObject Click(string name, UnityAction action, Transform parent)
    {
        GameObject button = Make(name, parent);
        Listen(button, action);
        return button;
    }

    static void Listen(GameObject button, UnityAction action)
    {
        // This is the UnityEngine.UI.Button that the click command looks up by object name.
        button.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(action);
    }
}
