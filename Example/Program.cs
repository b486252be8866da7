// The start: it does the engine's part for src/ on the engine's stand-in (stubs/UnityEngine). It builds
// the scenes as the editor holds them, runs frames and reads standard input a line at a time:
//   [N] [Axis=value ...] [Button ...]  hold these N frames (default 1), the buttons pressed on the first
//   click NAME                         press a button of a panel on screen (Start, Resume, Quit, Continue)
//   look                               list each visible sprite (name, position, flip, layer, animator)
// After each line it prints the texts on screen.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

// The start's UI button: a click calls onClick.
public class Button : MonoBehaviour
{
    public UnityEvent onClick = new UnityEvent();
}

public static class Program
{
    public static void Main()
    {
        Start();
        string line;
        while (!Application.quitRequested && (line = System.Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    public static void Start()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The project's layers and collision matrix: the player walks past items and behind blocking objects.
        LayerMask.names = new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "BlockingObjects", "Pickupable", "Player" };
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("BlockingObjects"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Pickupable"));
        Engine.scenes["MainMenu"] = MainMenu;
        Engine.scenes["GameScene"] = GameScene;
        Engine.scenes["YouWin"] = YouWin;
        Engine.Load("MainMenu");
        Show();
    }

    public static void Run(string line)
    {
        string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 1 && words[0] == "look")
        {
            Look();
            return;
        }
        if (words.Length == 2 && words[0] == "click")
        {
            var buttons = Object.FindObjectsOfType<Button>().Where(b => b.name == words[1]).ToList();
            if (buttons.Count == 0)
            {
                System.Console.WriteLine("no button " + words[1] + " on screen");
            }
            buttons.ForEach(b => b.onClick.Invoke());
            Engine.Frame();
        }
        else
        {
            int frames = words.Length > 0 && int.TryParse(words[0], out int n) ? n : 1;
            foreach (string word in words.Where(w => !int.TryParse(w, out _)))
            {
                string[] axis = word.Split('=');
                if (axis.Length == 2)
                {
                    Input.axes[axis[0]] = float.Parse(axis[1]);
                }
                else
                {
                    Input.held.Add(word);
                }
            }
            Input.pressed.UnionWith(Input.held);
            for (int i = 0; i < frames && !Application.quitRequested; i++)
            {
                Engine.Frame();
                Input.pressed.Clear();
            }
            Input.axes.Clear();
            Input.held.Clear();
        }
        Show();
    }

    static void Show()
    {
        foreach (var t in Object.FindObjectsOfType<TextMeshProUGUI>().Where(t => t.text != ""))
        {
            System.Console.WriteLine("= " + t.name + ": " + t.text.Trim().Replace("\n", " | "));
        }
    }

    static void Look()
    {
        foreach (var r in Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.sprite))
        {
            var animator = r.GetComponent<Animator>();
            System.Console.WriteLine("~ " + r.name + " " + (Vector2)r.transform.position + (r.flipX ? " flipX" : "")
                + (r.gameObject.layer != 0 ? " layer " + LayerMask.names[r.gameObject.layer] : "")
                + (animator ? " " + string.Join(" ", animator.parameters.Select(p => p.Key + "=" + p.Value)) : ""));
        }
    }

    static void MainMenu()
    {
        Make("Main Camera", 0f, 0f).AddComponent<Camera>();
        var menu = Make("MainMenu", 0f, 0f).AddComponent<MainMenuController>();
        AddButton("Start", menu.transform, menu.StartGame);
    }

