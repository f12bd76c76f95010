/*
 * Holds one string for a control and copies it to and from a packet property, the settings store
 * and the registry. Each inbound transfer assigns through Value, whose setter raises the "Value"
 * change notification so that bound controls refresh.
 */
using System;
using System.Reflection;
using CmdInterface;
using SolidCore;
using EnvironmentCore;

namespace Controls
{
    /// <summary>
    /// A means of inputting a single string, with a label.
    /// </summary>
    public class StringBinding_c : ValueBinding_c

    {
        #region Constructors
        
        public StringBinding_c() : base(true) { }
        #endregion

        #region Variables

        private string m_string = "";

        override public string Value {
            get { return m_string; }
            set {
                m_string = value;NotifyPropertyChanged("Value");
            }
        }
        #endregion

        #region Methods

        public override void TransferParameterToPacket(MethodInfo setMethod, object dataPacket)
        {
            setMethod.Invoke(dataPacket, new object[] {Value});
        }

        public override void TransferParameterFromPacket(MethodInfo getMethod, object dataPacket)
        {
            Object retvalue = getMethod.Invoke(dataPacket, null);
            // The as cast gives null when the getter returns null or a non-string, so Value can
            // become null here.
            Value = retvalue as string;
        }

        public override void TransferParameterToSettings(EnvironmentKey_c key)
        {
            Ui.SettingsCoupler.SetString(key.Value,Value);
        }

        public override void TransferParameterFromSettings(EnvironmentKey_c key)
        {
            Value = Ui.SettingsCoupler.GetString(key.Value);            
        }

        public override void TransferParameterToRegistry(RegistryEnvironmentKey_c key) {
            string keyString = key.Value;
            WpfRegistrycontrol rc = new WpfRegistrycontrol(keyString);
            string value = Value;
            // A null Value, as left by a packet read that returned null, is written as an empty
            // string instead.
            if (value == null) { value = "";}
            rc.SetValue(keyString, value);
        }

        public override void TransferParameterFromRegistry(RegistryEnvironmentKey_c key) {
            string keyString = key.Value;
            WpfRegistrycontrol wrc = new WpfRegistrycontrol(keyString);
            string sValue = "";
            // Value changes only when the read reports success, so a missing entry keeps the
            // current string.
            if (wrc.GetStringValue(keyString, ref sValue)) { Value = sValue; }
        }
        #endregion
    }
}
