// The host: does the engine's part for MainMenu and no more. It builds the scene in code (there is
// no scene file), attaches MainMenu to tk2dCamera, calls Awake once and then, each frame, sets Input
// and Time, calls Update and advances the tweens. It reads typed commands, one a line, from
// standard input and ends at the end of input or on quit.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Owns one simulated scene at a time. The constructor wipes the static scene, PlayerPrefs, tweens
/// and random seed, so each new Host replaces the previous one's state in the same process. Command
/// then advances frames until Application.quitRequested is set.
/// </summary>
public class Host {
    /// <summary>
    /// Every frame lasts exactly this long, so 30 frames make one simulated second; "wait 30" moves
    /// Time.realtimeSinceStartup on by 1.
    /// </summary>
    public const float FrameTime = 1f / 30;

    public readonly MainMenu menu;
    /// <summary>
    /// Frames run since construction; Frame turns this into the clock rather than summing deltas.
    /// </summary>
    private int frames;

    public static void Main() {
        Host host = new Host();
        string line;
        // The loop body is empty: the condition reads a line and runs it. Because of
        // short-circuiting, no line is read once ReadLine returns null or a command reports the
        // quit.
        while ((line = Console.ReadLine()) != null && host.Command(line)) {
        }
    }

    /// <summary>
    /// Builds a new scene. beforeAwake runs just before MainMenu's Awake, for values stored by an
    /// earlier run.
    /// </summary>
    public Host(Action beforeAwake = null) {
        // Scene, prefs, tweens and the generator are all static, so without these resets a second
        // Host would inherit the first one's objects and stored values. Seed 1 makes every run
        // draw the same random numbers.
        UnityEngine.Object.scene.Clear();
        PlayerPrefs.DeleteAll();
        LeanTween.reset();
        UnityEngine.Random.InitState(1);
        Application.quitRequested = false;

        // The camera sits at z -10, in front of every panel (z -4 to -1) and the game layer (z 0).
        // ScreenPointToRay starts the ray at this z, and Raycast only hits colliders at or behind
        // it.
        GameObject camera = Root("tk2dCamera", 0, -10);
        camera.AddComponent<Camera>();
        // MonoBehaviour.audio returns the first AudioSource on this object, which is the "hit" one
        // added next.
        menu = camera.AddComponent<MainMenu>();
        Sounds(camera, "hit", "scream1", "scream2", "scream3", "scream4");

        // Root places each panel at y 0 and sets its depth. Lower z lies nearer the camera, so
        // panels added later (z -3 to -1) sit behind the main menu for both Raycast and Show.
        menu.goMainMenu = Root("goMainMenu", 0, -4);
        Sounds(menu.goMainMenu, "win", "lose");
        menu.buttonStart = Button("ButtonStart", menu.goMainMenu, 0, 200);
        Button("ButtonExit", menu.goMainMenu, 0, -100);
        menu.buttonMusic = Button("ButtonMusic", menu.goMainMenu, -200, -400);
        menu.buttonScream = Button("ButtonScream", menu.goMainMenu, 200, -400);
        string[] links = { "ButtonFacebook", "ButtonVK", "ButtonYoutube", "ButtonGoogle", "ButtonSlideDB" };
        for (int x = 0; x < links.Length; x++) {
            // Five link buttons in a row, 300 apart: x = -600, -300, 0, 300, 600, all at y -850.
            Button(links[x], menu.goMainMenu, -600 + 300 * x, -850);
        }

        menu.goSelectPack = Root("goSelectPack", 0, -3);
        for (int x = 1; x <= 5; x++) {
            // Packs fall from y 600 (Pack1) to -600 (Pack5) in steps of 300. Only packs 4 and 5
            // get a FullVersion child.
            GameObject pack = Button("Pack" + x, menu.goSelectPack, 0, 900 - 300 * x);
            if (x > 3) {
                Sprite("FullVersion", pack, 0, 0);
            }
        }
        // Find returns only active objects. Before Awake every object is still active, so both are
        // found here.
        menu.goPack4 = GameObject.Find("Pack4");
        menu.goPack5 = GameObject.Find("Pack5");

        menu.goSelectLevel = Root("goSelectLevel", 0, -2);
        menu.goLevels = new GameObject[10];
        for (int x = 0; x < 10; x++) {
            // Levels fill two columns: even x at -200, odd at 200, row x / 2. For example, x = 3
            // gives Level4 at (200, 300), and x = 9 gives Level10 at (200, -600).
            menu.goLevels[x] = Button("Level" + (x + 1), menu.goSelectLevel, x % 2 == 0 ? -200 : 200, 600 - 300 * (x / 2));
            Sprite("star", menu.goLevels[x], 0, 0);
        }

        menu.goSelectDifficult = Root("goSelectDifficult", 0, -1);
        menu.goLabelLevelDiff = Sprite("goLabelLevelDiff", menu.goSelectDifficult, 0, 600);
        Button("ButtonEasy", menu.goSelectDifficult, 0, 200);
        Button("ButtonMedium", menu.goSelectDifficult, 0, -100);
        Button("ButtonHard", menu.goSelectDifficult, 0, -400);

        // These have no parent, so they keep world z 0. The projector and finger start at x 2000,
        // where Show skips them.
        menu.goMainSceneBackground = Sprite("goMainSceneBackground", null, 0, 0);
        menu.goMainSceneField = Sprite("goMainSceneField", null, 0, 0);
        menu.goLabelLevel = Sprite("goLabelLevel", null, -300, 900);
        menu.goLabelDifficult = Sprite("goLabelDifficult", null, 300, 900);
        Button("ButtonMainMenuScene", null, -600, 900);
        Button("ButtonReplayScene", null, 600, 900);
        menu.goProjector = Sprite("goProjector", null, 2000, 0);
        menu.goFinger = Sprite("goFinger", null, 2000, 0);

        // x -1536 is one screen width to the left, so the final window starts off screen.
        menu.goFinalWindow = Root("goFinalWindow", -1536, -5);
        menu.goLabelStatus = Sprite("goLabelStatus", menu.goFinalWindow, 0, 400);
        menu.goLabelFinish = Sprite("goLabelFinish", menu.goFinalWindow, 0, 250);
        menu.goStars = Sprite("goStars", menu.goFinalWindow, 0, 100);
        Button("ButtonMainMenu", menu.goFinalWindow, -300, -300);
        Button("ButtonReplay", menu.goFinalWindow, 0, -300);
        menu.goButtonNextLevel = Button("ButtonNextLevel", menu.goFinalWindow, 300, -300);

        // This runs after DeleteAll but before Awake, so values it stores are what Awake reads.
        if (beforeAwake != null) {
            beforeAwake();
        }
        Call("Awake");
    }

