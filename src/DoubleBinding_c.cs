/*
 * Binds a floating-point property to a WPF element through a units attribute that converts between
 * stored system values and text shown in the user's units. ValidateProperty picks the units
 * attribute off the property. ConnectBinding passes its range and step to a NumericCtrl_c. Typed
 * text enters through the Value setter, driven by Return or Tab in internalKeyDown, and is
 * checked, converted and shown again in normalized form. Stored values move through DoubleValue to
 * and from data packets by reflection, to and from the settings store, and to and from the
 * registry, which has defaults for angle and length units.
 */
using SolidCore;
using CoreInterface;
using EnvironmentCore;

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using WPFRes;

using System.Reflection;

namespace Controls
{
  public class DoubleBinding_c : ValueBinding_c
  {
    public DoubleBinding_c() : base(true)
    {
    }

    /// <summary>
    /// For double properties this takes the first UnitsAttr custom attribute found, inherited ones
    /// excluded. It throws when none is found, so a double binding cannot go on without a
    /// converter.
    /// </summary>
    public override void ValidateProperty(PropertyInfo propInfo)
    {
      base.ValidateProperty(propInfo);
      if (propInfo.PropertyType == typeof(double))
      {
        object[] attrs = propInfo.GetCustomAttributes(typeof(UnitsAttr), false);
        for (int i = 0; i < attrs.Length; ++i)
        {
          UnitsAttr = (UnitsAttr)attrs[i];
          break;
        }
        if (UnitsAttr == null)
          throw new System.ApplicationException(string.Format("No units converter for property {0}:{1} associated with binding {2}", propInfo.DeclaringType.ToString(), propInfo.Name, this.Name));
      }
    }

    /// <summary>
    /// Rechecks the current text against the current unit conversion. It only ever marks the value
    /// valid and clears the error; it never marks it invalid.
    /// </summary>
    public override void updateValidValueStatus()
    {
        if (UnitsAttr != null)
        {
            if (UnitsConversion != null)
            {
                if (UnitsAttr.IsValidValueString(UnitsConversion, m_string))
                {
                    LastValueValid = true;
                    LastErrorStatus = null;
                }
            }
        }
    }

    public override string Value
    {
      get { return m_string; }
      set 
      {
        // Writes that arrive while ResetText is pushing text into the control are ignored, so the
        // reset does not run its own text back through validation.
        if (m_inReset)
          return;

        LastErrorStatus = null;
        if (UnitsAttr != null)
        {
          if (UnitsAttr.IsValidValueString(UnitsConversion, value))
          {
              LastValueValid = true;
              // Valid text is turned into a system value and then back into UI text. Display is
              // then normalized and the control is reset to that text before listeners are
              // notified.
              m_double = UnitsAttr.ConvertToSystem(UnitsConversion, value);
              m_string = UnitsAttr.ConvertToUi(UnitsConversion, m_double, true, false);
              ResetText(m_string);
              NotifyPropertyChanged("Value");   
          }
          else
          {
              // Rejected text leaves m_double and m_string unchanged. The message reads
              // "<PleaseEnterNumberBetween> <min> <And> <max>" from string resources and the
              // display limits, and it is shown as a popup tooltip on the element.
              LastValueValid = false;
              string pleaseEnterStr      = Ui.FindStringResource("PleaseEnterNumberBetween");
              string andStr              = Ui.FindStringResource("And");
              string minUiValStr = UnitsAttr.ConvertToUi(UnitsConversion, UnitsAttr.MinimumDisplay, false, true);
              string maxUiValStr = UnitsAttr.ConvertToUi(UnitsConversion, UnitsAttr.MaximumDisplay, false, true);

              string sep      = " ";
              string errStr   = pleaseEnterStr + sep + minUiValStr + sep + andStr + sep + maxUiValStr;

              CoreStatus_c status = new CoreStatus_c(null, errStr, CoreSeverity_e.ERROR_SEVERITY, CoreDisplayType_e.POPUP);
              Ui.DisplayToolTip(status, Element);
              LastErrorStatus = status;
          }
        }
        else
          throw new System.ApplicationException(string.Format("No units converter for property associated with binding {0}", Name));
      }
    }

