/*
 * Builds a backslash-separated registry subkey path from a packet path and a property path. Value
 * equality lets the key be used in dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Controls
{
	public class RegistryEnvironmentKey_c
	{
		string m_dataPacketPath;
		string m_uniqueID;

		public RegistryEnvironmentKey_c(string dataPacketPath, string propertyPath)
		{
            m_dataPacketPath = dataPacketPath;
			m_uniqueID = propertyPath;
		}
		public string PropertyPath	{ get { return m_uniqueID; } }
		public string Value
		{
			get
			{
				string result;
				// A null packet path concatenates as empty, so the result then starts with a
				// backslash.
				result = m_dataPacketPath + "\\";
				result += m_uniqueID;

				// Each '.' becomes a backslash, so packet path "A.B" with property "C.D" gives
				// "A.B\C.D" and then "A\B\C\D".
				while (result.Contains("."))
				{
					int ptPos = result.IndexOf(".");
					string str1 = result.Remove(ptPos) + @"\";
					string str2 = result.Substring(ptPos + 1);
					result = str1 + str2;

				}

				// '+', which Type.ToString() puts between nested type names, is split the same
				// way.
				while (result.Contains("+"))
				{
					int ptPos = result.IndexOf("+");
					string str1 = result.Remove(ptPos) + @"\";
					string str2 = result.Substring(ptPos + 1);
					result = str1 + str2;

				}

				return result;
			}
		}

		public override bool Equals(object obj)
		{
			RegistryEnvironmentKey_c key = obj as RegistryEnvironmentKey_c;
			if (key == null)
				return false;
			// Keys match only if their packet paths are both null or equal and their property
			// paths are equal.
			if ((m_dataPacketPath == null && key.m_dataPacketPath != null) || (m_dataPacketPath != null && key.m_dataPacketPath == null))
				return false;
			if (m_dataPacketPath == null && key.m_dataPacketPath == null)
				return m_uniqueID.Equals(key.m_uniqueID);

			return ((m_uniqueID.Equals(key.m_uniqueID)) && (m_dataPacketPath.Equals(key.m_dataPacketPath)));
		}

		public override int GetHashCode()
		{
			int	result = m_uniqueID.GetHashCode();
			// A null packet path hashes as 0, in step with the null handling in Equals.
			return (m_dataPacketPath == null ? 0 : m_dataPacketPath.GetHashCode()) ^ result;
		}
	}
}
