using System;
using System.Collections.Generic;

namespace Controls
{
    /// <summary>
    /// Stands on a property for one attribute per concrete subclass of a base type, so a property
    /// path shared by a family of packet types is declared once.
    /// </summary>
    public abstract class UiAllSubClassAttrs : UiAttribute
    {
        private Type m_baseType;
        private string m_packetPropertyPath;

        public UiAllSubClassAttrs(Type baseType, string packetPropertyPath)
        {
            m_baseType = baseType;
            m_packetPropertyPath = packetPropertyPath;
        }

        public abstract UiAttribute CreateAttr(Type subClass, string path);

        /// <summary>
        /// Subclasses are looked for in the base type's assembly; abstract ones and the base type
        /// itself get no attribute.
        /// </summary>
        public List<UiAttribute> CreateAttrs()
        {
            List<UiAttribute> attrs = new List<UiAttribute>();
            foreach (Type subClass in m_baseType.Assembly.GetTypes())
            {
                if (!subClass.IsAbstract && subClass.IsSubclassOf(m_baseType))
                {
                    attrs.Add(CreateAttr(subClass, m_packetPropertyPath));
                }
            }
            return attrs;
        }
    }
}
