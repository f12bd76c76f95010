using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using SolidCore;
using EnvironmentCore;

namespace Controls
{


    /// <summary>
    /// Use to specify constant for enum value (which label) will be placed into string.  String value is put in
    /// the windows.cs looking up the enumerated type joined by a period . with enumer with first letter lower case.
    /// </summary>
    public class StringLookupBinding_c : StringBinding_c
    {
        #region Constructor

        public StringLookupBinding_c() { }
        #endregion
        #region Methods

        public override void TransferParameterToPacket(MethodInfo setMethod, object dataPacket) {
            // The packet gets the stored integer, not the displayed text, so the setter has to
            // take an int.
            setMethod.Invoke(dataPacket, new object[] { m_enumValue });
        }

        public override void TransferParameterFromPacket(MethodInfo getMethod, object dataPacket) {
            // Nothing is read until the string lookup resource is available; until then Value
            // keeps its earlier text.
            if (Initialize(getMethod.ReturnType)) {
                // The cast to int fails for enums whose underlying type is not int.
                m_enumValue = (int)getMethod.Invoke(dataPacket, null);
                // Keyed by the boxed enum value, which matches the keys built by Initialize.
                Value =  m_enumToString[getMethod.Invoke(dataPacket, null)];
            }
        }

        /// <summary>
        /// Settings transfers are skipped for lookups; only the packet holds the enum.
        /// </summary>
        public override void TransferParameterToSettings(EnvironmentKey_c key) { }

        public override void TransferParameterFromSettings(EnvironmentKey_c key) { }
        public override bool ParameterChanged(MethodInfo getMethod, DataPacket_c dataPacket)
        {
            // The value is always re-read, and a change is always reported.
            TransferParameterFromPacket(getMethod, dataPacket);
            return true;
        }
        #endregion
        #region Member Variables
        private bool m_initialized = false;
        private int m_enumValue = 0;

        private Dictionary<object,string> m_enumToString = new Dictionary<object, string>();
        private Dictionary<string, object> m_stringToEnum = new Dictionary<string, object>();
        #endregion
        private bool Initialize(Type t) {
            // Runs only once, when the resource finder is available; with no finder it returns
            // false and the cache stays empty.
            if (!m_initialized && Ui.FindStringResource != null) {
                if(t.IsEnum) {
                    EnumConverter ec = new EnumConverter(t);          
                    foreach (string s in Enum.GetNames(t)) {
                        // The resource key is the enum type name and member name joined by a
                        // period, as in "Kind.Member".
                        string text = Ui.FindStringResource(string.Format("{0}.{1}", t.Name, s));
                        // If this error happens, check to make sure from the windows.cs file, t.s exists.
                        object enumObj = ec.ConvertFromString(s);
                        m_enumToString[enumObj] = text;
                        // If two members share the same text, the later one wins in the reverse
                        // map.
                        m_stringToEnum[text] = enumObj;                        
                    }
                } else {
                    throw new ApplicationException("Only understand eunum for StringLookupBinding");
                }
                m_initialized = true;
            }
            return m_initialized;
        }
    }
}
