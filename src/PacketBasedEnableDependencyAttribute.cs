/*
 * Visibility dependency that sets both visibility and enabled state from the packet's exact
 * runtime type rather than from a property value. A packet of any other type leaves the node
 * visible and enabled.
 */
using System;
using SolidCore;
using System.Windows;

namespace Controls
{
    public class PacketbasedEnableDependencyAttribute : VisibilityDependencyAttribute
    {
        protected Type m_validValue;
        protected string m_visibityStr;

        public PacketbasedEnableDependencyAttribute(Type dataPacketType,
                string propertyPath, Type inpType, string visibilityVal)
            : base(dataPacketType, propertyPath)
        {
            m_validValue = inpType;
            m_visibityStr = visibilityVal;
        }

        public override void setVisibility(DataPacket_c dataPacket)
        {
            bool enableVal = true;
            Visibility vis = Visibility.Visible;

            //if inp packet is the same type as the desired border packet:
            if (dataPacket.GetType() == m_validValue)
            {
                // For a matching packet, an eCollapsed node stays visible and is disabled only
                // when the stored string is "Disabled"; any other node is hidden but stays
                // enabled.
                if (m_binding.ControlAction == InactiveState_e.eCollapsed)
                {
                    vis = Visibility.Visible;
                    if (m_visibityStr.Equals("Disabled"))
                    {
                        enableVal = false;
                    }
                }
                else
                {
                    vis = Visibility.Hidden;
                }
            }

            m_binding.Visible = vis;
            m_binding.Enabled = enableVal;
        }
    }
}
