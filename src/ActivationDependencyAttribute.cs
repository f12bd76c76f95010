using SolidCore;
using System;
using System.Reflection;

namespace Controls
{
	/// <summary>
	/// Base for attributes that activate or deactivate a binding's node from a packet property. The
	/// property is resolved once, at construction.
	/// </summary>
	public abstract class ActivationDependencyAttribute : DependencyAttribute
	{
		protected DataNodeKey_c m_key;
		protected PropertyInfo m_propertyInfo;

		// Constructor ------------------------------------------------------
		public ActivationDependencyAttribute(Type dataPacketType,
											string propertyPath)
		{
			m_key = new DataNodeKey_c(dataPacketType,
				propertyPath, typeof(LeafNodeAttribute));
			m_propertyInfo = new PacketPropertyFinder_c(m_key.DataPacketType,
														m_key.Leaf).LeafProperty;
		}

		public override void ApplyAttribute(RootGroupAttribute root,
													BindingNode_c node)
		{
			Binding = node;
			// Registers with the node so the node's attribute asks shouldActivate later.
			node.AddDependencyAttribute(this);
		}

		public abstract bool shouldActivate(DataPacket_c dataPacket);
	}
}
