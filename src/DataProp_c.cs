using System;
using System.Reflection;

namespace Controls
{
    //<summary>
    //  Class that pairs dataType with propInfo, one of the datatype's properties
    //</summary>
    internal class DataProp_c
    {
        /// <summary>
        /// The type is kept apart from the property because the property may be declared on a base
        /// type of m_type.
        /// </summary>
        private Type m_type;
        private PropertyInfo m_prop;

        public DataProp_c(Type dataType, PropertyInfo propInfo)
        {
            m_type = dataType;
            m_prop = propInfo;
        }

        public Type DataType
        {
            get
            {
                return m_type;
            }
        }

        public PropertyInfo Property
        {
            get
            {
                return m_prop;
            }
        }
    }
}
