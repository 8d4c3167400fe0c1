// Stand-in for the Unity player (the native executable that starts the engine with the build's
// first scene) and for the scene files, which are not written: for each scene that the game loads
// it creates, as blank placeholders, the objects that the code finds there and adds the scripts
// that the scene carries. It runs the frames at Application.targetFrameRate and turns the lines
// of standard input into touches (click), typed text (type), the renderer's plain stand-in (tree)
// and quitting (quit).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeDex.Classes.DataDesc.Serialize;

public static class Player
{
    /// <summary>
    /// Name of the logo scene, the build's first scene (LogoScenceController loads "GameLaucher"
    /// from it); the code never names it.
    /// </summary>
    public const string Logo = "Logo";

    /// <summary>
    /// The build's scene list (build index = position), the logo scene first, as the player starts
    /// with scene 0. Levels named by the config data (challenge, dungeon and guild maps) get the
    /// next index when first loaded.
    /// </summary>
    static readonly string[] BuildScenes =
    {
        Logo, SceneBridge.AppLaucher, SceneBridge.Lobby, SceneBridge.LobbyDay, SceneBridge.LobbyNight,
        SceneBridge.NewGuide, SceneBridge.WorldMap, SceneBridge.Pvp, SceneBridge.EndLessTower1, SceneBridge.EndLessTower2,
    };

    /// <summary>Frame rate while Application.targetFrameRate is unset, the mobile player's default.</summary>
    const int DefaultFrameRate = 30;

    /// <summary>Longest frame Time sees (Unity's Time.maximumDeltaTime).</summary>
    const float MaximumDeltaTime = 1f / 3f;

    static readonly ConcurrentQueue<string> sLines = new ConcurrentQueue<string>();

    /// <summary>The object the last click reached: typed text goes to its input field.</summary>
    static GameObject sSelected;

    public static void Main(string[] args)
    {
        Boot();

        Thread reader = new Thread(ReadInput);
        reader.IsBackground = true;
        reader.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        while (!EngineHost.QuitRequested)
        {
            double now = clock.Elapsed.TotalSeconds;
            EngineHost.Step(Math.Min((float)(now - last), MaximumDeltaTime));
            last = now;

            string line;
            while (!EngineHost.QuitRequested && sLines.TryDequeue(out line))
            {
                Run(line.Trim());
            }

            int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : DefaultFrameRate;
            double wait = last + 1.0 / fps - clock.Elapsed.TotalSeconds;
            if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
        }
        EngineHost.Quit();
    }

    /// <summary>
    /// Starts the game as the player does: the build's scene list, the scene builder and the
    /// load of scene 0 (done by the next frame). Tests boot the game in-process with it.
    /// </summary>
    public static void Boot()
    {
        EngineHost.SetBuildScenes(BuildScenes);
        EngineHost.SceneBuilder = BuildScene;
        EngineHost.PlaceholderAnimatorController = HeroModel.AnimatorController;
        SceneManager.LoadScene(0);
    }

