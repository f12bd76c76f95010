/*
 * Decides activation for a combo box entry tied to a boolean packet property. When the property
 * differs from the configured value, the matching item text is removed from the bound combo box,
 * yet activation is still reported. The item text is the UI string resource found under the given
 * name, or the name itself when no string resource exists.
 */
using System;

using System.Reflection;
using SolidCore;

namespace Controls
{
    public class ActivationDependencyComboBoxAttribute : ActivationDependencyAttribute
    {
        protected object m_validValue;
        /// <summary>
        /// Serves both as the resource key and as the fallback item text.
        /// </summary>
        protected string m_property;

        // Constructor ------------------------------------------------------
        public ActivationDependencyComboBoxAttribute(Type dataPacketType,
                                            string propertyPath, string property,  object validValue)
                                            : base(dataPacketType, propertyPath)
        {
            m_validValue = validValue;
            m_property = property;
        }

        public override bool shouldActivate(DataPacket_c dataPacket)
        {
            object currentValue = m_propertyInfo.GetGetMethod().Invoke(dataPacket, null);
            ComboBoxBinding_c comboBinding = Binding as ComboBoxBinding_c;

          
            // Both sides are unboxed as bool, so the property and the valid value must be booleans
            // or an InvalidCastException is thrown.
            if ((bool)currentValue != (bool)m_validValue)
            {

                string control_string;
                object resource = comboBinding.Ui.FindStringResource(m_property);
                if (resource != null && resource is string)
                {
                    control_string = resource as string;
                }
                else
                {
                    control_string = m_property;
                }

                // Removal is skipped when the combo box holds no items.
                if(comboBinding.getItemCount() > 0)
                   comboBinding.RemoveItemString(control_string);
                
            }
            return true;
        }
    }
}
