/*
 * Enables the binding when the first packet property is null. For a non-null value, it enables the
 * binding only when a second packet property, named by the valid method path, returns true.
 */
using SolidCore;
using System;

namespace Controls
{
	public class SelectionbasedEnableDependencyAttribute
								: EnableDependencyAttribute
	{

		protected string m_validMethod;
		protected Type m_dataPacketType;
		
		// Constructor ------------------------------------------------------
		public SelectionbasedEnableDependencyAttribute(Type dataPacketType,
			string propertyPath, string validMethod)
			: base(dataPacketType, propertyPath)
		{
			m_validMethod = validMethod;
			m_dataPacketType = dataPacketType;
		}

		public override void setEnable(DataPacket_c dataPacket)
		{
			bool enable = true;

			var packetValue =
				m_propertyInfo.GetGetMethod().Invoke(dataPacket, null);
			if (packetValue != null)
			{
				// The second path is resolved against the packet type given at construction each
				// time setEnable runs.
				DataNodeKey_c key =
					new DataNodeKey_c(m_dataPacketType, m_validMethod,
					typeof(LeafNodeAttribute));
				// Equals(true) is false for a false or non-bool result, which disables the
				// binding.
				if (new PacketPropertyFinder_c(key.DataPacketType,
					key.Leaf)
					.LeafProperty.GetGetMethod().Invoke(dataPacket,
					null).Equals(true))
				{
					enable = true;
				}
				else
				{
					enable = false;
				}
			}
			m_binding.Enabled = enable;
		}
	}
}
