using System;
using System.IO;
using System.Linq;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace Qualerel
{
    /// <summary>
    /// The program's settings: one JSON object, read and written by the settings screens and the
    /// features. A missing key means the caller's own default.
    /// </summary>
    public interface ISettings
    {
        /// <summary>Replacing the root saves it; the callers announce what they changed.</summary>
        JObject root { get; set; }

        /// <summary>The value stored under the key, or null when there is none.</summary>
        object getValue(string key);

        /// <summary>Stores the value under the key, saves, and raises notifyValue with the pair.</summary>
        void setValue(Tuple<string, object> keyValue);

        IEvent<FSharpHandler<Tuple<string, object>>, Tuple<string, object>> notifyValue { get; }
    }

    /// <summary>
    /// Keeps the settings in settings.json in the program's folder under the user's application
    /// data, beside taskbar_applied.txt. The file is read once, when the store is made.
    /// </summary>
    public sealed class SettingsStore : ISettings
    {
        /// <summary>The folder of taskbar_applied.txt, under the application data folder as it is now.</summary>
        public static string folder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), EventBindings.TaskbarAppIdStore.FolderName);

        internal readonly string path;
        internal JObject json;
        internal readonly FSharpEvent<Tuple<string, object>> changed = new FSharpEvent<Tuple<string, object>>();

        public SettingsStore()
        {
            path = Path.Combine(folder, "settings.json");
            json = load(path);
        }

        /// <summary>
        /// A missing, empty or broken file, or one that holds no JSON object, gives an empty root,
        /// which every reader takes as its defaults. Removed settings are dropped on the way in.
        /// </summary>
        internal static JObject load(string path)
        {
            try
            {
                return RemovedSettings.remove(JObject.Parse(File.ReadAllText(path)));
            }
            catch (Exception)
            {
                return new JObject();
            }
        }

        internal void save()
        {
            lock (changed)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, json.ToString());
            }
        }

        public JObject root
        {
            get { return json; }
            set { json = value; save(); }
        }

        public object getValue(string key) => json[key];

        public void setValue(Tuple<string, object> keyValue)
        {
            JObjectHelper.setValue(json, keyValue.Item1, keyValue.Item2);
            save();
            changed.Trigger(keyValue);
        }

        public IEvent<FSharpHandler<Tuple<string, object>>, Tuple<string, object>> notifyValue => changed.Publish;
    }

    /// <summary>
    /// JSON files the user puts in a folder beside the settings file (Settings/VersionFolder.json,
    /// Settings/FramelessWindow.json). A file that is not there gives None; a broken one throws
    /// to the caller.
    /// </summary>
    public static class UserOverrides
    {
        public static FSharpOption<JObject> loadObject(string folderName, string fileName)
        {
            string file = Path.Combine(SettingsStore.folder, folderName, fileName);
            return File.Exists(file) ? FSharpOption<JObject>.Some(JObject.Parse(File.ReadAllText(file))) : null;
        }

        /// <summary>The same object with every property name in lower case, so "Left" is read as "left".</summary>
        public static FSharpOption<JObject> loadObjectIgnoreCase(string folderName, string fileName)
        {
            FSharpOption<JObject> loaded = loadObject(folderName, fileName);
            return loaded == null ? null : FSharpOption<JObject>.Some((JObject)lowerNames(loaded.Value));
        }

        internal static JToken lowerNames(JToken token)
        {
            JObject obj = token as JObject;
            if (obj == null) return token;
            JObject lowered = new JObject();
            foreach (JProperty property in obj.Properties().ToList())
                lowered[property.Name.ToLowerInvariant()] = lowerNames(property.Value);
            return lowered;
        }
    }
}
