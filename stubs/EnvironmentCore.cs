// Stand-in for the CAD host's EnvironmentCore framework: settings and registry storage, with only
// the members that the Controls library calls. The host itself is not rebuilt.
using System.Globalization;
using Microsoft.Win32;

namespace EnvironmentCore
{
    public enum SettingsUsage_e
    {
        eAlways,
        eOnCreateOnly,
        eOnCreateOnlyAuto
    }

    public enum RegistryUsage_e
    {
        eAlways,
        eOnCreateOnly,
        eOnCreateOnlyAuto
    }

    /// <summary>
    /// The host's settings store, handed in with the page.
    /// </summary>
    public interface ISettingsCoupler
    {
        void SetBool(string key, bool value);
        bool GetBool(string key);
        void SetInt(string key, int value);
        int GetInt(string key);
        void SetDouble(string key, double value);
        double GetDouble(string key);
        void SetString(string key, string value);
        string GetString(string key);
    }

    /// <summary>
    /// Values under the current user's Software\Controls key, at the given path, kept as
    /// invariant text; a Get returns false and leaves the value when it cannot be read.
    /// </summary>
    public class WpfRegistrycontrol
    {
        private string m_keyPath;

        public WpfRegistrycontrol(string keyPath)
        {
            m_keyPath = @"Software\Controls\" + keyPath;
        }

        public void SetValue(string name, object value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(m_keyPath))
            {
                key.SetValue(name, System.Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        public bool GetStringValue(string name, ref string value)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(m_keyPath))
            {
                string text = (key == null) ? null : key.GetValue(name) as string;
                if (text == null)
                {
                    return false;
                }
                value = text;
                return true;
            }
        }

        public bool GetBoolValue(string name, ref bool value)
        {
            string text = null;
            bool read;
            if (GetStringValue(name, ref text) && bool.TryParse(text, out read))
            {
                value = read;
                return true;
            }
            return false;
        }

        public bool GetIntValue(string name, ref int value)
        {
            string text = null;
            int read;
            if (GetStringValue(name, ref text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out read))
            {
                value = read;
                return true;
            }
            return false;
        }

        public bool GetDoubleValue(string name, ref double value)
        {
            string text = null;
            double read;
            if (GetStringValue(name, ref text) && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out read))
            {
                value = read;
                return true;
            }
            return false;
        }
    }
}
