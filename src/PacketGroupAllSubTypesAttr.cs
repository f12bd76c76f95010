/*
 * Creates a PacketGroupAttribute for the subclass and path given to CreateAttr, after passing base
 * type and path to UiAllSubClassAttrs.
 */
using System;

namespace Controls {
	public class PacketGroupAllSubTypesAttr : UiAllSubClassAttrs
	{
		public PacketGroupAllSubTypesAttr(Type baseType, string packetPropertyPath) : base(baseType, packetPropertyPath)
		{
		}
		public override UiAttribute CreateAttr(Type subClass, string path)
		{
			return new PacketGroupAttribute(subClass, path);
		}
        
	}
}
