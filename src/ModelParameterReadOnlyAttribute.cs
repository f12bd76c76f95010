using System;

using CmdInterface;
using SolidCore;

namespace Controls
{
    // The purpose of this attribute is to show a label in the panel header
    // but not allow the user to edit it (show as unselectable). For the
    // DetailingVariableName
    public class ModelParameterReadOnlyAttribute : ModelParameterAttribute
    {
        /// <summary>
        /// Stored but not read anywhere in this class.
        /// </summary>
        private string m_propName;
        public ModelParameterReadOnlyAttribute(System.Type dataPacketType, string propertyPath, string propName)
            : base(dataPacketType, propertyPath)
        {
            m_propName = propName;
        }
        /// <summary>
        /// Empty so changes made elsewhere never refresh this read-only label.
        /// </summary>
        public override void NotifyDataChanged(DataAttribute sentBy, Type dataPacketType)
        {           }
        /// <summary>
        /// Empty so the shown value is never written back to the packet.
        /// </summary>
        public override void TransferDataToPacket(DataPacket_c dataPacket)
        {   
        }
        public override void TransferDataFromPacket(DataPacket_c dataPacket)
        {
            base.TransferDataFromPacket(dataPacket);
        }
    }
}
