using SolidCore;
using System;
using System.Windows;

namespace Controls
{
	/// <summary>
	/// Sets visibility only when editing. When creating it is always Visible.
	/// </summary>
	public class EditVisibilityDependencyAttribute
								: VisibilityDependencyAttribute
	{
		private string m_visiblity;

		// Constructor ------------------------------------------------------
		public EditVisibilityDependencyAttribute(Type dataPacketType,
				string propertyPath, string visibilityVal)
				: base(dataPacketType, propertyPath)
		{
			m_visiblity = visibilityVal;
		}

		public override void setVisibility(DataPacket_c dataPacket)
		{
			Visibility packetValue = Visibility.Visible;

			if (!UserInterface.IsCreate)
			{
				// Matching is exact and case-sensitive. Any other text leaves the control Visible,
				// and a null string throws when editing.
				if (m_visiblity.Equals("Hidden"))
				{
					packetValue = Visibility.Hidden;
				}
				else if (m_visiblity.Equals("Collapsed"))
				{
					packetValue = Visibility.Collapsed;
				}
			}
			m_binding.Visible = packetValue;
		}
	}
}
