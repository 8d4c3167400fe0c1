// Stand-in for the Unity player (the native executable that starts the engine with the build's
// first scene) and for the scene files, which are not written: for each scene that the game loads
// it creates, as blank placeholders, the objects that the code finds there and adds the scripts
// that the scene carries. It runs the frames at Application.targetFrameRate and turns the lines
// of standard input into touches (click: NGUI's touch on a UI object, a press of the pointer on a
// scene object; drag: NGUI's drag from one UI object to another), typed text (type), a slider's
// drag (slide), the app sent to the background and back (pause, resume), the renderer's plain
// stand-in (tree) and quitting (quit). Started with `--sdk`, it is the build that carries the
// platform SDK.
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
    /// Name of the logo scene, the scene the player starts with (LogoScenceController loads
    /// "GameLaucher" from it); the code never names it.
    /// </summary>
    public const string Logo = "Logo";

    /// <summary>
    /// The build's scene list (build index = position): the launcher scene at index 0, as
    /// AppLaucher.S2C_VerifyToken reads it, then the logo scene, which the player still starts
    /// with. Levels named by the config data (challenge, dungeon and guild maps) get the next
    /// index when first loaded.
    /// </summary>
    static readonly string[] BuildScenes =
    {
        SceneBridge.AppLaucher, Logo, SceneBridge.Lobby, SceneBridge.LobbyDay, SceneBridge.LobbyNight,
        SceneBridge.NewGuide, SceneBridge.WorldMap, SceneBridge.Pvp, SceneBridge.EndLessTower1, SceneBridge.EndLessTower2,
    };

    /// <summary>Frame rate while Application.targetFrameRate is unset, the mobile player's default.</summary>
    const int DefaultFrameRate = 30;

    /// <summary>Longest frame Time sees (Unity's Time.maximumDeltaTime).</summary>
    const float MaximumDeltaTime = 1f / 3f;

    static readonly ConcurrentQueue<string> sLines = new ConcurrentQueue<string>();

    /// <summary>The object the last click reached: typed text goes to its input field.</summary>
    static GameObject sSelected;

    /// <summary>The input field that text was typed into since the last click, if any.</summary>
    static GameObject sTyped;

    /// <summary>The SDK build (`--sdk`): its launcher scene holds the platform SDK's object.</summary>
    static bool sSdk;

    /// <summary>Frames a tap on a scene object holds the pointer down (0.1 s at the game's 45 fps,
    /// a finger's tap): the game's code that reads the held button sees it for that long.</summary>
    const int TapFrames = 5;

    public static void Main(string[] args)
    {
        // --settings <file>: the server settings are read from that file (keys as in
        // Data/ServerSetting.json) over the shipped ones, to play against another server.
        int settings = Array.IndexOf(args, "--settings");
        if (settings >= 0 && settings + 1 < args.Length)
        {
            ConfigDatabase.Fill(LitJson.JsonMapper.ToObject(System.IO.File.ReadAllText(args[settings + 1])), ServerSetting.Instance);
        }
        Boot(Array.IndexOf(args, "--sdk") >= 0);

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
    /// load of the logo scene (done by the next frame). Tests boot the game in-process with it.
    /// </summary>
    public static void Boot(bool sdk = false)
    {
        sSdk = sdk;
        EngineHost.SetBuildScenes(BuildScenes);
        EngineHost.SceneBuilder = BuildScene;
        Prefabs.Install();
        EngineHost.PlaceholderAnimatorController = HeroModel.AnimatorController;
        EngineHost.FirstScene = Logo;
        SceneManager.LoadScene(Logo);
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
                GameObject go = Find(argument) ?? NthNamed(argument);
                if (go == null)
                {
                    Console.WriteLine("no active object " + argument);
                    break;
                }
                sSelected = go;
                sTyped = null;
                int before = EngineHost.NativeCalls.Count;
                Click(go);
                // What the tap asked of the device's native side (the store's page opened).
                for (int i = before; i < EngineHost.NativeCalls.Count; i++) Console.WriteLine("native: " + EngineHost.NativeCalls[i]);
                break;
            case "drag":
                // drag <from path> <to path>: the paths split at the space where both name active
                // objects (a path may hold spaces: "UI Root/...").
                GameObject from = null, onto = null;
                for (int at = argument.IndexOf(' '); at > 0 && onto == null; at = argument.IndexOf(' ', at + 1))
                {
                    from = Find(argument.Substring(0, at)) ?? NthNamed(argument.Substring(0, at));
                    onto = from == null ? null : Find(argument.Substring(at + 1)) ?? NthNamed(argument.Substring(at + 1));
                }
                if (onto == null || onto == from)
                {
                    Console.WriteLine("drag <from path> <to path>: two active objects");
                    break;
                }
                UICamera.Drag(from, onto);
                break;
            case "slide":
                // slide <slider path> <value from 0 to 1>
                int last = argument.LastIndexOf(' ');
                float to;
                GameObject bar = last < 0 ? null : Find(argument.Substring(0, last));
                UIProgressBar[] sliders = bar != null ? bar.GetComponents<UIProgressBar>() : new UIProgressBar[0];
                if (sliders.Length == 0 || !float.TryParse(argument.Substring(last + 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out to))
                {
                    Console.WriteLine("slide <slider path> <value from 0 to 1>");
                    break;
                }
                sliders[0].DragTo(to);
                break;
            case "pause":
            case "resume":
                // The device's native side (local notifications) shows what the app asked of it.
                int calls = EngineHost.NativeCalls.Count;
                EngineHost.Pause(command == "pause");
                for (int i = calls; i < EngineHost.NativeCalls.Count; i++) Console.WriteLine("native: " + EngineHost.NativeCalls[i]);
                break;
            case "type":
                UIInput[] inputs = sSelected != null ? sSelected.GetComponents<UIInput>() : new UIInput[0];
                if (inputs.Length == 0)
                {
                    Console.WriteLine("no input field clicked");
                    break;
                }
                // A tap that focuses an NGUI input selects its whole text (UIInput's
                // selectAllTextOnFocus), so the first text typed after it replaces the field's.
                inputs[0].value = (sTyped == sSelected ? inputs[0].value : string.Empty) + argument;
                sTyped = sSelected;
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
                Console.WriteLine("commands: click <object path>, drag <from path> <to path>, type <text>, slide <slider path> <value>, pause, resume, tree, quit");
                break;
        }
    }

    /// <summary>
    /// "path#n": the n-th (from 1) active object of the path's name marked #n under its parent, in
    /// `tree`'s order, for siblings that share a name (buttons cloned from one template); the path
    /// may go on below it ("rows/2#2/ShowInfoBtn": a button of the second row named 2).
    /// </summary>
    static GameObject NthNamed(string argument)
    {
        int hash = argument.LastIndexOf('#');
        int slash = hash < 0 ? -1 : argument.LastIndexOf('/', hash);
        int end = hash < 0 ? -1 : argument.IndexOf('/', hash);
        int n;
        if (slash < 0 || !int.TryParse(end < 0 ? argument.Substring(hash + 1) : argument.Substring(hash + 1, end - hash - 1), out n)) return null;
        GameObject parent = GameObject.Find(argument.Substring(0, slash));
        string name = argument.Substring(slash + 1, hash - slash - 1);
        List<GameObject> named = new List<GameObject>();
        if (parent != null) CollectNamed(parent.transform, name, named);
        GameObject nth = n >= 1 && n <= named.Count ? named[n - 1] : null;
        if (nth == null || end < 0) return nth;
        Transform below = FindActive(nth.transform, argument.Substring(end + 1).Split('/'), 0);
        return below != null ? below.gameObject : null;
    }

    static void CollectNamed(Transform parent, string name, List<GameObject> named)
    {
        foreach (Transform child in parent)
        {
            if (!child.gameObject.activeInHierarchy) continue;
            if (EngineHost.IsFieldContainer(child)) CollectNamed(child, name, named);
            else if (child.name == name) named.Add(child.gameObject);
        }
    }

    /// <summary>
    /// The active object at the path (GameObject.Find, a name alone finds the first one); where
    /// two share the path and only one is active (the daily task's go and claim buttons, both
    /// named after the task), the active one.
    /// </summary>
    public static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go != null) return go;
        string[] parts = path.Split('/');
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            Transform found = t.name == parts[0] ? FindActive(t, parts, 1) : null;
            if (found != null) return found.gameObject;
        }
        return null;
    }

    /// <summary>The active object below t that the rest of the path names, looking through the
    /// containers of a placeholder's fields (which `tree` leaves out: a path never names one, and
    /// one read by name bears its holder's, such as a task row's idx that its buttons bear too).</summary>
    static Transform FindActive(Transform t, string[] parts, int next)
    {
        if (next == parts.Length) return t;
        foreach (Transform child in t)
        {
            if (!child.gameObject.activeInHierarchy) continue;
            bool container = EngineHost.IsFieldContainer(child);
            Transform found = !container && child.name == parts[next] ? FindActive(child, parts, next + 1) : null;
            if (found == null && container) found = FindActive(child, parts, next);
            if (found != null) return found;
        }
        return null;
    }

    /// <summary>
    /// A tap on the object, as a finger gives it. A scene object (outside the UI: no UIRoot above
    /// it, no NGUI widget or UIEventListener on it) is pressed at its screen point through the main
    /// camera, the pointer held TapFrames frames, so that the game's own raycasts find it or what
    /// stands under it (lobby houses, floor tiles, fighters, a dungeon event's ground); anything
    /// else gets NGUI's touch.
    /// </summary>
    public static void Click(GameObject go)
    {
        Camera main = Camera.main;
        if (main != null && IsSceneObject(go))
        {
            Vector3 point = main.WorldToScreenPoint(go.transform.position);
            EngineHost.Press(new Vector2(point.x, point.y), TapFrames);
            return;
        }
        UICamera.Click(go);
    }

    /// <summary>True for an object that Click presses the pointer on (see Click).</summary>
    public static bool IsSceneObject(GameObject go)
    {
        if (go.GetComponents<UIWidget>().Length > 0 || go.GetComponents<UIEventListener>().Length > 0) return false;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            if (t.GetComponents<UIRoot>().Length > 0) return false;
        }
        return true;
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
        foreach (UIProgressBar bar in t.GetComponents<UIProgressBar>())
        {
            line += " [" + bar.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + "]";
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
            // The UI stands below the scenes' floors: on the device NGUI scales its root to a few
            // world units, so a scene camera's ray never meets a UI collider (the guide passes a
            // tap on its hole to the floor tile under it by such a ray); unscaled here, 960 units
            // wide, at the origin it would stand across the floors.
            uiRoot.transform.position = new Vector3(0f, -10000f, 0f);
            uiRoot.GetComponent<UIRoot>();
            GameObject uiCamera = EngineHost.CreatePlaceholder("UI Camera", uiRoot.transform);
            uiCamera.layer = 5;
            Camera camera = uiCamera.AddComponent<Camera>();
            camera.orthographic = true;
            camera.cullingMask = 1 << 5;
            uiCamera.AddComponent<UICamera>();
            if (sSdk)
            {
                // The SDK build's object, which AppLaucher finds by name, with the SDK's bridge and
                // the store; SDKBridge finds Adjust on a child of it (a placeholder's part).
                GameObject sdk = EngineHost.CreatePlaceholder("ElmeroSDK", root.transform);
                sdk.GetComponent<SDKBridge>();
                sdk.GetComponent<Purchaser>();
            }
            root.GetComponent<LocalAppSetting>();
            root.GetComponent<AppLaucher>();
        }
        else if (name == SceneBridge.Lobby)
        {
            // GameApp reads the buildings from Whole_Scene's WorldTreeInfo and the scene tables
            // from Root's LobbyInfo; UI_RecruitHero_Logic puts the hero on Lobby_Scence's stand.
            // A tap's ray from the main camera (put at LobbyCameraPos, Whole_Scene's origin)
            // hands the name of the house it meets to FocusOnBuilding: the houses that it names
            // get a box collider each, in a row before the camera (their places are scene
            // content; plain ones are picked). The scenery stands aside from the UI at the world's
            // origin, whose camera's ray GameApp.isOverUI casts first.
            MainCamera();
            GameObject wholeScene = EngineHost.CreatePlaceholder("Whole_Scene", null);
            wholeScene.transform.position = new Vector3(1000f, 0f, 0f);
            WorldTreeInfo houses = wholeScene.GetComponent<WorldTreeInfo>();
            GameObject[] row =
            {
                houses.DrawcardHouse, houses.KitchenHouse, houses.SmithyHouse, houses.PVPHouse,
                houses.HeroHouseOut, houses.UnionHouse, houses.AdventureHouse, houses.Banner,
            };
            for (int i = 0; i < row.Length; i++)
            {
                row[i].transform.localPosition = new Vector3((i - 3.5f) * 8f, 0f, 40f);
                row[i].AddComponent<BoxCollider>().size = new Vector3(6f, 6f, 6f);
            }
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
            // The guide's trigger points (layer 11), met by the hero's trigger sphere in the order
            // NewGuideHeroController.OnTriggerEnter takes them: the tunnel's entry, then, on the
            // walk it starts to the boss point (70, 0, 0), the camera turn, the slow-down, the
            // tunnel's exit and the boss. Their places are scene content: plain ones on the
            // guide's floor, each one floor tile (top at height 0, so the path graph stays flat).
            string[] points = { "EntryPoint", "RotateCameraPoint", "SlowDownPoint", "ExitPoint", "EnterBattle" };
            int[] pointX = { 12, 30, 44, 54, 64 };
            for (int i = 0; i < points.Length; i++)
            {
                GameObject point = new GameObject(points[i]);
                point.layer = 11;
                point.transform.SetParent(floor, false);
                point.transform.localPosition = new Vector3(pointX[i], 0f, 0f);
                BoxCollider box = point.AddComponent<BoxCollider>();
                box.isTrigger = true;
                box.center = new Vector3(0f, -0.5f, 0f);
                box.size = new Vector3(2f, 1f, 2f);
            }
            EngineHost.CreatePlaceholder("zhizhudingwei", null);
            EngineHost.CreatePlaceholder("BattleScene", null);
        }
        else if (name == SceneBridge.WorldMap)
        {
            // WorldMapUIController reads the map's sections as the children of
            // WorldMapRoot/UI_WorldMap, in section order ("S" names are the main ones), and each
            // section's levels as children carrying a LevelInfo named "<prefix>_<chapter Idx>":
            // the scene held one level per chapter of the config table. A section of boss levels
            // alone (ids from 155000000, WorldMapUIController.BossIdx) is the boss activity's, the
            // last one (WorldMapUIController.FocusOnActivity), no main one: "Boss<n>".
            MainCamera();
            GameObject worldMap = EngineHost.CreatePlaceholder("WorldMapRoot", null);
            Transform sections = EngineHost.CreatePlaceholder("UI_WorldMap", worldMap.transform).transform;
            List<Chapters> chapters = ConfigDatabase.Instance.GetList<Chapters>();
            int lastSection = -1;
            foreach (Chapters chapter in chapters) lastSection = Math.Max(lastSection, chapter.SectionIdx);
            for (int i = 0; i <= lastSection; i++)
            {
                bool boss = chapters.Exists(c => c.SectionIdx == i) && chapters.TrueForAll(c => c.SectionIdx != i || c.Idx >= 155000000);
                EngineHost.CreatePlaceholder((boss ? "Boss" : "S") + i, sections);
            }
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
            Transform groundLayer = MainScene();
            EngineHost.CreatePlaceholder("BattleScene", null);
            EngineHost.CreatePlaceholder("Battle", null);
            // The GVG map's scene holds its floor: GVGApp reads the tiles under
            // MainScene/GroundLayer (InitGroundGroup) and a tap's ray meets them on layer 10. The
            // map is the dungeon of this level whose grounds hold the sides' start events; one
            // plain flat tile per ground, 2 units wide (Ground.GroundWidth), top at the ground.
            foreach (Dungeons map in ConfigDatabase.Instance.GetList<Dungeons>())
            {
                if (map.LevelName != name || map.GroundGroups == null) continue;
                List<Ground> grounds = new List<Ground>();
                foreach (GroundGroup group in map.GroundGroups.Values) grounds.AddRange(group.GroundChild ?? new List<Ground>());
                if (!grounds.Exists(g => BaseEvent.EventFetcher.GetEventCopy(g.EventIdx) is StartEvent)) continue;
                foreach (Ground ground in grounds)
                {
                    GameObject tile = new GameObject("Ground_" + ground.Idx);
                    tile.layer = 10;
                    tile.transform.SetParent(groundLayer, false);
                    tile.transform.localPosition = ground.Position;
                    BoxCollider box = tile.AddComponent<BoxCollider>();
                    box.center = new Vector3(0f, -0.5f, 0f);
                    box.size = new Vector3(Ground.GroundWidth, 1f, Ground.GroundWidth);
                }
            }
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
