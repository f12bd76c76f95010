using System;
using EnvironmentCore;

namespace Controls
{
	/// <summary>
	/// A SettingsParameterAttribute is attached to a UiElement subclass. It is used by the Ui
	/// class to drive the UiElement (and InteractiveRequest) to set their data to the same environment values used in the
	/// last session. Hence, if the environment is stored in the settings, it can be retained through sessions.
	/// </summary>
	[AttributeUsageAttribute(AttributeTargets.Property, AllowMultiple = true)]
	public class SettingsParameterAttribute : EnvironmentAttribute
	{
		SettingsUsage_e m_settingsUsage;
		public SettingsParameterAttribute(Type dataPacketType, string propertyPath, SettingsUsage_e usage) : base (dataPacketType, propertyPath)
        {
			m_settingsUsage = usage;	
		}

		public override void TransferDataToEnvironment()
		{
            Binding.TransferParameterToSettings(EnvironmentKey);
		}

		public override void TransferDataFromEnvironment()
		{

            // eOnCreateOnly restores only on create; eOnCreateOnlyAuto also needs auto-saved
            // settings; eAlways always restores.
            bool useSetting = (m_settingsUsage == SettingsUsage_e.eAlways || (Binding.Ui.IsCreate && m_settingsUsage == SettingsUsage_e.eOnCreateOnly));
			if (Binding.Ui.UseAutoSavedSettings)
			{
				if (Binding.Ui.IsCreate && m_settingsUsage == SettingsUsage_e.eOnCreateOnlyAuto)
				useSetting = true;
			}
			if (useSetting)
            Binding.TransferParameterFromSettings(EnvironmentKey);
		}

		/// <summary>
		/// Settings values never go to the registry, so the root can call this on every child
		/// without side effects.
		/// </summary>
		public override void TransferDataToRegistry()
		{
		}

		public override void TransferDataFromRegistry()
		{
		}

        public SettingsUsage_e SettingsUsage
        {
            get { return m_settingsUsage; }
        }
	}
}
