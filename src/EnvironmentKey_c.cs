/*
 * Builds a settings and registry key name from a data packet type and a property path. Value joins
 * the type's full name and the path and strips every '.' and '+' to give one flat string. Equality
 * and hashing compare the path and the packet type, with a null type matching only another null
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Controls
{
  public class EnvironmentKey_c
  {
    public EnvironmentKey_c(System.Type dataPacketType, string propertyPath)
    {
      m_dataPacketType = dataPacketType;
      m_uniqueID = propertyPath;
    }

    public string PropertyPath
    {
      get { return m_uniqueID; }
    }

    /// <summary>
    /// For example, type N.T+U with path "a.b" gives "NTUab". Every dot is removed first, then
    /// every plus. The two parts are joined with no separator.
    /// </summary>
    public string Value
    {
      get
      {
        string ret = m_dataPacketType.ToString() + m_uniqueID;
        while (ret.Contains("."))
        {
          int p = ret.IndexOf(".");
          string s1 = ret.Remove(p);
          string s2 = ret.Substring(p + 1);
          ret = s1 + s2;
        }

        while (ret.Contains("+"))
        {
          int p = ret.IndexOf("+");
          string s1 = ret.Remove(p);
          string s2 = ret.Substring(p + 1);
          ret = s1 + s2;
        }

        return ret;
      }
    }

    public override bool Equals(object obj)
    {
      EnvironmentKey_c e2 = obj as EnvironmentKey_c;
      if (e2 == null)
        return false;

      if (m_dataPacketType == null && e2.m_dataPacketType != null || m_dataPacketType != null && e2.m_dataPacketType == null)
        return false;

      if (m_dataPacketType == null && e2.m_dataPacketType == null)
        return m_uniqueID.Equals(e2.m_uniqueID);

      return m_uniqueID.Equals(e2.m_uniqueID) && m_dataPacketType.Equals(e2.m_dataPacketType);
    }


    /// <summary>
    /// XOR of the path hash and the type hash, with null counted as 0. This uses the same fields as
    /// Equals.
    /// </summary>
    public override int GetHashCode()
    {
      int nameHash = m_uniqueID.GetHashCode();
      int packetHash = m_dataPacketType == null ? 0 : m_dataPacketType.GetHashCode();
      int ret = packetHash ^ nameHash;
      return ret;
    }

    private string     m_uniqueID;
    private System.Type m_dataPacketType;
  }
}
