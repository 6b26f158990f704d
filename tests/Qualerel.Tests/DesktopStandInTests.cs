using System;
using System.IO;

/// <summary>The stand-in desktop of stubs/win32 that the tests share.</summary>
public class DesktopStandInTests
{
    /// <summary>
    /// The stand-in's folder for this test process, with one window in it: the stand-in reads it
    /// on its first call after WIN32_STANDIN_DIR is set.
    /// </summary>
    internal static readonly string Dir = Start();

    static string Start()
    {
        string dir = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "windows"), "0x10010\t4242\t4243\t100,100,800,600\t-\t-\tvf\t0\tNotepad\t/usr/bin/notepad\t-\tnotes\n");
        Environment.SetEnvironmentVariable("WIN32_STANDIN_DIR", dir);
        return dir;
    }
}
