/*
 * Base for turning a dotted property path on a type into an ordered list of DataProp_c entries.
 * Subclasses set PacketType and Path, implement scanProperties and add its results to
 * DataProperties, while getProperty does the lookup for each segment.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Controls
{
    /// <summary>
    /// Description of PropertyFinder_c.
    /// </summary>
    abstract class PropertyFinder_c
    {
        #region Constructor

        public PropertyFinder_c()
        {
        }

        #endregion
        #region Protected Methods

        protected abstract IEnumerable<DataProp_c> scanProperties();

        #endregion
        #region Member Variables

        public class DataProps : List<DataProp_c> {}
        private Type m_type;
        private string m_path;
        private DataProps m_properties = new DataProps();

        #endregion
        #region Properties

        protected Type PacketType { 
            get { return m_type; } 
            set { m_type = value; } 
        }
        protected string Path {
            get { return m_path; }
            set { m_path = value; }
        }
        /// <summary>
        /// The last entry is the leaf. With an empty list the index is -1 and the List indexer
        /// throws.
        /// </summary>
        public PropertyInfo LeafProperty { get { return m_properties[m_properties.Count - 1].Property; } }
        public DataProps DataProperties {
            get { return m_properties;}
            set { m_properties = value;}
        }
        protected PropertyInfo getProperty(Type dataType, string name) { 
            // Matches the exact, case-sensitive name among the type's public properties and
            // returns the first hit. When nothing matches it throws instead of returning null.
            foreach (PropertyInfo p in dataType.GetProperties()) { 
                if (p.Name == name) { 
                    return p;
                }
            }
            throw new ApplicationException(string.Format("Failed to find property {0} in {1}",
                                                         name,
                                                         dataType.ToString()));
        }

        #endregion
    }
}
