using System;
using System.Globalization;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the host's scene as a user would: mouse moves and clicks through the stand-in's input,
/// and look-ups in the screen listing of the last frame.
/// </summary>
public static class Play
{
    public const string Config = "<Config><Service>http://127.0.0.1:9/</Service><Redirect>http://127.0.0.1:9/gallery/hero/</Redirect>"
        + "<GalleryUrl>http://127.0.0.1:9/gallery/</GalleryUrl><Hero></Hero></Config>";

    /// <summary>
    /// The single Step after Build produces the first frame, so the listing exists before any
    /// look-up.
    /// </summary>
    public static FigureScene Start(string config = Config)
    {
        FigureScene scene = FigureScene.Build(config);
        Engine.Step();
        return scene;
    }

    /// <summary>Starts and builds a new figure from the welcome screen.</summary>
    public static FigureScene Build()
    {
        FigureScene scene = Start();
        ClickOn("Button_Build_Normal");
        Until(() => Shows("Button_Complete_Normal"));
        return scene;
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Step();
    }

    public static void Move(float x, float y)
    {
        Engine.MoveMouse(x, y);
        Engine.Step();
    }

    /// <summary>
    /// Press and release land on separate frames, each followed by a Step, so the scene sees a down
    /// frame and then an up frame at the position set by Move.
    /// </summary>
    public static void Click(float x, float y)
    {
        Move(x, y);
        Engine.PressMouse();
        Engine.Step();
        Engine.ReleaseMouse();
        Engine.Step();
    }

    /// <summary>The rect of the first listing entry with that name (and kind, if given).</summary>
    public static Rect Find(string name, string kind = null)
    {
        foreach (string line in Engine.Listing)
        {
            string[] w = line.Split(' ');
            // Only the sixth word is compared, so a name containing a space would split over
            // several words and never match.
            if (w[5] == name && (kind == null || w[0] == kind))
                return new Rect(Number(w[1]), Number(w[2]), Number(w[3]), Number(w[4]));
        }
        throw new Xunit.Sdk.XunitException("not on screen: " + name + "\n" + string.Join("\n", Engine.Listing));
    }

    public static bool Shows(string name, string kind = null)
    {
        foreach (string line in Engine.Listing)
        {
            string[] w = line.Split(' ');
            if (w[5] == name && (kind == null || w[0] == kind)) return true;
        }
        return false;
    }

    public static bool Enabled(string name)
    {
        foreach (string line in Engine.Listing)
            if (line.Split(' ')[5] == name) return line.EndsWith(" enabled");
        throw new Xunit.Sdk.XunitException("not on screen: " + name);
    }

    public static void MoveOn(string name, string kind = null)
    {
        Rect r = Find(name, kind);
        Move(r.x + r.width / 2, r.y + r.height / 2);
    }

    public static void ClickOn(string name, string kind = null)
    {
        Rect r = Find(name, kind);
        Click(r.x + r.width / 2, r.y + r.height / 2);
    }

    public static void Until(Func<bool> condition, int maxFrames = 900)
    {
        // The condition is tested before each step, so one that already holds costs no frame; the
        // listing in the failure message is that of the last step.
        for (int i = 0; i < maxFrames; i++)
        {
            if (condition()) return;
            Engine.Step();
        }
        throw new Xunit.Sdk.XunitException("condition not met after " + maxFrames + " frames\n" + string.Join("\n", Engine.Listing));
    }

    /// <summary>
    /// Invariant culture keeps the decimal point fixed, so listing numbers such as "12.5" parse the
    /// same on any machine locale.
    /// </summary>
    static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }
}
