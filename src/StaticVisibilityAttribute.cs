/*
 * Property attribute that acts as a leaf node with no data: node setup and both packet transfers
 * are empty, so it moves no value.
 */
using System;
using SolidCore;
using EnvironmentCore;

namespace Controls {
    /// <summary>
    /// AllowMultiple lets several of these attributes sit on the same property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class StaticVisibilityAttribute : LeafNodeAttribute {
        #region Construtor
        public StaticVisibilityAttribute(Type dataPacketType, string propertyPath)
            : base(dataPacketType, propertyPath) { }
        #endregion
        #region Methods
        protected override void setupDataNodeProperty() {
        }

        public override void TransferDataToPacket(DataPacket_c dataPacket) {
        }

        public override void TransferDataFromPacket(DataPacket_c dataPacket) {
        }
        #endregion
    }
}