    static void GameScene()
    {
        Make("Main Camera", 0f, 0f).AddComponent<Camera>();

        // Prefabs: the floor, the shelf (its top at its origin), the shelf objects and the grab particle.
        var floor = Make("Floor", 0f, 0f);
        Sprite(floor, 20f, 1f);
        Box(floor, 20f, 1f);
        Engine.Prefab(floor);
        var shelf = Make("Shelf", 0f, 0f);
        var board = Make("Board", 0f, -0.15f, shelf.transform);
        Sprite(board, 4f, 0.3f);
        Box(board, 4f, 0.3f);
        Engine.Prefab(shelf);
        var shelfObjects = new[]
        {
            Item<SearchObject>("Keys", 0.4f, 0.2f, true), Item<SearchObject>("Phone", 0.25f, 0.4f, true),
            Item<SearchObject>("Sandwich", 0.5f, 0.3f, true), Item<SearchObject>("Wallet", 0.35f, 0.25f, true),
            Item<SearchObject>("Watch", 0.3f, 0.3f, true), Item<BlockingObject>("Box", 1f, 1f, false),
        };
        var particle = Make("GrabParticle", 0f, 0f);
        Sprite(particle, 0.3f, 0.3f);
        Engine.Prefab(particle);

        var manager = Make("GameManager", 0f, 0f).AddComponent<GameManager>();
        manager.levelParameters = new[] { Level(2, 2, shelfObjects), Level(3, 1, shelfObjects) };
        var generator = Make("LevelGenerator", 0f, 0f).AddComponent<LevelGenerator>();
        generator.floor = floor;
        generator.shelf = shelf;

        var player = Make("Player", -6f, -3.5f, null, "Player");
        var controller = player.AddComponent<PlayerController>();
        controller.sr = Sprite(player, 0.6f, 1f);
        Set(controller, "body", player.AddComponent<Rigidbody2D>());
        Set(controller, "bodyCollider", Box(player, 0.6f, 1f));
        Set(controller, "debugText", Text("PlayerDebug", player.transform));
        Set(controller, "acceleration", 20f);
        Set(controller, "deceleration", 20f);
        Set(controller, "jumpForce", 9f);
        Set(controller, "maxSpeed", 3f);
        Set(controller, "bodyCollision", (LayerMask)1);
        controller.animator = player.AddComponent<Animator>();
        controller.audiosrc = player.AddComponent<AudioSource>();
        controller.jumpSound = Clip("Jump");
        controller.laughSound = Clip("Laugh");
        controller.grabSprite = new Sprite { name = "GrabPrompt", size = new Vector2(1f, 1f) };

        var guy = Make("BigGuy", 6f, -1.5f);
        Sprite(guy, 2f, 3f);
        var head = Make("Head", 0f, 1.2f, guy.transform);
        Sprite(head, 1.2f, 1f);
        var eye = Make("Eye", 0f, 0.1f, head.transform);
        Sprite(eye, 0.2f, 0.2f);
        var hand = Make("Hand", -1.2f, 0f, guy.transform);
        Sprite(hand, 0.5f, 0.5f);
        var bigGuy = guy.AddComponent<BigGuy>();
        bigGuy.HeadTransform = head.transform;
        bigGuy.HandTransform = hand.transform;
        bigGuy.eyeTransform = eye.transform;
        bigGuy.animator = guy.AddComponent<Animator>();
        bigGuy.GruntSrc = guy.AddComponent<AudioSource>();
        bigGuy.grunts = new List<AudioClip> { Clip("Grunt1"), Clip("Grunt2") };
        bigGuy.giggles = new List<AudioClip> { Clip("Giggle") };
        bigGuy.GrabParticle = particle;
        bigGuy.blockingMask = 1 << LayerMask.NameToLayer("BlockingObjects");
        bigGuy.moveSpeed = 1f;
        bigGuy.investigateDistance = 1.5f;
        bigGuy.pushDistance = 0.5f;
        bigGuy.lookSpeed = 1f;
        bigGuy.lookDistance = 0.1f;
        bigGuy.headAngle = 10f;
        bigGuy.headSpeed = 2f;
        bigGuy.headAnger = 0.2f;
        bigGuy.headAngerSpeed = 20f;
        Set(bigGuy, "debugText", Text("BigGuyDebug", guy.transform));

        var hud = Make("HUD", 0f, 0f).AddComponent<HUD>();
        hud.timeText = Text("Time", hud.transform);
        hud.levelInfo = Text("Level", hud.transform);
        hud.pickupsInfo = Text("Pickups", hud.transform);
        hud.bigGuyTarget = Text("Target", hud.transform);

        var pause = Make("GameMenu", 0f, 0f).AddComponent<GameMenu>();
        var pausePanel = Panel(pause, "PausePanel");
        Text("Paused", pausePanel, "PAUSED");
        AddButton("Resume", pausePanel, pause.Hide);
        AddButton("Quit", pausePanel, pause.Quit);

        var roundEnd = Make("RoundEndMenu", 0f, 0f).AddComponent<RoundEndMenu>();
        var roundEndPanel = Panel(roundEnd, "RoundEndPanel");
        roundEnd.winLabel = Text("WinLabel", roundEndPanel);
        roundEnd.audioSrc = roundEnd.gameObject.AddComponent<AudioSource>();
        roundEnd.winAudio = Clip("Win");
        roundEnd.loseAudio = Clip("Lose");
        AddButton("Continue", roundEndPanel, roundEnd.Continue);

        var music = Make("Music", 0f, 0f).AddComponent<AudioManager>();
        music.musicSource = music.gameObject.AddComponent<AudioSource>();
        music.phase1Song = Clip("Phase1Song");
        music.phase2Song = Clip("Phase2Song");

        var lamp = Make("Lamp", -7f, 3.5f);
        Sprite(lamp, 0.5f, 0.8f);
        Sway(lamp, 0.1f);
    }

