// Stand-in for Xam.Plugins.Settings (not served): the app's string settings, kept in a JSON file
// beside the program so that they last across starts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);
        bool AddOrUpdateValue(string key, string value, string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings(Path.Combine(AppContext.BaseDirectory, "settings.json"));

        class FileSettings : ISettings
        {
            readonly string path;

            public FileSettings(string path) => this.path = path;

            Dictionary<string, string> Read() => File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();

            /// <summary>
            /// fileName is ignored here; in the plugin it picks the preferences file the value is
            /// kept in.
            /// </summary>
            public string GetValueOrDefault(string key, string defaultValue, string fileName = null)
            {
                lock (this)
                    return Read().TryGetValue(key, out var value) ? value : defaultValue;
            }

            public bool AddOrUpdateValue(string key, string value, string fileName = null)
            {
                lock (this)
                {
                    var values = Read();
                    values[key] = value;
                    File.WriteAllText(path, JsonSerializer.Serialize(values));
                    return true;
                }
            }
        }
    }
}
