/*
 * Binds a modal data group to one data packet, which it creates from the given packet type when it
 * is constructed. Requests for that packet type copy values or states into the leaf children,
 * activate them and pick an active selection. Data-changed notices climb the parent chain until a
 * group whose parent is the root raises DataChanged. When its packet is replaced, the group moves
 * its subscription, its packet and its children's packet hooks to the new one.
 */
using System;
using SolidCore;

namespace Controls
{
    public class PacketGroupAttribute : ModalGroupAttribute
    {
        /// <summary>
        /// The packet this group reads and writes; set in Initialize and swapped by
        /// LocalPacketReplaced.
        /// </summary>
        protected DataPacket_c m_dataPacket;
        /// <summary>
        /// Created once, on the first AddChild, and kept so the same delegate can be unsubscribed
        /// from a replaced packet.
        /// </summary>
        private ReplacePacketEventHandler m_replacePacketHandler;

        /// <summary>
        /// Every constructor runs Initialize, so building a group with a type that does not derive
        /// from DataPacket_c throws at once.
        /// </summary>
        public PacketGroupAttribute(Type dataPacketType)
            : base(dataPacketType, "", typeof(PacketGroupAttribute))
        {
            Initialize(dataPacketType);
        }

        public PacketGroupAttribute(Type dataPacketType, String propertyPath)
            : base(dataPacketType, propertyPath, typeof(PacketGroupAttribute))
        {
            Initialize(dataPacketType);
        }

        public PacketGroupAttribute(Type dataPacketType, String propertyPath, Type classType)
            : base(dataPacketType, propertyPath, classType)
        {
            Initialize(dataPacketType);
        }

        /// <summary>
        /// Empty override, so the base setup step does nothing for packet groups.
        /// </summary>
        protected override void setupDataNodeProperty()
        {
        }

        private void Initialize(Type dataPacketType)
        {
            // IsSubclassOf is false for DataPacket_c itself, so passing the base type also throws;
            // Activator needs the subclass to have a public parameterless constructor.
            if (dataPacketType.IsSubclassOf(typeof(DataPacket_c)))
            {
                m_dataPacket = Activator.CreateInstance(dataPacketType) as DataPacket_c;
            }
            else
            {
                throw new ApplicationException(string.Format("{0} is  not a subclass of {1}", dataPacketType.ToString(), typeof(DataPacket_c).ToString()));
            }
        }

        public override DataGroupAttribute FindParentNode(RootGroupAttribute root)
        {
            // A parent already set wins over any dictionary lookup.
            if (Parent != null) return Parent;
            // First looks for a container keyed by the type that declares the packet type, which
            // is null when the packet type is not nested.
            DataNodeKey_c nk = new DataNodeKey_c(NodeKey.DataPacketType.DeclaringType, NodeKey.DataPath, typeof(ModalGroupContainerAttribute));
            if (root.NodeDictionary.ContainsKey(nk))
            {
                return root.NodeDictionary[nk] as DataGroupAttribute;
            }
            else
            {
                // Falls back to a container keyed with no packet type. A container found there
                // that has this group's own packet type is skipped, and the root becomes the
                // parent.
                nk = new DataNodeKey_c(null, NodeKey.DataPath, typeof(ModalGroupContainerAttribute));
                if (root.NodeDictionary.ContainsKey(nk))
                {
                    DataGroupAttribute grp = root.NodeDictionary[nk] as DataGroupAttribute;
                    if (grp.NodeKey.DataPacketType != this.NodeKey.DataPacketType)
                    {
                        return grp;
                    }
                }
                return root;
            }
        }

        public override bool modalGroupForPacketType(Type t)
        {
            // Exact type match, so a subclass of this group's packet type does not count.
            return DataPacket.GetType() == t;
        }

        public override bool PacketArrayMember
        {
            get { return m_packetArrayMember; }
            set { m_packetArrayMember = value; }
        }

        private bool m_packetArrayMember;

        public override DataPacket_c DataPacket
        {
            get { return m_dataPacket; }
        }

        public override void ClearAll()
        {
            DataPacket.ClearAll();
            base.ClearAll();
        }

        public override PacketGroupAttribute RootPacketAttribute()
        {
            // Only a group whose packet reports IsRootPacket answers for the root.
            if (m_dataPacket.IsRootPacket)
                return this;
            else
                return null;

        }

        public override PacketGroupAttribute MainPacketAttribute()
        {
            // The root check comes first, so a root packet that is also a MainDataPacket_c defers
            // to the base lookup.
            if (m_dataPacket.IsRootPacket)
                return base.MainPacketAttribute();
            else if (m_dataPacket is MainDataPacket_c)
                return this;
            else
                return null;
        }

        public override DataPacket_c OnOk()
        {
            return m_dataPacket;
        }

        
        public override PacketGroupAttribute ParentPacketGroup
        {
            get
            {
                // A packet group is its own packet group, so lookups from its children stop here.
                return this;
            }
        }

        public string Name
        {
            get
            {
                return DataPacket.GetType().ToString();
            }
        }

        public bool IsRootPacketGroup
        {
            get
            {
                // Depends on where the group sits in the tree, not on the packet's IsRootPacket
                // flag.
                if ((Parent != null) && (Parent is RootGroupAttribute)) return true;
                return false;
            }
        }

        public override void activateAttributeNodesFromRequest(DataPacket_c packet, bool transferValues)
        {
            // Only an exact type match loads and activates this group; the base call below runs in
            // every case so the request still reaches other nodes.
            if (packet.GetType() == DataPacket.GetType())
            {
                if (transferValues)
                {
                    TransferDataFromPacket(packet);
                }
                else
                {
                    TransferStatesFromPacket(packet);
                }
                ActivateAttributeNode(true);
            }
            base.activateAttributeNodesFromRequest(packet, transferValues);
        }

