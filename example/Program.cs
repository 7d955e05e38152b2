// The start. It does the Unity host's part and no more: builds in code the objects each scene's
// scripts look up (no art: blank placeholder sprites), loads scenes by name, turns typed commands
// into input and button clicks, and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program {
    /// <summary>
    /// Each entry is a word followed by its count of numeric arguments, matching the word/count
    /// keys that Do switches on; for example, move takes three numbers.
    /// </summary>
    public const string commands = "start, next, retry, move X Y S, charge S, aim X Y, fire, wait S, quit";
    public static GameObject level; // the level script's object, whose buttons the commands click
    /// <summary>
    /// The ui and level fields keep pointing at the previous scene's objects until a new level is
    /// built. A load destroys those objects, so the implicit bool tests in Do, Click and Show treat
    /// them as absent.
    /// </summary>
    public static UIController ui;
    /// <summary>
    /// Loaded sets this from inside a scene builder, and Run reads it to step one extra frame.
    /// </summary>
    private static bool loaded;

    /// <summary>
    /// Each builder runs at the end of an Engine.Step, after the engine has destroyed every object
    /// of the old scene.
    /// </summary>
    static Program() {
        SceneManager.scenes["StartScreen"] = () => {
            Loaded("StartScreen (type start)");
            new GameObject("StartScreen").AddComponent<StartScreen>();
        };
        SceneManager.scenes["Level1"] = () => {
            // The player starts at (10, -0.8), inside the pen.
            Level1 level1 = Level<Level1>(new Vector2(10, -0.8f));
            level1.Pen = new GameObject("Pen");
            Door("Door (Office)", level1.Pen, new Vector2(5.6f, -0.8f), new Vector2(0.6f, 2));
            level1.Office = new GameObject("Office");
            Door("Door (Pen)", level1.Office, new Vector2(-3.6f, -0.8f), new Vector2(0.6f, 2));
            // Setting the Office inactive makes its door inactive in hierarchy as well.
            // FindObjectsOfType then skips that door, so it takes no part in collisions until the
            // office is shown.
            level1.Office.SetActive(false);
            // With no room, the door has no parent, so its place (12, 5.5) is a world position.
            level1.level2Door = Door("Door (Level2)", null, new Vector2(12, 5.5f), new Vector2(2, 0.6f));
            level1.monsterWaypoint1 = Waypoints(new Vector2(10, 3))[0];
            // These four corners form a square with 3-unit sides. Each corner joins its two
            // neighbours, because the diagonals are about 4.24 units long.
            level1.officeWaypoints = Waypoints(new Vector2(-7, 1), new Vector2(-7, -2), new Vector2(-10, -2), new Vector2(-10, 1));
            // These eight points form a ring with 3-unit steps. Each point links only to the
            // points before and after it; for example, (11, 3) to (8, 3) and (14, 3), but not to
            // (8, 0), which is 4.24 away.
            level1.penWaypoints = Waypoints(new Vector2(8, 3), new Vector2(11, 3), new Vector2(14, 3), new Vector2(14, 0),
                new Vector2(14, -3), new Vector2(11, -3), new Vector2(8, -3), new Vector2(8, 0));
        };
        SceneManager.scenes["Level2"] = () => {
            // This builds a 9 by 3 grid: x = -12 + 3·(i mod 9) and y = -3 + 3·(i div 9), so i = 10
            // gives (-9, 0). Only neighbours along a row or column are joined.
            Level<Level2>(new Vector2(0, -8)).waypoints = Waypoints(Enumerable.Range(0, 27).Select(i => new Vector2(-12 + 3 * (i % 9), -3 + 3 * (i / 9))).ToArray());
        };
    }

    public static void Main() {
        Load("StartScreen");
        string line;
        // ReadLine returns null at the end of input, which also stops the loop.
        while (!Application.hasQuit && (line = Console.ReadLine()) != null) {
            Do(line);
        }
    }

    /// <summary>
    /// LoadScene only records the name. Run(0) steps one frame, and the builder runs at the end of
    /// it. Loaded then makes Run step one more frame, so the new behaviours get Start and Update.
    /// </summary>
    public static void Load(string sceneName) {
        SceneManager.LoadScene(sceneName);
        Run(0);
    }

    // Carries out one typed command, then prints what the screen shows.
    public static void Do(string line) {
        // Empty entries are dropped, so runs of spaces between words are harmless.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float[] n = new float[words.Length];
        // Argument word i+1 is parsed into n[i]. All stops at the first failure, which leaves the
        // command unmatched anyway.
        bool numbers = words.Skip(1).Select((word, i) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out n[i])).All(ok => ok);
        // For example, "move 1 0 0.5" gives the key "move/3". An empty line, or any argument that
        // is not a number, gives "" and falls through to the default case. Matching is
        // case-sensitive.
        switch (words.Length > 0 && numbers ? words[0] + "/" + (words.Length - 1) : "") {
            case "start/0":
                // If no StartScreen is found, ?. yields null and the message is printed instead of
                // a click.
                Click(Object.FindObjectOfType<StartScreen>()?.gameObject, "StartGame", "There is no start button here.");
                break;
            case "next/0":
                // NextButton goes to the level object, but only while the text box is shown.
                Click(ui && ui.textBox.gameObject.activeSelf ? level : null, "NextButton", "The text box is not shown.");
                break;
            case "retry/0":
                Click(ui && ui.gameOverCanvas.gameObject.activeSelf ? level : null, "GameOver", "The game-over screen is not shown.");
                break;
            case "move/3":
                // The axes stay set for every frame of the run and are cleared afterwards, so no
                // movement carries over into later commands. For example, "move 1 0 0.5" gives 25
                // frames with Horizontal at 1.
                Input.axes["Horizontal"] = n[0];
                Input.axes["Vertical"] = n[1];
                Run(n[2]);
                Input.axes.Clear();
                break;
            case "charge/1":
                // This holds the right mouse button for the whole run. The release frame that
                // follows is the one frame in which GetMouseButtonUp(1) is true, because the
                // button was held the frame before.
                Input.mouseHeld[1] = true;
                Run(n[0]);
                Input.mouseHeld[1] = false;
                Run(0);
                break;
            case "aim/2": // the camera stands at the origin, so a world point is its own screen point
                Input.mousePosition = new Vector3(n[0], n[1]);
                Run(0);
                break;
            case "fire/0":
                // Input.EndFrame clears buttonsDown at the end of each frame, so Fire1 reads as
                // pressed for exactly one frame.
                Input.buttonsDown.Add("Fire1");
                Run(0);
                break;
            case "wait/1":
                Run(n[0]);
                break;
            case "quit/0":
                // Cancel is down for a single frame. Main's loop ends only once
                // Application.hasQuit is set.
                Input.buttonsDown.Add("Cancel");
                Run(0);
                break;
            default:
                Console.WriteLine("Unknown command. Commands: " + commands);
                // An unknown command returns here, so Show is not called.
                return;
        }
        Show();
    }

    // Steps the frames of that many seconds (one at least), and one more when a scene loaded, so that it starts.
    private static void Run(float seconds) {
        // This is reset first, so only a scene loaded during this run earns the extra frame.
        loaded = false;
        // The frame count is round(seconds × 50), with a minimum of one. For example, 0.5 s gives
        // 25 frames and 0 gives 1. Math.Round rounds halves to even, so 0.01 s (0.5 frames) rounds
        // to 0 and is raised to 1.
        for (int i = 0; i < Math.Max(1, Math.Round(seconds * Time.framesPerSecond)); i++) {
            Engine.Step();
        }
        // A builder runs after that frame's Update. Without this extra step, the new scene's Start
        // and Update would wait until the next command.
        if (loaded) {
            Engine.Step();
        }
    }

    private static void Click(GameObject button, string method, string absent) {
        if (button) {
            // This calls the method on every behaviour of that object. Run(0) then steps a frame
            // so the effects, such as a requested scene load, take hold.
            button.SendMessage(method);
            Run(0);
        } else {
            Console.WriteLine(absent);
        }
    }

    /// <summary>
    /// The output lists the text box, the game-over notice, the player, the enemies and the ammo,
    /// in that order. Prefabs are kept out of the scene, so only their copies are listed.
    /// </summary>
    private static void Show() {
        if (ui && ui.textBox.gameObject.activeSelf) {
            Console.WriteLine("Text box: " + ui.textObj.text);
        }
        if (ui && ui.gameOverCanvas.gameObject.activeSelf) {
            Console.WriteLine("GAME OVER (type retry)");
        }
        Player player = Object.FindObjectOfType<Player>();
        if (player) {
            // The gun level is shown with two decimals in the invariant culture, so the decimal
            // mark is always a dot.
            Console.WriteLine("Player at " + Place(player.transform.position) + ", gun level " + player.gunLevel.ToString("0.00", CultureInfo.InvariantCulture));
        }
        foreach (Enemy enemy in Object.FindObjectsOfType<Enemy>()) {
            Console.WriteLine("Enemy at " + Place(enemy.transform.position) + ", level " + enemy.enemyLevel);
        }
        // Ammo copies are recognised by the "Ammo" tag, which Instantiate copies from the prefab.
        foreach (BoxCollider2D collider in Object.FindObjectsOfType<BoxCollider2D>().Where(c => c.gameObject.tag == "Ammo")) {
            Console.WriteLine("Ammo at " + Place(collider.transform.position));
        }
    }

    private static string Place(Vector3 position) {
        // For example, (10, -0.8) prints as "(10.00, -0.80)".
        return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", position.x, position.y);
    }

    /// <summary>
    /// Every scene builder calls this first, which sets the loaded flag and prints the scene's name
    /// as a header.
    /// </summary>
    private static void Loaded(string sceneName) {
        loaded = true;
        Console.WriteLine("== " + sceneName + " ==");
    }

    // What Level1 and Level2 share: camera, UI, game controller with its prefabs, and the player with his rays.
    private static T Level<T>(Vector2 start) where T : MonoBehaviour, new() {
        Loaded(typeof(T).Name);
        // The camera stays at the origin, which the aim command depends on.
        Camera cam = new GameObject("Main Camera").AddComponent<Camera>();
        ui = new GameObject("UI").AddComponent<UIController>();
        ui.textBox = new GameObject("Text Box").AddComponent<Image>();
        // The text box and the game-over canvas both start hidden. Do's next and retry commands
        // check their activeSelf before clicking.
        ui.textBox.gameObject.SetActive(false);
        ui.textObj = new GameObject("Text").AddComponent<Text>();
        ui.gameOverCanvas = new GameObject("Game Over").AddComponent<Canvas>();
        ui.gameOverCanvas.gameObject.SetActive(false);
        ui.dialogueColour = Color.white;
        ui.tutorialColour = new Color(1, 1, 0);

        // The 4 by 6 box, scaled by 0.2, gives the player a world box of 0.8 by 1.2.
        GameObject playerObject = Body("Player", false, new Vector2(4, 6));
        playerObject.transform.position = start;
        playerObject.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        playerObject.AddComponent<SpriteRenderer>();
        Player player = playerObject.AddComponent<Player>();
        player.cam = cam;
        player.moveSpeed = 0.1f;
        player.chargeSpeed = 1 / 32f;
        player.chargeBoost = 1;
        player.gunShotSource = playerObject.AddComponent<AudioSource>();
        player.gunChargeSource = playerObject.AddComponent<AudioSource>();
        player.enemyDeathSource = playerObject.AddComponent<AudioSource>();
        for (int n = 1; n <= 4; n++) { // a beam along local +x, longer for a higher level
            GameObject ray = new GameObject("ray" + n);
            ray.transform.parent = playerObject.transform;
            // Under the player's 0.2 scale, this local offset puts each ray's base (0.408, 0.38)
            // from the player. Each ray is 15n units long locally, which is 3n world units: 3 for
            // ray1 and 12 for ray4, each 0.4 wide.
            ray.transform.localPosition = new Vector2(2.04f, 1.9f);
            ray.AddComponent<SpriteRenderer>();
            // The ray objects carry no Rigidbody2D, so Collide pairs them only with colliders on
            // objects that have one, such as the enemy copies.
            ray.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(0, -1), new Vector2(15 * n, -1), new Vector2(15 * n, 1), new Vector2(0, 1) };
        }

        GameController controller = new GameObject("GameController").AddComponent<GameController>();
        controller.player = player;
        controller.enemySprites = new[] { new Sprite() };
        // The prefab argument is true, so this enemy stays out of the scene. Only the copies that
        // Instantiate makes are found, updated and collided.
        controller.enemyPrefab = Body("Enemy", true, new Vector2(3, 3));
        controller.enemyPrefab.tag = "Enemy";
        controller.enemyPrefab.AddComponent<Enemy>().moveSpeed = 0.03f;
        // The ammo has no Rigidbody2D, so it collides only with bodies that have one, such as the
        // player.
        controller.ammoPrefab = new GameObject("Ammo", true);
        controller.ammoPrefab.tag = "Ammo";
        controller.ammoPrefab.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);

        // The object is named after the level type. Next and retry send their messages to it.
        level = new GameObject(typeof(T).Name);
        return level.AddComponent<T>();
    }

    /// <summary>
    /// A Rigidbody2D on every body lets Collide pair it with any other collider.
    /// </summary>
    private static GameObject Body(string name, bool prefab, Vector2 size) {
        GameObject body = new GameObject(name, prefab);
        body.AddComponent<Animator>();
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<BoxCollider2D>().size = size;
        return body;
    }

    private static BoxCollider2D Door(string name, GameObject room, Vector2 place, Vector2 size) {
        GameObject door = new GameObject(name);
        // A door's place is local to its room, because the engine's parent setter keeps
        // localPosition. Both rooms sit at the origin, so the printed place is also the door's
        // world position.
        if (room) {
            door.transform.parent = room.transform;
        }
        door.transform.localPosition = place;
        Console.WriteLine(name + " at " + Place(place));
        BoxCollider2D collider = door.AddComponent<BoxCollider2D>();
        collider.size = size;
        return collider;
    }

    // Waypoints at those places, each joined to those 3 units or less away.
    private static Waypoint[] Waypoints(params Vector2[] places) {
        Waypoint[] waypoints = places.Select(place => new GameObject("Waypoint").AddComponent<Waypoint>()).ToArray();
        for (int i = 0; i < places.Length; i++) {
            waypoints[i].transform.position = places[i];
            // The 3.01 limit leaves slack for float error, so points exactly 3 apart are still
            // joined. The check j != i keeps a waypoint from joining itself.
            waypoints[i].connected = waypoints.Where((other, j) => j != i && Vector2.Distance(places[i], places[j]) <= 3.01f).ToArray();
        }
        return waypoints;
    }
}
