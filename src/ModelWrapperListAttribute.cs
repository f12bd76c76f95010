/*
 * Wraps one data packet type in a selection set and fills its selection list at once from the
 * whole packet or from one property path.
 */
using System;
using CmdInterface;

namespace Controls
{
	public class ModelWrapperListAttribute : ModelWrapperSetAttribute
	{
		public ModelWrapperListAttribute(Type dataPacketType, string propertyPath, int selectionListOrder)
			: base(new Type[] { dataPacketType }, propertyPath, selectionListOrder)
		{
			ProcessSelections();
		}
		
		public override void ProcessSelections()
		{
			Type packetType = NodeKey.DataPacketType;
			string packetPath = NodeKey.DataPath;

			SelectionList_c valList = SelSet[packetType];

			// An empty path or "ActivePacket" selects from the whole packet, and any other path
			// selects for that property.
			if (packetPath == "" || packetPath == "ActivePacket")
				valList.ProcessSelections(packetType);
			else
				valList.ProcessSelectionsForProperty(packetType, packetPath);
		}
	}
}
