// The player: plays the engine's part for the game's scripts. It registers the scenes (Scenes.cs),
// loads MainMenu, then runs typed commands, one a line, until its input ends or the game quits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    public static void Main()
    {
        // Start builds MainMenu and runs its first frame before the loop reads any line, so the
        // first command already finds the menu's objects with their Start methods run.
        Start();
        // The loop tests Engine.quit before reading, so once Application.Quit sets it no further
        // line is read; end of input stops the loop as well.
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) Run(line);
    }

    public static void Start()
    {
        // Under the invariant culture every float that Say prints by concatenation uses a dot,
        // such as 0.5, which is also the form Number parses.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        // Set before the scene is built, so the identifier is already in place when MainMenu's
        // Awake, OnEnable and Start run.
        Application.identifier = "com.example.drivinggame";
        Engine.Load("MainMenu");
        // Load only calls Awake and OnEnable; Start waits for a frame, so this one frame starts
        // the menu's behaviours.
        Engine.Frame();
    }

    /// <summary>Runs one typed command; a command or name it doesn't know is said so.</summary>
    public static void Run(string line)
    {
        // Runs of spaces collapse, so "click   Play" gives two words; a name containing a space
        // can never be matched.
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line yields no words and is ignored silently.
        if (w.Length > 0 && !Command(w)) Engine.Say("unknown: " + line);
    }

    static bool Command(string[] w)
    {
        float v = 0;
        // Each case checks its word count, so "click" with no name or with extra words is reported
        // unknown.
        bool two = w.Length == 2, three = w.Length == 3;
        switch (w[0])
        {
            // The when guards run in order; if no active object of that name has a Button, no case
            // matches and Run says unknown.
            case "click" when two && Find<Button>(w[1]) is Button b:
                b.Click();
                Engine.Frame();
                return true;
            // Enum.TryParse also accepts a number such as 1. The key is added before the frame and
            // Frame clears keys at its end, so Input.GetKey sees it during exactly one frame's
            // Update.
            case "key" when two && Enum.TryParse(w[1], out KeyCode k):
                Engine.keys.Add(k);
                Engine.Frame();
                return true;
            // A name is tried as a Slider first and, when none is found, as a Scrollbar in the
            // next case; both value setters clamp to 0..1, so "slide Quality 2" stores 1.
            case "slide" when three && Number(w[2], out v) && Find<Slider>(w[1]) is Slider s:
                s.value = v;
                Engine.Frame();
                return true;
            case "slide" when three && Number(w[2], out v) && Find<Scrollbar>(w[1]) is Scrollbar bar:
                bar.value = v;
                Engine.Frame();
                return true;
            // The car is the first active object tagged Player; no frame runs here, so the speed
            // is seen from the next frame on, and Drive ignores it while canControl is false.
            case "drive" when two && Number(w[1], out v) && Find<RCC_CarControllerV3>(null) is RCC_CarControllerV3 car:
                car.Drive(v);
                return true;
            // The first name is the trigger and the second the other collider; Enter refuses a
            // pair already in contact or one with a collider disabled or gone.
            case "enter" when three && Find<Collider>(w[1]) is Collider t && Find<Collider>(w[2]) is Collider o:
                if (!Engine.Enter(t.gameObject, o.gameObject)) Engine.Say("no contact");
                return true;
            case "exit" when three && Find<Collider>(w[1]) is Collider t && Find<Collider>(w[2]) is Collider o:
                if (!Engine.Exit(t.gameObject, o.gameObject)) Engine.Say("no contact");
                return true;
            case "hit" when three && Find<Collider>(w[1]) is Collider a && Find<Collider>(w[2]) is Collider c:
                if (!Engine.Hit(a.gameObject, c.gameObject)) Engine.Say("no contact");
                return true;
            case "wait" when two && Number(w[1], out v):
                // Seconds become 1/60 s frames, rounded to even: 0.5 runs 30 frames, 0.025 gives
                // 1.5 and runs 2, and a negative value runs none; it stops early once the game
                // quits.
                for (int i = 0; i < Math.Round(v * 60) && !Engine.quit; i++) Engine.Frame();
                return true;
            case "show" when w.Length == 1:
                foreach (var root in Engine.roots.ToList()) Show(root, 0);
                Engine.Say("timeScale " + Time.timeScale + ", quality " + QualitySettings.GetQualityLevel());
                Engine.Say("prefs " + string.Join(", ", Engine.prefs.Select(p => p.Key + "=" + p.Value)));
                return true;
        }
        return false;
    }

    static bool Number(string s, out float v) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);

    /// <summary>
    /// Joins names from the root down, such as Canvas/Dialoges/Exit/Yes; Find matches any
    /// whole-segment suffix of this, so "Exit/Yes" and "Yes" reach the same button.
    /// </summary>
    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

    /// <summary>The first active object whose name or path ends with path and that has a T (any active car tagged Player, without a path).</summary>
    static T Find<T>(string path) where T : class =>
        Engine.All().Where(g => g.activeInHierarchy && (path == null ? g.tag == "Player" : ("/" + Path(g.transform)).EndsWith("/" + path)))
            .Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

    static string Point(Vector3 p) => p.x + " " + p.y + " " + p.z;

    /// <summary>
    /// Weights and goal positions are arrays indexed by the goal's enum value, so LeftHand reads
    /// slot 2 and RightHand slot 3.
    /// </summary>
    static string Hand(Animator animator, AvatarIKGoal goal) => animator.positionWeight[(int)goal] + " at " + Point(animator.goalPosition[(int)goal]);

    static void Show(Transform t, int depth)
    {
        var g = t.gameObject;
        // An object inactive by itself is left out with its whole subtree, even children that are
        // active themselves.
        if (!g.activeSelf) return;
        var what = new List<string>();
        if (g.GetComponent<Text>() is Text text) what.Add("text \"" + text.text + "\"");
        if (g.GetComponent<Image>() is Image image) what.Add("fill " + image.fillAmount + (image.sprite != null ? ", sprite " + image.sprite.name : ""));
        if (g.GetComponent<Slider>() is Slider slider) what.Add("value " + slider.value);
        if (g.GetComponent<Scrollbar>() is Scrollbar bar) what.Add("value " + bar.value);
        // Graphic covers Text and Image, so a label faded to alpha 0 prints "alpha 0"; opaque ones
        // print nothing.
        if (g.GetComponent<Graphic>() is Graphic graphic && graphic.color.a < 1) what.Add("alpha " + graphic.color.a);
        if (g.GetComponent<AudioSource>() is AudioSource audio) what.Add("clip " + (audio.clip != null ? audio.clip.name : "none") + (audio.enabled ? "" : ", off"));
        if (g.GetComponent<Button>() is Button button && !button.interactable) what.Add("not interactable");
        if (t.eulerAngles.z != 0) what.Add("z " + t.eulerAngles.z);
        // In these scenes only the two level screens are built with a RectTransform, so only they
        // print a position.
        if (t is RectTransform rect) what.Add("at " + rect.anchoredPosition.x + " " + rect.anchoredPosition.y);
        if (g.GetComponent<Animator>() is Animator animator)
            what.Add("state " + (animator.state ?? "none") + ", look " + animator.lookAtWeight + " at " + Point(animator.lookAtPosition)
                + ", left hand " + Hand(animator, AvatarIKGoal.LeftHand) + ", right hand " + Hand(animator, AvatarIKGoal.RightHand));
        // Each depth below the root adds two spaces of indent.
        Engine.Say(new string(' ', depth * 2) + g.name + (what.Count > 0 ? ": " + string.Join(", ", what) : ""));
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1);
    }
}
