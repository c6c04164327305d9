// Stand-in for the maker's component (Get.Component): written from this project's own calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Get.Component.PluginConfigManager.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Resto.Front.Api.UI;

namespace Get.Component.PluginConfigManager
{
    /// <summary>
    /// Keeps a set of parameters in {folder}/{name}.json (an object: parameter name to value).
    /// </summary>
    public class ConfigManager
    {
        private readonly object _sync = new object();
        private readonly List<IBaseParameter> _parameters;
        private readonly Dictionary<IBaseParameter, string> _lastStored = new Dictionary<IBaseParameter, string>();

        public ConfigManager(string folder, string name, List<IBaseParameter> parameters)
        {
            if (string.IsNullOrWhiteSpace(folder) || string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("A folder and a configuration name are required.");
            }
            if (parameters == null || parameters.Any(p => p == null) || parameters.Select(p => p.Name).Distinct().Count() != parameters.Count)
            {
                throw new ArgumentException("Parameters must be non-null and have distinct names.", nameof(parameters));
            }
            _parameters = new List<IBaseParameter>(parameters);
            FilePath = Path.Combine(folder, name + ".json");
            Load();
        }

        public event EventHandler<ConfigurationSavedEventArgs> ConfigurationChanged;

        public event EventHandler<(LogLevel logLevel, string message, Exception exception)> LogMessage;

        public string FilePath { get; }

        /// <summary>
        /// Writes the file; raises ConfigurationChanged with the parameters changed since the last load or save.
        /// </summary>
        public void Save()
        {
            List<IBaseParameter> modified;
            lock (_sync)
            {
                try
                {
                    Write();
                }
                catch (Exception exception)
                {
                    Log(LogLevel.Error, $"Cannot save {FilePath}: {exception.Message}", exception);
                    throw;
                }
                modified = _parameters.Where(p => _lastStored[p] != JsonText(p)).ToList();
                Remember();
            }
            Log(LogLevel.Info, $"Saved {FilePath}; changed: {(modified.Count == 0 ? "nothing" : string.Join(", ", modified.Select(p => p.Name)))}.", null);
            if (modified.Count > 0)
            {
                ConfigurationChanged?.Invoke(this, new ConfigurationSavedEventArgs(modified));
            }
        }

        /// <summary>
        /// Asks for each editable parameter, then saves. Cancelling leaves everything as it was;
        /// an answer that does not fit restores the earlier values and throws FormatException.
        /// </summary>
        public void ShowSettingsEditor(IViewManager viewManager)
        {
            if (viewManager == null)
            {
                throw new ArgumentNullException(nameof(viewManager));
            }
            var editable = _parameters.Where(p => !p.IsReadOnly).ToList();
            var earlier = editable.Select(p => p.ToJson()).ToList();
            try
            {
                foreach (var parameter in editable)
                {
                    var answer = viewManager.ShowInputDialog(parameter.Prompt, parameter.IsHidden ? string.Empty : parameter.ValueText);
                    if (answer == null)
                    {
                        Restore(editable, earlier);
                        Log(LogLevel.Info, "Settings edit cancelled; nothing changed.", null);
                        return;
                    }
                    if (!parameter.IsHidden || answer.Trim().Length > 0)
                    {
                        parameter.SetFromText(answer);
                    }
                }
            }
            catch (Exception exception)
            {
                Restore(editable, earlier);
                Log(LogLevel.Error, $"Settings edit failed, earlier values restored: {exception.Message}", exception);
                throw;
            }
            Save();
        }

        private void Load()
        {
            try
            {
                if (!File.Exists(FilePath))
                {
                    Write();
                    Log(LogLevel.Info, $"No {FilePath}; written with the default values.", null);
                    return;
                }
                var root = JObject.Parse(File.ReadAllText(FilePath, Encoding.UTF8));
                foreach (var parameter in _parameters)
                {
                    if (root.TryGetValue(parameter.Name, StringComparison.Ordinal, out var token))
                    {
                        try
                        {
                            parameter.FromJson(token);
                        }
                        catch (Exception exception)
                        {
                            Log(LogLevel.Error, $"Value of {parameter.Name} in {FilePath} unreadable, default kept: {exception.Message}", exception);
                        }
                    }
                }
                Log(LogLevel.Info, $"Loaded {FilePath}.", null);
            }
            catch (Exception exception)
            {
                Log(LogLevel.Error, $"Cannot load {FilePath}, defaults kept: {exception.Message}", exception);
            }
            finally
            {
                Remember();
            }
        }

        private void Write()
        {
            var root = new JObject(_parameters.Select(p => new JProperty(p.Name, p.ToJson())));
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            var temporary = FilePath + ".tmp";
            File.WriteAllText(temporary, root.ToString(Formatting.Indented), new UTF8Encoding(false));
            File.Move(temporary, FilePath, true);
        }

        private void Remember()
        {
            _parameters.ForEach(p => _lastStored[p] = JsonText(p));
        }

        private void Restore(List<IBaseParameter> parameters, List<JToken> values)
        {
            for (var i = 0; i < parameters.Count; i++)
            {
                try
                {
                    parameters[i].FromJson(values[i]);
                }
                catch (Exception exception)
                {
                    Log(LogLevel.Error, $"Cannot restore {parameters[i].Name}: {exception.Message}", exception);
                }
            }
        }

        private static string JsonText(IBaseParameter parameter)
        {
            return parameter.ToJson().ToString(Formatting.None);
        }

        private void Log(LogLevel level, string message, Exception exception)
        {
            LogMessage?.Invoke(this, (level, message, exception));
        }
    }
}
