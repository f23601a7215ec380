// The example: plays the Unity player for the game. It registers the scenes and prefabs, loads Home,
// then reads one command a line from standard input, steps the frame loop and prints what the game
// shows. All behaviour stays in the game's scripts; this only creates, steps, passes input on and
// prints.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using ExitGames.Client.Photon;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// Printed by the help command. Run splits input into at most three words, so the last argument
    /// of type, click and fb keeps any spaces, for example "type Input hello world" gives the text
    /// "hello world".
    /// </summary>
    private const string Help = @"Commands:
  wait SECONDS            run the game for that long (60 frames a second)
  click OBJECT METHOD     press a button: call METHOD on the active object named OBJECT
  key Escape              press a key
  drag DX                 drag the player DX screen pixels (1080 wide)
  touch X                 touch the screen at X pixels for half a second
  type OBJECT TEXT        type TEXT into the input field named OBJECT
  drop BONUS              let a bonus pickup of that type fall onto the player
  fb ID NAME | fb none    the Facebook account the sign-in stand-in accepts
  peer create NAME [EXP] | peer join NAME | peer random EXP | peer prop KEY VALUE
  peer event CODE VALUE | peer leave     drive the Photon stand-in's remote peer
  net on|off              the network as the game sees it
  screen                  print the screen as text
  help, quit";

    public static void Main(string[] args)
    {
        // A fixed seed makes the game's random draws repeat from one run to the next when the same
        // commands are given.
        UnityEngine.Random.InitState(1);
        // The player's profile, kept from one start to the next as Unity keeps PlayerPrefs.
        PlayerPrefs.UseFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "circle-shooter", "PlayerPrefs.json"));
        // Registration must come before LoadScene("Home"), which finds the scene by the name
        // registered there.
        Scenes.Register();
        // The remote peer gets its profile before any room exists, so whatever room it creates or
        // joins already carries these properties.
        SetPeerProfile();
        // Each event the game raises to the remote peer is echoed with its GEventCode name and its
        // content, shortened by Describe.
        PhotonRemotePeer.EventReceived += (code, content) => Console.WriteLine("[peer] received " + (GEventCode)code + " " + Describe(content));
        SceneManager.LoadScene("Home");
        // Two frames run before the first print so the Home scene's scripts have started and the
        // screen has content.
        EngineLoop.Run(2 * EngineLoop.FrameTime);
        Console.WriteLine("Game started. Type 'help' for the commands.");
        PrintScreen();
        string line;
        // The loop ends when the game quits, when standard input runs out, or when Run returns
        // false for quit.
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with "#" are skipped without echo, so a script file
            // fed to standard input can carry notes.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // Each command is echoed so the transcript shows what caused the output after it.
            Console.WriteLine("> " + line);
            try
            {
                if (!Run(line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries))) break;
            }
            catch (Exception e)
            {
                // Any failing command, such as a missing argument, a bad number or an unknown
                // object, is reported and the loop goes on. The inner exception's message is
                // preferred, so a wrapped failure shows its own cause.
                Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
            }
        }
    }

    /// <summary>
    /// Returns false only for quit. A command missing an argument throws when it indexes cmd, and
    /// Main reports that.
    /// </summary>
    private static bool Run(string[] cmd)
    {
        switch (cmd[0])
        {
            case "wait":
                EngineLoop.Run(Number(cmd[1]));
                break;
            case "click":
                Click(cmd[1], cmd[2]);
                break;
            case "key":
                // The key name is matched case-insensitively, so "escape" works too. One frame is
                // stepped so scripts see the press.
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), cmd[1], true));
                EngineLoop.Step();
                break;
            case "drag":
                Drag(Number(cmd[1]));
                break;
            case "touch":
                Touch(Number(cmd[1]));
                break;
            case "type":
                // The value is set directly and no frame is stepped. With no text given, the field
                // is emptied.
                Find(cmd[1]).GetComponent<UIInput>().value = cmd.Length > 2 ? cmd[2] : string.Empty;
                break;
            case "drop":
                Drop((BonusType)Enum.Parse(typeof(BonusType), cmd[1], true));
                break;
            case "fb":
                // With no name given, the ID is also used as the name: "fb 42" sets ID 42 and name
                // 42.
                if (cmd[1] == "none") StandInAccount.Clear();
                else StandInAccount.Set(cmd[1], cmd.Length > 2 ? cmd[2] : cmd[1]);
                break;
            case "peer":
                // The words after "peer" are joined and split again so the subcommand gets its own
                // three parts. For example, "peer event Score 12" first splits into peer, event
                // and "Score 12", then into event, Score and 12. A frame is stepped afterwards so
                // the game reacts.
                Peer(string.Join(" ", cmd.Skip(1)).Split(' ', 3, StringSplitOptions.RemoveEmptyEntries));
                EngineLoop.Step();
                break;
            case "net":
                // Any word other than "off" turns the network on.
                Application.internetReachability = cmd[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                break;
            case "screen":
                PrintScreen();
                break;
            case "help":
                Console.WriteLine(Help);
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("Unknown command; type 'help'.");
                break;
        }
        return true;
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same way under every locale.
    /// </summary>
    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    // The active object of that name; "Parent/Child" picks a child.
    public static GameObject Find(string path)
    {
        // Parts are matched from the last one upward through the parents. "A/B" finds an object
        // named B whose parent is named A, and further ancestors are not checked. When several
        // objects match, the first one FindObjectsOfType returns wins.
        string[] parts = path.Split('/');
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            Transform at = t;
            bool match = true;
            // If the path has more parts than the object has ancestors, at becomes null and the
            // match fails.
            for (int i = parts.Length - 1; i >= 0 && match; i--, at = at?.parent)
            {
                match = at != null && at.gameObject.name == parts[i];
            }
            if (match) return t.gameObject;
        }
        throw new ArgumentException("no active object named " + path);
    }

    // A button press, as NGUI sends it: the named method of a script on the object.
    public static void Click(string objectName, string method)
    {
        GameObject go = Find(objectName);
        foreach (Component c in go.GetComponents())
        {
            // Only parameterless instance methods are found, public or not. The first component in
            // GetComponents order that has the method is the one called.
            MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m != null)
            {
                // The call goes through EngineLoop.Do, as Drop's spawn does. One frame is then
                // stepped so the press takes effect before the next command.
                EngineLoop.Do(() => m.Invoke(c, null));
                EngineLoop.Step();
                return;
            }
        }
        // Reached only when no component on the object has the method.
        throw new ArgumentException(objectName + " has no method " + method);
    }

    public static void Drag(float dx)
    {
        Camera cam = Camera.main;
        // The drag starts at the player's own screen position, so the pointer begins on the
        // player.
        Vector3 start = cam.WorldToScreenPoint(Player.Instance.transform.position);
        const int steps = 10;
        // Eleven held positions from 0 to dx in tenths, one frame each, then a release at dx:
        // twelve frames in all. With dx = 108, each frame moves 10.8 pixels.
        for (int i = 0; i <= steps; i++)
        {
            Input.SetPointer(start + new Vector3(dx * i / steps, 0, 0), true);
            EngineLoop.Step();
        }
        Input.SetPointer(start + new Vector3(dx, 0, 0), false);
        EngineLoop.Step();
    }

    public static void Touch(float x)
    {
        // Thirty held frames are half a second at 60 frames a second. The height stays at 300
        // pixels; only x comes from the command.
        for (int i = 0; i < 30; i++)
        {
            Input.SetPointer(new Vector3(x, 300, 0), true);
            EngineLoop.Step();
        }
        Input.SetPointer(new Vector3(x, 300, 0), false);
        EngineLoop.Step();
    }

    public static void Drop(BonusType type)
    {
        EngineLoop.Do(() =>
        {
            // The pickup is spawned two units above the player so it falls onto them. No frame is
            // stepped, so it lands during a later wait.
            GameObject bonus = TrashMan.spawn("Bonus", Player.Instance.transform.position + new Vector3(0, 2, 0));
            bonus.GetComponent<Bonus>().SetBonus(type);
        });
    }

    // The remote player's profile as a new player's game sends it (PhotonManager.UpdateMyProperties):
    // no wins or losses yet (0%, EXP 1), no best score, not signed in (no nickname or user id), on Android.
    public static void SetPeerProfile()
    {
        // These properties are reset on every start, and peer prop changes them one key at a time.
        PhotonRemotePeer.SetProperties(new Hashtable
        {
            { "win", 0 }, { "os", "Android" }, { "nickname", string.Empty }, { "bestScore", 0 }, { "userId", string.Empty }, { "exp", 1 }
        });
    }

    private static void Peer(string[] cmd)
    {
        bool ok = true;
        switch (cmd[0])
        {
            case "create":
                // exp stays 0 and goes unused when no EXP is given.
                int exp = cmd.Length > 2 ? int.Parse(cmd[2]) : 0;
                // The flag argument is true, and "exp" is set in the room properties, only when an
                // EXP was given.
                ok = PhotonRemotePeer.CreateRoom(cmd[1], cmd.Length > 2, 2, cmd.Length > 2 ? new Hashtable { { "exp", exp } } : new Hashtable());
                break;
            case "join":
                ok = PhotonRemotePeer.JoinRoom(cmd[1]);
                break;
            case "random":
                ok = PhotonRemotePeer.JoinRandomRoom(new Hashtable { { "exp", int.Parse(cmd[1]) } });
                break;
            case "prop":
                // Numbers are sent as int and anything else as string: "peer prop win 3" sends 3,
                // "peer prop os iOS" sends "iOS".
                object value = int.TryParse(cmd[2], out int number) ? number : (object)cmd[2];
                PhotonRemotePeer.SetProperties(new Hashtable { { cmd[1], value } });
                break;
            case "event":
                var code = (GEventCode)Enum.Parse(typeof(GEventCode), cmd[1], true);
                string text = cmd.Length > 2 ? cmd[2] : string.Empty;
                // Content is tried as int, then as bool, then left as text. So "12" gives 12,
                // "true" gives true, and no argument gives an empty string.
                object content = int.TryParse(text, out int n) ? n : bool.TryParse(text, out bool b) ? b : (object)text;
                PhotonRemotePeer.RaiseEvent((byte)code, content);
                break;
            case "leave":
                PhotonRemotePeer.LeaveRoom();
                break;
            default:
                Console.WriteLine("Unknown peer command; type 'help'.");
                // An unknown subcommand returns before the status line.
                return;
        }
        // ok only changes for create, join and random. After prop, event and leave this always
        // prints ok.
        Console.WriteLine(ok ? "[peer] ok, in room " + (PhotonRemotePeer.RoomName ?? "(none)") : "[peer] failed");
    }

    private static string Describe(object content)
    {
        string text = Convert.ToString(content);
        // Text over 60 characters is cut to its first 40 and followed by the count of
        // ";"-separated entries. A 100-character text with four semicolons prints as its first 40
        // characters and "... (5 entries)".
        return text.Length > 60 ? text.Substring(0, 40) + "... (" + text.Split(';').Length + " entries)" : text;
    }

    // The clips that the game's sound sources are playing.
    public static string[] Sounds() => SoundManager.Instance.gameObject.GetComponents().OfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToArray();

    public static void PrintScreen()
    {
        var sb = new StringBuilder();
        // The header gives the scene name, the real time since start, the time scale, the playing
        // clips or "none", and a mute mark.
        sb.AppendFormat(CultureInfo.InvariantCulture, "== {0}  time {1:F1}s  timeScale {2}  playing {3}{4}\n",
            SceneManager.GetActiveScene().name, Time.realtimeSinceStartup, Time.timeScale, string.Join(", ", Sounds().DefaultIfEmpty("none")),
            SoundManager.IsMuteAll ? "  (muted)" : string.Empty);
        Player player = UnityEngine.Object.FindObjectOfType<Player>();
        if (player != null)
        {
            sb.AppendFormat(CultureInfo.InvariantCulture, "Player: hp {0} at ({1:F1}, {2:F1}), weapon level {3}, bonus {4}\n",
                player.heathTextMesh.text, player.transform.position.x, player.transform.position.y, player.currentBulletIndex, player.bonusType);
        }
        Circle[] circles = UnityEngine.Object.FindObjectsOfType<Circle>();
        if (circles.Length > 0)
        {
            sb.Append("Circles: ").Append(string.Join(", ", circles.Select(c => string.Format(CultureInfo.InvariantCulture, "{0} at ({1:F1}, {2:F1})",
                c.heathTextMesh.text, c.transform.position.x, c.transform.position.y)))).Append('\n');
        }
        Bonus[] bonuses = UnityEngine.Object.FindObjectsOfType<Bonus>();
        if (bonuses.Length > 0)
        {
            sb.Append("Falling bonuses: ").Append(string.Join(", ", bonuses.Select(b => b.GetComponent<tk2dSprite>().spriteName))).Append('\n');
        }
        PopupSystem popups = UnityEngine.Object.FindObjectOfType<PopupSystem>();
        if (popups != null)
        {
            // Only active direct children of the PopupSystem are counted, minus the countdown, and
            // only if one of their scripts is neither a widget nor a tweener. This way the HUD,
            // whose own script is just a tweener, and the plain tutorial hands are left out.
            var open = popups.transform.Cast<Transform>().Where(p => p.gameObject.activeSelf && p.GetComponent<CountDownNumber>() == null
                && p.gameObject.GetComponents().Any(c => c is MonoBehaviour && !(c is UIWidget) && !(c is UITweener)));
            sb.Append("Popups open: ").Append(string.Join(", ", open.Select(p => p.gameObject.name).DefaultIfEmpty("none"))).Append('\n');
        }
        var panels = new Dictionary<Transform, List<string>>();
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            // The label text is preferred, then the tk2d text, then the sprite name. An object
            // with none of them is skipped.
            string text = t.GetComponent<UILabel>()?.text ?? t.GetComponent<tk2dTextMesh>()?.text ?? t.GetComponent<UISprite>()?.spriteName;
            // Circles and the player are printed on their own lines above, so their child texts
            // are left out here.
            if (string.IsNullOrEmpty(text) || t.GetComponentInParent<Circle>() != null || t.GetComponentInParent<Player>() != null) continue;
            Transform panel = Panel(t);
            if (panel == null) continue;
            // Texts are grouped under the panel Panel picks for them, and each panel prints as one
            // line.
            if (!panels.TryGetValue(panel, out List<string> list)) panels[panel] = list = new List<string>();
            list.Add(t.gameObject.name + ": " + text);
        }
        foreach (KeyValuePair<Transform, List<string>> panel in panels)
        {
            sb.Append('[').Append(panel.Key.gameObject.name).Append("] ").Append(string.Join(" | ", panel.Value)).Append('\n');
        }
        if (player != null && player.coolDown.gameObject.activeInHierarchy)
        {
            sb.Append("[CoolDown] ").Append(player.coolDown.GetComponent<tk2dTextMesh>().text).Append('\n');
        }
        Console.Write(sb.ToString());
    }

    // The panel a label belongs to: the PopupSystem's child it sits in, or its root object; null when
    // a HUD tweener has it hidden.
    private static Transform Panel(Transform t)
    {
        Transform panel = t;
        for (Transform at = t; at != null; at = at.parent)
        {
            UITweener tween = at.GetComponent<UITweener>();
            // A tweener anywhere up the chain that is not shown hides everything under it.
            if (tween != null && !tween.shown) return null;
            // For example, the Score label under HUD: at Score the parent is HUD, so the climb
            // goes on. At HUD, a hidden tweener returns null; otherwise the parent is the
            // PopupSystem and HUD is returned.
            if (at.parent != null && at.parent.GetComponent<PopupSystem>() != null) return at;
            // Outside the PopupSystem the climb ends at the root object, which becomes the panel.
            panel = at;
        }
        return panel;
    }
}