    /// <summary>
    /// Returns true when the key is handled. Return commits the control's raw text only if it
    /// differs from Value.
    /// </summary>
    public override bool internalKeyDown(object sender, Key k)
    {
      if (k == Key.Return)
      {
        var txt = Element as NumericCtrl_c;
        if (txt != null && txt.RawValue != Value)
        {
          Value = txt.RawValue;
          return true;  // handled
        }
      }
      else if (k == Key.Tab)
      {
        var txt = Element as NumericCtrl_c;
        if (txt != null)
        {
          if (txt.RawValue != Value)
          {
            Value = txt.RawValue;
            // The Tab key counts as handled only when the input was rejected. Focus then stays;
            // otherwise it moves on.
            if (!LastValueValid)
              return true;  // handled
          }
        }
      }

      // Other keys, unchanged text, or a Tab whose text was accepted fall through unhandled.
      return false;
    }

    /// <summary>
    /// Takes system units. A value inside [MinimumValue, MaximumValue] is stored, formatted and
    /// announced. A value below the minimum is also stored, formatted and announced. A value above
    /// the maximum leaves the stored value and text unchanged and sends no notification. For
    /// example, with range 0..10, 12 is ignored and -1 is kept.
    /// </summary>
    public double DoubleValue
    {
      get { return m_double; }
      set 
      { 
        if (UnitsAttr == null || ( value <= UnitsAttr.MaximumValue && value >= UnitsAttr.MinimumValue ))
        {
          m_double = value;
        } 
        else
        { 
          if (value <= UnitsAttr.MinimumValue)
          {
            m_double = value;
          }
        }

        if (UnitsAttr != null)
        {
          if (value <= UnitsAttr.MaximumValue && value >= UnitsAttr.MinimumValue)
          {
            m_string = UnitsAttr.ConvertToUi(UnitsConversion, value, true, false);
          }
          else
          {
            if (value <= UnitsAttr.MaximumValue)
            {
              m_string = UnitsAttr.ConvertToUi(UnitsConversion, value, true, false);
            }
          }
        }
        else
          throw new System.ApplicationException(string.Format("No units converter for property associated with binding {0}", Name));

        if (value <= UnitsAttr.MaximumValue && value >= UnitsAttr.MinimumValue)
        {
          NotifyPropertyChanged("Value");
        }
        else
        {
          if (value < UnitsAttr.MinimumValue)
          {
            NotifyPropertyChanged("Value");
          } 
        }
      }
    }

    protected override void ResetText(string value)
    {
      // The flag is held for the whole reset, including the early return when there is no element,
      // so the Value setter ignores echoes from the control.
      m_inReset = true;
      base.ResetText(value);
      if (Element == null)
      {
        m_inReset = false;
        return;
      }


      // Range controls are given the system-unit double directly, not the text.
      if (Element is RangeBase)
        (Element as RangeBase).Value = m_double;
      else if (Element is Slider) (Element as Slider).Value = m_double;

      m_inReset = false;
    }

    /// <summary>
    /// Callback for NumericCtrl_c that turns user text into a number in UI units: text to system
    /// value, then to a UI value string. If that string passes TryParse in the current culture it
    /// is read with the invariant culture. Otherwise it goes to convertToUiLengthVal. An
    /// ArgumentException gives 0, or the value already read.
    /// </summary>
    private double ConvertStringtoValue(string str)
    {
      double val = 0;
      try
      {
        string convBack = (UnitsAttr.ConvertToUiValue(UnitsConversion, UnitsAttr.ConvertToSystem(UnitsConversion, str)));
        if (Double.TryParse(convBack, out val))
        {
          val = Double.Parse(convBack, System.Globalization.CultureInfo.InvariantCulture);
          return val;
        }

        val = UnitsAttr.convertToUiLengthVal(UnitsConversion, convBack);
      }
      catch (ArgumentException)
      {
      }

      return val;
    }

