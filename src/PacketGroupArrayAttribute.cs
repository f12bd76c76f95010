using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using SolidCore;

namespace Controls
{

    //-----------------------------------------------------------------------------------------
    //	Class:
    //		PacketGroupArrayAttribute

    public class PacketGroupArrayAttribute : ModalGroupAttribute
    {
        private PacketGroupAttribute m_activeChild;
        private List<Type> m_packetTypes = new List<Type>();

        /// <summary>
        /// The first entry in dataPacketTypes becomes this node's own packet type, so the array
        /// must hold at least one type. An empty array throws before any type is stored.
        /// </summary>
        public PacketGroupArrayAttribute(Type[] dataPacketTypes, string propertyPath) : base(dataPacketTypes[0], propertyPath, typeof(PacketGroupArrayAttribute))
        {
            m_packetTypes.AddRange(dataPacketTypes);
        }

        /// <summary>
        /// The path names the parent packet's property, which the member packet types do not have.
        /// </summary>
        protected override void setupDataNodeProperty()
        {
        }


        // -------------------------------------------------------------
        //			p u b l i c   F u n c t i o n s 
        // -------------------------------------------------------------

        public void CreateChildPacketGroups(RootGroupAttribute rootGroupNode, PropertyInfo propInfo)
        {
            foreach (Type type in m_packetTypes)
            {
                // Each type is keyed by this node's data path and the PacketGroupAttribute node
                // kind. Types whose key is already in the root dictionary get no new group.
                DataNodeKey_c key = new DataNodeKey_c(type, NodeKey.DataPath, typeof(PacketGroupAttribute));
                if (!rootGroupNode.NodeDictionary.ContainsKey(key))
                {
                    PacketGroupAttribute packetGroup = DataGroupForType.Group(type, NodeKey.DataPath);
                    // Parent and the array-member flag are set before the group is handed to
                    // AddPacketAttribute, so the group is already marked when it is registered.
                    packetGroup.Parent = this;
                    packetGroup.PacketArrayMember = true;
                    UserInterface.AddPacketAttribute(propInfo, Binding, packetGroup);
                }
            }
        }

        public override DataGroupAttribute FindParentNode(RootGroupAttribute root)
        {
            // Looks for a ModalGroupContainerAttribute registered at the same data path with no
            // packet type. If none exists, the root itself becomes the parent.
            DataNodeKey_c key = new DataNodeKey_c(null, NodeKey.DataPath, typeof(ModalGroupContainerAttribute));
            if (root.NodeDictionary.ContainsKey(key))
            {
              return root.NodeDictionary[key] as DataGroupAttribute;
            }
            return root;
        }

        public override bool modalGroupForPacketType(Type t)
        {
            foreach (Type type in m_packetTypes)
            {
                if (type == t) return true;
            }
            return false;
        }



        // -------------------------------------------------------------
        //				P r o p e r t i e s
        // -------------------------------------------------------------


        public BoolBinding_c BoolNode
        {
            get
            {
                BoolBinding_c node = Binding as BoolBinding_c;
                if (node == null)
                {
                    // This node requires a BoolBinding_c, and any other binding throws here.
                    // ActivateAttributeNode reads this property, so it throws there too.
                    throw new System.ApplicationException(string.Format("Missing BoolBinding_c for this type {0} and this property {1}", NodeKey.DataPacketType, NodeKey.DataPath));
                }
                return node;
            }
        }

        public IEnumerable ChildGroups
        {
            get
            {
                foreach (DataAttribute child in ChildAttributes)
                {
                    // Children of other attribute kinds are skipped.
                    if (child is PacketGroupAttribute)
                        yield return child as PacketGroupAttribute;
                }
            }
        }

        public PacketGroupAttribute ActiveChild
        {
            set
            {
                m_activeChild = value;
            }

            get
            {
                // With no active child set, the first child becomes active. If that child is not a
                // PacketGroupAttribute, the result stays null and the lookup repeats on the next
                // read.
                if (m_activeChild == null && this.ChildAttributes.Count > 0)
                {
                    m_activeChild = ChildAttributes[0] as PacketGroupAttribute;
                }
                return m_activeChild;
            }
        }

        public override DataPacket_c DataPacket
        {
            get
            {
                if (ActiveChild == null)
                {
                    return null;
                }

                return ActiveChild.DataPacket;
            }
        }



        // -------------------------------------------------------------
        //				I n t e r f a c e   P o i n t s
        // -------------------------------------------------------------


        public override void activateAttributeNodesFromRequest(DataPacket_c packet, bool transferValues)
        {
            Type actChildType = null;
            // With no active child, actChildType stays null and every child is deactivated below.
            if (ActiveChild != null)
            {
                actChildType = ActiveChild.DataPacket.GetType();
            }

            // Children are switched off first and the active one on last, so exactly one child
            // ends up checked.
            foreach (PacketGroupAttribute child in ChildGroups)
            {
                if (child.DataPacket.GetType() != actChildType)
                {
                    child.ActivateAttributeNode(false);
                }
            }
            if (ActiveChild != null)
            {
                ActiveChild.ActivateAttributeNode(true);
            }

            // The base request handling runs only for packet types listed in this array.
            if (modalGroupForPacketType(packet.GetType()))
            {
                base.activateAttributeNodesFromRequest(packet, transferValues);
            }
        }

