// Does Unity's part for the game and no more: builds its scenes in code, as the scene files would set
// them up, runs the frames through the stand-in's player loop and takes a player's clicks and keys as
// typed commands. Blank objects stand in for the art.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps its state in statics shared by every call: root, Engine's object list and the engine's
/// static classes. Start must run before any other command, and each Start begins a new game.
/// </summary>
public static class Example
{
    /// <summary>The build list: 0 "UI", 1 "Loading", 2 to 31 "Level1" to "Level30".</summary>
    public static readonly List<string> Scenes = new List<string> { "UI", "Loading" };
    /// <summary>
    /// The UI Root that BuildMenu makes. Load spares it on level loads and BuildLevel reads its
    /// UIManager, so a level can only load after the UI scene has been built once.
    /// </summary>
    static GameObject root;

    static Example()
    {
        // These are build indexes 2 to 31, so Level n is build index n + 1: a LoadLevel(3)
        // reaching Frame loads Level2.
        for (int i = 1; i <= 30; i++)
        {
            Scenes.Add("Level" + i);
        }
    }

    public static void Main()
    {
        Start();
        string line;
        // Runs until input ends or Application.Quit sets hasQuit. A failing command only prints
        // its message, so one bad line does not end the run.
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    /// <summary>A new game, opening on the loading screen.</summary>
    public static void Start()
    {
        // The invariant culture makes float.Parse read "wait 0.5", and numbers print with a point,
        // whatever the machine's culture.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The engine's classes are static and outlive a game, so saved prefs, a paused time scale
        // and a quit are cleared here for each new game, as every test's Start needs.
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        Application.hasQuit = false;
        // Loaded directly rather than through Application, so the loading screen exists before any
        // frame runs; the load also destroys every top-level object left from before.
        Load("Loading");
    }

    public static void Run(string line)
    {
        // A blank line returns before the echo and prints nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        Console.WriteLine("> " + line);
        switch (words[0])
        {
            case "wait":
                // Seconds become frames at 60 a second, rounded: "wait 1.2" is 72 frames and "wait
                // 0.1" is 6. A quit stops the count early.
                for (int i = (int)Math.Round(float.Parse(words[1]) * 60); i > 0 && !Application.hasQuit; i--)
                {
                    Frame();
                }
                break;
            case "key":
                // The key is set before the frame and Engine.Frame clears it at the end, so
                // GetKeyDown sees it in exactly one frame. A name that is no KeyCode member makes
                // Enum.Parse throw.
                Input.keysDown.Add(Enum.Parse<KeyCode>(words[1]));
                Frame();
                break;
            case "click":
                // The first word after the command is Type.Method; the rest are its arguments.
                Click(words[1], words.Skip(2).ToArray());
                break;
            case "score":
                // Sets the static score without running a frame.
                BikeController.score = int.Parse(words[1]);
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("unknown command");
                break;
        }
    }

    /// <summary>One frame at 60 a second, then the scene load asked for, if any.</summary>
    static void Frame()
    {
        Engine.Frame(1f / 60);
        if (Application.levelToLoad != null)
        {
            // levelToLoad holds a name or a boxed index. An int fails the as-cast and is looked up
            // in Scenes. The load comes after the whole frame, as in Unity.
            Load(Application.levelToLoad as string ?? Scenes[(int)Application.levelToLoad]);
        }
    }

    /// <summary>Loading a level keeps the NGUI root; any other scene replaces everything.</summary>
    public static void Load(string scene)
    {
        Console.WriteLine("Scene " + scene + " loaded");
        // Level scenes keep root and its children; every other scene starts from nothing.
        bool level = scene.StartsWith("Level");
        // A copy is iterated because Destroy removes entries from Engine.objects during the loop.
        foreach (GameObject go in Engine.objects.ToArray())
        {
            // Only top-level objects are destroyed, since Destroy takes each one's whole subtree.
            if (go.transform.parent == null && !(level && go == root))
            {
                UnityEngine.Object.Destroy(go);
            }
        }
        if (level)
        {
            BuildLevel();
        }
        else if (scene == "UI")
        {
            BuildMenu();
        }
        else
        {
            // Any name that is neither UI nor a level builds the loading screen.
            SceneLoading loading = Make("Loading").AddComponent<SceneLoading>();
            Set(loading, "m_loading", Add<Slider>("Slider", loading.gameObject));
        }
        // Runs before Awaken, so the new scene's Awake sees loadedLevel set and levelToLoad
        // cleared. IndexOf gives -1 for a name outside Scenes.
        Application.LevelLoaded(Scenes.IndexOf(scene));
        // Only objects not yet live are woken, so a kept root gets no second Awake.
        Engine.Awaken();
    }

    /// <summary>
    /// Commands and tests find objects by these names, and DataManager reads level children by
    /// position, so names and child order matter.
    /// </summary>
    static void BuildMenu()
    {
        root = Make("UI Root");
        UIManager m = root.AddComponent<UIManager>();
        m.mainPanel = Add<UIPanel>("mainPanel", root);
        m.homePanel = Add<UIPanel>("homePanel", m.mainPanel.gameObject);
        // homePanel starts at its from point, 0, and slides to -1000 when played.
        Tween(m.homePanel.gameObject, new Vector3(0, 0, 0), new Vector3(-1000, 0, 0));
        m.home = Make("home", m.homePanel.gameObject);
        // atTo sets the three buttons on screen at their to points; each from point lies 1000 to
        // the left.
        m.play = Tween(Make("play", m.home), new Vector3(-1000, 100, 0), new Vector3(0, 100, 0), true);
        m.settings = Tween(Make("settings", m.home), new Vector3(-1000, 0, 0), new Vector3(0, 0, 0), true);
        m.upgrades = Tween(Make("upgrades", m.home), new Vector3(-1000, -100, 0), new Vector3(0, -100, 0), true);
        m.setting = Make("setting", m.homePanel.gameObject, false);
        // These names are what "click UIManager.OnSoundOnOff OFF" passes, which makes that button
        // UIButton.current.
        Add<UIButton>("ON", m.setting);
        Add<UIButton>("OFF", m.setting);

        m.levelPanel = Add<UIPanel>("levelPanel", m.mainPanel.gameObject, false);
        Tween(m.levelPanel.gameObject, new Vector3(1000, 0, 0), new Vector3(0, 0, 0));
        m.levelScrollView = Add<UIScrollView>("levelScrollView", m.levelPanel.gameObject);
        // Disabled, so its Update leaves the view alone. Its Awake still runs once levelPanel is
        // shown, since Wake calls Awake whatever enabled is.
        m.levelScrollView.gameObject.AddComponent<SpringPanel>().enabled = false;
        m.Levels = new GameObject[30];
        for (int i = 0; i < 30; i++)
        {
            m.Levels[i] = Add<UIButton>("Level" + (i + 1), m.levelScrollView.gameObject).gameObject;
            // Number is child 0 and Lock child 1, the order DataManager.OnStart and Show rely on.
            Make("Number", m.Levels[i]);
            Make("Lock", m.Levels[i]);
        }
        m.leftArrow = Make("leftArrow", m.levelPanel.gameObject, false).transform;
        m.rightArrow = Make("rightArrow", m.levelPanel.gameObject).transform;
        m.minScore = Enumerable.Repeat(2000, 30).ToArray();

        m.loadingpanel = Add<UIPanel>("loadingpanel", root, false);
        m.inGamePlayPanel = Add<UIPanel>("inGamePlayPanel", root, false);
        m.pausePanel = Add<UIPanel>("pausePanel", root, false);
        m.gameOverPanel = Add<UIPanel>("gameOverPanel", root, false);
        m.levelCompletePanel = Add<UIPanel>("levelCompletePanel", root);
        // The panel is active but fully transparent; fadepanel starts the same way.
        m.levelCompletePanel.alpha = 0;
        m.NextlevelButton = Make("NextlevelButton", m.levelCompletePanel.gameObject);
        m.fadepanel = Add<UIPanel>("fadepanel", root);
        m.fadepanel.alpha = 0;
        m.bikeSelectionPanel = Add<UIPanel>("bikeSelectionPanel", root, false);
        m.Bikes = new List<Transform>();
        for (int i = 0; i < 3; i++)
        {
            m.Bikes.Add(Make("ShowBike" + (i + 1), m.bikeSelectionPanel.gameObject).transform);
            // The bikes sit one slide of 1000 apart: 0, 1000 and 2000.
            m.Bikes[i].localPosition = new Vector3(1000 * i, 0, 0);
        }
        m.instructionPanel = Add<UIPanel>("instructionPanel", root, false);
        Make("page1", m.instructionPanel.gameObject);
        Make("page2", m.instructionPanel.gameObject, false);

        // Placed under root, so the sounds outlast level loads.
        SoundManger sound = Make("SoundManger", root).AddComponent<SoundManger>();
        sound.engineSound = Add<AudioSource>("engineSound", sound.gameObject);
        sound.starSound = Add<AudioSource>("starSound", sound.gameObject);

        // Top-level, so Load destroys it on a level load and the next UI load builds it again.
        GameObject turntable = Make("Turntable");
        Set(turntable.AddComponent<rotation>(), "m_speed", 2f);
        // The three Skin children, in the order of GameManager.bikes.
        Set(turntable.AddComponent<UISellectMoto>(), "m_listCar", Enumerable.Range(1, 3).Select(i => Make("Skin" + i, turntable)).ToList());
    }

    static void BuildLevel()
    {
        // root must exist from an earlier UI load, or this throws.
        UIManager m = root.GetComponent<UIManager>();
        m.inGamePlayPanel.gameObject.SetActive(true);
        m.mainPanel.gameObject.SetActive(false);
        m.loadingpanel.gameObject.SetActive(false);

        UIGamePlay hud = Make("HUD").AddComponent<UIGamePlay>();
        // The HUD's fields are filled through Set, as a scene file would fill them, under the
        // fields' own names.
        Set(hud, "m_txtTotalCoin", Add<Text>("CoinText", hud.gameObject));
        Set(hud, "m_txtLevel", Add<Text>("LevelText", hud.gameObject));
        Set(hud, "m_txtScore", Add<Text>("ScoreText", hud.gameObject));
        Set(hud, "m_PanelPause", Make("PausePanel", hud.gameObject, false));
        Set(hud, "m_panelGameover", Make("GameOverPanel", hud.gameObject, false));
        GameObject complete = Make("CompletePanel", hud.gameObject, false);
        Set(hud, "m_panelLevelcpmpalte", complete);
        for (int i = 1; i <= 3; i++)
        {
            Set(hud, "m_star" + i, Make("Star" + i, complete, false));
        }
        Make("Tip", hud.gameObject);
        Make("ConnectgamePlay").AddComponent<ConnectgamePlay>().m_UIgameplay = hud;

        LevelComplete stars = Make("LevelComplete").AddComponent<LevelComplete>();
        // Shine becomes each star's first child, the part the reset scales to 0.
        stars.stars = Enumerable.Range(1, 3).Select(i => Make("LevelStar" + i, stars.gameObject)).ToArray();
        foreach (GameObject star in stars.stars)
        {
            Make("Shine", star);
        }

        GameManager manager = Make("GameManager").AddComponent<GameManager>();
        manager.startPoint = Make("StartPoint").transform;
        // x 5 is where a respawn puts the bike back.
        manager.startPoint.localPosition = new Vector3(5, 1, 0);
        manager.bikes = new BikeController[3];
        for (int i = 0; i < 3; i++)
        {
            // The bikes are top-level. GameManager's Awake later shows only the saved skin's bike,
            // which works because all three exist before Awaken.
            manager.bikes[i] = Add<BikeController>("Bike" + (i + 1), null);
            manager.bikes[i].characterRagdoll = Make("Rider" + (i + 1), manager.bikes[i].gameObject);
            Add<CoundCoin>("Coin" + (i + 1), null);
        }
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        // The parent is set before SetActive. A new object is not yet live, so activating it wakes
        // nothing until Engine.Awaken.
        go.transform.parent = parent?.transform;
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, GameObject parent, bool active = true) where T : Component, new()
    {
        return Make(name, parent, active).AddComponent<T>();
    }

    /// <summary>Sets a field as a scene file would, the private [SerializeField] ones included.</summary>
    static void Set(object target, string field, object value)
    {
        // GetField gives null for a name it doesn't find, so a wrong name throws
        // NullReferenceException here.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>The object starts at from, or at to when atTo.</summary>
    static Transform Tween(GameObject go, Vector3 from, Vector3 to, bool atTo = false)
    {
        TweenPosition tween = go.AddComponent<TweenPosition>();
        tween.from = from;
        tween.to = to;
        // Only places the object; Play and PlayReverse later move it to to or from.
        go.transform.localPosition = atTo ? to : from;
        return go.transform;
    }

    public static GameObject Find(string name)
    {
        // Returns the first match in creation order, or null. Names are case-sensitive, so the
        // menu's pausePanel and the HUD's PausePanel are different objects.
        return Engine.objects.Find(go => go.name == name);
    }

    /// <summary>
    /// What a button does: UIButton.current is the button named by the first arg, where there is one,
    /// and the method gets the args it takes.
    /// </summary>
    static void Click(string target, string[] args)
    {
        // The target is Type.Method, as in UIManager.OnPlay; without a dot, names[1] throws.
        string[] names = target.Split('.');
        // The first behaviour of that type on an active object. If there is none, First throws.
        MonoBehaviour component = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().First(b => b.GetType().Name == names[0]);
        MethodInfo method = component.GetType().GetMethod(names[1]);
        // With no arguments, or a first argument that names no button, current is null.
        UIButton.current = args.Length > 0 ? Find(args[0])?.GetComponent<UIButton>() : null;
        // Arguments match parameters by position. A GameObject parameter is found by name and any
        // other is converted, so "UIGamePlay.UpdateCoin 5 2" passes 5 and 2. Extra words are
        // ignored; too few throw.
        object[] values = method.GetParameters().Select((p, i) => p.ParameterType == typeof(GameObject)
            ? Find(args[i]) : Convert.ChangeType(args[i], p.ParameterType)).ToArray();
        // DoNotWrapExceptions lets Main print the method's own error rather than a
        // TargetInvocationException.
        method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, values, null);
    }

    /// <summary>A level button, listed apart as locked or not.</summary>
    static bool LevelButton(Transform t)
    {
        // Show keeps these buttons and their Number and Lock children out of the shown list and
        // reports them on the locked line instead.
        return t != null && t.name.StartsWith("Level") && t.GetComponent<UIButton>() != null;
    }

    public static void Show()
    {
        Console.WriteLine("scene " + Scenes[Application.loadedLevel] + ", time scale " + Time.timeScale + ", game started " + UIManager.isGameStart);
        List<string> shown = new List<string>();
        foreach (GameObject go in Engine.objects.Where(go => go.activeInHierarchy && !LevelButton(go.transform) && !LevelButton(go.transform.parent)))
        {
            Transform t = go.transform;
            UIPanel panel = go.GetComponent<UIPanel>();
            // Position is left out when it prints as (0, 0, 0) by Vector3's invariant ToString.
            // Only x of the scale and y of the angle are checked.
            shown.Add(go.name
                + (t.localPosition.ToString() != "(0, 0, 0)" ? " at " + t.localPosition : "")
                + (t.localScale.x != 1 ? " scale " + t.localScale : "")
                + (t.rotation.eulerAngles.y != 0 ? " angle " + t.rotation.eulerAngles.y : "")
                + (panel != null && panel.alpha != 1 ? " alpha " + panel.alpha : ""));
        }
        Console.WriteLine("shown: " + string.Join(", ", shown));
        // A level counts as locked while its Lock child is active; "Level12" prints as 12.
        Console.WriteLine("locked levels: " + string.Join(" ", Engine.objects.Where(go => LevelButton(go.transform) && go.transform.GetChild(1).gameObject.activeSelf).Select(go => go.name.Substring(5))));
        Console.WriteLine("texts: " + string.Join(" | ", UnityEngine.Object.FindObjectsOfType<Text>().Where(x => !string.IsNullOrEmpty(x.text)).Select(x => x.text)));
        foreach (Slider slider in UnityEngine.Object.FindObjectsOfType<Slider>())
        {
            Console.WriteLine("slider " + slider.value);
        }
        Console.WriteLine("sounds playing: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying).Select(a => a.name)));
        Console.WriteLine("ads shown: " + AdmobControl.Instance.interstitialsShown);
        // Prefs print sorted by key, as SortedDictionary keeps them.
        Console.WriteLine("prefs: " + string.Join(", ", PlayerPrefs.values.Select(p => p.Key + "=" + p.Value)));
    }
}
