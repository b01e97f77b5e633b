// The start: does the engine's part. It builds the game's two scenes as their scene files would hold them,
// wires the scripts' fields as the inspector would, and feeds the player's typed commands to the scripts.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Corners of the box given as min and max to every pickup and to the player. Both corners sit
    /// at y 2, so the box is flat at the pickups' height, and the tests' InSpawnArea checks these
    /// same bounds.
    /// </summary>
    static readonly Vector3 spawnMin = new Vector3(-25, 2, 2), spawnMax = new Vector3(33, 2, 37);

    /// <summary>
    /// Reads one command per line until standard input ends or a script calls Application.Quit. An
    /// exception from a command, such as "click 5" with no Y, is logged to standard error and the
    /// loop goes on to the next line.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while (!Application.quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Do(line);
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }
    }

    public static void Start()
    {
        // The array order is the build list: index 0 builds the menu and index 1 the game.
        // LoadScene(0) clears whatever scene was running, so calling Start again, as each test
        // does, restarts at the menu.
        SceneManager.scenes = new Action[] { Menu, Game };
        SceneManager.LoadScene(0);
    }

    public static void Do(string line)
    {
        // Only the first space splits, so "type Ann Lee" keeps "Ann Lee" whole as the argument. A
        // blank line gives the empty command and falls to the usage message.
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "click":
                // Invariant culture keeps "2.5" a decimal in any locale. The camera sits at (0,
                // 50, 0) looking down, so "click 6 0" casts a ray down through world x 6, z 0.
                // With no pickup under it, that ray hits the ground's top at (6, 0, 0).
                float[] at = arg.Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                Input.mousePosition = new Vector3(at[0], at[1], 0);
                // The button counts as down for this one frame only, so a script polling
                // GetMouseButtonDown sees a single click.
                Input.leftButtonDown = true;
                Engine.Frame();
                Input.leftButtonDown = false;
                break;
            case "wait":
                Engine.Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "press":
                // Takes the first script, in scene order on active objects, that declares a public
                // instance method of this exact name; DeclaredOnly skips inherited methods. The
                // call runs as the frame's input, after physics and before Update. A method with
                // parameters throws on the null argument list.
                var (script, method) = Engine.objects.Where(g => g.activeSelf).SelectMany(g => g.GetComponents<MonoBehaviour>())
                    .Select(c => (c, c.GetType().GetMethod(arg, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)))
                    .FirstOrDefault(b => b.Item2 != null);
                if (method == null) Console.WriteLine($"no button calls {arg} here");
                else Engine.Frame(() => method.Invoke(script, null));
                break;
            case "type":
                // Only the menu scene has an object named Name. In the game scene Find gives null
                // and this line throws, which Main logs.
                GameObject.Find("Name").GetComponent<Text>().text = arg;
                break;
            case "show":
                Console.WriteLine(Engine.Show());
                break;
            default:
                Console.WriteLine($"no command {words[0]}: click X Y, wait S, press NAME, type TEXT, show");
                break;
        }
    }

    /// <summary>
    /// The GameObject constructor adds the object to Engine.objects, so each object made here is
    /// part of the running scene at once.
    /// </summary>
    static GameObject Obj(string name, float x = 0, float y = 0, float z = 0, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.position = new Vector3(x, y, z);
        return g;
    }

    /// <summary>
    /// Built inactive, so Find, Live, Show and the frames skip it until a script activates it.
    /// </summary>
    static GameObject Hidden(string name)
    {
        var g = Obj(name);
        g.SetActive(false);
        return g;
    }

    static Collider Box(GameObject g, float x, float y, float z)
    {
        var c = g.AddComponent<Collider>();
        c.size = new Vector3(x, y, z);
        return c;
    }

    static AudioSource Source(GameObject g, string clip)
    {
        var s = g.AddComponent<AudioSource>();
        s.clip = new AudioClip { name = clip };
        return s;
    }

    static Text Label(string name) => Obj(name).AddComponent<Text>();

    static void Skin(GameObject g)
    {
        g.AddComponent<SkinnedMeshRenderer>();
        // The material order is the skin index: 0 Red, 1 Blue, 2 Green, 3 Gold. The skin test
        // expects stepping left from Red to wrap to Gold, and a saved 1 to dress the player in
        // Blue.
        g.AddComponent<SkinChangers>().material = new[] { "Red", "Blue", "Green", "Gold" }.Select(n => new Material { name = n }).ToArray();
    }

    static GameObject Pickup(string tag, float x, float z)
    {
        // The object is its own shieldObj, and its unit box at height 2 spans y 1.5 to 2.5.
        var g = Obj(tag, x, 2, z, tag);
        var s = g.AddComponent<CollectibleShieldScript>();
        s.shieldObj = g;
        s.col = Box(g, 1, 1, 1);
        (s.min, s.max) = (spawnMin, spawnMax);
        return g;
    }

    // What both scenes hold: the sounds and the menu buttons' script with its music.
    static PauseMenu Both()
    {
        // Every sound gets a clip of its own name at volume 0.5 and pitch 1. The audio test checks
        // that each sound has its own source carrying these values.
        Obj("Audio").AddComponent<AudioManager>().sounds = new[] { "Click", "Release", "Hover", "Get", "Gem", "Health" }
            .Select(n => new Sound { name = n, clip = new AudioClip { name = n }, volume = 0.5f, pitch = 1 }).ToArray();
        var menu = Obj("Buttons").AddComponent<PauseMenu>();
        menu.music = Source(menu.gameObject, "Music");
        return menu;
    }

    static void Menu()
    {
        Both().input = Label("Name");
        Skin(Obj("Model"));
    }

    static void Game()
    {
        var menu = Both();
        // The ground's top is y 0 (center -0.5, height 1) and it reaches 100 each way, so every
        // click within that range gives a walk target at height 0.
        Box(Obj("Ground", 0, -0.5f, 0), 200, 1, 200);
        Box(Obj("House", 20, 2, 20, "House"), 6, 4, 6);
        var player = Obj("Player", tag: "Player");
        var ps = player.AddComponent<PlayerController>();
        player.AddComponent<Animator>();
        // Lifting the box by 1 makes it span y 0 to 2, which overlaps the pickups' 1.5 to 2.5, so
        // walking through a pickup sets off its trigger.
        Box(player, 1, 2, 1).center = new Vector3(0, 1, 0);
        Skin(player);
        // At height 50 the camera is above every box, so each click's ray starts outside them all.
        ps.camera = Obj("Camera", 0, 50, 0).AddComponent<Camera>();
        ps.agent = player.AddComponent<NavMeshAgent>();
        ps.steps = Source(player, "Steps");
        (ps.min, ps.max) = (spawnMin, spawnMax);
        // The four templates leave the scene, so they neither tick nor collide. Instantiate copies
        // them and points the copy's shieldObj and col at the copy itself.
        ps.shield = Engine.Prefab(Pickup("Shield", 0, 0));
        ps.gem = Engine.Prefab(Pickup("Gem", 0, 0));
        ps.health = Engine.Prefab(Pickup("Health", 0, 0));
        ps.scroll = Engine.Prefab(Pickup("Scroll", 0, 0));
        // Each live pickup sits between the player's start at the origin and a click target a test
        // uses: shield x 4 for "click 6 0", gem x -4 for "click -6 0", health z 2 for "click 0 4",
        // scroll z -4 for "click 0 -6".
        Pickup("Shield", 4, 0);
        Pickup("Gem", -4, 0);
        Pickup("Health", 0, 2);
        Pickup("Scroll", 0, -4);

        var hud = Obj("HUD").AddComponent<Collectibles>();
        (hud.Player, hud.PlayerScript) = (player, ps);
        (hud.ShieldText, hud.HealthText, hud.PotionText, hud.GemsText, hud.Score) =
            (Label("Shields"), Label("Health packs"), Label("Scrolls"), Label("Gems"), Label("Score"));
        (hud.Mult, hud.DOT) = (Hidden("Mult"), Hidden("DOT"));

        var time = Obj("Time");
        var life = ps.healhScript = time.AddComponent<HealhScript>();
        (life.Player, life.PlayerScript, life.ui) = (player, ps, time.AddComponent<Image>());
        // Fills the thirteen fields h0 to h12 by name, each sprite named after its field, which is
        // how the tests read the shown band. A missing field makes GetField return null and
        // SetValue throw.
        for (int i = 0; i <= 12; i++) typeof(HealhScript).GetField("h" + i).SetValue(life, new Sprite { name = "h" + i });

        var scrolls = Obj("ScrollUI").AddComponent<ScrollUI>();
        (scrolls.Player, scrolls.PlayerScript, scrolls.sui) = (player, ps, Hidden("ScrollChoice"));
        // The field is not public, so the inspector's wiring is done by reflection here.
        typeof(PauseMenu).GetField("pauseMenu", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(menu, Hidden("PausePanel"));
        (menu.Player, menu.PlayerScript) = (player, ps);

        // The game-over panel, its texts in the order name, high score, this game's score.
        life.Dui = Hidden("Dui");
        // The three Texts share one object and are told apart only by the order they are added,
        // which is the order GetComponents and the tests read them back in.
        var high = life.Dui.AddComponent<HighScore>();
        (high.nname, high.highScore, high.score) = (life.Dui.AddComponent<Text>(), life.Dui.AddComponent<Text>(), life.Dui.AddComponent<Text>());
        (high.Player, high.PlayerScript) = (player, ps);
    }
}
