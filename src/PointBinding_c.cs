/*
 * Binds a CorePoint_s to a packet property through reflection. Value holds only a display string,
 * while Point holds the data and raises a change notice for Value when it is set. The settings and
 * registry transfers do nothing.
 */
using System;
using System.Windows;
using System.Reflection;
using SolidCore;
using CmdInterface;

namespace Controls
{
	public class PointBinding_c : ValueBinding_c
	{
		SolidCore.CorePoint_s m_point;
		string m_string = "Point";
		
		public PointBinding_c() : base(true) { }

		public override string Value
		{
			get { return m_string; }
			set
			{
				m_string = value;
			}
		}

		public CorePoint_s Point
		{
			get { return m_point; }
			set
			{
				m_point = value;
				// The notice names Value, not Point, so listeners bound to Value refresh when the
				// point changes.
				NotifyPropertyChanged("Value");
			}
		}

		public override void TransferParameterToPacket(MethodInfo setMethod, object dataPacket)
		{
			setMethod.Invoke(dataPacket, new object[] { m_point });
		}

		public override void TransferParameterFromPacket(MethodInfo getMethod, object dataPacket)
		{
			Object dataValue = getMethod.Invoke(dataPacket, null);
			// A returned value of another type, or null, leaves the stored point as it was.
			if(dataValue is CorePoint_s)
				m_point = dataValue as CorePoint_s;
		}
		public override void TransferParameterToSettings(EnvironmentKey_c key)		{ }
		public override void TransferParameterFromSettings(EnvironmentKey_c key)	{ }
		public override void TransferParameterToRegistry(RegistryEnvironmentKey_c key) { }
		public override void TransferParameterFromRegistry(RegistryEnvironmentKey_c key) { }
	}
}
