/*
 * Base for attributes that switch a binding's enabled state from a data packet property. The
 * constructor resolves the path to a leaf key and a PropertyInfo. ApplyAttribute then records the
 * binding node and registers this attribute with it, and subclasses read the property in
 * setEnable.
 */
using SolidCore;
using System;
using System.Reflection;
using System.Windows;

namespace Controls
{
	public abstract class EnableDependencyAttribute : DependencyAttribute
	{
		protected BindingNode_c m_binding;
		protected DataNodeKey_c m_key;
		protected PropertyInfo m_propertyInfo;

		// Constructor ------------------------------------------------------
		public EnableDependencyAttribute(Type dataPacketType,
											string propertyPath)
		{
			// Calls the virtual SetupProperty, so an override runs before the subclass constructor
			// body sets its own fields.
			SetupProperty(dataPacketType, propertyPath);
		}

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

		public abstract void setEnable(DataPacket_c dataPacket);
	}
}
