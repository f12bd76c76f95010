/*
 * Binds an Expander's expanded state to a boolean that can be loaded from and saved to a data
 * packet or the registry. ConnectBinding binds IsExpanded to the "Name.IsChecked" path, so the
 * binding reaches IsChecked through this node's Name, and IsChecked raises a change only when the
 * value actually differs.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using SolidCore;
using CmdInterface;
using CoreInterface;
using EnvironmentCore;

namespace Controls
{
  #region ExpanderBinding

  public class ExpanderBinding_c : BindingNode_c
  {
    protected bool m_state;

    public ExpanderBinding_c()
      : base(true)
    {
      // Starts expanded.
      m_state = true;
    }

    public virtual bool IsChecked
    {
      get
      {
        return m_state;
      }

      set
      {
        if (m_state != value)
        {
          m_state = value;
          NotifyPropertyChanged("IsChecked");
        }
      }
    }

    public override void ConnectBinding(FrameworkElement element)
    {
      base.ConnectBinding(element);

      if (element is Expander)
      {
        string path = string.Format("{0}.IsChecked", Name);
        element.SetBinding(Expander.IsExpandedProperty, path);
      }
    }

    public override void TransferParameterToPacket(MethodInfo setMethod, object dataPacket)
    {
      // The setter receives the boxed bool; a setter with a different parameter type throws at
      // Invoke.
      setMethod.Invoke(dataPacket, new object[] { IsChecked });
    }

    public override void TransferParameterFromPacket(MethodInfo getMethod, object dataPacket)
    {
      object value = getMethod.Invoke(dataPacket, null);

      // The unboxing cast throws if the getter returns null or a non-bool.
      IsChecked = (bool)value;
    }

    public override void TransferParameterToSettings(EnvironmentKey_c key)
    {
    }

    public override void TransferParameterFromSettings(EnvironmentKey_c key)
    {
    }

    public override void TransferParameterToRegistry(RegistryEnvironmentKey_c key)
    {
      string fullKey = key.Value;

      WpfRegistrycontrol registry = new WpfRegistrycontrol(fullKey);

      registry.SetValue(fullKey, IsChecked);
    }

    public override void TransferParameterFromRegistry(RegistryEnvironmentKey_c key)
    {
      string fullKey = key.Value;

      WpfRegistrycontrol registry = new WpfRegistrycontrol(fullKey);
      bool value = false;

      // IsChecked changes only when the registry read succeeds; otherwise the current state is
      // kept.
      if (registry.GetBoolValue(fullKey, ref value))
      {
        IsChecked = value;
      }
    }
  }

  #endregion ExpanderBinding
}
