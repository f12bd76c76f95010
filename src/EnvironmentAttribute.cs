/*
 * Abstract UI attribute keyed by packet type and property path; subclasses implement the four
 * transfers to and from environment and registry.
 */
using System;
using SolidCore;

namespace Controls
{
    public abstract class EnvironmentAttribute : UiAttribute
    {
        private EnvironmentKey_c m_eKey;

        public abstract void TransferDataToEnvironment();
        public abstract void TransferDataFromEnvironment();
        public abstract void TransferDataToRegistry();
        public abstract void TransferDataFromRegistry();

        public EnvironmentAttribute(Type dataPacketType, string propertyPath) :
            base()
        {
            m_eKey = new EnvironmentKey_c(dataPacketType, propertyPath);
        }

        /// <summary>
        /// Registers this attribute as a child of the given root through AddChild.
        /// </summary>
        public void BuildEnvironmentMap(RootEnvironmentAttribute root)
        {
            root.AddChild(this);
        }

        public EnvironmentKey_c EnvironmentKey
        {
            get { return m_eKey; }
        }


    }
}
