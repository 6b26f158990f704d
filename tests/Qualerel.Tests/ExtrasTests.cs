using System;
using System.IO;
using Microsoft.Win32;
using Qualerel;
using Xunit;

/// <summary>The remaining jobs: run at startup, the watchdog's restart, hot keys, previews, frameless windows.</summary>
public class ExtrasTests
{
    /// <summary>
    /// Turning run-at-startup on writes a shortcut that starts the program (a second one gets a
    /// free name); turning it off removes the Run value that starts it, even where the startup
    /// folder is unknown (Mono has none: the change then fails, and the program shows its
    /// failure text), and leaves other programs' values alone.
    /// </summary>
    [Fact]
    public void RunAtStartupMakesTheShortcutAndOffRemovesTheRunValue()
    {
        string folder = Path.Combine(Path.GetTempPath(), "startup-" + Guid.NewGuid().ToString("N")), exe = Path.Combine(folder, "app", "q.exe");
        StartupRegistration.addShortcut(folder, exe);
        StartupRegistration.addShortcut(folder, exe);
        string[] links = Directory.GetFiles(folder, "*.lnk");
        Assert.Equal(2, links.Length);
        Assert.All(links, link => Assert.Equal(exe, StartupRegistration.readShortcut(link)));
        Directory.Delete(folder, true);

        const string windowsExe = @"C:\apps\q.exe";
        using (RegistryKey run = Registry.CurrentUser.CreateSubKey(StartupRegistration.runKey))
        {
            run.SetValue("q-test", "\"" + windowsExe + "\" /min");
            run.SetValue("other-test", @"C:\apps\other.exe");
        }
        Assert.True(StartupRegistration.isEnabled(windowsExe));
        Assert.ThrowsAny<Exception>(() => StartupRegistration.change(windowsExe, false));
        Assert.False(StartupRegistration.isEnabled(windowsExe));
        using (RegistryKey run = Registry.CurrentUser.OpenSubKey(StartupRegistration.runKey, true))
        {
            Assert.Equal(@"C:\apps\other.exe", run.GetValue("other-test"));
            run.DeleteValue("other-test");
        }
    }
}
