/*
 * Binding node that carries no value. Every transfer override is empty, so calls that move data to
 * or from a packet, the settings or the registry change nothing on either side.
 */
using System.Reflection;
using SolidCore;
using EnvironmentCore;

namespace Controls
{
    /// <summary>
    /// Description of StaticBinding_c.
    /// </summary>
    public class StaticBinding_c : BindingNode_c
    {
        #region Constructors
        
        public StaticBinding_c() : base(true) { }
        #endregion

        #region Methods

        /// <summary>
        /// Nothing is written into the packet, and the setter passed in is never invoked.
        /// </summary>
        public override void TransferParameterToPacket(MethodInfo setMethod, object dataPacket)
        {
        }

        public override void TransferParameterFromPacket(MethodInfo getMethod, object dataPacket)
        {
        }

        public override void TransferParameterToSettings(EnvironmentKey_c key)
        {
        }

        public override void TransferParameterFromSettings(EnvironmentKey_c key)
        {
        }

        public override void TransferParameterToRegistry(RegistryEnvironmentKey_c key)
        {
        }

        public override void TransferParameterFromRegistry(RegistryEnvironmentKey_c key)
        {
        }
        #endregion
    }
}
