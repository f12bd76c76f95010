using System;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using EnvironmentCore;
using SolidCore;

namespace Controls
{
	public class RadioValueBinding_c : BoolBinding_c
	{
		int m_index;
		int m_radioValue;

		public RadioValueBinding_c() : base()
		{
			ControlAction = InactiveState_e.eEnabled;
		}
		public override void TransferParameterToPacket(MethodInfo setMethod, object dataPacket)
		{
			// Only the checked button of a group writes its value, so the unchecked ones never
			// overwrite the choice in the packet.
			if(IsChecked)
				setMethod.Invoke(dataPacket, new object[] { m_radioValue });
		}
		public override void TransferParameterFromPacket(MethodInfo getMethod, object dataPacket)
		{
			int dataValue = (int)getMethod.Invoke(dataPacket, null);
			// Compares the packet value with RadioValue, the value the checked button writes.
			IsChecked = RadioValue == dataValue;
		}
		public int RadioValue
		{
			get { return m_radioValue; }
			set { m_radioValue = value; }
		}
		
		public int RadioItemIndex
		{
			get { return m_index; }
			set { m_index = value; }
		}


		public override void TransferParameterToRegistry(RegistryEnvironmentKey_c key)
		{
			// The checked button writes its index. An unchecked one writes -1 to the same key only
			// while the key holds its own index, so it never overwrites the chosen one.
			if (IsChecked)
	        {
				String subkeypath = key.Value;
				WpfRegistrycontrol registry = new WpfRegistrycontrol(subkeypath);
				int index = RadioItemIndex;
				registry.SetValue(subkeypath, index);
			}	
			else
			{
				String subkeypath = key.Value;
				WpfRegistrycontrol registry = new WpfRegistrycontrol(subkeypath);
				int index = -1;
				int saved = -1;
				if (registry.GetIntValue(subkeypath, ref saved) && saved == RadioItemIndex)
					registry.SetValue(subkeypath, index);
			}
		}

		public override void TransferParameterFromRegistry(RegistryEnvironmentKey_c key)
		{
			String subkeypath = key.Value;
			WpfRegistrycontrol registry = new WpfRegistrycontrol(subkeypath);
			int index = 0;

			// Only sets IsChecked to true, never clears it, so a failed read or another index
			// leaves the current state as it is.
			if(registry.GetIntValue(subkeypath, ref index) == true)
			{
				if (index == RadioItemIndex)
					IsChecked = true;
			}
        }
    }
}
