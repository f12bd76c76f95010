/*
 * Leaf attribute, allowed several times on one property, that moves one parameter between its
 * binding and the data packet. It passes the packet property's set or get accessor to the binding.
 */
using System;
using System.Windows;

using CmdInterface;
using Controls;
using SolidCore;
namespace Controls
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class ModelParameterAttribute : LeafNodeAttribute
    {
        public ModelParameterAttribute(Type dataPacketType, string propertyPath)
            : base(dataPacketType, propertyPath)
        { }
        
        public override void TransferDataToPacket(DataPacket_c dataPacket)
        {
            base.TransferDataToPacket(dataPacket);
            // Runs after the base transfer, handing the binding the setter to call on the packet.
            Binding.TransferParameterToPacket(NodeKey.DataProperty.GetSetMethod(), dataPacket);
        }
        public override void TransferDataFromPacket(DataPacket_c dataPacket)
        {
            Binding.TransferParameterFromPacket(NodeKey.DataProperty.GetGetMethod(), dataPacket);
        }
        public override void TransferStatesFromPacket(DataPacket_c dataPacket)
        {
            // States are read exactly like data, through the same getter.
            Binding.TransferParameterFromPacket(NodeKey.DataProperty.GetGetMethod(), dataPacket);
        }
        public override bool HasValidValue()
        {
            // A node with no binding counts as valid.
            return Binding == null || Binding.HasValidValue();
        }  
    }
}
