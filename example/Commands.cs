// The host that stands in for the Unity editor's scenes and prefabs and the player's frame loop:
// the commands. Each one is what the player's finger, the device or the
// clock would do, followed by the frames that let the game see it; output goes to Console.Out.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>Runs one command line; false after `quit`. Never throws: bad input is answered.</summary>
    public static bool Run(string line)
    {
        string[] a = (line ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return true;
        try
        {
            switch (a[0])
            {
                case "show": Show(); break;
                case "tap" when a.Length >= 2: Tap(string.Join(" ", a.Skip(1))); break;
                case "drag" when a.Length == 5: Drag(Num(a[1]), Num(a[2]), Num(a[3]), Num(a[4])); break;
                case "wait" when a.Length == 2: Host.RunSeconds(Num(a[1])); break;
                case "scroll" when a.Length >= 3: Scroll(string.Join(" ", a.Skip(1).Take(a.Length - 2)), Num(a[a.Length - 1])); break;
                case "key" when a.Length == 2 && a[1] == "escape": Host.PressKey(KeyCode.Escape); Host.Frame(); break;
                case "background" when a.Length == 2: Background(Num(a[1])); break;
                case "quit": Host.ApplicationQuit(); return false;
                default: Console.WriteLine("unknown command: " + line.Trim()); break;
            }
        }
        catch (FormatException) { Console.WriteLine("unknown command: " + line.Trim()); }
        catch (Exception e) { Console.Error.WriteLine("error: " + e.GetType().Name + ": " + e.Message); }
        return true;
    }

    static float Num(string s)
    {
        float f = float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
        if (float.IsNaN(f) || float.IsInfinity(f) || f < -1e6f || f > 1e6f) throw new FormatException();
        return f;
    }

    static List<GameObject> Active() { return Host.SceneObjects().Where(g => g.activeInHierarchy).ToList(); }

    /// <summary>The scene, active texts, buttons, image sprites, bullets' sprite and, in the game, the board.</summary>
    public static void Show()
    {
        List<GameObject> active = Active();
        Console.WriteLine("scene: " + Host.SceneName);
        foreach (GameObject g in active)
            if (g.GetComponent<Text>() is Text t && t.enabled && !string.IsNullOrEmpty(t.text))
                Console.WriteLine(g.name + ": " + t.text.Replace("\r", "").Replace('\n', ' '));
        List<string> buttons = active.Where(g => g.GetComponent<Button>() is Button b && b.enabled).Select(g => g.name).ToList();
        if (buttons.Count > 0) Console.WriteLine("buttons: " + string.Join(" ", buttons));
        foreach (GameObject g in active)
            if (g.GetComponent<Image>() is Image i && i.enabled)
            {
                Sprite s = i.overrideSprite != null ? i.overrideSprite : i.sprite;
                Console.WriteLine(g.name + ": " + (s != null ? s.name : "-"));
            }
        foreach (string s in active.Where(g => g.GetComponent<Bullet>() != null)
            .Select(g => g.GetComponent<SpriteRenderer>()?.sprite?.name ?? "-").Distinct())
            Console.WriteLine("bullet sprite: " + s);
        if (Host.SceneName == "scence1" && CellsManager.Instance.GetCells() is List<List<Cell>> cells)
            foreach (List<Cell> row in cells)
            {
                StringBuilder sb = new StringBuilder();
                foreach (Cell c in row) sb.Append(Code(c).PadLeft(4));
                Console.WriteLine(sb);
            }
    }

    static string Code(Cell c)
    {
        if (c == null) return ".";
        if (c is CellBlock block) return block.GetBlood().ToString();
        if (c is CellNewBullet) return "N";
        if (c is CellNewCoin) return "C";
        if (c is CellBoom) return "B";
        if (c is CellSuperLaser) return "L";
        if (c is CellBlackHole) return "X";
        if (c is CellWormHole) return "W";
        return "?";
    }

    /// <summary>Clicks the first active object of that name with an enabled Button, then one frame.</summary>
    static void Tap(string name)
    {
        GameObject go = Active().FirstOrDefault(g => g.name == name && g.GetComponent<Button>() is Button b && b.enabled && b.interactable);
        if (go == null)
        {
            Console.WriteLine("no button " + name);
            return;
        }
        try { go.GetComponent<Button>().onClick.Invoke(); }
        catch (Exception e)
        {
            Exception inner = e.InnerException ?? e;
            Console.Error.WriteLine("error: " + inner.GetType().Name + ": " + inner.Message + "\n" + inner.StackTrace);
        }
        Host.Frame();
    }

    /// <summary>Finger down at (x1,y1) for a frame, moved over 10 frames to (x2,y2), lifted, one more frame.</summary>
    static void Drag(float x1, float y1, float x2, float y2)
    {
        Host.SetPointer(new Vector2(x1, y1), true);
        Host.Frame();
        for (int i = 1; i <= 10; i++)
        {
            Host.SetPointer(new Vector2(x1 + (x2 - x1) * i / 10, y1 + (y2 - y1) * i / 10), true);
            Host.Frame();
        }
        Host.SetPointer(new Vector2(x2, y2), false);
        Host.Frame();
        Host.Frame();
    }

    /// <summary>Moves the active object of that name by dx world units along x, as a swipe would, then one frame.</summary>
    static void Scroll(string name, float dx)
    {
        GameObject go = Active().FirstOrDefault(g => g.name == name);
        if (go == null)
        {
            Console.WriteLine("no object " + name);
            return;
        }
        go.transform.position = go.transform.position + new Vector3(dx, 0, 0);
        Host.Frame();
    }

    /// <summary>The app in the background for s real seconds (the game reads the clock), then 1 s of frames.</summary>
    static void Background(float seconds)
    {
        Host.ApplicationPause(true);
        Thread.Sleep(TimeSpan.FromSeconds(Math.Max(0, seconds)));
        Host.ApplicationPause(false);
        Host.RunSeconds(1);
    }
}