    static void YouWin()
    {
        Make("Main Camera", 0f, 0f).AddComponent<Camera>();
        Sway(Text("Title", null, "YOU WIN!").gameObject, 0.2f);
    }

    static GameObject Make(string name, float x, float y, Transform parent = null, string layer = "Default")
    {
        var g = new GameObject(name) { layer = LayerMask.NameToLayer(layer) };
        g.transform.SetParent(parent);
        g.transform.localPosition = new Vector3(x, y, 0f);
        return g;
    }

    static SpriteRenderer Sprite(GameObject g, float width, float height)
    {
        var r = g.AddComponent<SpriteRenderer>();
        r.sprite = new Sprite { name = g.name, size = new Vector2(width, height) };
        return r;
    }

    static BoxCollider2D Box(GameObject g, float width, float height, bool trigger = false)
    {
        var c = g.AddComponent<BoxCollider2D>();
        c.size = new Vector2(width, height);
        c.isTrigger = trigger;
        return c;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        var t = Make(name, 0f, 0f, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    static void AddButton(string name, Transform parent, UnityAction click)
    {
        Text(name, parent, "[" + name + "]").gameObject.AddComponent<Button>().onClick.AddListener(click);
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static void Sway(GameObject g, float size)
    {
        var s = g.AddComponent<SinScaler>();
        s.scaleSpd = 2f;
        s.scaleSize = size;
        s.rotSpd = new Vector3(0f, 0f, 1.5f);
        s.rotAmt = new Vector3(0f, 0f, 8f);
    }

    // A shelf object's prefab: its body collider first, its interaction trigger on a child.
    static LevelParameters.ShelfObjectClass Item<T>(string name, float width, float height, bool pickupable) where T : Interactable
    {
        var g = Make("PR_" + name, 0f, 0f, null, pickupable ? "Pickupable" : "BlockingObjects");
        Sprite(g, width, height);
        var item = g.AddComponent<T>();
        item.body = g.AddComponent<Rigidbody2D>();
        item.bodyCollider = Box(g, width, height);
        item.interactionTrigger = Box(Make("Reach", 0f, 0f, g.transform, "Ignore Raycast"), width + 0.6f, height + 0.6f, true);
        Engine.Prefab(g);
        return new LevelParameters.ShelfObjectClass { name = name, prefab = g, minPerShelf = 0, maxPerShelf = 1, minTotal = 1, pickupable = pickupable };
    }

    static LevelParameters Level(int shelves, int rounds, LevelParameters.ShelfObjectClass[] shelfObjects)
    {
        var level = ScriptableObject.CreateInstance<LevelParameters>();
        level.numShelves = shelves;
        level.numRounds = rounds;
        level.shelfObjects = shelfObjects;
        return level;
    }

    static RectTransform Panel(Menu menu, string name)
    {
        var panel = Make(name, 0f, 0f, menu.transform).AddComponent<RectTransform>();
        Set(menu, "mainPanel", panel);
        return panel;
    }

    // Sets a private [SerializeField] field as the engine's loader does.
    static void Set(object target, string field, object value)
    {
        for (var t = target.GetType(); ; t = t.BaseType)
        {
            var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null)
            {
                f.SetValue(target, value);
                return;
            }
        }
    }
}
