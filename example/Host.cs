// The host's part: runs Unity's frame loop and takes typed commands in place of the touch screen and
// the physics. See the README for the commands.
using System;
using System.Globalization;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    public const float Frame = Engine.FixedStep;

    /// <summary>Builds the scene, whose first frame the next command runs; prefs live in the file, or in memory when it is null.</summary>
    public static void Start(string prefsFile)
    {
        // Reset must come first: it clears the scene, Resources and the scripts' statics, and it
        // calls PlayerPrefs.UseFile(null), so the prefs file can only be opened after it. The
        // scene is then built into the emptied engine.
        Engine.Reset();
        PlayerPrefs.UseFile(prefsFile);
        // Building only adds objects. Reset leaves the engine unloaded, so Awake waits for the
        // first Engine.Step, and every reference Scene.Build fills is set before any script runs.
        Scene.Build();
    }

    public static void Main()
    {
        Start("game.prefs");
        // This first step wakes all root objects and runs Start, so commands read from input begin
        // on a live menu.
        Engine.Step(Frame);
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // With piped input each command is echoed, so the output reads as a transcript of
            // commands and their results.
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            Run(line);
        }
    }

    public static void Wait(float seconds)
    {
        // Seconds are rounded to whole frames: wait 0.5 takes 25 steps of 0.02, and anything under
        // half a frame, such as 0.005, takes none.
        for (int i = (int)Math.Round(seconds / Frame); i > 0; i--) Engine.Step(Frame);
    }

    public static void Run(string line)
    {
        // Repeated spaces give no empty words. A blank line does nothing and takes no frame.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try
        {
            // Commands ending in break get the single Engine.Step at the end. Draw and wait run
            // their own frames, show only reads, and an unknown name takes no frame.
            switch (words[0])
            {
                case "tap": Tap(words[1]); break;
                case "draw": Draw(words.Skip(1).Select(Point).ToArray()); return;
                case "wait": Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); return;
                case "pour": Pour(int.Parse(words[1]), words.Length > 2 ? int.Parse(words[2]) : 1); break;
                // Spilled drops are moved far below the scene, to y -100, so they reach no cup.
                case "spill": foreach (var d in Drops(int.Parse(words[1]))) d.transform.position = new Vector3(0, -100, 0); break;
                case "send": Send(words[1], words[2], words[3]); break;
                case "move": Move(words[1], Point(words[2])); break;
                case "scroll": Scroll(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                case "key": Input.PressKey(KeyCode.Space); break;
                case "show": Show(); return;
                default: Console.WriteLine("unknown command: " + words[0]); return;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            // A missing argument throws IndexOutOfRangeException and a non-number throws
            // FormatException. Both print this and skip the frame; any other exception still
            // propagates.
            Console.WriteLine("bad command: " + line);
            return;
        }
        Engine.Step(Frame);
    }

    static Vector2 Point(string xy)
    {
        // Expects "x,y" with a dot for decimals, as in "1.5,-1". Text without a comma fails on
        // p[1] and becomes a bad command.
        var p = xy.Split(',');
        return new Vector2(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture));
    }

    /// <summary>Clicks an active button by its name; a number is a level button, groupN the Nth level group.</summary>
    static void Tap(string name)
    {
        // The name lookup ignores case and takes the first active match. The two checks below can
        // replace its result.
        var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => string.Equals(b.name, name, StringComparison.OrdinalIgnoreCase));
        // Level buttons count from 1 and levelNumber from 0, so "3" finds the item with
        // levelNumber 2. When no item matches, button becomes null even if a button has that name.
        if (int.TryParse(name, out var number))
            button = Object.FindObjectsOfType<levelItem>().FirstOrDefault(l => l.levelNumber + 1 == number)?.GetComponent<Button>();
        // group1 is allCollectors[0]. group0, or a number past the collector count, keeps the
        // earlier result.
        if (name.StartsWith("group") && int.TryParse(name.Substring(5), out var g) && g >= 1 && g <= UIManager.Instance.allCollectors.Count)
            button = UIManager.Instance.allCollectors[g - 1].GetComponent<Button>();
        if (button == null || !button.gameObject.activeInHierarchy) Console.WriteLine("no button " + name + " on the screen");
        else if (!button.interactable) Console.WriteLine(name + " is not interactable");
        else button.onClick.Invoke();
    }

    /// <summary>Touches at the first point, moves through the others one fixed step each, releases.</summary>
    static void Draw(Vector2[] points)
    {
        // The press flag lasts one frame, which the step below uses up. OnClickDown is called
        // directly alongside it.
        Input.Press(points[0]);
        drawer.Instance.OnClickDown();
        Engine.Step(Frame);
        // Each further point takes its own frame, so the drawer sees one move per step.
        foreach (var p in points.Skip(1))
        {
            Input.Move(p);
            Engine.Step(Frame);
        }
        // The release also takes a last step, in which the up flag is seen.
        Input.Release();
        drawer.Instance.OnClickUp();
        Engine.Step(Frame);
    }

    /// <summary>Falling drops (those with a body), waiting while the machines still pour.</summary>
    public static GameObject[] Drops(int count)
    {
        // Waits up to 1000 frames, 20 seconds at 0.02. After that it returns nothing, even if some
        // drops were free.
        for (int frames = 0; frames < 1000; frames++)
        {
            var free = GameObject.FindGameObjectsWithTag("coffee").Where(d => d.GetComponent<Rigidbody2D>() != null).ToArray();
            // Returns early, possibly with fewer than count, once no started machine has drops
            // left. A surplus is cut to count.
            if (free.Length >= count || !Object.FindObjectsOfType<coffeeGenerator>().Any(m => m.started && m.count > 0))
                return free.Take(count).ToArray();
            Engine.Step(Frame);
        }
        return new GameObject[0];
    }

    static void Pour(int count, int cupNumber)
    {
        // Cups are numbered from 1 in scene object order, so "pour 50 2" uses the second
        // cupController found.
        var cups = Object.FindObjectsOfType<cupController>();
        if (cupNumber < 1 || cupNumber > cups.Length) { Console.WriteLine("no cup " + cupNumber); return; }
        var cup = cups[cupNumber - 1];
        var drops = Drops(count);
        if (drops.Length < count) Console.WriteLine("only " + drops.Length + " falling drops");
        foreach (var d in drops)
        {
            d.transform.position = cup.transform.position;
            // Putting the drop on the cup and sending OnCollisionEnter2D takes the place of a
            // physics contact.
            cup.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(d));
        }
    }

    /// <summary>A physics message to an object about another: "drop" is a falling drop.</summary>
    static void Send(string target, string message, string otherName)
    {
        var to = Find(target);
        // "drop" waits for one falling drop through Drops. Any other name is looked up like the
        // target.
        var other = otherName == "drop" ? Drops(1).FirstOrDefault() : Find(otherName);
        if (to == null || other == null) { Console.WriteLine("no object " + (to == null ? target : otherName)); return; }
        // OnTrigger messages get the other object's Collider2D. All other messages get a
        // Collision2D built from it.
        to.SendMessage(message, message.StartsWith("OnTrigger") ? (object)other.GetComponent<Collider2D>() : new Collision2D(other));
    }

    /// <summary>The physics' part: puts an object at world X,Y.</summary>
    static void Move(string name, Vector2 to)
    {
        var o = Find(name);
        if (o == null) Console.WriteLine("no object " + name);
        else o.transform.position = new Vector3(to.x, to.y, o.transform.position.z);
    }

    /// <summary>Drags the open scroll view's content by DY pixels, up positive, and raises its event.</summary>
    static void Scroll(float dy)
    {
        var scroll = OpenScroll();
        if (scroll == null) { Console.WriteLine("no scroll view on the screen"); return; }
        // Positive dy moves the content up. onValueChanged then lets the list react, as a real
        // drag would.
        scroll.content.localPosition += new Vector3(0, dy, 0);
        scroll.onValueChanged.Invoke();
    }

    static ScrollRect OpenScroll() => Object.FindObjectsOfType<ScrollRect>().FirstOrDefault(s => s.gameObject.activeInHierarchy);

    /// <summary>
    /// Matches the exact name or its clone name, so "drop" also finds "drop(Clone)". The first
    /// active scene object wins.
    /// </summary>
    static GameObject Find(string name) =>
        Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name || g.name == name + "(Clone)");

    /// <summary>Prints what the screen shows.</summary>
    static void Show()
    {
        var canvas = Find("Canvas").transform;
        // Panels are the canvas's direct children whose own active flag is set, listed in child
        // order.
        var panels = Enumerable.Range(0, canvas.childCount).Select(canvas.GetChild).Where(p => p.gameObject.activeSelf).Select(p => p.name);
        Console.WriteLine("screen: " + string.Join(", ", panels));
        foreach (var text in Object.FindObjectsOfType<Text>().Where(t => t.text != ""))
            Console.WriteLine("  " + text.transform.parent.name + "/" + text.name + ": " + text.text.Trim());
        var ui = UiReferences.Instance;
        var levels = levelManager.Instance;
        // The level is shown counting from 1. The hint count falls back to 3 when unset, the same
        // default as the hint button's label.
        Console.WriteLine("level " + (levels.currLevelInt + 1) + ", stars " + levels.currStarCount + ", line left " + ui.lengthSlider.value.ToString("0.00", CultureInfo.InvariantCulture)
            + " of " + ui.lengthSlider.maxValue + ", lines " + GameObject.FindGameObjectsWithTag("finishedLine").Length + ", hints " + PlayerPrefs.GetInt(new PrefKeys().myHintsCount, 3) + (levels.hintOpened ? " (hint open)" : ""));
        if (OpenScroll() is ScrollRect open)
            Console.WriteLine("level list at y " + open.content.localPosition.y.ToString("0", CultureInfo.InvariantCulture));
        var cups = Object.FindObjectsOfType<cupController>();
        for (int i = 0; i < cups.Length; i++)
            Console.WriteLine("cup " + (i + 1) + ": " + (cups[i].myStatusShower?.text is string s && s != "" ? s : "0%") + (cups[i].finished ? " full" : ""));
        // Only cloned skeletons are listed, that is, the ones the game spawned.
        foreach (var pop in Object.FindObjectsOfType<SkeletonAnimation>().Where(s => s.name.EndsWith("(Clone)")))
            Console.WriteLine("pop " + pop.name + ": " + pop.AnimationState);
        var sounds = Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying).Select(a => a.name + (a.volume < 1 ? " " + a.volume.ToString("0.00", CultureInfo.InvariantCulture) : ""));
        Console.WriteLine("sounds: " + string.Join(", ", sounds));
    }
}
