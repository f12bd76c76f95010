using System;
using System.Collections.Generic;
using System.ComponentModel;
using CmdInterface;
using SolidCore;
using EnvironmentCore;

namespace Controls
{
    /// <summary>
    /// Description of RootGroupAttribute.
    /// </summary>
    public class RootGroupAttribute : DataGroupAttribute
    {
        private bool m_debugControls = false;  // Specifies whether controls are borders are shown
        private List<Type> m_classOrder = new List<Type>(8);

        public class DataNodeDictionary : Dictionary<DataNodeKey_c, DataAttribute> { }
        private DataNodeDictionary m_dataNodes = new DataNodeDictionary();

        #region Constructor
        /// <summary>
        /// The root binds to DataPacket_c itself with an empty path, so it sits above every packet
        /// group.
        /// </summary>
        public RootGroupAttribute() : base(typeof(DataPacket_c), "", typeof(RootGroupAttribute)) { }
        #endregion

        /// <summary>
        /// The root stands for every packet and names no property of one.
        /// </summary>
        protected override void setupDataNodeProperty() { }

        #region Variables

        public DataNodeDictionary NodeDictionary { get { return m_dataNodes; } }

        #endregion

        /// <summary>
        /// Allow to find explicitly added type or default to hierarchy one.
        /// </summary>
        public DataGroupAttribute ParentNode(DataNodeKey_c nodeKey)
        {
            // A null key or one not registered falls back to the root, so callers always get a
            // group.
            if (nodeKey != null && NodeDictionary.ContainsKey(nodeKey)) {
                // An entry that is not a DataGroupAttribute comes back as null here, not as the
                // root.
                return NodeDictionary[nodeKey] as DataGroupAttribute;
            } else {
                return this;
            }
        }

        /// <summary>
        /// Explicitly added parent type only.
        /// </summary>
        public DataGroupAttribute ExplicitParentNode(DataNodeKey_c nodeKey)
        {
            // Unlike ParentNode, this returns null when no explicit entry exists, letting callers
            // tell the root fallback apart.
            if (nodeKey != null && NodeDictionary.ContainsKey(nodeKey)) {
                return (NodeDictionary[nodeKey] as DataGroupAttribute);
            } else {
                return null;
            }
        }

        public bool DebugControls { get { return m_debugControls; } set { m_debugControls = value; } }

    }
}