    /// <summary>
    /// Runs one typed command; false once the game has quit.
    /// </summary>
    public bool Command(string line) {
        // Repeated spaces give no empty words, so a blank or all-space line falls to the "" case.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.Length == 0 ? "" : words[0]) {
            case "":
                return true;
            case "click": {
                    GameObject go = GameObject.Find(words[1]);
                    if (go == null) {
                        Console.WriteLine("no active object " + words[1]);
                        return true;
                    }
                    // The camera maps screen points to the same world x and y, so pointing at an
                    // object's world position lands on its collider unless a nearer one covers it.
                    Input.mousePosition = new Vector3(go.transform.position.x, go.transform.position.y, 0);
                    // A click takes two frames: a press, then a release. With &&, the release is
                    // skipped if the first frame quits.
                    return Frame(KeyCode.Mouse0, null) && Frame(null, KeyCode.Mouse0);
                }
            case "down":
            case "move":
            case "up":
                // The invariant culture means "-110.5" parses the same under any system locale.
                Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0);
                return Frame(words[0] == "down" ? KeyCode.Mouse0 : null, words[0] == "up" ? KeyCode.Mouse0 : null);
            case "key":
                // Only a key-down event is sent; it is cleared on the next frame, and no key-up
                // follows.
                return Frame(Enum.Parse<KeyCode>(words[1]), null);
            case "wait":
                // The loop stops at the frame that quits. A count of zero or less runs no frame.
                for (int x = int.Parse(words[1]); x > 0; x--) {
                    if (!Frame(null, null)) {
                        return false;
                    }
                }
                return true;
            case "show":
                Console.Write(Show());
                return true;
        }
        Console.WriteLine("unknown command: " + line);
        return true;
    }

    /// <summary>
    /// The screen as text, front to back: each active object on the 1536 x 2048 screen, its
    /// position, its sprite and whether it is pressed (dimmed).
    /// </summary>
    public string Show() {
        StringBuilder text = new StringBuilder();
        // Sorted by ascending z, so objects nearest the camera come first. OrderBy is stable, so
        // objects of equal depth keep creation order.
        foreach (GameObject go in UnityEngine.Object.scene.Where(go => go.activeInHierarchy).OrderBy(go => go.transform.position.z)) {
            Vector3 p = go.transform.position;
            // Half of 1536 by 2048: anything parked outside the screen, such as the final window
            // at x -1536, is left out.
            if (Math.Abs(p.x) > 768 || Math.Abs(p.y) > 1024) {
                continue;
            }
            tk2dSprite sprite = go.GetComponent<tk2dSprite>();
            text.AppendLine(go.name + " (" + (int)Math.Round(p.x) + ", " + (int)Math.Round(p.y) + ")"
                + (sprite != null && sprite.spriteName != null ? " " + sprite.spriteName : "")
                + (sprite != null && sprite.color.r < 1 ? " pressed" : ""));
        }
        return text.ToString();
    }

    private bool Frame(KeyCode? down, KeyCode? up) {
        // Events last a single frame: a key put in keysDown is gone by the next Frame.
        Input.keysDown.Clear();
        Input.keysUp.Clear();
        if (down != null) {
            Input.keysDown.Add(down.Value);
        }
        if (up != null) {
            Input.keysUp.Add(up.Value);
        }
        frames++;
        Time.deltaTime = FrameTime;
        Time.realtimeSinceStartup = frames * FrameTime;
        // Update runs before the tweens, so a tween started in this Update takes its first step in
        // the same frame.
        Call("Update");
        LeanTween.update();
        return !Application.quitRequested;
    }

    private void Call(string method) {
        // Only non-public instance methods are looked up, so Awake and Update must be declared
        // that way on MainMenu.
        typeof(MainMenu).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, null);
    }

    private static GameObject Root(string name, float x, float z) {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, 0, z);
        return go;
    }

    private static void Sounds(GameObject go, params string[] clips) {
        foreach (string clip in clips) {
            // One AudioSource per clip, in the given order. Playing one prints "sound" and the
            // clip name.
            go.AddComponent<AudioSource>().clip = new AudioClip { name = clip };
        }
    }

    /// <summary>
    /// A sprite at (x, y) from its parent, or at the game's depth 0 without one.
    /// </summary>
    private static GameObject Sprite(string name, GameObject parent, float x, float y) {
        GameObject go = new GameObject(name);
        go.AddComponent<tk2dSprite>();
        if (parent != null) {
            go.transform.parent = parent.transform;
        }
        // The position is set after parenting, so x and y are offsets from the parent and z 0
        // keeps the parent's depth.
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    private static GameObject Button(string name, GameObject parent, float x, float y) {
        GameObject go = Sprite(name, parent, x, y);
        // The box is centred on the object, so Raycast hits it within 100 units of its centre on
        // each axis.
        go.AddComponent<Collider>().size = new Vector2(200, 200);
        return go;
    }
}
