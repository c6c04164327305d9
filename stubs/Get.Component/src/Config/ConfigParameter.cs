// Stand-in for the maker's component (Get.Component): written from this project's own calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Get.Component.PluginConfigManager
{
    /// <summary>
    /// A typed setting: string, ConfigOption (one of Options, or any value when Options is empty)
    /// or List&lt;ConfigOption&gt; (chosen from Options, or free values when Options is empty).
    /// </summary>
    public class ConfigParameter<T> : IBaseParameter
    {
        private enum Kind
        {
            Text,
            Option,
            OptionList,
            Unsupported
        }

        private static readonly Kind ValueKind =
            typeof(T) == typeof(string) ? Kind.Text
            : typeof(T) == typeof(ConfigOption) ? Kind.Option
            : typeof(T) == typeof(List<ConfigOption>) ? Kind.OptionList
            : Kind.Unsupported;

        public ConfigParameter(string name, T defaultValue, bool isReadOnly, bool isHidden)
            : this(name, defaultValue, new List<ConfigOption>(), isReadOnly, isHidden)
        {
        }

        public ConfigParameter(string name, T defaultValue, List<ConfigOption> options)
            : this(name, defaultValue, options, false, false)
        {
        }

        private ConfigParameter(string name, T defaultValue, List<ConfigOption> options, bool isReadOnly, bool isHidden)
        {
            if (ValueKind == Kind.Unsupported)
            {
                throw new NotSupportedException($"Parameters of type {typeof(T).Name} are not supported.");
            }
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("A parameter needs a name.", nameof(name));
            }
            Name = name;
            DefaultValue = defaultValue;
            Options = options ?? new List<ConfigOption>();
            IsReadOnly = isReadOnly;
            IsHidden = isHidden;
            Value = Copy(defaultValue);
        }

        public string Name { get; }
        public T Value { get; set; }
        public T DefaultValue { get; }
        public List<ConfigOption> Options { get; }
        public bool IsReadOnly { get; }
        public bool IsHidden { get; }

        public string ValueText
        {
            get
            {
                switch (ValueKind)
                {
                    case Kind.Text:
                        return (string)(object)Value ?? string.Empty;
                    case Kind.Option:
                        return OptionText((ConfigOption)(object)Value);
                    default:
                        return string.Join(", ", ((List<ConfigOption>)(object)Value ?? new List<ConfigOption>()).Select(OptionText));
                }
            }
        }

        public string Prompt
        {
            get
            {
                var names = string.Join(", ", Options.Select(OptionText));
                var prompt = ValueKind == Kind.Option && Options.Count > 0 ? $"{Name} (one of: {names})"
                    : ValueKind == Kind.OptionList && Options.Count > 0 ? $"{Name} (comma-separated, from: {names})"
                    : ValueKind == Kind.OptionList ? $"{Name} (comma-separated values)"
                    : Name;
                return IsHidden ? prompt + " (hidden: leave empty to keep the current value)" : prompt;
            }
        }

        public JToken ToJson()
        {
            switch (ValueKind)
            {
                case Kind.Text:
                    return Json((string)(object)Value);
                case Kind.Option:
                    return Json(((ConfigOption)(object)Value)?.Value);
                default:
                    return new JArray(((List<ConfigOption>)(object)Value ?? new List<ConfigOption>()).Select(o => Json(o?.Value)).ToArray());
            }
        }

        public void FromJson(JToken token)
        {
            if (token == null)
            {
                throw new FormatException($"No value for {Name}.");
            }
            switch (ValueKind)
            {
                case Kind.Text:
                    Value = token.Type == JTokenType.Null ? default : (T)(object)Scalar(token);
                    break;
                case Kind.Option:
                    Value = (T)(object)Pick(Scalar(token), true);
                    break;
                default:
                    if (!(token is JArray array))
                    {
                        throw new FormatException($"{Name} expects an array of values, not {token.Type}.");
                    }
                    Value = (T)(object)array.Select(item => Pick(Scalar(item), true)).Distinct().ToList();
                    break;
            }
        }

        public void SetFromText(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException(nameof(text));
            }
            switch (ValueKind)
            {
                case Kind.Text:
                    Value = (T)(object)text.Trim();
                    break;
                case Kind.Option:
                    Value = (T)(object)Pick(text.Trim(), false);
                    break;
                default:
                    Value = (T)(object)text.Split(',').Select(part => part.Trim()).Where(part => part.Length > 0)
                        .Select(part => Pick(part, false)).Distinct().ToList();
                    break;
            }
        }

        public override string ToString()
        {
            return $"{Name}: {(IsHidden ? "******" : ValueText)}";
        }

        private static string OptionText(ConfigOption option)
        {
            return option?.Name ?? option?.Value ?? string.Empty;
        }

        private static JValue Json(string text)
        {
            return text == null ? JValue.CreateNull() : new JValue(text);
        }

        private static T Copy(T value)
        {
            return value is List<ConfigOption> list ? (T)(object)new List<ConfigOption>(list) : value;
        }

        private string Scalar(JToken token)
        {
            if (!(token is JValue value) || token.Type == JTokenType.Null)
            {
                throw new FormatException($"{Name} expects a single value, not {token.Type}.");
            }
            return Convert.ToString(value.Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Finds the option meant by the key (its value or its name); with no Options any non-empty key is a free value.
        /// </summary>
        private ConfigOption Pick(string key, bool valueFirst)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new FormatException($"{Name} needs a value.");
            }
            if (Options.Count == 0)
            {
                return new ConfigOption(key, key);
            }
            foreach (var comparison in new[] { StringComparison.Ordinal, StringComparison.OrdinalIgnoreCase })
            {
                var found = Options.FirstOrDefault(o => string.Equals(valueFirst ? o.Value : o.Name, key, comparison))
                    ?? Options.FirstOrDefault(o => string.Equals(valueFirst ? o.Name : o.Value, key, comparison));
                if (found != null)
                {
                    return found;
                }
            }
            throw new FormatException($"\"{key}\" is not an option of {Name}; choose from: {string.Join(", ", Options.Select(OptionText))}.");
        }
    }
}
