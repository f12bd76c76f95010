/*
 * Base for attributes that set a binding's visibility from a data packet property. The constructor
 * resolves the path to a leaf key and its PropertyInfo. ApplyAttribute records the node and
 * registers this attribute with it, and subclasses compute visibility in setVisibility.
 */
using SolidCore;
using System;
using System.Reflection;
using System.Windows;

namespace Controls
{
	public abstract class VisibilityDependencyAttribute : DependencyAttribute
	{
		protected BindingNode_c m_binding;
		protected DataNodeKey_c m_key;
		protected PropertyInfo m_propertyInfo;

		// Constructor ------------------------------------------------------
		public VisibilityDependencyAttribute(Type dataPacketType,
											string propertyPath)
		{
			SetupProperty(dataPacketType, propertyPath);
		}

		/// <summary>
		/// Called from the constructor and virtual, so an override can replace both the key's node
		/// type and the property resolution.
		/// </summary>
		protected virtual void SetupProperty(Type dataPacketType,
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
			m_binding = node;
			node.AddDependencyAttribute(this);
		}

		public abstract void setVisibility(DataPacket_c dataPacket);
	}
}
