/*
 * Ties a property to a registry value. Each attribute owns a RegistryEnvironmentKey_c and passes
 * it to its binding, which does the actual reading and writing. Writes happen unconditionally,
 * while reads depend on the usage mode and on the Ui state the binding reports. One property may
 * carry several of these attributes.
 */
using System;
using EnvironmentCore;

namespace Controls
{
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class RegistryParameterAttribute : EnvironmentAttribute
	{
		RegistryEnvironmentKey_c m_keyPath ;
		RegistryUsage_e m_settingsUsage;
		
		/// <summary>
		/// The base gets no type here, so only the path string names the key.
		/// </summary>
		public RegistryParameterAttribute(string dataPacketPath, string environmentPath) : base (null, environmentPath)
		{
			m_keyPath = new RegistryEnvironmentKey_c(dataPacketPath, environmentPath);
			m_settingsUsage = RegistryUsage_e.eAlways;	// default
		}

		public RegistryParameterAttribute(string dataPacketPath, string environmentPath, RegistryUsage_e usage)
			: base (null, environmentPath)
		{
			m_keyPath = new RegistryEnvironmentKey_c(dataPacketPath, environmentPath);
			m_settingsUsage = usage;	
		}

		public RegistryParameterAttribute(Type dataPacketPath, string environmentPath, RegistryUsage_e usage)
			: base(dataPacketPath, environmentPath)
		{
			// The type's name from ToString becomes the packet path, and the key turns its dots
			// and '+' into backslashes.
			m_keyPath = new RegistryEnvironmentKey_c(dataPacketPath.ToString(), environmentPath);
			m_settingsUsage = usage;
		}

		public override void TransferDataToEnvironment()
		{
			// Saving to the environment and saving to the registry both write to the registry.
			Binding.TransferParameterToRegistry(m_keyPath);
		}

		public override void TransferDataFromEnvironment()
		{
            // eAlways always reads, eOnCreateOnly reads only while the Ui is creating, and
            // eOnCreateOnlyAuto reads only while creating with auto-saved settings on. For
            // example, eOnCreateOnlyAuto with IsCreate true but UseAutoSavedSettings false skips
            // the read.
            bool useSetting = (m_settingsUsage == RegistryUsage_e.eAlways || (Binding.Ui.IsCreate && m_settingsUsage == RegistryUsage_e.eOnCreateOnly));
			if (Binding.Ui.UseAutoSavedSettings)
			{
				if (Binding.Ui.IsCreate && m_settingsUsage == RegistryUsage_e.eOnCreateOnlyAuto)
				useSetting = true;
			}
            
			if(useSetting)
				Binding.TransferParameterFromRegistry(m_keyPath);
		}

		public override void TransferDataToRegistry()
		{
			Binding.TransferParameterToRegistry(m_keyPath);
		}

		public override void TransferDataFromRegistry()
		{
            
			bool useSetting = (m_settingsUsage == RegistryUsage_e.eAlways || (Binding.Ui.IsCreate && m_settingsUsage == RegistryUsage_e.eOnCreateOnly));
            if (Binding.Ui.UseAutoSavedSettings)
            {
                if (Binding.Ui.IsCreate && m_settingsUsage == RegistryUsage_e.eOnCreateOnlyAuto)
                    useSetting = true;
            }
			if (useSetting)
			{
				
				Binding.TransferParameterFromRegistry(m_keyPath);
			}
		}
		public RegistryUsage_e SettingsUsage
		{
			get { return m_settingsUsage; }
		}

		public RegistryEnvironmentKey_c RegEnvKey
 		{
 			get { return m_keyPath;}
 		}

        /// <summary>
        /// Gives the same read decision as the two read methods, without reading.
        /// </summary>
        public bool getUseSettings()
        {
            bool useSetting = (m_settingsUsage == RegistryUsage_e.eAlways || (Binding.Ui.IsCreate && m_settingsUsage == RegistryUsage_e.eOnCreateOnly));
            if (Binding.Ui.UseAutoSavedSettings)
            {
                if (Binding.Ui.IsCreate && m_settingsUsage == RegistryUsage_e.eOnCreateOnlyAuto)
                    useSetting = true;
            }

            return useSetting;
        }
	}
}
