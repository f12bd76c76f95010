/*
 * Outside create mode, shows and enables the binding when a boolean packet property equals the
 * configured value, and collapses it otherwise. In create mode nothing changes.
 */
using SolidCore;
using System;
using System.Windows;

namespace Controls
{
	public class EditContextVisibiltyDependencyBoolAttribute :
		VisibilityDependencyAttribute
	{
		protected Object m_validValue;

		// Constructor ------------------------------------------------------
		public EditContextVisibiltyDependencyBoolAttribute(Type dataPacketType,
									string propertyPath, object validValue)
									: base(dataPacketType, propertyPath)
		{
			m_validValue = validValue;
		}

		public override void setVisibility(DataPacket_c dataPacket)
		{
			if (!UserInterface.IsCreate)
			{
				bool packetValue =
					(bool)m_propertyInfo.GetGetMethod().Invoke(dataPacket, null);
				// Both values unbox as bool; collapsing leaves Enabled as it was.
				if (packetValue == (bool)m_validValue)
				{
					m_binding.Visible = Visibility.Visible;
					m_binding.Enabled = true;
				}
				else
				{
					m_binding.Visible = Visibility.Collapsed;
				}
			}
		}
	}
}
