using System.Collections.Generic;

namespace SelvoNor.Utilities.Settings
{
    /// <summary>
    /// A store of settings as key/value texts. Subclasses decide where the values are kept.
    /// </summary>
    public abstract class SettingsBase
    {
        protected SettingsBase()
        {
            Values = new Dictionary<string, string>();
        }

        /// <summary>
        /// The values held, by key.
        /// </summary>
        protected Dictionary<string, string> Values { get; private set; }

        /// <summary>
        /// The value stored under <paramref name="key"/>, or <paramref name="defaultValue"/> when
        /// there is none.
        /// </summary>
        public string Read(string key, string defaultValue)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Stores <paramref name="value"/> under <paramref name="key"/>, replacing any earlier
        /// value. Null is stored as an empty text.
        /// </summary>
        public void Write(string key, string value)
        {
            Values[key] = value ?? string.Empty;
        }
    }
}
