/*
 * Round-trips a saved tab group through the settings store, and checks that a missing, empty,
 * truncated or non-object settings file reads as no settings. Each test runs in the fresh config
 * home set up by WithProgramServices, so SettingsStore.folder starts out absent.
 */
using System;
using System.IO;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using Qualerel;
using Xunit;

/// <summary>The store, each test in a fresh settings folder.</summary>
public class SettingsTests : WithProgramServices
{
    [Fact]
    public void ASavedGroupRoundTripsThroughTheSettings()
    {
        // Each null passes None for an option field, so the underline colour, which is not given
        // here, must come back as None.
        var tab = new SavedTabState.SavedTab(new IntPtr(7), FSharpOption<string>.Some("Mail"), FSharpOption<string>.Some("Inbox"), null,
            FSharpOption<string>.Some(@"C:\apps\mail.exe"), true, FSharpOption<string>.Some("FF000080"), null, FSharpOption<string>.Some("00FF00FF"),
            FSharpOption<SavedTabState.SavedAlign>.Some(SavedTabState.SavedAlign.AlignEnd), null, SavedTabState.SavedEdge.EdgeLeft);
        var group = new SavedGroup(ListModule.OfArray(new[] { tab }), FSharpOption<string>.Some("TopRight"), null, FSharpOption<bool>.Some(true), new IntPtr(7), null);
        // A second, fresh store reads the value back, so the value has to outlive the instance
        // that wrote it.
        new SettingsStore().setValue(Tuple.Create("tabGroups", (object)SavedTabState.toJson(ListModule.OfArray(new[] { group }))));

        var restored = SavedTabState.ofJson((JToken)new SettingsStore().getValue("tabGroups")).Head;
        var back = restored.tabs.Head;
        Assert.Equal("Mail", back.name.Value);
        Assert.Equal("Inbox", back.title.Value);
        Assert.True(back.pinned);
        Assert.Equal("FF000080", back.fillColor.Value);
        Assert.Null(back.underlineColor);
        Assert.Equal("00FF00FF", back.borderColor.Value);
        Assert.Equal(SavedTabState.SavedAlign.AlignEnd, back.align.Value);
        Assert.Equal(SavedTabState.SavedEdge.EdgeLeft, back.edge);
        Assert.Equal(@"C:\apps\mail.exe", SavedSession.identityOf(back).Value);
        Assert.Equal("TopRight", restored.tabPosition.Value);
        Assert.True(restored.lockWindowPosition.Value);
    }

    [Fact]
    public void AMissingEmptyOrBrokenSettingsFileGivesTheDefaults()
    {
        Assert.Empty(new SettingsStore().root);
        // The fresh home has no settings folder yet, and the file cannot be written without it.
        // Each pass overwrites the same file with an empty text, a truncated text and an
        // array-valued text.
        Directory.CreateDirectory(SettingsStore.folder);
        foreach (string text in new[] { "", "{\"EnableDarkMode\": tr", "[1, 2]" })
        {
            File.WriteAllText(Path.Combine(SettingsStore.folder, "settings.json"), text);
            Assert.Null(JObjectHelper.bool_(new SettingsStore().root, "EnableDarkMode"));
        }
    }
}
