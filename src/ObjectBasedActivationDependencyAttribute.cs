/*
 * Reports activation only when the packet property returns a non-null object; the value and its
 * type are otherwise ignored.
 */
using SolidCore;
using System;

namespace Controls
{
	public class ObjectBasedActivationDependencyAttribute
							: ActivationDependencyAttribute
	{
		// Constructor ------------------------------------------------------
		public ObjectBasedActivationDependencyAttribute(Type dataPacketType,
									string propertyPath)
									: base(dataPacketType, propertyPath) { }

		public override bool shouldActivate(DataPacket_c dataPacket)
		{
			return
			((m_propertyInfo.GetGetMethod().Invoke(dataPacket, null)) != null);
		}
	}
}
