/*
 * Sets the binding's visibility from a configured string outside create mode, and always sets it
 * to Visible in create mode.
 */
using SolidCore;
using System;
using System.Windows;

namespace Controls
{
	public class EditVisibilityDependencyAttribute
								: VisibilityDependencyAttribute
	{
		private string m_visibility;

		// Constructor ------------------------------------------------------
		public EditVisibilityDependencyAttribute(Type dataPacketType,
				string propertyPath, string visibilityVal)
				: base(dataPacketType, propertyPath)
		{
			m_visibility = visibilityVal;
		}

		public override void setVisibility(DataPacket_c dataPacket)
		{
			Visibility visibility = Visibility.Visible;

			if (!UserInterface.IsCreate)
			{
				// Matching is exact and case-sensitive, so any other string, such as Visible or
				// hidden, yields Visible.
				if (m_visibility.Equals("Hidden"))
				{
					visibility = Visibility.Hidden;
				}
				else if (m_visibility.Equals("Collapsed"))
				{
					visibility = Visibility.Collapsed;
				}
			}
			m_binding.Visible = visibility;
		}
	}
}
