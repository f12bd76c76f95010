/*
 * Holds an ordered list of child DataAttributes and passes most DataAttribute calls on to them, so
 * a tree of attributes acts as one node. Calls are forwarded in a few patterns: the first child
 * that handles the call wins (mouse and selection events, only to children that are both enabled
 * and focused), every child must agree (clear and focus checks), any enabled child is enough
 * (preview and missing references), or the call goes to every child (clearing and data transfer).
 * FilterAttrs searches the subtree for a typed child that matches a predicate.
 * ActivateAttributeNode(true) sets each child's Parent, which DefinePathToFocusNode and
 * ParentPacketGroup later walk upward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CmdInterface;
using SolidCore;

namespace Controls
{
    /// <summary>
    /// Abstract composite node; list order sets which child gets first chance in every first-match
    /// loop below.
    /// </summary>
    public abstract class DataGroupAttribute : DataAttribute
    {
        /// <summary>
        /// A plain List of DataAttribute under its own name; it adds no members.
        /// </summary>
        public class ChildAttributeList : List<DataAttribute>
        {
            public ChildAttributeList()
            {
            }
        }

        /// <summary>
        /// Predicate passed to FilterAttrs to test a candidate of type T.
        /// </summary>
        public delegate bool FilterAttr<T>(T attr) where T : DataAttribute;

        /// <summary>
        /// Created empty and never replaced; callers reach the same list through ChildAttributes.
        /// </summary>
        private ChildAttributeList m_childAttributes = new ChildAttributeList();

        public DataGroupAttribute(Type dataPacketType, string propertyPath, Type attributeType) :
            base(dataPacketType, propertyPath, attributeType)
        {
        }

        /// <summary>
        /// Only adding the group to itself is refused; duplicates and deeper cycles are not
        /// checked, and Parent is not set here but in ActivateAttributeNode.
        /// </summary>
        public virtual void AddChild(DataAttribute child)
        {
            if (child == this)
            {
                throw new ApplicationException("Can't add child to self");
            }
            m_childAttributes.Add(child);
        }

        /// <summary>
        /// The base version always throws, so only a subclass that overrides it can switch the
        /// active child.
        /// </summary>
        public virtual void changeActiveChild(int index, bool hintAttrChange)
        {
            throw new ApplicationException("This should only be called on an ItemGroupContainerAttribute");
        }

        public ChildAttributeList ChildAttributes
        {
            get
            {
                return m_childAttributes;
            }
        }

        /// <summary>
        /// A lazy iterator that re-reads Enabled and HasFocus on each pass; changing
        /// ChildAttributes while it runs makes the List enumerator throw.
        /// </summary>
        protected IEnumerable ActiveChildAttributes
        {
            get
            {
                foreach (DataAttribute attr in ChildAttributes)
                {
                    if (attr.Enabled && attr.HasFocus)
                    {
                        yield return attr;
                    }
                }
            }
        }

        /// <summary>
        /// Veto: any active child returning false rejects the entity. With no active children it
        /// returns true.
        /// </summary>
        public override bool OnFilterSelection(EntityHitHandle_c hEntity)
        {
            foreach (DataAttribute attr in ActiveChildAttributes)
            {
                if (!attr.OnFilterSelection(hEntity))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Unlike the event handlers, this asks every child, focused or not, and returns true at
        /// the first child that needs deselection.
        /// </summary>
        public override bool RequiresDeselection(Request_c request, DataPacket_c packet, SelectionHandle_c hSelection, SelectionHandleList_c deselectList)
        {
            foreach (DataAttribute attr in ChildAttributes)
            {
                if (attr.RequiresDeselection(request, packet, hSelection, deselectList))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The first active child that returns true consumes the selection, and later children are
        /// not asked.
        /// </summary>
        public override bool OnNewSelection(Request_c request, DataPacket_c packet, SelectionHandle_c hSelection, SelectionHandleList_c deselectList)
        {
            foreach (DataAttribute attr in ActiveChildAttributes)
            {
                if (attr.OnNewSelection(request, packet, hSelection, deselectList))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Asks every child in order and stops at the first refusal. Later children are then not
        /// asked.
        /// </summary>
        public override bool preClearSelect()
        {
            foreach (DataAttribute attr in ChildAttributes)
            {
                if (!attr.preClearSelect())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Broadcast with no early exit, so every child's manipulator is cleared.
        /// </summary>
        public override void clearManipulator()
        {
            foreach (DataAttribute attr in ChildAttributes)
            {
                attr.clearManipulator();
            }
        }

        /// <summary>
        /// The same veto as preClearSelect but limited to active children; each one is asked
        /// through preClearSelect.
        /// </summary>
        public override bool preRemoveCurSelListItems()
        {
            foreach (DataAttribute attr in ActiveChildAttributes)
            {
                if (!attr.preClearSelect())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The first active child returning true consumes the click. With active children A and B,
        /// if A returns true, B never sees it.
        /// </summary>
        public override bool OnLButtonDown(Request_c request, CorePoint_s modelPoint)
        {
            foreach (DataAttribute attr in ActiveChildAttributes)
            {
                if (attr.OnLButtonDown(request, modelPoint))
                {
                    return true;
                }
            }
            return false;
        }

        public override bool OnMouseMove(Request_c request, CorePoint_s modelPoint)
        {
            foreach (DataAttribute attr in ActiveChildAttributes)
            {
                if (attr.OnMouseMove(request, modelPoint))
                {
                    return true;
                }
            }
            return false;
        }

        public override bool OnLButtonUp(Request_c request, CorePoint_s modelPoint)
        {
            foreach (DataAttribute attr in ActiveChildAttributes)
            {
                if (attr.OnLButtonUp(request, modelPoint))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first non-null result from the active children in list order, or null if
        /// none gives one.
        /// </summary>
        public override PacketGroupAttribute RootPacketAttribute()
        {
            foreach (DataAttribute attr in ActiveChildAttributes)
            {
                PacketGroupAttribute packetAttr = attr.RootPacketAttribute();
                if (packetAttr != null)
                {
                    return packetAttr;
                }
            }
            return null;
        }

        public override PacketGroupAttribute MainPacketAttribute()
        {
            foreach (DataAttribute attr in ActiveChildAttributes)
            {
                PacketGroupAttribute packetAttr = attr.MainPacketAttribute();
                if (packetAttr != null)
                {
                    return packetAttr;
                }
            }
            return null;
        }

        /// <summary>
        /// Lazy type filter; a null entry is never yielded because the is test fails for null, so
        /// FilteredAttrs&lt;DataAttribute&gt; yields only non-null children.
        /// </summary>
        protected IEnumerable<T> FilteredAttrs<T>() where T : DataAttribute
        {
            foreach (DataAttribute attr in ChildAttributes)
            {
                if (attr is T)
                {
                    yield return (T)attr;
                }
            }
        }

        /// <summary>
        /// Two passes: every direct child of type T is tested first, then each child group is
        /// searched recursively in list order. So a direct match beats a nested one: with children
        /// [G1 holding match M, M2 also matching], M2 is returned. The group itself is never
        /// tested, and default(T), which is null, means no match.
        /// </summary>
        public T FilterAttrs<T>(FilterAttr<T> filter) where T : DataAttribute
        {
            foreach (T attr in FilteredAttrs<T>())
            {
                if (filter(attr))
                {
                    return attr;
                }
            }
            foreach (DataGroupAttribute group in FilteredAttrs<DataGroupAttribute>())
            {
                T found = group.FilterAttrs<T>(filter);
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Finds the nearest enabled ModalGroupAttribute using the search order of FilterAttrs.
        /// </summary>
        public ModalGroupAttribute FindActiveModalAttribute()
        {
            return FilterAttrs<ModalGroupAttribute>(attr => attr.Enabled);
        }

        /// <summary>
        /// Finds the first PacketGroupAttribute whose own HasMinimumData is true.
        /// </summary>
        public PacketGroupAttribute FindSatisfiedPacketAttribute()
        {
            return FilterAttrs<PacketGroupAttribute>(attr => attr.HasMinimumData());
        }

        /// <summary>
        /// Disabled children are ignored; an empty group, or one whose children are all disabled,
        /// counts as satisfied.
        /// </summary>
        public override bool HasMinimumData()
        {
            foreach (DataAttribute attr in ChildAttributes)
            {
                if (attr.Enabled && !attr.HasMinimumData())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True as soon as one enabled child reports a missing reference.
        /// </summary>
        public override bool HasAnyMissingRefNow()
        {
            foreach (DataAttribute attr in ChildAttributes)
            {
                if (attr.Enabled && attr.HasAnyMissingRefNow())
                {
                    return true;
                }
            }
            return false;
        }

        public override bool HadAnyMissingRefAtStartup(DataPacket_c packet)
        {
            foreach (DataAttribute attr in ChildAttributes)
            {
                if (attr.Enabled && attr.HadAnyMissingRefAtStartup(packet))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only enabled children are asked to drop their missing references.
        /// </summary>
        public override void RemoveMissingReferences()
        {
            foreach (DataAttribute attr in ChildAttributes)
            {
                if (attr.Enabled)
                {
                    attr.RemoveMissingReferences();
                }
            }
        }

        /// <summary>
        /// Unlike HasMinimumData, one enabled child that can preview is enough; an empty group
        /// returns false.
        /// </summary>
        public override bool HasMinimumToPreview()
        {
            foreach (DataAttribute attr in ChildAttributes)
            {
                if (attr.Enabled && attr.HasMinimumToPreview())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets this node first, then recurses through each child, so the whole subtree ends up
        /// with the same override.
        /// </summary>
        public override void OverrideEnabledStatus(bool enable)
        {
            base.OverrideEnabledStatus(enable);
            foreach (DataAttribute attr in ChildAttributes)
            {
                attr.OverrideEnabledStatus(enable);
            }
        }

        /// <summary>
        /// Enables this node and its binding, then recurses only into child groups. Leaf children
        /// are not enabled here; packet and transferValues are only passed down.
        /// </summary>
        public virtual void activateAttributeNodesFromRequest(DataPacket_c packet, bool transferValues)
        {
            Enabled = true;
            if (Binding != null)
            {
                Binding.Enabled = true;
            }
            foreach (DataGroupAttribute group in FilteredAttrs<DataGroupAttribute>())
            {
                group.activateAttributeNodesFromRequest(packet, transferValues);
            }
        }

        /// <summary>
        /// Only child groups are visited; the group itself loads nothing unless a subclass
        /// overrides this.
        /// </summary>
        public virtual void LoadResources()
        {
            foreach (DataGroupAttribute group in FilteredAttrs<DataGroupAttribute>())
            {
                group.LoadResources();
            }
        }

        /// <summary>
        /// Base first, then each non-null child, including disabled ones.
        /// </summary>
        public override void processDependencyAttributes(DataPacket_c packet)
        {
            base.processDependencyAttributes(packet);
            foreach (DataAttribute attr in FilteredAttrs<DataAttribute>())
            {
                attr.processDependencyAttributes(packet);
            }
        }

        /// <summary>
        /// There is no early exit: every child is processed even after one reports a change, and
        /// the result is true if the base or any child changed.
        /// </summary>
        public override bool processChangeHintAttributes(Request_c request, DataPacket_c packet)
        {
            bool changed = false;
            if (base.processChangeHintAttributes(request, packet))
            {
                changed = true;
            }
            foreach (DataAttribute attr in FilteredAttrs<DataAttribute>())
            {
                if (attr.processChangeHintAttributes(request, packet))
                {
                    changed = true;
                }
            }
            return changed;
        }

        public override void LoadDynamicResources()
        {
            base.LoadDynamicResources();
            foreach (DataAttribute attr in ChildAttributes)
            {
                attr.LoadDynamicResources();
            }
        }

        /// <summary>
        /// Not gated on Enabled, unlike the two methods that transfer from the packet.
        /// </summary>
        public override void TransferDataToPacket(DataPacket_c dataPacket)
        {
            base.TransferDataToPacket(dataPacket);
            foreach (DataAttribute attr in ChildAttributes)
            {
                attr.TransferDataToPacket(dataPacket);
            }
        }

        /// <summary>
        /// Nothing happens unless this group is enabled, disabled children are skipped, and the
        /// base implementation is not called.
        /// </summary>
        public override void TransferDataFromPacket(DataPacket_c dataPacket)
        {
            if (Enabled)
            {
                foreach (DataAttribute attr in ChildAttributes)
                {
                    if (attr.Enabled)
                    {
                        attr.TransferDataFromPacket(dataPacket);
                    }
                }
            }
        }

        public override void TransferStatesFromPacket(DataPacket_c dataPacket)
        {
            if (Enabled)
            {
                foreach (DataAttribute attr in ChildAttributes)
                {
                    if (attr.Enabled)
                    {
                        attr.TransferStatesFromPacket(dataPacket);
                    }
                }
            }
        }

        /// <summary>
        /// The default says no; subclasses override it to claim a packet type.
        /// </summary>
        public virtual bool modalGroupForPacketType(Type t)
        {
            return false;
        }

        /// <summary>
        /// Parent links are set only on activation, and deactivating leaves them in place.
        /// DefinePathToFocusNode and ParentPacketGroup depend on these links.
        /// </summary>
        public override void ActivateAttributeNode(bool state)
        {
            base.ActivateAttributeNode(state);
            foreach (DataAttribute attr in ChildAttributes)
            {
                if (state)
                {
                    attr.Parent = this;
                }
            }
        }

        /// <summary>
        /// The group's own prompt takes priority; otherwise the first non-null prompt from an
        /// active child is used.
        /// </summary>
        public override string StatusPrompt()
        {
            string prompt = base.StatusPrompt();
            if (prompt != null)
            {
                return prompt;
            }
            foreach (DataAttribute attr in ActiveChildAttributes)
            {
                prompt = attr.StatusPrompt();
                if (prompt != null)
                {
                    return prompt;
                }
            }
            return null;
        }

        public override void ProcessCollapseOverride(bool collapse)
        {
            base.ProcessCollapseOverride(collapse);
            foreach (DataAttribute attr in ChildAttributes)
            {
                attr.ProcessCollapseOverride(collapse);
            }
        }

        /// <summary>
        /// Default result when a group has no packet to return on OK.
        /// </summary>
        public virtual DataPacket_c OnOk()
        {
            return null;
        }

        /// <summary>
        /// Stops at the first enabled child that takes the selection.
        /// </summary>
        public override bool ActivateSelection()
        {
            foreach (DataAttribute attr in ChildAttributes)
            {
                if (attr.Enabled && attr.ActivateSelection())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Hook for each child before the advance flag is set. The default always returns true,
        /// meaning keep going, and sets the flag when the child has moved past its last selection.
        /// An override can return false to end ActivateNextSelection early.
        /// </summary>
        protected virtual bool ActivateSelAttr(DataAttribute attr, ref bool activateNextChild)
        {
            if (attr.ActivateNextSelection())
            {
                activateNextChild = true;
            }
            return true;
        }

        /// <summary>
        /// Disabled children are skipped. Until the flag is set, each child advances within itself;
        /// once one reports it is finished, the next enabled child that accepts ActivateSelection
        /// ends the walk with false, because focus stays in this group. Example: A finishes, then
        /// B.ActivateSelection returns true, so the result is false. If B refuses and no later
        /// child accepts, the result is true and the caller moves on. A result of false with no
        /// flag means no child finished.
        /// </summary>
        public override bool ActivateNextSelection()
        {
            bool activateNextChild = false;
            foreach (DataAttribute attr in ChildAttributes)
            {
                if (!attr.Enabled)
                {
                    continue;
                }
                if (activateNextChild)
                {
                    if (attr.ActivateSelection())
                    {
                        return false;
                    }
                }
                else if (!ActivateSelAttr(attr, ref activateNextChild))
                {
                    return false;
                }
            }
            return activateNextChild;
        }

        /// <summary>
        /// Children are cleared before the base, the reverse of most broadcasts here.
        /// </summary>
        public override void ClearAll()
        {
            foreach (DataAttribute attr in ChildAttributes)
            {
                attr.ClearAll();
            }
            base.ClearAll();
        }

        /// <summary>
        /// The base must succeed before any child is asked; the first failure stops the rest.
        /// </summary>
        public override bool ResetFocusForMultiSelection()
        {
            if (!base.ResetFocusForMultiSelection())
            {
                return false;
            }
            foreach (DataAttribute attr in ChildAttributes)
            {
                if (!attr.ResetFocusForMultiSelection())
                {
                    return false;
                }
            }
            return true;
        }

        public override bool ResetFocus()
        {
            if (!base.ResetFocus())
            {
                return false;
            }
            foreach (DataAttribute attr in ChildAttributes)
            {
                if (!attr.ResetFocus())
                {
                    return false;
                }
            }
            return true;
        }

        public override bool ResetFocusTextBox(DataPacket_c packet)
        {
            if (!base.ResetFocusTextBox(packet))
            {
                return false;
            }
            foreach (DataAttribute attr in ChildAttributes)
            {
                if (!attr.ResetFocusTextBox(packet))
                {
                    return false;
                }
            }
            return true;
        }

        public override bool InitializeFocus()
        {
            if (!base.InitializeFocus())
            {
                return false;
            }
            foreach (DataAttribute attr in ChildAttributes)
            {
                if (!attr.InitializeFocus())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Defines focus on this node and then on each ancestor up to a node with no Parent.
        /// </summary>
        public void DefinePathToFocusNode()
        {
            DefineFocus();
            if (Parent != null)
            {
                Parent.DefinePathToFocusNode();
            }
        }

        /// <summary>
        /// Every child receives the same attrIn, so the whole subtree is cleared for it.
        /// </summary>
        public override void ClearFocus(DataAttribute attrIn)
        {
            base.ClearFocus(attrIn);
            foreach (DataAttribute attr in ChildAttributes)
            {
                attr.ClearFocus(attrIn);
            }
        }

        /// <summary>
        /// Checks every child, disabled ones included; an empty group is valid.
        /// </summary>
        public override bool HasValidValue()
        {
            foreach (DataAttribute attr in ChildAttributes)
            {
                if (!attr.HasValidValue())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Priority: the first MouseEventHandlerAttribute child always gets DefineFocus. Then the
        /// first child whose binding is marked FirstInGroupToGetFocus wins: a group recurses, a
        /// SelectionAttribute gets nothing, and anything else gets binding focus. Failing that, the
        /// first bound child that is neither a group nor a selection gets focus. Only if none
        /// qualifies does every child group recurse.
        /// </summary>
        public void SetFocusForGroup()
        {
            foreach (DataAttribute attr in ChildAttributes)
            {
                if (attr is MouseEventHandlerAttribute)
                {
                    attr.DefineFocus();
                    break;
                }
            }
            foreach (DataAttribute attr in ChildAttributes)
            {
                if (attr.Binding != null && attr.Binding.FirstInGroupToGetFocus)
                {
                    if (attr is DataGroupAttribute)
                    {
                        (attr as DataGroupAttribute).SetFocusForGroup();
                        return;
                    }
                    if (!(attr is SelectionAttribute))
                    {
                        attr.Binding.HasFocus = true;
                    }
                    return;
                }
            }
            foreach (DataAttribute attr in ChildAttributes)
            {
                if (!(attr is DataGroupAttribute) && !(attr is SelectionAttribute) && attr.Binding != null)
                {
                    attr.Binding.HasFocus = true;
                    return;
                }
            }
            foreach (DataGroupAttribute group in FilteredAttrs<DataGroupAttribute>())
            {
                group.SetFocusForGroup();
            }
        }

        /// <summary>
        /// Recurses up the Parent chain until some node's override returns a value; reaching a node
        /// without Parent throws.
        /// </summary>
        public virtual PacketGroupAttribute ParentPacketGroup
        {
            get
            {
                if (Parent != null)
                {
                    return Parent.ParentPacketGroup;
                }
                throw new ApplicationException("No PacketGroupAttribute in path to root");
            }
        }

        /// <summary>
        /// Returns the first non-empty list from the active children; an empty list is skipped, and
        /// null means none had any.
        /// </summary>
        public override SelectionHandleList_c getCurrentSelections()
        {
            foreach (DataAttribute attr in ActiveChildAttributes)
            {
                SelectionHandleList_c selections = attr.getCurrentSelections();
                if (selections != null && selections.Count > 0)
                {
                    return selections;
                }
            }
            return null;
        }
    }
}
