/*
 * Shows the binding when a packet property returns an object and hides it when the property
 * returns null. The configured inactive state chooses between collapsing and hiding.
 */
using SolidCore;
using System;
using System.Reflection;
using System.Windows;

namespace Controls
{
	public class ObjectBasedVisibilityDependencyAttribute
											: VisibilityDependencyAttribute
	{
		/// <summary>
		/// The default is always replaced by the constructor argument.
		/// </summary>
		private InactiveState_e m_state = InactiveState_e.eCollapsed;

		// Constructor ------------------------------------------------------
		public ObjectBasedVisibilityDependencyAttribute
			(Type dataPacketType, string propertyPath, InactiveState_e state)

			: base(dataPacketType, propertyPath) { m_state = state; }

		public override void setVisibility(DataPacket_c dataPacket)
		{
			var currentDataProperty =
				m_propertyInfo.GetGetMethod().Invoke(dataPacket, null);

			Visibility visibility = Visibility.Visible;

			// If the value is null than the binding should be turned off
			if (currentDataProperty == null)
			{
				// Any state other than eCollapsed yields Hidden.
				if (m_state == InactiveState_e.eCollapsed)
				{
					visibility = Visibility.Collapsed;
				}
				else
				{
					visibility = Visibility.Hidden;
				}
			}

			m_binding.Visible = visibility;
		}
	}
}