        public override void ActivateAttributeNode(bool state)
        {
            BoolNode.IsChecked = state;
            base.ActivateAttributeNode(state);
            // Switching off cascades to all children, but switching on activates no child here.
            if (state == false)
            {
                foreach (PacketGroupAttribute child in ChildGroups)
                {
                    child.ActivateAttributeNode(false);
                }
            }
        }

        //-----------------------------------------------------------------------------------------
        //	fn:	RequiresDeselection 
        //
        //	de:	1. Checks if a selection has already been used by the data packet, and need to
        //			 be deselected (can only have max of 8 selections)
        //		2. Populates deselect if tags are required for the selected objects

        public override bool RequiresDeselection(Request_c request, DataPacket_c packet, SelectionHandle_c hSelection, CmdInterface.SelectionHandleList_c deselectList)
        {
            // Calls from here down forward to ActiveChild and need at least one child; with none,
            // ActiveChild is null.
            return ActiveChild.RequiresDeselection(request, packet, hSelection, deselectList);
        }

        //-----------------------------------------------------------------------------------------
        //	fn:	OnNewSelection 
        //
        //	de:	Stores a selection handle from a new entity selection

        public override bool OnNewSelection(Request_c request, DataPacket_c packet, SelectionHandle_c hSelection, CmdInterface.SelectionHandleList_c deselectList)
        {
            return ActiveChild.OnNewSelection(request, packet, hSelection, deselectList);
        }



        //-----------------------------------------------------------------------------------------
        //	fn:	NotifyDataChanged 
        //
        //	de:	Called when the data has changed after the UpdateDataFlyouts have sent the data
        //		When data has changed for one of the group packets (not sent by the current packet)
        //		the active child is changed to the child that notified the parent of the change.

        public event PacketChangedEventHandler PacketTypeChanged;

        public override void NotifyDataChanged(DataAttribute sentBy, Type dataPacketType)
        {
            if (Enabled)
            {
                // The first child with minimum data decides which child is active, and later
                // children are not examined even when that first child is already active.
                foreach (PacketGroupAttribute packetAttr in this.FilteredAttrs<PacketGroupAttribute>())
                {
                    if (packetAttr.HasMinimumData())
                    {
                        if (packetAttr.DataPacket.GetType() != ActiveChild.DataPacket.GetType())
                        {
                            // Another child packet type has received changes, make that packet type the ActiveChild
                            changeActiveChild(packetAttr, false);
                        }
                        break;
                    }
                }
                // The parent receives the active child's packet type, not the type passed in, so
                // it may differ from dataPacketType after a switch.
                Parent.NotifyDataChanged(sentBy, ActiveChild.DataPacket.GetType());
            }
        }

        private void changeActiveChild(PacketGroupAttribute newPacketAttr, bool hintAttrChange)
        {
            // ActiveChild is reassigned before the parent check, so it stays changed even when the
            // exception below is thrown.
            ActiveChild = newPacketAttr;

            PacketGroupAttribute parentGroup = ParentPacketGroup;
            if (parentGroup == null)
            {
                throw new System.ApplicationException(string.Format("No PacketGroupAttribute in path to root"));
            }

            DataPacket_c parentPacketData = parentGroup.DataPacket;
            DataPacket_c packetData = ActiveChild.DataPacket;

            PacketPropertyFinder_c finder = new PacketPropertyFinder_c(parentPacketData.GetType(), NodeKey.Leaf);
            // A null property path marks a hint-driven change. The only caller passes false, so
            // the new child's data path is sent.
            string associatedProp = hintAttrChange ? null : newPacketAttr.NodeKey.DataPath;
            PacketTypeChanged?.Invoke(parentGroup, finder.LeafProperty, packetData, associatedProp);
        }

        public override void TransferDataToPacket(DataPacket_c dataPacket)
        {
            // Only the active child's exact packet type is accepted, and a subclass or base type
            // throws.
            if (ActiveChild.DataPacket.GetType() == dataPacket.GetType())
            {
                ActiveChild.TransferDataToPacket(dataPacket);
            }
            else
            {
                throw new System.ApplicationException("ActiveChild did not match data packet type.");
            }
        }

        public override void TransferDataFromPacket(DataPacket_c dataPacket)
        {
            foreach (PacketGroupAttribute childAttr in ChildGroups)
            {
                // The matching child becomes active as a side effect. With no matching child,
                // ActiveChild and the data stay unchanged.
                if (childAttr.DataPacket.GetType() == dataPacket.GetType())
                {
                    ActiveChild = childAttr;
                    ActiveChild.TransferDataFromPacket(dataPacket);
                    break;
                }
            }
        }

        public override void TransferStatesFromPacket(DataPacket_c dataPacket)
        {
            foreach (PacketGroupAttribute childAttr in ChildGroups)
            {
                if (childAttr.DataPacket.GetType() == dataPacket.GetType())
                {
                    ActiveChild = childAttr;
                    ActiveChild.TransferStatesFromPacket(dataPacket);
                    break;
                }
            }
        }

        public override bool HasMinimumData()
        {
            return ActiveChild.HasMinimumData();
        }

        public override bool HasMinimumToPreview()
        {
            return ActiveChild.HasMinimumToPreview();
        }

        //-----------------------------------------------------------------------------------------
        //	fn:	OnOk 
        //
        //	de:	Called by the Preview and OK buttons to notify controls to do any validation
        //		before returning the resulted data packet

        public override DataPacket_c OnOk()
        {
            return ActiveChild.OnOk();
        }

    } // End of class - PacketGroupArrayAttribute

} // End of namespace - Controls
