/*
 * Collapses the binding whenever the UI is not in create mode. In create mode visibility is left
 * as it is, and the packet's property value is not consulted.
 */
using SolidCore;
using System;
using System.Windows;

namespace Controls
{
	public class EditContextVisibilityAttribute : VisibilityDependencyAttribute
	{
		protected Object m_validValue;

		// Constructor ------------------------------------------------------
		public EditContextVisibilityAttribute(Type dataPacketType,
									string propertyPath, object validValue)
									: base(dataPacketType, propertyPath)
		{
			m_validValue = validValue;
		}

		public override void setVisibility(DataPacket_c dataPacket)
		{
			if (!UserInterface.IsCreate)
			{
				m_binding.Visible = Visibility.Collapsed;
			}
		}
	}
}
