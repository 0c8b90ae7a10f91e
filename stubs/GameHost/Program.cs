// Stand-in for the phone and the Unity player: sets the data folders, points the game's server
// addresses at the server stand-in (in this process unless GAME_SERVER names one), starts the game
// from GameStart and runs about 30 frames a second. It reads one command a line from standard input
// (tap, type, slide, send, net, wait, look, quit) and runs the game a second after each.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static class Program
{
    private static readonly BlockingCollection<string> commands = new BlockingCollection<string>();

    public static int Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        // The host picks both folders here: the data folder from GAME_DATA or a folder in the
        // user's home, and StreamingAssets beside the executable. In the Unity player,
        // Application.persistentDataPath and Application.streamingAssetsPath are read-only and
        // fixed by the platform.
        Engine.PersistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".quizgame");
        Directory.CreateDirectory(Engine.PersistentDataPath);
        Engine.StreamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        string server = Environment.GetEnvironmentVariable("GAME_SERVER");
        if (server == null)
        {
            GameServerStandIn.GameServer local = new GameServerStandIn.GameServer(Engine.StreamingAssetsPath);
            local.Start();
            server = "127.0.0.1:" + local.Port;
        }
        PointAddressesAt(server);

        new GameObject("GameStart").AddComponent<GameStart>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                commands.Add(line);
            }
            commands.Add("quit");
        }) { IsBackground = true }.Start();

        Run(1f);
        foreach (string line in commands.GetConsumingEnumerable())
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line);
            if (!Command(line.Trim()))
            {
                break;
            }
            Run(1f);
            Console.Out.Flush();
        }
        return 0;
    }

    /// <summary>Every GameDefine address on the fixed IP goes to the server stand-in instead.</summary>
    private static void PointAddressesAt(string server)
    {
        UICore.GameDefine.http_login = "http://" + server + "/login/api.aspx";
        UICore.GameDefine.http_mail = "http://" + server + "/mail/api.aspx";
        UICore.GameDefine.ws_addr_chat = "ws://" + server + "/chat";
        UICore.GameDefine.ws_room = "ws://" + server + "/room";
        UICore.GameDefine.http_share_img = "http://" + server + "/assets/img/slogo.png";
    }

    /// <summary>
    /// Frames run only inside Run, one every 33 ms plus the frame's own time, for the given
    /// seconds. Between commands the game stands still, whereas the Unity player keeps running
    /// frames while the app is in the foreground, whether or not anyone touches the screen.
    /// </summary>
    private static void Run(float seconds)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (watch.Elapsed.TotalSeconds < seconds)
        {
            Engine.Frame();
            Thread.Sleep(33);
        }
    }

    private static bool Command(string line)
    {
        string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        string arg1 = words.Length > 1 ? words[1] : null;
        string rest = words.Length > 2 ? words[2] : null;
        switch (words[0])
        {
            case "tap":
                Act(arg1, go => Engine.Tap(go));
                break;
            case "type":
                Act(arg1, go => go.GetComponent<InputField>().text = rest ?? "");
                break;
            case "slide":
                Act(arg1, go => go.GetComponent<Slider>().value = float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "send":
                string[] call = (rest ?? "").Split(new[] { ' ' }, 2);
                GameObject target = FindObject(arg1, false);
                if (target == null || !Engine.SendMessage(target, call[0], call.Length > 1 ? call[1] : null))
                {
                    Console.WriteLine("! cannot send " + rest + " to " + arg1);
                }
                break;
            case "net":
                Engine.NetworkOn = arg1 == "on";
                break;
            case "wait":
                Run(float.Parse(arg1, CultureInfo.InvariantCulture));
                break;
            case "look":
                Look();
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("! unknown command " + words[0]);
                break;
        }
        return true;
    }

    private static void Act(string name, Action<GameObject> action)
    {
        GameObject go = FindObject(name, true);
        if (go == null)
        {
            Console.WriteLine("! no active " + name);
            return;
        }
        action(go);
    }

    private static bool NameIs(GameObject go, string name)
    {
        return go.name == name || go.name == name + "(Clone)";
    }

    /// <summary>The newest object named by the last part of path, whose parents carry the parts before it.</summary>
    private static GameObject FindObject(string path, bool activeOnly)
    {
        string[] parts = path.Split('/');
        return Engine.SceneObjects().LastOrDefault(go =>
        {
            if (activeOnly && !go.activeInHierarchy)
            {
                return false;
            }
            Transform t = go.transform;
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (t == null || !NameIs(t.gameObject, parts[i]))
                {
                    return false;
                }
            }
            return true;
        });
    }

    /// <summary>Prints each active object that shows something, with its path, then a line ".".</summary>
    private static void Look()
    {
        foreach (GameObject root in Engine.Roots())
        {
            Print(root, root.name);
        }
        Console.WriteLine(".");
    }

    private static void Print(GameObject go, string path)
    {
        if (!go.activeInHierarchy)
        {
            return;
        }
        List<string> shown = new List<string>();
        InputField input = go.GetComponent<InputField>();
        Text text = go.GetComponent<Text>();
        Image image = go.GetComponent<Image>();
        Toggle toggle = go.GetComponent<Toggle>();
        Slider slider = go.GetComponent<Slider>();
        SkeletonGraphic skeleton = go.GetComponent<SkeletonGraphic>();
        if (input != null)
        {
            shown.Add("input \"" + input.text + "\"");
        }
        if (text != null)
        {
            shown.Add("\"" + (text.text ?? "").Replace("\n", "\\n") + "\"");
        }
        Sprite sprite = image != null ? (image.overrideSprite ?? image.sprite) : null;
        if (sprite != null)
        {
            shown.Add("image " + sprite.name);
        }
        if (toggle != null)
        {
            shown.Add(toggle.isOn ? "on" : "off");
        }
        if (slider != null)
        {
            shown.Add("slider " + slider.value.ToString(CultureInfo.InvariantCulture));
        }
        if (go.GetComponent<Button>() != null)
        {
            shown.Add("[button]");
        }
        if (skeleton != null && skeleton.AnimationState.GetCurrent(0) != null)
        {
            shown.Add("spine " + skeleton.AnimationState.GetCurrent(0).animation.name
                + (string.IsNullOrEmpty(skeleton.skeletonDataAsset.name) ? "" : " skeleton " + skeleton.skeletonDataAsset.name));
        }
        foreach (Component c in Engine.Components(go))
        {
            if (c is AudioSource a && a.isPlaying)
            {
                shown.Add("plays " + a.clip.name + (a.volume == 1f ? "" : " volume " + a.volume.ToString(CultureInfo.InvariantCulture)));
            }
        }
        if (shown.Count > 0)
        {
            Console.WriteLine(path + " " + string.Join(" ", shown));
        }
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject child = go.transform.GetChild(i).gameObject;
            Print(child, path + "/" + child.name);
        }
    }
}
