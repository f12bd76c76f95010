/*
 * Enables the binding when an integer packet property is zero and disables it for any other value;
 * for example, 0 enables while 2 or -1 disables. A null value leaves Enabled unchanged.
 */
using SolidCore;
using System;
using System.Reflection;
using System.Windows;

namespace Controls
{
    public class IntEnableDependencyAttribute : EnableDependencyAttribute
    {
        // Constructor ------------------------------------------------------
        public IntEnableDependencyAttribute(Type dataPacketType,
                                    string propertyPath)
                                    : base(dataPacketType, propertyPath) { }

        public override void setEnable(DataPacket_c dataPacket)
        {
            var packetValue =
                m_propertyInfo.GetGetMethod().Invoke(dataPacket, null);
            if (packetValue != null)
            {
                // A boxed value that is not an int throws InvalidCastException on unboxing.
                if ((int)packetValue == 0)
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
