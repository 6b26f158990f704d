/*
 * Strips retired setting keys from a JSON settings object, matching names case-insensitively, and
 * returns the untouched input or a pruned deep copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Qualerel {
  public static class RemovedSettings {
    /// <summary>
    /// Case is ignored, so "ReplaceAltTab" counts as removed too.
    /// </summary>
    public static bool isRemovedKey(string key) {
      return new[] { "combineIconsInTaskbar", "replaceAltTab", "groupWindowsInSwitcher" }
        .Any(removed => string.Equals(key, removed, StringComparison.OrdinalIgnoreCase));
    }

    /// Removes the old settings that have been deprecated so they are no longer serialized back to disk.
    public static Newtonsoft.Json.Linq.JObject remove(Newtonsoft.Json.Linq.JObject settings) {
      List<string> removedKeys = settings.Properties()
        .Select(property => property.Name)
        .Where(isRemovedKey)
        .ToList();
      if (removedKeys.Count == 0) return settings;
      // The caller's object is never modified; only the clone loses keys.
      var newSettings = (Newtonsoft.Json.Linq.JObject)settings.DeepClone();
      // Each key is the stored property name, so its exact spelling matches in the clone.
      foreach (string key in removedKeys) newSettings.Remove(key);
      return newSettings;
    }
  }
}