    /// <summary>Standard input, line by line; its end quits as `quit` does.</summary>
    static void ReadInput()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            sLines.Enqueue(line);
        }
        sLines.Enqueue("quit");
    }

    static void Run(string line)
    {
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string argument = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
        switch (command)
        {
            case "":
                break;
            case "click":
                GameObject go = GameObject.Find(argument);
                if (go == null)
                {
                    Console.WriteLine("no active object " + argument);
                    break;
                }
                sSelected = go;
                UICamera.Click(go);
                break;
            case "type":
                UIInput[] inputs = sSelected != null ? sSelected.GetComponents<UIInput>() : new UIInput[0];
                if (inputs.Length == 0)
                {
                    Console.WriteLine("no input field clicked");
                    break;
                }
                inputs[0].value += argument;
                break;
            case "tree":
                foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
                {
                    if (t.parent == null) Print(t, 0);
                }
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("commands: click <object path>, type <text>, tree, quit");
                break;
        }
    }

    /// <summary>An active object and its active children, one a line, with its labels' text. The
    /// containers of a placeholder's fields are left out (paths look through them).</summary>
    static void Print(Transform t, int depth)
    {
        if (!t.gameObject.activeInHierarchy) return;
        if (EngineHost.IsFieldContainer(t))
        {
            foreach (Transform child in t)
            {
                Print(child, depth);
            }
            return;
        }
        string line = new string(' ', depth * 2) + t.name;
        foreach (UILabel label in t.GetComponents<UILabel>())
        {
            line += " \"" + label.text.Replace("\n", "\\n") + "\"";
        }
        Console.WriteLine(line);
        foreach (Transform child in t)
        {
            Print(child, depth + 1);
        }
    }

    // ---------------------------------------------------------------- scenes

    /// <summary>
    /// Creates the objects of the loaded scene that the code finds there (GameObject.Find,
    /// Camera.main, FindObjectOfType) and adds the scripts that the scene carries. A script is
    /// added by asking the placeholder for it (GetComponent), so that its serialized fields get
    /// the placeholder objects that the scene file assigned.
    /// </summary>
    static void BuildScene(Scene scene, LoadSceneMode mode)
    {
        string name = scene.name;
        if (name == Logo)
        {
            // LogoScenceController fades its cut-scene UI (a root object: it is kept over the
            // load of the launcher) and then loads "GameLaucher".
            GameObject cutScene = EngineHost.CreatePlaceholder("CutScenceUI", null);
            GameObject logo = new GameObject("LogoScenceController");
            logo.AddComponent<LogoScenceController>().CutScenceUI = cutScene;
        }
        else if (name == SceneBridge.AppLaucher)
        {
            // The launcher object becomes GAME_ROOT (kept over every load), so the UI root that
            // GUIBridge finds, with its UI camera, and the sound player hang on it.
            GameObject root = EngineHost.CreatePlaceholder("AppLaucher", null);
            GameObject uiRoot = EngineHost.CreatePlaceholder("UI Root", root.transform);
            uiRoot.layer = 5;
            uiRoot.GetComponent<UIRoot>();
            GameObject uiCamera = EngineHost.CreatePlaceholder("UI Camera", uiRoot.transform);
            uiCamera.layer = 5;
            Camera camera = uiCamera.AddComponent<Camera>();
            camera.orthographic = true;
            camera.cullingMask = 1 << 5;
            uiCamera.AddComponent<UICamera>();
            root.GetComponent<LocalAppSetting>();
            root.GetComponent<AppLaucher>();
        }
        else if (name == SceneBridge.Lobby)
        {
            // GameApp reads the buildings from Whole_Scene's WorldTreeInfo and the scene tables
            // from Root's LobbyInfo; UI_RecruitHero_Logic puts the hero on Lobby_Scence's stand.
            MainCamera();
            EngineHost.CreatePlaceholder("Whole_Scene", null).GetComponent<WorldTreeInfo>();
            EngineHost.CreatePlaceholder("Root", null).GetComponent<LobbyInfo>();
            EngineHost.CreatePlaceholder("Lobby_Scence", null);
        }
        else if (name == SceneBridge.LobbyDay || name == SceneBridge.LobbyNight)
        {
            // Day or night scenery loaded over the lobby: nothing the code finds.
        }
        else if (name == SceneBridge.NewGuide)
        {
            // NewGuideApp walks the hero to the floor tile that a tap's ray meets (layer 10, to
            // the tile's own position), over the path graph of NewGuideHeroController.InitPlayer
            // (2-unit nodes, 50 x 20 of them around (41, 0, 1), standing on layer 10): one plain
            // flat tile per node, top at height 0.
            MainCamera();
            Transform floor = EngineHost.CreatePlaceholder("Floor", MainScene()).transform;
            for (int x = -8; x <= 90; x += 2)
            {
                for (int z = -18; z <= 20; z += 2)
                {
                    GameObject tile = new GameObject(x + "_" + z);
                    tile.layer = 10;
                    tile.transform.SetParent(floor, false);
                    tile.transform.localPosition = new Vector3(x, 0f, z);
                    BoxCollider box = tile.AddComponent<BoxCollider>();
                    box.center = new Vector3(0f, -0.5f, 0f);
                    box.size = new Vector3(2f, 1f, 2f);
                }
            }
            EngineHost.CreatePlaceholder("zhizhudingwei", null);
            EngineHost.CreatePlaceholder("BattleScene", null);
        }
        else if (name == SceneBridge.WorldMap)
        {
            // WorldMapUIController reads the map's sections as the children of
            // WorldMapRoot/UI_WorldMap, in section order ("S" names are the main ones), and each
            // section's levels as children carrying a LevelInfo named "<prefix>_<chapter Idx>":
            // the scene held one level per chapter of the config table.
            MainCamera();
            GameObject worldMap = EngineHost.CreatePlaceholder("WorldMapRoot", null);
            Transform sections = EngineHost.CreatePlaceholder("UI_WorldMap", worldMap.transform).transform;
            List<Chapters> chapters = ConfigDatabase.Instance.GetList<Chapters>();
            int lastSection = -1;
            foreach (Chapters chapter in chapters) lastSection = Math.Max(lastSection, chapter.SectionIdx);
            for (int i = 0; i <= lastSection; i++) EngineHost.CreatePlaceholder("S" + i, sections);
            List<GameObject> levels = new List<GameObject>();
            foreach (Chapters chapter in chapters)
            {
                levels.Add(EngineHost.CreatePlaceholder("Level_" + chapter.Idx, sections.GetChild(chapter.SectionIdx)));
            }
            foreach (GameObject level in levels) level.GetComponent<LevelInfo>();
        }
        else if (name == SceneBridge.Pvp || name == SceneBridge.EndLessTower1 || name == SceneBridge.EndLessTower2)
        {
            // Fight scenes: BattleApp finds BattleScene, the PVP, tower and guild fights turn Battle.
            MainCamera();
            EngineHost.CreatePlaceholder("BattleScene", null);
            EngineHost.CreatePlaceholder("Battle", null);
        }
        else
        {
            // A level named by the config data: a challenge fight or a dungeon / guild map, whose
            // apps find the ground (MainScene/GroundLayer) and the fight scene.
            MainCamera();
            MainScene();
            EngineHost.CreatePlaceholder("BattleScene", null);
            EngineHost.CreatePlaceholder("Battle", null);
        }
    }

    static void MainCamera()
    {
        GameObject go = EngineHost.CreatePlaceholder("Main Camera", null);
        go.tag = "MainCamera";
        go.AddComponent<Camera>();
    }

    /// <summary>The scene's MainScene/GroundLayer (the apps find the ground there); returns GroundLayer.</summary>
    static Transform MainScene()
    {
        GameObject mainScene = EngineHost.CreatePlaceholder("MainScene", null);
        return EngineHost.CreatePlaceholder("GroundLayer", mainScene.transform).transform;
    }
}
