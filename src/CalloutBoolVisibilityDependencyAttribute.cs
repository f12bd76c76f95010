/*
 * Visibility dependency that reads a bool packet property through reflection. It shows the bound
 * node when the value is true and hides it, keeping its layout space, when false.
 */
using System;
using System.Reflection;
using System.Windows;
using SolidCore;

namespace Controls
{
    public class CalloutBoolVisibilityDependencyAttribute : VisibilityDependencyAttribute
    {
        public CalloutBoolVisibilityDependencyAttribute(Type dataPacketType, string propertyPath, InactiveState_e state)
            : base(dataPacketType, propertyPath)
        {
        }

        public override void setVisibility(DataPacket_c dataPacket)
        {
            MethodInfo mi = m_propertyInfo.GetGetMethod();
            if (mi != null)
            {
                bool value = (bool)mi.Invoke(dataPacket, null);
                Visibility vis = value ? Visibility.Visible : Visibility.Hidden;
                m_binding.Visible = vis;
            }
        }
    }
}
