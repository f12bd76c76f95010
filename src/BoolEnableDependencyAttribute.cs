/*
 * Enables or disables a binding to match a boolean packet property, and leaves it unchanged when
 * the property returns null.
 */
using SolidCore;
using System;
using System.Reflection;
using System.Windows;

namespace Controls
{
    public class BoolEnableDependencyAttribute : EnableDependencyAttribute
    {
        // Constructor ------------------------------------------------------
        public BoolEnableDependencyAttribute(Type dataPacketType,
                                string propertyPath)
                                : base(dataPacketType, propertyPath) {}

        public override void setEnable(DataPacket_c dataPacket)
        {
            var packetValue = m_propertyInfo.GetGetMethod().Invoke(dataPacket, null);
            if (packetValue != null)
            {
                // A non-bool value fails the unboxing with an InvalidCastException.
                if ((bool)packetValue)
                {
                    m_binding.Enabled = true;
                }
                else
                {
                    m_binding.Enabled = false;
                }
            }
        }
    }
}