        public override void TransferDataFromPacket(DataPacket_c dataPacket)
        {
            foreach (var attr in FilteredAttrs<LeafNodeAttribute>())
            {
                // Each leaf is enabled before it reads from the packet, so a previously disabled
                // leaf takes part again.
                attr.Enabled = true;
                attr.TransferDataFromPacket(dataPacket);
            }
        }
        public override void TransferStatesFromPacket(DataPacket_c dataPacket)
        {
            foreach (var attr in FilteredAttrs<LeafNodeAttribute>())
            {
                attr.Enabled = true;
                attr.TransferStatesFromPacket(dataPacket);
            }
        }

        public override void ActivateAttributeNode(bool state)
        {
            base.ActivateAttributeNode(state);
            foreach (var attr in FilteredAttrs<LeafNodeAttribute>())
            {
                attr.ActivateAttributeNode(state);
            }
            if (state)
            {
                SetActiveSelection();
                SetFocusForGroup();
            }
        }

        /// <summary>
        /// Works in three passes. The first clears every selection's active flag and returns false
        /// so that every one is visited. The second marks the first enabled selection whose binding
        /// has FirstSelection. Only if that finds nothing does the third mark the first enabled
        /// selection. Example: A disabled with FirstSelection, then B and C enabled: pass two finds
        /// nothing, so B becomes active.
        /// </summary>
        public void SetActiveSelection()
        {
            FilterAttrs<SelectionAttribute>(attr =>
            {
                (attr.Binding as SelectionBinding_c).ActiveSelection = false;
                return false;
            });
            if (FilterAttrs<SelectionAttribute>(attr =>
            {
                if (attr.Enabled)
                {
                    SelectionBinding_c selBinding = attr.Binding as SelectionBinding_c;
                    if (selBinding.FirstSelection)
                    {
                        selBinding.ActiveSelection = true;
                        return true;
                    }
                }
                return false;
            }) == null)
            {
                FilterAttrs<SelectionAttribute>(attr =>
                {
                    if (attr.Enabled)
                    {
                        (attr.Binding as SelectionBinding_c).ActiveSelection = true;
                        return true;
                    }
                    return false;
                });
            }
        }

        /// <summary>
        /// A selection without focus lets activation go on. A focused one holds focus while it is
        /// unsatisfied or still allows more choices. Otherwise it asks for the next child to be
        /// activated; other attributes go to the base.
        /// </summary>
        protected override bool ActivateSelAttr(DataAttribute attr, ref bool activateNextChild)
        {
            SelectionAttribute selAttr = attr as SelectionAttribute;
            if (selAttr != null)
            {
                if (selAttr.HasFocus)
                {
                    if (!selAttr.IsSatisfied(NodeKey.DataPacketType) || selAttr.AllowsMoreSelections(NodeKey.DataPacketType))
                    {
                        return false;
                    }
                    activateNextChild = true;
                }
                else return true;
                return true;
            }
            return base.ActivateSelAttr(attr, ref activateNextChild);
        }

        public override bool HasMinimumData()
        {
            // Any child selection that is not satisfied for this packet type fails the check
            // before the base rules are consulted.
            foreach (DataAttribute attr in this.ChildAttributes)
            {
                SelectionAttribute selAttr = attr as SelectionAttribute;
                if (selAttr != null)
                    if (!selAttr.IsSatisfied(NodeKey.DataPacketType)) return false;
            }
            return base.HasMinimumData();
        }

        public override void AddChild(DataAttribute child)
        {
            base.AddChild(child);

            // Each added child is hooked to the current packet, and the group subscribes to
            // replacement only once, however many children are added.
            child.EnsurePacketChangedEventHandler(DataPacket);
            if (m_replacePacketHandler == null)
            {
                m_replacePacketHandler = new ReplacePacketEventHandler(LocalPacketReplaced);
                DataPacket.ReplacePacket += m_replacePacketHandler;
            }
        }

        /// <summary>
        /// The subscription moves to the new packet so that later replacements are still seen, and
        /// this group then holds the new packet, whose changes its children now hear.
        /// </summary>
        private void LocalPacketReplaced(DataPacket_c oldPacket, DataPacket_c newPacket)
        {
            oldPacket.ReplacePacket -= m_replacePacketHandler;
            newPacket.ReplacePacket += m_replacePacketHandler;
            m_dataPacket = newPacket;
            foreach (DataAttribute child in ChildAttributes)
            {
                child.EnsurePacketChangedEventHandler(newPacket);
            }
        }

        public override void NotifyDataChanged(DataAttribute sentBy, Type packetType)
        {
            if (IsRootPacketGroup)
            {
                // The path stays null when no sender is given; with no subscribers the event is
                // skipped.
                String dPath = null;
                if (sentBy != null)
                {
                    dPath = sentBy.NodeKey.DataPath;
                }
                DataChanged?.Invoke(this, dPath);
            }
            else
            {
                // Non-root groups pass the notice up unchanged until a group whose parent is the
                // root raises the event.
                Parent.NotifyDataChanged(sentBy, packetType);
            }
        }

        public event DataChangedEventHandler DataChanged;

        public override void TransferDataToPacket(DataPacket_c dataPacket)
        {
            // Unlike the transfers from the packet, this writes through every child, not only leaf
            // nodes, and does not change Enabled.
            foreach (DataAttribute attr in this.ChildAttributes)
            {
                attr.TransferDataToPacket(dataPacket);
            }
        }
    }
}
