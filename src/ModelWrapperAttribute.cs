/*
 * Attribute that ties a wrapper-typed packet property to a single selection. The constructor
 * passes the one packet type to the base as a one-element array and then calls ProcessSelections.
 * That registers a selection rule for the property in SelSet under its packet type. IsSatisfied
 * later checks that rule against the handles held by the single-selection binding.
 */
using System;
using System.Reflection;
using System.Windows;

using CmdInterface;
using SolidCore;
namespace Controls
{
    public class ModelWrapperAttribute : ModelWrapperSetAttribute
    {
        private PropertySelection_c m_propertySel;
        public ModelWrapperAttribute(Type dataPacketType,
            string propertyPath, int selectionListOrder)
            : base(new[] { dataPacketType }, propertyPath, selectionListOrder)
        {
            ProcessSelections();
        }
        public override void ProcessSelections()
        {
            // When the getter's return type does not derive from CoreWrapper_w, nothing is
            // registered and m_propertySel stays null, so a later IsSatisfied throws from
            // PropertySel.
            Type wrapperType = NodeKey.DataProperty.GetGetMethod().ReturnType;
            if (wrapperType.IsSubclassOf(typeof(CoreWrapper_w)))
            {

                object[] attributes = NodeKey.DataProperty.GetCustomAttributes(typeof(OptionalModelRef), false);

                // Any OptionalModelRef attribute on the property makes the selection optional; the
                // loop variable is unused, so two such attributes simply build it twice.
                foreach (object optionalModel in attributes)
                {
                    m_propertySel = new OptionalSelection_c(wrapperType, NodeKey.DataProperty, SelectionListOrder);
                }
                // Without OptionalModelRef a required single selection is used.
                if (m_propertySel == null)
                {
                    if (m_propertySel == null)
                    {
                        m_propertySel = new SingleSelection_c(wrapperType, NodeKey.DataProperty, SelectionListOrder);
                    }
                }
                if (m_propertySel == null)
                {
                    throw new System.ApplicationException(string.Format("SingleSelectionBinding_c of type {0} is missing it's property {1}",
                                            NodeKey.DataPacketType, NodeKey.DataPath));
                }
                Type packetType = NodeKey.DataPacketType;
                // The rule is added to the SelSet entry for this packet type.
                SelSet[packetType].Add(m_propertySel);
            }
        }
        /// <summary>
        /// Throws unless the binding is a SingleSelectionBinding_c.
        /// </summary>
        private SingleSelectionBinding_c SingleSelBinding
        {
            get
            {
                SingleSelectionBinding_c binding = Binding as SingleSelectionBinding_c;
                if (binding == null)
                {
                    throw new System.ApplicationException(string.Format("SingleSelectionBinding_c is missing for this type {0} and this property {1}",
                        NodeKey.DataPacketType, NodeKey.DataPath));
                }
                return binding;
            }
        }

        public override bool IsSatisfied(System.Type packetType)
        {
            SelectionHandle_c singleSelectionHandle = null;
            // Only exactly one handle is passed on; with zero, or with two or more handles,
            // Satisfied receives null.
            if (SingleSelBinding.SelHandles.Count == 1)
            {
                singleSelectionHandle = SingleSelBinding.SelHandles[0];
            }
            return PropertySel.Satisfied(singleSelectionHandle);
        }
        private PropertySelection_c PropertySel
        {
            get
            {
                if (m_propertySel == null)
                {
                    throw new System.ApplicationException(string.Format("ModelWrapperAttribute created without a PropertySelection_c"));
                }
                return m_propertySel;
            }
        }
    }
}
