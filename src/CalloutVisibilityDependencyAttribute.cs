/*
 * Ties a callout's visibility to the visibility of the binding this attribute decorates. It
 * resolves the path as a manipulator node and finds that node in the root's node dictionary when
 * attributes are applied. It then hands that node the binding for focus visibility. Later updates
 * copy the binding's state to the callout, turning Collapsed into Hidden.
 */
using SolidCore;
using System;
using System.Windows;

namespace Controls
{
    public class CalloutVisibilityDependencyAttribute
                                        : VisibilityDependencyAttribute
    {
        private LeafNodeAttribute m_calloutAttribute = null;

        // Constructor ------------------------------------------------------
        public CalloutVisibilityDependencyAttribute
                (Type dataPacketType, string propertyPath)
                : base(dataPacketType, propertyPath) { }

        /// <summary>
        /// Replaces the base lookup: only the key is built, typed for ManipulatorAttribute, and
        /// m_propertyInfo is left unset.
        /// </summary>
        protected override void SetupProperty(Type dataPacketType, string propertyPath)
        {
            m_key = new DataNodeKey_c(dataPacketType,
                propertyPath, typeof(ManipulatorAttribute));
        }

        public override void ApplyAttribute(RootGroupAttribute root,
                                                    BindingNode_c node)
        {
            base.ApplyAttribute(root, node);

            // A path missing from the dictionary throws. A present entry that is not a leaf node
            // leaves the callout unset, so setVisibility does nothing.
            if (root.NodeDictionary.ContainsKey(m_key))
            {
                DataAttribute attribute = root.NodeDictionary[m_key];
                if (attribute is LeafNodeAttribute)
                {
                    m_calloutAttribute = attribute as LeafNodeAttribute;
                    m_calloutAttribute.FocusVisibilityBinding(Binding);
                }
            }
            else
            {
                throw new ApplicationException("Bad focus visibility attribute");
            }
        }

        public override void setVisibility(DataPacket_c dataPacket)
        {
            if (m_calloutAttribute != null)
            {
                // The callout is Visible when the binding is Visible, and Hidden otherwise.
                Visibility val = m_binding.Visible == Visibility.Visible ? Visibility.Visible : Visibility.Hidden;

                m_calloutAttribute.Visible = val;
            }
        }
    }
}
