/*
 * Outside create mode, disables the binding when a boolean packet property is true and enables it
 * when the property is false. A null value, or create mode, leaves Enabled unchanged.
 */
using SolidCore;
using System;

namespace Controls
{
	public class EditEnableDependencyAttribute : EnableDependencyAttribute
	{
		// Constructor ------------------------------------------------------
		public EditEnableDependencyAttribute(Type dataPacketType,
									string propertyPath)
									: base(dataPacketType, propertyPath) { }

		public override void setEnable(DataPacket_c dataPacket)
		{
			if (!UserInterface.IsCreate)
			{
				var packetValue =
					m_propertyInfo.GetGetMethod().Invoke(dataPacket, null);
				if (packetValue != null)
				{
					if ((bool)packetValue)
					{
						m_binding.Enabled = false;
					}
					else
					{
						m_binding.Enabled = true;
					}
				}
			}
		}
	}
}
