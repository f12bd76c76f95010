/*
 * Activates a binding only when an integer packet property equals one of a fixed set of allowed
 * values.
 */
using SolidCore;
using System;
using System.Reflection;

namespace Controls
{
	public class ActivationDependencyRangeAttribute : ActivationDependencyAttribute
	{
		protected int[] rangeOfValues;

		// Constructor ------------------------------------------------------
		public ActivationDependencyRangeAttribute(Type dataPacketType,
											string propertyPath, int[] valuerange)
											: base(dataPacketType, propertyPath)
		{
			// The allowed values are copied, so later changes to the caller's array don't alter
			// the check.
			int valueLength = valuerange.GetLength(0);
			rangeOfValues = new int[valueLength];
			valuerange.CopyTo(rangeOfValues, 0);
		}

		public override bool shouldActivate(DataPacket_c dataPacket)
		{
			int packetValue =
				(int)m_propertyInfo.GetGetMethod().Invoke(dataPacket, null);

			// Linear scan; an empty set never activates. For example, with the set {1, 3}, a value
			// of 3 returns true and a value of 2 returns false.
			foreach (int range in rangeOfValues)
			{
				if (packetValue == range)
				{
					return true;
				}
			}
		
			return false;
		}
	}
}
