// Stand-in for the maker's component (Get.Component): written from this project's own calls.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Get.Component.PluginConfigManager
{
    /// <summary>
    /// A setting as the manager sees it, whatever the type of its value.
    /// </summary>
    public interface IBaseParameter
    {
        string Name { get; }
        /// <summary>Not offered in the settings editor.</summary>
        bool IsReadOnly { get; }
        /// <summary>Offered in the editor without showing the current value; masked in ToString.</summary>
        bool IsHidden { get; }
        /// <summary>The current value as a person would type it.</summary>
        string ValueText { get; }
        /// <summary>The question asked in the settings editor.</summary>
        string Prompt { get; }
        /// <summary>The current value as stored in the file.</summary>
        JToken ToJson();
        /// <summary>Sets the value from the file; throws FormatException and keeps the value when it does not fit.</summary>
        void FromJson(JToken token);
        /// <summary>Sets the value from typed text; throws FormatException and keeps the value when it does not fit.</summary>
        void SetFromText(string text);
        /// <summary>"Name: value".</summary>
        string ToString();
    }
}

namespace Get.Component.PluginConfigManager.Events
{
    public class ConfigurationSavedEventArgs : EventArgs
    {
        public ConfigurationSavedEventArgs(List<Get.Component.PluginConfigManager.IBaseParameter> modifiedParameters)
        {
            ModifiedParameters = modifiedParameters ?? new List<Get.Component.PluginConfigManager.IBaseParameter>();
        }

        public List<Get.Component.PluginConfigManager.IBaseParameter> ModifiedParameters { get; }
    }
}
