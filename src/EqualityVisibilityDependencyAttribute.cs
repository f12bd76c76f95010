using System;
using System.Reflection;
using SolidCore;
using System.Windows;

namespace Controls
{
    /// <summary>
    /// Shows the control only while the record's property equals the stored object. Otherwise it is
    /// collapsed or hidden, following the node's ControlAction.
    /// </summary>
    public class EqualityVisibilityDependencyAttribute : VisibilityDependencyAttribute
    {
        private Object m_object;

        public EqualityVisibilityDependencyAttribute(Type dataPacketType,
                string propertyPath, Object obj)
            : base(dataPacketType, propertyPath)
        {
            m_object = obj;
        }

        public override void setVisibility(DataPacket_c dataPacket)
        {
            Object packetValue = m_propertyInfo.GetGetMethod().Invoke(dataPacket, null);

            // With no stored object, the node's visibility is left as it was.
            if (m_object != null)
            {
                Type storedType = m_object.GetType();
                Type valueType = packetValue?.GetType();

                // The types must match exactly. For example, a boxed 1 (int) against a property
                // returning 1L (long) throws rather than comparing. A null value differs from any
                // stored object.
                if (valueType != null && storedType != valueType)
                {
                    throw new ApplicationException(string.Format(
                        "Object type mismatch in VisibilityDependencyAttribute ---> {0} != {1}",
                        storedType.ToString(), valueType.ToString()));
                }

                Visibility vis = Visibility.Visible;
                // The comparison uses packetValue's Equals, so boxed values and strings compare by
                // value.
                if (!Equals(packetValue, m_object))
                {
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
}
