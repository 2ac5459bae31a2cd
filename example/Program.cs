// The host: does the part of Unity and the scenes. Starts the web stand-in, builds each scene's objects as the
// scene would with their inspector fields, runs the frames and feeds the player's input typed on stdin.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

class Program {
    const string webURL = "http://127.0.0.1:5001/";

    static void Main(string[] args) {
        Console.OutputEncoding = Encoding.UTF8;
        Console.InputEncoding = Encoding.UTF8;
        // Makes float.Parse in the axis and wait commands, and the printed vectors, use '.' for
        // decimals whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try {
            new WebServer(webURL, WebRoot());
        }
        catch (Exception e) {
            Console.WriteLine("web stand-in not started: " + e.Message);
        }
        // Keys must match the names scripts pass to Application.LoadLevel; an unregistered name
        // still clears the scene but builds nothing.
        Player.scenes["Loader"] = Loader;
        Player.scenes["Bunker (Multiplayer)"] = Lobby;
        Player.scenes["Samples"] = Samples;
        Player.Load(args.Length > 0 ? args[0] : "Loader");

        BlockingCollection<string> lines = new BlockingCollection<string>();
        // ReadLine blocks, so reading runs on a background thread. CompleteAdding at end of input
        // makes IsCompleted true once the queued lines are taken, which ends the main loop.
        new Thread(() => {
            string line;
            while ((line = Console.ReadLine()) != null)
                lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        Player.Frame();
        PrintFrame();
        while (!Player.quit && !lines.IsCompleted) {
            string command;
            // TryTake does not wait: with no line queued a frame runs instead, and Frame sleeps to
            // keep to about 30 a second.
            if (lines.TryTake(out command))
                Do(command.Trim());
            else
                Player.Frame();
        }
    }

    // stubs/www, looked for from the current folder up, then from the program's.
    static string WebRoot() {
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, "stubs", "www")))
                    return Path.Combine(dir.FullName, "stubs", "www");
        throw new DirectoryNotFoundException("stubs/www");
    }

    static void Loader() {
        DownLoadAndCheckObb loader = new GameObject("DownLoadAndCheckObb").AddComponent<DownLoadAndCheckObb>();
        loader.checkURLS = new[] { webURL + "obbs.txt", webURL + "mirror/obbs.txt" };
        loader.splashImg = new Texture2D(1, 1);
        loader.guiSKin = new GUISkin();
    }

    static void Lobby() {
        new GameObject("AdmobInU3D").AddComponent<AdmobInU3D>();
        new GameObject("VersionControl").AddComponent<VersionControl>().versionURL = webURL + "version.txt";
        new GameObject("IAPObj").AddComponent<IAPTools>();
        GameObject fireBtn = new GameObject("FireBtn");
        GameObject lobby = new GameObject("Lobby");
        GameObject lobbyCamera = new GameObject("Lobby Camera");
        lobbyCamera.AddComponent<Camera>();
        lobbyCamera.transform.parent = lobby.transform;
        ConnectMenu menu = lobby.AddComponent<ConnectMenu>();
        lobby.AddComponent<RoomMultiplayerMenu>();
        lobby.AddComponent<MultiplayerChat>();
        menu.guiSKin = new GUISkin { customStyles = new[] { new GUIStyle(), new GUIStyle() } };
        menu.blackScreen = new Texture2D(1, 1);
        menu.FireBtn = fireBtn;
        menu.serverURL = Environment.GetEnvironmentVariable("SERVER_URL") ?? webURL.TrimEnd('/');
    }

    static void Samples() {
        new GameObject("GuiLayer").AddComponent<GuiLayer>();
        new GameObject("ExitButton").AddComponent<ExitButton>();
        EasyJoystick joystick = new GameObject("Joystick").AddComponent<EasyJoystick>();
        new GameObject("ManualControl").AddComponent<ManualControl>().Joystick = joystick;
        new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        GameObject enemyPrefab = new GameObject("Enemy");
        // Once out of Player.objects it stays out of frames, Find and the objects listing, yet
        // Monster can still Instantiate it.
        Player.objects.Remove(enemyPrefab); // a prefab is an asset, not in the scene
        new GameObject("Monster").AddComponent<Monster>().enemy = enemyPrefab;
        new GameObject("Enemy").transform.position = new Vector3(1, 0, 0);
        new GameObject("Bullet").AddComponent<Bullet>();
    }

    static void Do(string line) {
        // Splits at the first space only: "type 0 hello world" gives the command type and the
        // argument "0 hello world".
        string[] words = line.Split(new[] { ' ' }, 2);
        string arg = words.Length > 1 ? words[1] : "";
        try {
            switch (words[0]) {
                case "click":
                    // GUI.Clicked clears Player.click when an enabled button with this exact text
                    // is drawn, so a value left afterwards means none was; resetting it stops
                    // later frames from clicking.
                    Player.click = arg;
                    Player.Frame();
                    if (Player.click != null)
                        Console.WriteLine("no button: " + arg);
                    Player.click = null;
                    break;
                case "type":
                    string[] field = arg.Split(new[] { ' ' }, 2);
                    // The number is the field's place in draw order: "type 1 bob" fills the second
                    // field drawn. GUI.Field removes each entry it uses, so any leftover means no
                    // field had that index.
                    Player.typed[int.Parse(field[0])] = field.Length > 1 ? field[1] : "";
                    Player.Frame();
                    if (Player.typed.Count > 0)
                        Console.WriteLine("no field: " + field[0]);
                    Player.typed.Clear();
                    break;
                case "tap":
                    Player.mouseDown = true;
                    Player.Frame();
                    Player.mouseDown = false;
                    break;
                case "touch":
                    EasyTouch.TouchStart(GameObject.Find(arg));
                    break;
                case "button":
                    EasyButton.ButtonUp(arg);
                    break;
                case "axis":
                    string[] axis = arg.Split(' ');
                    Player.axes[axis[0]] = float.Parse(axis[1]);
                    break;
                case "platform":
                    Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), arg);
                    break;
                case "room":
                    PhotonNetwork.OpenRoomOfAnotherPlayer(arg);
                    break;
                case "wait":
                    // "wait 2" runs frames for two real seconds, about 60 of them, and ends early
                    // if a script quits.
                    float until = Time.realtimeSinceStartup + float.Parse(arg);
                    while (Time.realtimeSinceStartup < until && !Player.quit)
                        Player.Frame();
                    break;
                case "objects":
                    PrintObjects();
                    break;
                case "load":
                    // LoadLevel only records the name; this frame swaps the scene at its end.
                    Application.LoadLevel(arg);
                    Player.Frame();
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    return;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) {
            Console.WriteLine("bad command: " + line);
            return;
        }
        if (Player.quit)
            return;
        // This frame delivers the answers queued with Player.Later during the command, so the
        // printed GUI shows their effect.
        Player.Frame();
        PrintFrame();
    }

    static void PrintFrame() {
        Console.WriteLine("---");
        foreach (string element in Player.frame)
            Console.WriteLine(element);
    }

    // Each object: name, active, position; then its components, with their public fields of value types.
    static void PrintObjects() {
        foreach (GameObject go in Player.objects) {
            Console.WriteLine(go.name + (go.activeSelf ? " active " : " inactive ") + go.transform.position);
            foreach (Component c in go.components.Where(c => !(c is Transform))) {
                string state = c is Behaviour && !((Behaviour)c).enabled ? " (disabled)" : "";
                // Only value-type fields print, so strings and references are left out: a camera
                // shows as "Camera farClipPlane=1000 nearClipPlane=0.3".
                var fields = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
                    .Where(f => f.FieldType.IsValueType).Select(f => " " + f.Name + "=" + f.GetValue(c));
                Console.WriteLine("  " + c.GetType().Name + state + string.Concat(fields));
            }
        }
    }
}
