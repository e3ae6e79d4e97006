// The host example: it does Unity's part for the game's scripts on the plain stand-in. It builds
// each scene the game loads, boots into LogoScene, runs frames at 60 per second of game time and
// reads typed commands from standard input (see README.md).
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static void Main()
    {
        // Parsing and formatting use the invariant culture, so "0.5" in a command and the "0.00"
        // output keep a dot on any machine. The first line covers threads started later, the
        // second this one.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        // The handler is attached before Boot so that the first load is printed as well.
        Runtime.SceneLoaded += name => Console.WriteLine("[Scene] " + name);
        Runtime.Boot(typeof(SceneMgr).Assembly, "LogoScene");
        // One frame runs before the first command is read.
        Step();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The line splits into at most three parts: the command, its first word and the rest
            // with its inner blanks kept. So "swipe 0 0 200 100" gives a[2] = "0 200 100", and
            // commands that need every word join a[1] and a[2] again.
            string[] a = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with "#" are skipped.
            if (a.Length == 0 || a[0].StartsWith("#"))
            {
                continue;
            }
            try
            {
                // Only "quit" returns false; the end of input also ends the loop.
                if (!Command(a, line))
                {
                    return;
                }
            }
            catch (Exception e)
            {
                // A bad command, such as a missing word or a number that does not parse, is
                // reported and the next line is read.
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    static bool Command(string[] a, string line)
    {
        switch (a[0])
        {
            case "wait":
                // Seconds become frames at 60 per second, cut toward zero: "wait 0.5" runs 30
                // frames, and "wait 0.01" runs none.
                Frames((int)(float.Parse(a[1]) * 60));
                break;
            case "tap":
                Vector2 p = Point(a[1] + " " + a[2]);
                // Began comes in one queued frame and Ended in the next, at the same point; the
                // third frame runs after both.
                Runtime.QueueTouches(new[] { Touch(p, Vector2.zero, TouchPhase.Began) }, new[] { Touch(p, Vector2.zero, TouchPhase.Ended) });
                Frames(3);
                break;
            case "swipe":
                Swipe(a[1] + " " + a[2]);
                break;
            case "twist":
                Twist(a[1] + " " + a[2]);
                break;
            case "touch":
                // touch F PHASE X Y[, F PHASE X Y]: one frame holding these fingers.
                Runtime.QueueTouches(Array.ConvertAll(line.Trim().Substring(6).Split(','), Finger));
                Frames(1);
                break;
            case "click":
                Click(line.Trim().Substring(6));
                break;
            case "type":
                // type PATH TEXT: the text as typed after one blank, "\t" for a tab.
                int at = line.IndexOf(a[1]) + a[1].Length + 1;
                Find(a[1]).GetComponent<Text>().text = at < line.Length ? line.Substring(at).Replace("\\t", "\t") : string.Empty;
                break;
            case "show":
                Show(line.Trim().Substring(5));
                break;
            case "sound":
                Sound();
                break;
            case "scene":
                Fade.LoadScene(a[1]);
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("unknown command: " + a[0]);
                break;
        }
        return true;
    }

    // One frame; a frame waits while a web request the game yields on is in flight.
    static void Step()
    {
        // This polls every 2 ms while a request the game waits on is open. No frame runs
        // meanwhile, so the frame count stays the same however slow the answer is.
        while (Runtime.Waiting)
        {
            Thread.Sleep(2);
        }
        Runtime.Frame();
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            Step();
        }
    }

    static Vector2 Point(string s)
    {
        string[] xy = s.Split(' ');
        return new Vector2(float.Parse(xy[0]), float.Parse(xy[1]));
    }

    static Touch Touch(Vector2 pos, Vector2 delta, TouchPhase phase)
    {
        Touch t = new Touch();
        // A single finger is id 0; Finger and Twist set their own ids after this.
        t.fingerId = 0;
        t.position = pos;
        t.deltaPosition = delta;
        t.phase = phase;
        return t;
    }

    static Touch Finger(string s)
    {
        // One finger is written "F PHASE X Y", with PHASE a TouchPhase name, as in "1 Moved 300
        // 400".
        string[] v = s.Trim().Split(' ');
        Touch t = Touch(Point(v[2] + " " + v[3]), Vector2.zero, Enum.Parse<TouchPhase>(v[1]));
        t.fingerId = int.Parse(v[0]);
        return t;
    }

    // swipe X1 Y1 X2 Y2: down, twenty moves over a third of a second, up.
    static void Swipe(string line)
    {
        string[] v = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Vector2 from = Point(v[0] + " " + v[1]);
        Vector2 to = Point(v[2] + " " + v[3]);
        const int steps = 20;
        Touch[][] frames = new Touch[steps + 2][];
        frames[0] = new[] { Touch(from, Vector2.zero, TouchPhase.Began) };
        // Each move covers a twentieth of the way and reports that as its delta: from (0,0) to
        // (200,100) each move is (10,5).
        Vector2 step = new Vector2((to.x - from.x) / steps, (to.y - from.y) / steps);
        for (int i = 1; i <= steps; i++)
        {
            frames[i] = new[] { Touch(new Vector2(from.x + step.x * i, from.y + step.y * i), step, TouchPhase.Moved) };
        }
        frames[steps + 1] = new[] { Touch(to, Vector2.zero, TouchPhase.Ended) };
        Runtime.QueueTouches(frames);
        // This runs the 22 queued frames, then two more.
        Frames(steps + 4);
    }

    // twist CX CY R DEG: fingers 0 and 1 at the two ends of a circle's diameter, turning DEG
    // degrees in twenty moves.
    static void Twist(string line)
    {
        float[] v = Array.ConvertAll(line.Split(' ', StringSplitOptions.RemoveEmptyEntries), float.Parse);
        Vector2 At(float deg, int finger)
        {
            // Finger 1 sits opposite finger 0. With centre (500,500), R 100 and angle 0, finger 0
            // is at (600,500) and finger 1 at (400,500).
            float rad = deg * (float)Math.PI / 180f, side = finger == 0 ? 1 : -1;
            return new Vector2(v[0] + side * v[2] * (float)Math.Cos(rad), v[1] + side * v[2] * (float)Math.Sin(rad));
        }
        Touch Finger(int id, float deg, float from, TouchPhase phase)
        {
            Touch t = Touch(At(deg, id), phase == TouchPhase.Moved ? At(deg, id) - At(from, id) : Vector2.zero, phase);
            t.fingerId = id;
            return t;
        }
        const int steps = 20;
        Touch[][] frames = new Touch[steps + 2][];
        frames[0] = new[] { Finger(0, 0, 0, TouchPhase.Began), Finger(1, 0, 0, TouchPhase.Began) };
        for (int i = 1; i <= steps; i++)
        {
            // Move i goes from angle DEG*(i-1)/20 to DEG*i/20, so DEG 90 turns 4.5 degrees a move.
            // The delta is the position change over that step.
            float from = v[3] * (i - 1) / steps, to = v[3] * i / steps;
            frames[i] = new[] { Finger(0, to, from, TouchPhase.Moved), Finger(1, to, from, TouchPhase.Moved) };
        }
        // Both fingers lift at the final angle with no delta.
        frames[steps + 1] = new[] { Finger(0, v[3], v[3], TouchPhase.Ended), Finger(1, v[3], v[3], TouchPhase.Ended) };
        Runtime.QueueTouches(frames);
        Frames(steps + 4);
    }

    // click PATH: PointerDown, PointerUp and PointerClick, as the button's EventTrigger calls
    // them; a button hidden by its canvas or behind the closed fade takes no click.
    static void Click(string path)
    {
        GameObject button = Find(path);
        if (button == null || !button.activeInHierarchy || !Shown(button.transform)
            || GameObject.Find("FadeCanvas/FadeImage").GetComponent<Image>().raycastTarget)
        {
            Console.WriteLine("click: " + path + " takes no click");
            return;
        }
        // When Builder.Triggers holds the script a button's trigger calls, only that script is
        // called. Otherwise every MonoBehaviour on the button is called, which reaches nothing
        // when the script sits on another object.
        Component[] targets = Builder.Triggers.TryGetValue(button, out MonoBehaviour target)
            ? new Component[] { target } : button.GetComponents<MonoBehaviour>();
        // Each phase goes to every target before the next phase starts; a target without that
        // public method is passed over.
        foreach (string method in new[] { "PointerDown", "PointerUp", "PointerClick" })
        {
            foreach (Component c in targets)
            {
                c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public)?.Invoke(c, null);
            }
        }
        Frames(2);
    }

    static bool Shown(Transform t)
    {
        // A disabled Canvas on the object or on any ancestor hides it.
        for (; t != null; t = t.parent)
        {
            Canvas canvas = t.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled)
            {
                return false;
            }
        }
        return true;
    }

    // An object by its path, inactive ones too below the first active one found.
    static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        // This tries shorter parents in turn: for "A/B/C", Find("A/B") then child "C", then
        // Find("A") then child path "B/C". The cut stays above 0, so a leading "/" never leaves an
        // empty parent path.
        for (int cut = path.LastIndexOf('/'); go == null && cut > 0; cut = path.LastIndexOf('/', cut - 1))
        {
            GameObject parent = GameObject.Find(path.Substring(0, cut));
            Transform child = parent == null ? null : parent.transform.Find(path.Substring(cut + 1));
            go = child == null ? null : child.gameObject;
        }
        return go;
    }

    // show PATH: active, text, sprite, alpha, color and enabled of what is there.
    static void Show(string path)
    {
        GameObject go = Find(path);
        if (go == null)
        {
            Console.WriteLine(path + ": not found");
            return;
        }
        string s = path + ": active=" + go.activeInHierarchy;
        // Position and rotation are shown only for objects without a RectTransform.
        if (!(go.transform is RectTransform))
        {
            Vector3 p = go.transform.position, e = go.transform.eulerAngles;
            s += " pos=" + Vec(p) + " rot=" + Vec(e);
        }
        Text text = go.GetComponent<Text>();
        Image image = go.GetComponent<Image>();
        CanvasGroup group = go.GetComponent<CanvasGroup>();
        Canvas canvas = go.GetComponent<Canvas>();
        Button button = go.GetComponent<Button>();
        if (text != null)
        {
            s += " text=\"" + text.text.Replace("\n", "\\n") + "\" color=" + Color(text.color) + " enabled=" + text.enabled;
        }
        if (image != null)
        {
            s += " sprite=" + (image.sprite == null ? "none" : image.sprite.name) + " enabled=" + image.enabled + " color=" + Color(image.color);
        }
        if (group != null)
        {
            s += " alpha=" + group.alpha.ToString("0.00");
        }
        if (canvas != null)
        {
            s += " canvas=" + canvas.enabled;
        }
        if (button != null)
        {
            s += " interactable=" + button.interactable;
        }
        Console.WriteLine(s);
    }

    // sound: the BGM source's clip, what the SE sources play, and the mixer's volumes.
    static void Sound()
    {
        AudioSource[] sources = SoundMgr.GetInstance.gameObject.GetComponents<AudioSource>();
        // The first AudioSource is read as BGM and the rest as SE; every playing SE adds its clip
        // name and a comma.
        string s = "sound: BGM=" + (sources[0].clip == null ? "none" : sources[0].clip.name) + " playing=" + sources[0].isPlaying + " SE=";
        for (int i = 1; i < sources.Length; i++)
        {
            s += sources[i].isPlaying ? sources[i].clip.name + "," : string.Empty;
        }
        UnityEngine.Audio.AudioMixer mixer = Resources.Load("Sounds/SoundMixer") as UnityEngine.Audio.AudioMixer;
        mixer.GetFloat("BGMVolume", out float bgm);
        mixer.GetFloat("SEVolume", out float se);
        Console.WriteLine(s + " BGMVolume=" + bgm + " SEVolume=" + se);
    }

    static string Vec(Vector3 v)
    {
        return "(" + v.x.ToString("0.00") + "," + v.y.ToString("0.00") + "," + v.z.ToString("0.00") + ")";
    }

    static string Color(Color c)
    {
        return "(" + c.r.ToString("0.00") + "," + c.g.ToString("0.00") + "," + c.b.ToString("0.00") + "," + c.a.ToString("0.00") + ")";
    }
}
