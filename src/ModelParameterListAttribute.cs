/*
 * Leaf attribute for list parameters: writing to the packet uses only the base behaviour, and
 * reading from the packet does nothing, so packet values never reach the binding.
 */
using System;
using System.Windows;

using SolidCore;
namespace Controls
{
    public class ModelParameterListAttribute : LeafNodeAttribute
    {
        public ModelParameterListAttribute(Type dataPacketType, string propertyPath)
            : base(dataPacketType, propertyPath)
        { }
        public override void TransferDataToPacket(DataPacket_c dataPacket)
        {
            base.TransferDataToPacket(dataPacket);
        }
        public override void TransferDataFromPacket(DataPacket_c dataPacket)
        {
            
        }
    }
}
