/*
 * Binds a boolean state to a WPF toggle button's IsChecked or an expander's IsExpanded, and moves
 * that state to and from data packets, settings and the registry. Setting IsChecked raises a
 * change notice, pushes the same value to an optional parent expander binding and refreshes the
 * toggle button's target. Every transfer method reads or writes through IsChecked, so loading from
 * any source fires the same notifications.
 */
using EnvironmentCore;
using log4net;
using SolidCore;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;


namespace Controls
{
	public class BoolBinding_c : BindingNode_c
	{
		protected bool m_state;
		/// <summary>
		/// Optional expander binding kept in step with this state; set through ParentExpander.
		/// </summary>
		private ExpanderBinding_c m_parentBinding;
		private System.Windows.Data.BindingExpression m_bindingExpression;
	
		// Constructor ------------------------------------------------------
		public BoolBinding_c() : base(true)
		{
			m_state = false;
		}

		public override void ActivateBindingNode(bool b)
		{
			base.ActivateBindingNode(b);
		}

		public virtual bool IsChecked
		{
			get
			{
				return m_state;
			}
			set
			{
				// Assigning the current value does nothing: no notice, no parent update and no
				// target refresh.
				if (m_state != value)
				{ 
					m_state = value;
					NotifyPropertyChanged("IsChecked");
					if (m_parentBinding != null)
					{
						m_parentBinding.IsChecked = m_state;
					}

					if (m_bindingExpression != null)
					{
						m_bindingExpression.UpdateTarget();
					}
				}
			}
		}
		
		public void updateControl()
		{
			// Inverts the state through the setter so all its side effects run, then raises one
			// more change notice.
			IsChecked = !IsChecked;
			NotifyPropertyChanged("IsChecked");
		}

		public void onCheckChanged(bool chain)
		{
			NotifyPropertyChanged("IsChecked");
		}

		public override void ConnectBinding(FrameworkElement element)
		{
			base.ConnectBinding(element);

			if (element is ToggleButton)
			{
				// The path is prefixed with the node's Name, so the element's data context must
				// expose this node under that name.
				element.SetBinding(ToggleButton.IsCheckedProperty,
					string.Format("{0}.IsChecked", Name));
				// Stored so the setter can refresh the toggle button directly; expanders get no
				// stored expression.
				m_bindingExpression =
					element.GetBindingExpression(ToggleButton.IsCheckedProperty);

			}
			else if (element is Expander)
			{
				element.SetBinding(Expander.IsExpandedProperty,
					string.Format("{0}.IsChecked", Name));
			}

		}
		
		public override void TransferParameterToPacket(
			MethodInfo setMethod, object dataPacket)
		{
			setMethod.Invoke(dataPacket, new object[] { IsChecked });
		}

		public override void TransferParameterFromPacket(
			MethodInfo getMethod, object dataPacket)
		{
			var val = getMethod.Invoke(dataPacket, null);
			// Unboxes as bool, so the packet getter must return a bool.
			IsChecked = (bool)val;
		}

		public override void TransferParameterToSettings(
												EnvironmentKey_c key)
		{
			Ui.SettingsCoupler.SetBool(key.Value, IsChecked);
		}

		public override void TransferParameterFromSettings(
												EnvironmentKey_c key)
		{
			IsChecked = Ui.SettingsCoupler.GetBool(key.Value);
		}

		public override void TransferParameterToRegistry(
			RegistryEnvironmentKey_c key)
		{
			string keyStr = key.Value;
			WpfRegistrycontrol registry = new WpfRegistrycontrol(keyStr);
			registry.SetValue(keyStr, IsChecked);
		}

		public override void TransferParameterFromRegistry(
			RegistryEnvironmentKey_c key)
		{
			string keyStr = key.Value;
			WpfRegistrycontrol registry = new WpfRegistrycontrol(keyStr);

			// The state stays unchanged when the registry read fails, since IsChecked is assigned
			// only on success.
			bool value = false;
			if (registry.GetBoolValue(keyStr, ref value))
			{
				IsChecked = value;
			}
		}

		public ExpanderBinding_c ParentExpander
		{
			get { return m_parentBinding; }
			set { m_parentBinding = value; }
		}
	}
}
