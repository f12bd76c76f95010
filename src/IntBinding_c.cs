/*
 * Binds an integer property to a UI element, usually a NumericCtrl_c, and keeps an int and its
 * display string in step. Text typed into the control reaches the Value setter on Return or Tab.
 * The setter checks the text against the property's UnitsAttr, converts it to system units,
 * truncates it to an int and writes the reformatted text back. Invalid text instead shows a range
 * tooltip and records an error status. UnitsAttr, picked up in ValidateProperty, must be set
 * before Value is assigned, or the setter throws. Packet, settings and registry transfers all go
 * through Integer, which skips unit conversion.
 */
using System;
using System.Windows.Data;
using System.Windows.Input;
using System.Reflection;
using System.Windows;
using WPFRes;
using SolidCore;
using CoreInterface;
using EnvironmentCore;

namespace Controls
{
    public class IntBinding_c : ValueBinding_c
    {
        public IntBinding_c()
            : base(true)
        {
        }

        private BindingExpression m_bindingExpression;
        /// <summary>
        /// Guards against re-entry: while ResetText pushes text to the element, any assignment back
        /// into Value is ignored instead of being converted a second time.
        /// </summary>
        private bool m_inReset = false;
        private string m_string = "1";
        /// <summary>
        /// Defaults of 1 match the minimum that ConnectBinding gives the numeric control.
        /// </summary>
        private int m_int = 1;
        public override string Value
        {
            get { return m_string; }
            set
            {
                if (m_inReset) return;

                // Cleared first, so a valid entry removes an error left by an earlier invalid one.
                LastErrorStatus = null;

                if (UnitsAttr != null)
                {
                    if (UnitsAttr.IsValidValueString(UnitsConversion, value))
                    {
                        LastValueValid = true;
                        //Convert measurement to internal units
                        double systemValue = UnitsAttr.ConvertToSystem(UnitsConversion, value);

                        //Track integer and string values
                        m_int = (int)systemValue;
                        // The display text is rebuilt from the truncated int, not from the typed
                        // text, so the control shows the value that was actually stored.
                        m_string = UnitsAttr.ConvertToUi(UnitsConversion, m_int, false, true);
                        ResetText(m_string);
                        NotifyPropertyChanged("Value");
                    }
                    else
                    {
                        LastValueValid = false;

                        string numberBetween = Ui.FindStringResource("PleaseEnterNumberBetween");
                        string andText = Ui.FindStringResource("And");

                        // The limits in the message come from UnitsAttr's display range, not from
                        // the 1 to 100000 range set on the control in ConnectBinding.
                        string min = UnitsAttr.ConvertToUi(UnitsConversion, UnitsAttr.MinimumDisplay, false, true);
                        string max = UnitsAttr.ConvertToUi(UnitsConversion, UnitsAttr.MaximumDisplay, false, true);

                        string outputToolTipString = numberBetween + " " + min + " " + andText + " " + max;

                        CoreStatus_c status = new CoreStatus_c(null, outputToolTipString, CoreSeverity_e.Error);
                        Ui.DisplayToolTip(status, Element);
                        LastErrorStatus = status;
                    }

                }
                else
                {
                    throw new ApplicationException(String.Format("No units converter for property associated with binding {0}", Name));
                }
            }
        }

        protected override void ResetText(string value)
        {
            m_inReset = true;
            base.ResetText(value);
            m_inReset = false;
        }

        /// <summary>
        /// Setting Integer stores a plain decimal string with no unit formatting and raises
        /// "Value", so bound controls refresh from m_string.
        /// </summary>
        public int Integer
        {
            get { return m_int; }
            set
            {
                m_int = value;
                m_string = Convert.ToString(m_int);
                NotifyPropertyChanged("Value");
            }
        }

        public override bool internalKeyDown(object sender, Key k)
        {
            if (k == Key.Return)
            {

                if (Element is NumericCtrl_c)
                {
                    NumericCtrl_c numeric = Element as NumericCtrl_c;

                    // Return reports true whenever the typed text differs from the stored text,
                    // whether or not the setter accepts it.
                    if (numeric.RawValue != Value)
                    {
                        Value = numeric.RawValue;
                        return true;
                    }
                }
            }
            else if (k == Key.Tab)
            {
                if (Element is NumericCtrl_c)
                {
                    NumericCtrl_c numeric = Element as NumericCtrl_c;

                    string oldvalue = numeric.RawValue;
                    if (numeric.RawValue != Value)
                    {
                        Value = numeric.RawValue;
                        // Tab reports true only if the stored text still differs from what was
                        // typed. This happens on rejected input, since m_string stays unchanged,
                        // or on reformatted input. If the reformatted text equals the typed text,
                        // it reports false.
                        if (Value != oldvalue)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private int ConvertStringtoValue(string str)
        {
            return Convert.ToInt32(str);
        }

        public override void ValidateProperty(PropertyInfo propInfo)
        {
            // Is this the right type of property?
            base.ValidateProperty(propInfo);
            if (propInfo.PropertyType == typeof(Int32))
            {
                // Only Int32 properties get a units attribute, and only the first UnitsAttr found
                // is used.
                object[] attributes = propInfo.GetCustomAttributes(typeof(UnitsAttr), false);
                foreach (UnitsAttr unitsAttr in attributes)
                {
                    UnitsAttr = unitsAttr;
                    break;
                }
            }
        }

        public override void ConnectBinding(FrameworkElement element)
        {
            base.ConnectBinding(element);

            // Any numeric control bound here gets the same fixed range of 1 to 100000 in steps of
            // 1.
            if (element is NumericCtrl_c)
            {
                //Setup numeric measurement
                (element as NumericCtrl_c).UnitInterface = UnitsAttr;
                (element as NumericCtrl_c).MinimumValue = 1;
                (element as NumericCtrl_c).MaximumValue = 100000;
                (element as NumericCtrl_c).StepValue = 1;

                m_bindingExpression = element.GetBindingExpression(NumericCtrl_c.ValueProperty);
            }
        }

        public override void TransferParameterToPacket(MethodInfo setMethod, object dataPacket)
        {
            setMethod.Invoke(dataPacket, new object[] { Integer });
        }

        public override void TransferParameterFromPacket(MethodInfo getMethod, object dataPacket)
        {
            object return_value = getMethod.Invoke(dataPacket, null);
            // The unboxing cast throws if the packet getter returns anything other than a boxed
            // Int32.
            Integer = (Int32)return_value;
        }

        public override void TransferParameterToSettings(EnvironmentKey_c key)
        {
            Ui.SettingsCoupler.SetInt(key.Value, Integer);
        }

        public override void TransferParameterFromSettings(EnvironmentKey_c key)
        {
            Integer = Ui.SettingsCoupler.GetInt(key.Value);
        }

        public override void TransferParameterToRegistry(RegistryEnvironmentKey_c key)
        {

            string keyName = key.Value;
            // The key text serves both to open the registry location and as the value name.
            EnvironmentCore.WpfRegistrycontrol reg = new EnvironmentCore.WpfRegistrycontrol(keyName);
            reg.SetValue(keyName, Integer);

        }

        public override void TransferParameterFromRegistry(RegistryEnvironmentKey_c key)
        {

            string keyName = key.Value;
            EnvironmentCore.WpfRegistrycontrol reg = new EnvironmentCore.WpfRegistrycontrol(keyName);
            Int32 value = 0;
            // The current value is kept unless GetIntValue reports success.
            if (reg.GetIntValue(keyName, ref value))
            {
                Integer = value;
            }
        }

    }

}
