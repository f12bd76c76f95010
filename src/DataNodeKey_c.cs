/*
 * Identifies one bound data item by the data packet type, a dotted property path, an attribute
 * type and an item index. Equals and GetHashCode use only those four values, so a key can be used
 * to look items up in hash-based collections. The path accessors split the dotted path into
 * parent, full parent and leaf parts. ResourceName builds its text from the packet type name and
 * caches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Controls
{
  public class DataNodeKey_c
  {
    /// <summary>
    /// The attribute type is required and the constructor throws ApplicationException when it is
    /// null. The packet type may be null, and Equals and GetHashCode handle that case.
    /// </summary>
    public DataNodeKey_c(System.Type dataPacketType, string propertyPath, System.Type attributeType)
    {
      m_attributeType = attributeType;
      m_dataPacketType = dataPacketType;
      m_propertyPath = propertyPath;

      if (m_attributeType == null)
        throw new System.ApplicationException(string.Format("Attribute types must be defined: {0}", this));
    }

    /// <summary>
    /// The copy takes the parent attribute type, attribute type, packet type, path and item index.
    /// The copy starts with DataProperty null, so its UniqueName is just the index until a property
    /// is assigned. Its resource name is rebuilt on first read.
    /// </summary>
    public DataNodeKey_c(DataNodeKey_c d)
    {
      m_parentAttrType = d.m_parentAttrType;
      m_attributeType = d.m_attributeType;
      m_dataPacketType = d.m_dataPacketType;
      m_propertyPath = d.m_propertyPath;
      m_itemIndex = d.m_itemIndex;
    }

    /// <summary>
    /// Neither ParentAttrType nor DataProperty takes part in Equals or GetHashCode, so changing
    /// them never moves a key in a hash table.
    /// </summary>
    public Type ParentAttrType
    {
      get { return m_parentAttrType; }
      set { m_parentAttrType = value; }
    }

    public int ItemIndex
    {
      get { return m_itemIndex; }
      set { m_itemIndex = value; }
    }

    public Type AttributeType
    {
      get { return m_attributeType; }
      set { m_attributeType = value; }
    }

    public Type DataPacketType
    {
      get { return m_dataPacketType; }
      set { m_dataPacketType = value; }
    }

    public string ResourceName
    {
      // The name is built once, while the cache still holds "", and reused after that. The packet
      // type's full name has "SolidCore." removed and '+' turned into '.', so a nested type
      // SolidCore.A+B gives "A.B". This throws if the packet type is null.
      get { if (m_resourceName == "") { m_resourceName = m_dataPacketType.ToString(); m_resourceName = m_resourceName.Replace("SolidCore.", ""); m_resourceName = m_resourceName.Replace('+', '.'); } return m_resourceName; }
        
      }

    public string DataPath
    {
      get { return m_propertyPath; }
    }

    public PropertyInfo DataProperty
    {
      get { return m_dataProperty; }
      set { m_dataProperty = value; }
    }

    public string UniqueName
    {
      // With no DataProperty the null-conditional part adds nothing, so index 3 gives just "3".
      get { return m_dataProperty?.ToString() + m_itemIndex.ToString(); }
    }

    public string ParentPath
    {
        get
        {
            if (!m_propertyPath.Contains("."))
            {
                return "";
            }

            // Cuts at the first dot, so "a.b.c" gives "a". A path with no dot gives "".
            return m_propertyPath.Remove(m_propertyPath.IndexOf("."));
        }
    }

    public string FullParentPath
    {
        get
        {
            if (!m_propertyPath.Contains("."))
            {
                return m_propertyPath;
            }

            // Cuts at the last dot, so "a.b.c" gives "a.b". A path with no dot is returned whole.
            return m_propertyPath.Remove(m_propertyPath.LastIndexOf("."));
        }
    }

    public string Leaf
    {
        get
        {
            if (!m_propertyPath.Contains("."))
            {
                return m_propertyPath;
            }

            // Keeps everything after the first dot, so "a.b.c" gives "b.c", not only "c".
            return m_propertyPath.Substring(m_propertyPath.IndexOf(".") + 1);
        }
    }


    public override bool Equals(object obj)
    {
      DataNodeKey_c d2 = obj as DataNodeKey_c;
      if (d2 == null)
        return false;

      if (d2.m_itemIndex != m_itemIndex)
        return false;

      // Exactly one of the two packet types is null, so the keys differ.
      if (m_dataPacketType == null && d2.m_dataPacketType != null || m_dataPacketType != null && d2.m_dataPacketType == null)
        return false;

      if (m_dataPacketType == null && d2.m_dataPacketType == null)
        return m_propertyPath.Equals(d2.m_propertyPath) && m_attributeType.Equals(d2.m_attributeType);

      return m_propertyPath.Equals(d2.m_propertyPath) && m_dataPacketType.Equals(d2.m_dataPacketType) && m_attributeType.Equals(d2.m_attributeType);
    }


    /// <summary>
    /// XORs the same four values that Equals compares, with a null type counted as 0. Equal keys
    /// therefore always hash alike.
    /// </summary>
    public override int GetHashCode()
    {
      int nameHash = m_propertyPath.GetHashCode();
      int packetHash = m_dataPacketType == null ? 0 : m_dataPacketType.GetHashCode();
      int attrHash = m_attributeType == null ? 0 : m_attributeType.GetHashCode();
      int ndx = m_itemIndex.GetHashCode();
      int ret = packetHash ^ nameHash ^ attrHash ^ ndx;
      return ret;
    }

    public override string ToString()
    {
      return string.Format("{0}:{1}", m_propertyPath, m_dataPacketType);
    }

    /// <summary>
    /// An empty string means the resource name has not been built yet.
    /// </summary>
    private string     m_resourceName = "";
    private string     m_propertyPath = "";
    private PropertyInfo  m_dataProperty;
    private Type       m_parentAttrType;
    private Type       m_attributeType;
    private Type       m_dataPacketType;
    private int       m_itemIndex;
  }
}
