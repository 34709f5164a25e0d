using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Runs the host as a user would: one new process a session, with its own home folder (where exports go)
// holding three limb PNGs: skin 16x32 (left half red, right half blue), flesh 14x30 and bone 12x28.
public static class HostSession
{
    /// <summary>
    /// Only the first pick gives a full path; flesh.png and bone.png are bare names from the same
    /// folder.
    /// </summary>
    public const string Import = "press Import\npick {dir}/skin.png\npick flesh.png\npick bone.png";

    public const string Limb = "World/limbPrefab(Clone)";

    /// <summary>
    /// Presses the spawn entry and releases at (x, y), which places a limb there.
    /// </summary>
    public static string Place(float x, float y, string entry = "LimbEntry(Clone)") => $"move -3 -1.8\nover {entry}\ndown\nmove {x} {y}\nup";

    public static readonly string OneLimb = Import + "\n" + Place(1, 0);

    public static string Drag(float x0, float y0, float x1, float y1) => $"move {x0} {y0}\ndown\nmove {x1} {y1}\nup";

    /// <summary>
    /// Button 1 is the right button.
    /// </summary>
    public static string RightClick(float x, float y) => $"move {x} {y}\ndown 1\nup 1";

    public static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

    // The labels of the buttons under parent, in order, as the last `show` printed them.
    public static string Labels(string output, string parent) => string.Join("|", Regex.Matches(output.Split("\nMain Camera pos").Last(),
        Regex.Escape(parent) + @"/[^\n]*/Label(#\d+)? pos[^\n]*\n  TextMeshProUGUI: text=([^,\n]*)").Select(m => m.Groups[2].Value));

    public static string Creatures(string dir) => Path.Combine(dir, ".config", "unity3d", "DefaultCompany", "CreatureCreator", "Creatures");

    public static string Run(params string[] commands) => Run(out _, commands);

    public static string Run(out string dir, params string[] commands)
    {
        // A fresh folder for each run, so exports and name counters such as Bob0 never carry over
        // between tests.
        dir = Directory.CreateTempSubdirectory("creature").FullName;
        Png(Path.Combine(dir, "skin.png"), 16, 32, x => x < 8 ? new byte[] { 255, 0, 0, 255 } : new byte[] { 0, 0, 255, 255 });
        Png(Path.Combine(dir, "flesh.png"), 14, 30, x => new byte[] { 200, 50, 50, 255 });
        Png(Path.Combine(dir, "bone.png"), 12, 28, x => new byte[] { 240, 240, 240, 255 });
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "host.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            WorkingDirectory = dir
        };
        // HOME points at the temp folder, which is why Creatures looks under dir/.config.
        start.Environment["HOME"] = dir;
        using var host = Process.Start(start);
        host.StandardInput.WriteLine(string.Join("\n", commands).Replace("{dir}", dir));
        // Closing stdin ends the script, so the host exits after the last command instead of
        // waiting for more.
        host.StandardInput.Close();
        // The leading newline lets "\n" + marker searches match the very first line. Reading
        // everything before WaitForExit keeps a full output pipe from stalling the host.
        string output = "\n" + host.StandardOutput.ReadToEnd();
        host.WaitForExit();
        return output;
    }

    static void Png(string path, int width, int height, Func<int, byte[]> pixel)
    {
        // Pixels go row after row, and pixel gets only the column, so every row is identical.
        var data = Enumerable.Range(0, width * height).SelectMany(i => pixel(i % width)).ToArray();
        using var file = File.Create(path);
        new StbImageWriteSharp.ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, file);
    }

    // The line that the last `show` printed for the object at path, or for its component.
    public static string Of(string output, string path, string component = null)
    {
        // Matching "\n" + path + " " takes the whole path, so Limb does not match
        // Limb/grip(Clone); LastIndexOf reads the latest snapshot.
        int at = output.LastIndexOf("\n" + path + " ");
        Assert.True(at >= 0, $"{path} not shown");
        var lines = output.Substring(at + 1).Split('\n');
        // Component lines follow their object line, indented by two spaces; a missing component
        // gives "".
        return component == null ? lines[0] : lines.Skip(1).TakeWhile(l => l.StartsWith("  ")).FirstOrDefault(l => l.StartsWith($"  {component}")) ?? "";
    }
}
