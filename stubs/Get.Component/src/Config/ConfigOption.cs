// Stand-in for the maker's component (Get.Component): written from this project's own calls.
using System;

namespace Get.Component.PluginConfigManager
{
    public enum LogLevel
    {
        Info,
        Warning,
        Error
    }

    /// <summary>
    /// One choice of a setting: a name shown to people and the value stored. Two options are equal when their values are.
    /// </summary>
    public class ConfigOption
    {
        public ConfigOption(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public string Value { get; }

        public override bool Equals(object obj)
        {
            return obj is ConfigOption other && string.Equals(Value, other.Value, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            return Value == null ? 0 : StringComparer.Ordinal.GetHashCode(Value);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
