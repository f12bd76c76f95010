/*
 * Declares a property attribute, allowed more than once per property, that describes one value
 * shown for a manipulator. It records the data packet type, the path of the manipulator node and
 * the wrapper property the value is read through. The constructors find that wrapper property by
 * name from the last segment of the leaf reported by DataNodeKey_c. ApplyAttribute attaches this
 * attribute to the ManipulatorAttribute registered under the same packet type and path.
 * CreateManipulatorValueBinding later builds a binding whose kind follows the wrapper property's
 * getter type.
 */
using Controls;
using WPFRes;
using System;
using System.Linq;
using CoreInterface;
using SolidCore;
using System.Reflection;
using System.Windows;

namespace Controls
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class ManipulatorValueAttribute : ControlAttribute
    {
        private Type m_dataPacketType;
        private String m_propertyPath;
        private PropertyInfo m_wrapperProperty;
        /// <summary>
        /// The text used for resource lookup: propertyInWrapper with every "ActivePacket."
        /// occurrence removed, so "ActivePacket.Radius" becomes "Radius".
        /// </summary>
        private String m_resourceName;

        public ManipulatorValueAttribute(Type dataPacketType,
                                 String propertyPath,
                                 String propertyInWrapper)
        {
            m_dataPacketType = dataPacketType;
            m_propertyPath = propertyPath;

            // remove "ActivePacket."
            m_resourceName = propertyInWrapper.Replace("ActivePacket.", "");
            //get only the leaf part of the string, EX: CoreDistance_s.ValueObject = ValueObject
            DataNodeKey_c dnk = new DataNodeKey_c(dataPacketType, propertyInWrapper, typeof(ManipulatorAttribute));
            String leaf = dnk.Leaf;
            //remove any other fields in the leaf
            String property = leaf.Contains(".") ? leaf.Substring(leaf.LastIndexOf(".") + 1) : leaf;
            //get the wrapper property, based on leaf value 
            WrapperPropertyFinder_c wpfinder = new WrapperPropertyFinder_c(dataPacketType, property);
            // This constructor searches the data packet type itself for the leaf property.
            m_wrapperProperty = wpfinder.LeafProperty;
        }
        /// <summary>
        /// Same steps as the first constructor, except that the leaf property is looked up on
        /// wrapperType instead of on the packet type.
        /// </summary>
        public ManipulatorValueAttribute(Type dataPacketType,
                                Type wrapperType,
                        String propertyPath,
                        String propertyInWrapper)
            {
            m_dataPacketType = dataPacketType;
            m_propertyPath = propertyPath;

            // remove "ActivePacket."
            m_resourceName = propertyInWrapper.Replace("ActivePacket.", "");
            //get only the leaf part of the string, EX: CoreDistance_s.ValueObject = ValueObject
            DataNodeKey_c dnk = new DataNodeKey_c(dataPacketType, propertyInWrapper, typeof(ManipulatorAttribute));
            String leaf = dnk.Leaf;
            //remove any other fields in the leaf
            String property = leaf.Contains(".") ? leaf.Substring(leaf.LastIndexOf(".") + 1) : leaf;
            //get the wrapper property, based on leaf value 
            WrapperPropertyFinder_c wpfinder = new WrapperPropertyFinder_c(wrapperType, property);
            m_wrapperProperty = wpfinder.LeafProperty;
        }
        public override void ApplyAttribute(RootGroupAttribute root, BindingNode_c node)
        {
            // The key is built from m_propertyPath, not from propertyInWrapper, so it must equal
            // the key under which the ManipulatorAttribute was placed in NodeDictionary. If no
            // entry exists, or the entry is another kind of DataAttribute, the attribute is
            // silently left unattached.
            DataNodeKey_c dnk = new DataNodeKey_c(m_dataPacketType, m_propertyPath, typeof(ManipulatorAttribute));
            if (root.NodeDictionary.ContainsKey(dnk))
            {
                DataAttribute dataAttr = root.NodeDictionary[dnk];

                if (dataAttr is ManipulatorAttribute)
                {
                    ManipulatorAttribute manipulatorAttr = dataAttr as ManipulatorAttribute;
                    manipulatorAttr.addValueAttribute(this);
                }
            }
        }

        public ManipulatorValueBinding_c CreateManipulatorValueBinding()
        {
            ManipulatorValueBinding_c b = null;

            // The checks run in order: bool, Double, CorePoint_s, CoreVector_s, then any subclass
            // of CoreWrapper_w. IsSubclassOf excludes CoreWrapper_w itself, and any other getter
            // type leaves b null, so callers must handle a null result.
            if (WrapperProperty.GetGetMethod().ReturnType == typeof(bool))
            {
                b = new ManipulatorValueBoolBinding_c(DataPacketType,
                                                    PropertyPath,
                                                    WrapperProperty,
                                                    ResoureceString,
                                                    this.Binding.Ui);
            }
            else if (WrapperProperty.GetGetMethod().ReturnType == typeof(Double))
            {
                b = new ManipulatorValueDoubleBinding_c(DataPacketType,
                                                    PropertyPath,
                                                    WrapperProperty,
                                                    ResoureceString,
                                                    this.Binding.Ui);
            }
            else if (WrapperProperty.GetGetMethod().ReturnType == typeof(CorePoint_s))
            {
                b = new ManipulatorValuePointBinding_c(DataPacketType,
                                                    PropertyPath,
                                                    WrapperProperty,
                                                    ResoureceString,
                                                    this.Binding.Ui);
            }
            else if (WrapperProperty.GetGetMethod().ReturnType == typeof(CoreVector_s))
            {
                b = new ManipulatorValueVectorBinding_c(DataPacketType,
                                                    PropertyPath,
                                                    WrapperProperty,
                                                    ResoureceString,
                                                    this.Binding.Ui);
            }
            else if (WrapperProperty.GetGetMethod().ReturnType.IsSubclassOf(typeof(CoreWrapper_w)))
            {
                b = new ManipulatorValueWrapperBinding_c(DataPacketType,
                                                    PropertyPath,
                                                    WrapperProperty,
                                                    ResoureceString,
                                                    this.Binding.Ui);
            }

            // Units conversion is copied from UserInterface only when a binding was actually
            // created.
            if (b != null)
            {
                b.UnitsConversion = UserInterface.UnitsConversion;
            }

            return b;
        }


        public Type DataPacketType
        {
            get { return m_dataPacketType; }
        }

        public String PropertyPath
        {
            get { return m_propertyPath; }
        }

        public PropertyInfo WrapperProperty
        {
            get { return m_wrapperProperty; }
        }

        public String ResoureceString
        {
            // Falls back to the raw resource name when no FindStringResource delegate is set.
            get { return (UserInterface.FindStringResource != null) ? UserInterface.FindStringResource(m_resourceName) : m_resourceName; }
        }
    }
}
