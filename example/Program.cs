// The start: plays the Unity engine's part for the scripts in src/ and no more. It builds the objects
// that each scene would hold, reads input lines, runs the frames and prints what the screens show.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Leaderboard;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Host host = new Host();
string line;
// Ends at end of input or once quitting sets quit; the line that quits still prints its state,
// because run returns it after the frames stop.
while (!host.quit && (line = Console.ReadLine()) != null)
{
    Console.WriteLine(host.run(line));
}

public class Host
{
    /// <summary>
    /// Static, so every Host in the process shares one server and the scores it keeps.
    /// </summary>
    public static readonly LeaderboardServer leaderboard = new LeaderboardServer();
    readonly List<GameObject> objects = new List<GameObject>();
    /// <summary>
    /// An object that is inactive at first gets Start in the first frame it is active.
    /// </summary>
    readonly HashSet<GameObject> started = new HashSet<GameObject>();
    readonly List<string> scenes = new List<string>();
    public bool quit;

    public Host()
    {
        Application.quitting += () => quit = true;
        // Set before any script starts, so leaderboard addresses built from Settings point at the
        // local server.
        Settings.leaderboardUrl = leaderboard.url;
        // Other scenes are built only when a frame finds their names in SceneManager.requested.
        build("Menu");
    }

    /// <summary>
    /// First throws when no object has the name; with duplicate names the earliest added wins.
    /// </summary>
    public GameObject find(string name) => objects.First(o => o.name == name);

    public T get<T>(string name) => find(name).components.OfType<T>().First();

    /// <summary>
    /// Objects keep the order they are added in, which is the order frame sends Start and Update.
    /// </summary>
    GameObject add(string name, string tag = "Untagged", float x = 0, float z = 0)
    {
        GameObject o = new GameObject(name) { tag = tag };
        o.transform.position = new Vector3(x, 0, z);
        objects.Add(o);
        return o;
    }

    void build(string scene)
    {
        scenes.Add(scene);
        if (scene == "Menu")
        {
            MenuScript menu = add("Menu").AddComponent<MenuScript>();
            menu.menuCanvas = add("MenuCanvas").AddComponent<Canvas>();
            menu.winCanvas = add("WinCanvas").AddComponent<Canvas>();
            menu.winCanvas.gameObject.SetActive(false);
            menu.winText = add("WinText").AddComponent<Text>();
            menu.versionText = add("VersionText").AddComponent<Text>();
        }
        else if (scene == "MusicUI")
        {
            MusicScript music = add("Music").AddComponent<MusicScript>();
            // One AudioSource per track, each on an object named after the track, so state can
            // print which one plays.
            music.tracks = new[] { "Track 1", "Track 2", "Track 3" }.Select(name => add(name).AddComponent<AudioSource>()).ToArray();
            music.trackName = add("TrackName").AddComponent<Text>();
        }
        else if (scene == "Paris")
        {
            StartPoint startPoint = add("StartPoint").AddComponent<StartPoint>();
            EndPoint endPoint = add("EndPoint", x: 10, z: 10).AddComponent<EndPoint>();
            add("Ladder", "Ladder");
            add("Hazard", "GameOver");
            add("DeathZone").AddComponent<DeathZone>();
            // The five objects just added, StartPoint to DeathZone, each get the Collider that
            // deliver passes to Player; adding an object above changes what TakeLast picks.
            foreach (GameObject trigger in objects.TakeLast(5))
            {
                trigger.AddComponent<Collider>();
            }
            Canvas hud = add("HUD").AddComponent<Canvas>();
            Text timer = add("Timer").AddComponent<Text>();
            GameObject pressAnyKey = add("PressAnyKey");
            Canvas gameOverMenu = add("GameOverMenu").AddComponent<Canvas>();
            gameOverMenu.gameObject.SetActive(false);
            Camera camera = add("Camera").AddComponent<Camera>();
            camera.fieldOfView = 70;
            GameObject playerObject = add("Player");
            CharacterController characterController = playerObject.AddComponent<CharacterController>();
            Player player = playerObject.AddComponent<Player>();
            // The scene's mouse-look yaw faces the goal, as init's LookAt does.
            PlayerMovement movement = playerObject.AddComponent<PlayerMovement>();
            (movement.yaw, movement.characterController, movement.player, movement.playerCamera, movement.HUD) = (45, characterController, player, camera, hud);
            GlobalGameScript game = playerObject.AddComponent<GlobalGameScript>();
            (game.timer, game.pressAnyKey, game.startPoint, game.endPoint) = (timer, pressAnyKey, startPoint.gameObject, endPoint.gameObject);
            (game.characterController, game.gameOverMenu, game.player) = (characterController, gameOverMenu, player);
            startPoint.globalGameScript = endPoint.globalGameScript = game;
        }
    }

