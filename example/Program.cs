/*
 * The start. It does Unity's part and no more: it makes the scene's GameObject with the Main
 * component, runs frames of 1/60 s, and reads one command a line from standard input:
 *   tap X Y     a touch that begins at stage point X,Y (origin bottom left) and ends there on the
 *               next frame
 *   wait S      runs S seconds of frames
 *   screen      prints what is visible, in drawing order: kind, element name or text, stage x and
 *               y of its centre, width and height (and its alpha when it is not 1)
 *   pause       the app loses focus; resume: it gets it back
 *   quit
 * The screen is 640x960 unless the command line gives another width and height.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Host
{
    public const float kFrameTime = 1.0f / 60.0f;

    public static void Main(string[] args)
    {
        int width = args.Length == 2 ? int.Parse(args[0]) : 640;
        int height = args.Length == 2 ? int.Parse(args[1]) : 960;
        Start(width, height);

        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            if (!Execute(line, Console.Out)) return;
        }
        Application.Quit();
    }

    public static void Start(int width, int height)
    {
        Player.Reset();
        UnityEngine.Screen.SetResolution(width, height, true);
        new GameObject("Main").AddComponent<Main>();
        Player.Frame(kFrameTime);
    }

    /// <summary>Runs one command; false once the command is quit.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "tap":
                Tap(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "wait":
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "screen":
                foreach (string item in Screen()) output.WriteLine(item);
                break;
            case "pause":
                Player.ApplicationPause(true);
                break;
            case "resume":
                Player.ApplicationPause(false);
                break;
            case "quit":
                Application.Quit();
                return false;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
        return true;
    }

    public static void Tap(float x, float y)
    {
        Touch touch = new Touch();
        touch.position = new Vector2(x, y);
        touch.phase = TouchPhase.Began;
        Player.Frame(kFrameTime, touch);
        touch.phase = TouchPhase.Ended;
        Player.Frame(kFrameTime, touch);
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < (int)Math.Round(seconds / kFrameTime); i++) Player.Frame(kFrameTime);
    }

    /// <summary>The visible nodes that lie on the screen, in drawing order, one line each.</summary>
    public static List<string> Screen()
    {
        List<string> lines = new List<string>();
        List(Futile.stage, 1.0f, 1.0f, lines);
        return lines;
    }

    static void List(FNode node, float scale, float alpha, List<string> lines)
    {
        if (!node.isVisible) return;
        scale *= node.scale;
        alpha *= node.alpha;
        Vector2 centre = node.LocalToStage(new Vector2(0, 0));

        FButton button = node as FButton;
        FSprite sprite = node as FSprite;
        FLabel label = node as FLabel;
        WTPolygonSprite polygon = node as WTPolygonSprite;
        if (button != null)
        {
            Add(lines, "button", button.sprite.element.name, centre, button.sprite.textureRect, scale, alpha * button.sprite.alpha);
        }
        else if (sprite != null)
        {
            Add(lines, "sprite", sprite.element.name, centre, sprite.textureRect, scale, alpha);
        }
        else if (label != null)
        {
            Add(lines, "label", "\"" + label.text.Replace("\n", "\\n") + "\"", centre, label.textRect, scale, alpha);
        }
        else if (polygon != null)
        {
            Vector2[] points = polygon.polygonData.polygonVertices;
            Rect bounds = new Rect(points.Min(p => p.x), points.Min(p => p.y), 0, 0);
            bounds.width = points.Max(p => p.x) - bounds.x;
            bounds.height = points.Max(p => p.y) - bounds.y;
            Color c = polygon.color;
            string colour = string.Format("#{0:X2}{1:X2}{2:X2}", (int)(c.r * 255), (int)(c.g * 255), (int)(c.b * 255));
            Add(lines, "polygon", colour, centre, bounds, scale, alpha);
        }

        FContainer container = node as FContainer;
        if (container == null) return;
        for (int i = 0; i < container.GetChildCount(); i++)
        {
            FNode child = container.GetChildAt(i);
            if (button == null || child != button.sprite) List(child, scale, alpha, lines);
        }
    }

    static void Add(List<string> lines, string kind, string name, Vector2 origin, Rect rect, float scale, float alpha)
    {
        float x = origin.x + (rect.x + rect.width / 2.0f) * scale;
        float y = origin.y + (rect.y + rect.height / 2.0f) * scale;
        float width = rect.width * scale;
        float height = rect.height * scale;
        bool onScreen = x + width / 2.0f > 0 && x - width / 2.0f < Futile.screen.width && y + height / 2.0f > 0 && y - height / 2.0f < Futile.screen.height;
        if (!onScreen) return;
        string line = string.Format(CultureInfo.InvariantCulture, "{0} {1} {2:0.#} {3:0.#} {4:0.#} {5:0.#}", kind, name, x, y, width, height);
        if (Math.Abs(alpha - 1.0f) > 0.005f) line += string.Format(CultureInfo.InvariantCulture, " alpha {0:0.##}", alpha);
        lines.Add(line);
    }
}