    /// <summary>
    /// For a NumericCtrl_c, the minimum, maximum and step are converted from system to UI units.
    /// Each uses the same parse-or-length-conversion rule as ConvertStringtoValue, so the control's
    /// limits match what the user types.
    /// </summary>
    public override void ConnectBinding(FrameworkElement element)
    {
      base.ConnectBinding(element);

      if (element is NumericCtrl_c)
      {
        var txt = element as NumericCtrl_c;
        txt.UnitInterface = UnitsAttr;
        Double doubleVal = 0.0;

        string minUi = UnitsAttr.ConvertToUiValue(UnitsConversion, UnitsAttr.MinimumValue);
        if(Double.TryParse(minUi, out doubleVal))
        {
          doubleVal = Double.Parse(minUi, System.Globalization.CultureInfo.InvariantCulture);

          txt.MinimumValue= doubleVal;
        }
        else
        {
          doubleVal = UnitsAttr.convertToUiLengthVal(UnitsConversion, minUi);

          txt.MinimumValue= doubleVal;
        }



        string maxUi = UnitsAttr.ConvertToUiValue(UnitsConversion, UnitsAttr.MaximumValue);
        if(Double.TryParse(maxUi, out doubleVal))
        {
          doubleVal = Double.Parse(maxUi, System.Globalization.CultureInfo.InvariantCulture);

          txt.MaximumValue= doubleVal;
        }
        else
        {
          doubleVal = UnitsAttr.convertToUiLengthVal(UnitsConversion, maxUi);

          txt.MaximumValue= doubleVal;
        }


        string stepUi = UnitsAttr.ConvertToUiValue(UnitsConversion, UnitsAttr.StepValue(UnitsConversion));
        if(Double.TryParse(stepUi, out doubleVal))
        {
          doubleVal = Double.Parse(stepUi, System.Globalization.CultureInfo.InvariantCulture);
          txt.StepValue = doubleVal;
        }
        else
        {
          doubleVal = UnitsAttr.convertToUiLengthVal(UnitsConversion, stepUi);
          txt.StepValue = doubleVal;
        }
        

        txt.GetStringValue = ConvertStringtoValue;
        


        m_bindingExpression = element.GetBindingExpression(NumericCtrl_c.ValueProperty);
      }
    }

    public override void TransferParameterToPacket(MethodInfo setMethod, object dataPacket)
    {
      // The setter is invoked by reflection with the system-unit value, so it must accept a
      // double.
      setMethod.Invoke(dataPacket, new object[] { DoubleValue });
    }

    public override void TransferParameterFromPacket(MethodInfo getMethod, object dataPacket)
    {
      // A null result leaves DoubleValue unchanged. Any other result must be a boxed double, or
      // the unboxing cast throws InvalidCastException.
      object val = getMethod.Invoke(dataPacket, null);
      if(val != null)
        DoubleValue = (double)val;
    }

    public override void TransferParameterToSettings(EnvironmentKey_c key)
    {
      // The flattened EnvironmentKey_c.Value string names the setting.
      Ui.SettingsCoupler.SetDouble(key.Value, DoubleValue);
    }

    public override void TransferParameterFromSettings(EnvironmentKey_c key)
    {
      DoubleValue = Ui.SettingsCoupler.GetDouble(key.Value);
    }

    public override void TransferParameterToRegistry(RegistryEnvironmentKey_c key)
    {
      // A zero or negative value is replaced before writing: with 0.78539816339745 for angle
      // units, and with 0.01 for length units. Other unit kinds are written as they are.
      string keyString = key.Value;
      WpfRegistrycontrol regControl = new WpfRegistrycontrol(keyString);
      double retValue = DoubleValue;
      if (UnitsAttr is AngleUnitsAttr)
      {
        if (retValue <= 0)
        {
          retValue = 0.78539816339745;
        }
      }
      else if( UnitsAttr is LengthUnitsAttr)
      {
        if (retValue <= 0)
      {
        retValue = 0.01;
      }
    }
      regControl.SetValue(keyString, retValue); 
    }

    public override void TransferParameterFromRegistry(RegistryEnvironmentKey_c key)
    {
      string keyString = key.Value;
      WpfRegistrycontrol regControl = new WpfRegistrycontrol(keyString);
      double retValue = 0;
      // A stored value goes through DoubleValue, so it meets the same range rules as any other
      // assignment.
      bool found = regControl.GetDoubleValue(keyString, ref retValue);
      if (found)
      {
        DoubleValue = retValue;
        return;
      }

      // When nothing is stored, angle and length bindings take the same defaults that
      // TransferParameterToRegistry uses and write them back. Other unit kinds stay unchanged and
      // nothing is written.
      if (UnitsAttr is AngleUnitsAttr)
      {
        DoubleValue = 0.78539816339745;
        retValue = DoubleValue;
        regControl.SetValue(keyString, retValue); 
      }
      else if( UnitsAttr is LengthUnitsAttr)
      {
      DoubleValue = 0.01;
      retValue = DoubleValue;
      regControl.SetValue(keyString, retValue); 
    }
    }

    /// <summary>
    /// True only while ResetText runs; the Value setter checks it.
    /// </summary>
    private bool m_inReset;
    /// <summary>
    /// Stored value in system units.
    /// </summary>
    private double             m_double;
    /// <summary>
    /// Display text in UI units, starting as "0" until a value is set.
    /// </summary>
    private string             m_string = "0";
    private System.Windows.Data.BindingExpression m_bindingExpression;
  }
}