    /// <summary>
    /// One input line: "[N] item, item, ..." runs N frames with the items held; events go out in the first.
    /// </summary>
    public string run(string line)
    {
        // "4 Cancel" gives 4 frames holding Cancel, "60" gives 60 frames holding nothing, and an
        // empty line gives one frame.
        Match match = Regex.Match(line, @"^\s*(\d*)\s*(.*)$");
        Input.buttons.Clear();
        Input.axes.Clear();
        List<string> events = new List<string>();
        foreach (string item in match.Groups[2].Value.Split(',').Select(item => item.Trim()).Where(item => item != ""))
        {
            string[] axis = item.Split('=');
            if (axis.Length == 2)
            {
                Input.axes[axis[0].Trim()] = float.Parse(axis[1]);
            }
            else if (Regex.IsMatch(item, @"^(enter|exit|touch|click) |^end$"))
            {
                // An enter, exit, touch or click item followed by a name, or a bare end, is an
                // event; anything else, such as Next Track, is a held button.
                events.Add(item);
            }
            else
            {
                Input.buttons.Add(item);
            }
        }
        // Events go out once, before the first frame but after Input is filled, so a script
        // reacting to enter already sees the line's held keys.
        events.ForEach(deliver);
        // A count of "0" runs no frame, and the loop stops early once quit is set.
        for (int frames = match.Groups[1].Value == "" ? 1 : int.Parse(match.Groups[1].Value); frames > 0 && !quit; frames--)
        {
            frame();
        }
        return state();
    }

    void deliver(string item)
    {
        string[] words = item.Split(' ', 2);
        if (words[0] == "end")
        {
            // Stops the first playing track as if it had ended; with none playing, nothing
            // happens.
            objects.SelectMany(o => o.components).OfType<AudioSource>().FirstOrDefault(track => track.isPlaying)?.Stop();
        }
        else if (words[0] == "touch")
        {
            find(words[1]).SendMessage("OnCollisionEnter", new Collision());
        }
        else if (words[0] == "click")
        {
            // "Menu.selectLevel 0" gives call ["Menu.selectLevel", "0"] and target ["Menu",
            // "selectLevel"]; each parameter is converted from that one argument text, so a method
            // with no parameters, such as Menu.Exit, needs none.
            string[] call = words[1].Split(' ', 2), target = call[0].Split('.');
            // Scripts on an inactive object are skipped, as are scripts without a public method of
            // that name.
            foreach (MonoBehaviour script in find(target[0]).components.OfType<MonoBehaviour>().Where(script => script.gameObject.activeSelf))
            {
                MethodInfo method = script.GetType().GetMethod(target[1]);
                method?.Invoke(script, method.GetParameters().Select(p => Convert.ChangeType(call[1], p.ParameterType)).ToArray());
            }
        }
        else if (find(words[1]).activeSelf)
        {
            // Each side gets the other's first Collider, which for Player is its
            // CharacterController; nothing is sent when the named object is inactive.
            string message = words[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit";
            GameObject player = find("Player"), other = find(words[1]);
            other.SendMessage(message, player.components.OfType<Collider>().First());
            player.SendMessage(message, other.components.OfType<Collider>().First());
        }
    }

    void frame()
    {
        // The snapshot keeps the loop valid if objects are added; Start goes out just before an
        // object's first Update.
        foreach (GameObject o in objects.ToArray())
        {
            if (o.activeSelf && started.Add(o))
            {
                o.SendMessage("Start");
            }
            o.SendMessage("Update");
        }
        // Requested scenes are built after all objects update, so their objects first run in the
        // next frame.
        SceneManager.requested.ForEach(build);
        SceneManager.requested.Clear();
    }

    string on(string name) => find(name).activeSelf ? "on" : "off";

    /// <summary>
    /// Quoted, with CRLF turned into a space so the state stays on one line.
    /// </summary>
    string text(string name) => '"' + get<Text>(name).text.Replace("\r\n", " ") + '"';

    string state()
    {
        // GameTests matches substrings of this line, so the field names and their order are relied
        // on.
        string state = $"scenes {string.Join(",", scenes)} | menu {on("MenuCanvas")} | win {on("WinCanvas")} | cursor {(Cursor.visible ? "on" : "off")} | version {text("VersionText")} | win text {text("WinText")}";
        if (scenes.Contains("MusicUI"))
        {
            AudioSource playing = get<MusicScript>("Music").tracks.FirstOrDefault(track => track.isPlaying);
            state += $" | track {text("TrackName")} playing {(playing ? playing.gameObject.name : "none")}";
        }
        if (scenes.Contains("Paris"))
        {
            Transform player = find("Player").transform;
            state += $" | lose {on("GameOverMenu")} | hud {on("HUD")} | timer {text("Timer")} | press any key {on("PressAnyKey")}"
                + $" | position {player.position} rotation {player.eulerAngles} scale {player.localScale} | fov {get<Camera>("Camera").fieldOfView}";
        }
        return state;
    }
}
