/*
 * Shows and enables the binding when a boolean packet property equals the configured value, and
 * collapses it otherwise, regardless of create mode.
 */
using SolidCore;
using System;
using System.Windows;

namespace Controls
{
	public class StaticVisibiltyDependencyBoolAttribute :
		VisibilityDependencyAttribute
	{
		protected Object m_validValue;

		// Constructor ------------------------------------------------------
		public StaticVisibiltyDependencyBoolAttribute(Type dataPacketType,
									string propertyPath, object validValue)
									: base(dataPacketType, propertyPath)
		{
			m_validValue = validValue;
		}

		public override void setVisibility(DataPacket_c dataPacket)
		{
			bool packetValue =
				(bool)m_propertyInfo.GetGetMethod().Invoke(dataPacket, null);
			if (packetValue == (bool)m_validValue)
			{
				m_binding.Visible = Visibility.Visible;
				m_binding.Enabled = true;
			}
			else
			{
				// Collapsing leaves Enabled as it was.
				m_binding.Visible = Visibility.Collapsed;
			}
		}
	}
}
