/*
 * Visibility dependency that hides the bound node when the packet's runtime type equals the
 * configured type exactly; derived types do not match.
 */
using System;
using SolidCore;
using System.Windows;

namespace Controls
{
    public class PacketBasedVisibilityDependencyAttribute : VisibilityDependencyAttribute
    {
        protected Type m_validValue;

        public PacketBasedVisibilityDependencyAttribute(Type dataPacketType,
                string propertyPath, Type inpType) : base(dataPacketType, propertyPath)
        {
            m_validValue = inpType;
        }

        public override void setVisibility(DataPacket_c dataPacket)
        {
            Visibility vis = Visibility.Visible;

            //if inp packet is the same type as the desired border packet:
            if (dataPacket.GetType() == m_validValue)
            {
                // A matching packet collapses the node when ControlAction is eCollapsed and hides
                // it otherwise; any other packet type shows it.
                if (m_binding.ControlAction == InactiveState_e.eCollapsed)
                {
                    vis = Visibility.Collapsed;
                }
                else
                {
                    vis = Visibility.Hidden;
                }
            }

            m_binding.Visible = vis;
        }
    }
}
