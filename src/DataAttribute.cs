using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using CmdInterface;
using SolidCore;

namespace Controls
{
    public delegate void DataChangedEventHandler(PacketGroupAttribute packetGroup, string dataPath);
    public delegate void PacketChangedEventHandler(PacketGroupAttribute packetGroup, PropertyInfo property, DataPacket_c packet, string dataPath);

    /// <summary>
    /// A node of the attribute tree: it ties one packet property, named by its key, to the binding
    /// node of a control. Groups pass the calls below on to their children; a leaf answers with
    /// these defaults unless it handles the call.
    /// </summary>
    public abstract class DataAttribute : UiAttribute
    {
        /// <summary>
        /// Notifications that only refresh the view; none of them is a change of the data.
        /// </summary>
        private static readonly string[] m_viewProperties = { "AllProps", "Enabled", "Visible", "HasFocus", "ActiveSelection", "Height", "ComboBoxStrings", "newColor" };

        private DataNodeKey_c m_nodeKey;
        private DataGroupAttribute m_parent;
        private bool m_enabled = true;
        private bool m_hasFocus = true;

        /// <summary>
        /// The key is complete before the packet property is resolved, so setupDataNodeProperty
        /// and the subclass constructors can read it.
        /// </summary>
        public DataAttribute(Type dataPacketType, string propertyPath, Type attributeType)
        {
            m_nodeKey = new DataNodeKey_c(dataPacketType, propertyPath, attributeType);
            setupDataNodeProperty();
        }

        #region Tree

        public DataNodeKey_c NodeKey
        {
            get { return m_nodeKey; }
        }

        public DataGroupAttribute Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        public string ResourceName
        {
            get { return NodeKey.ResourceName; }
        }

        /// <summary>
        /// Without a lookup delegate on the page, the bare resource name is used.
        /// </summary>
        public string StringResource
        {
            get { return (UserInterface.FindStringResource != null) ? UserInterface.FindStringResource(ResourceName) : ResourceName; }
        }

        /// <summary>
        /// The property that the last part of the path names on the packet type; a path that does
        /// not resolve throws.
        /// </summary>
        protected virtual void setupDataNodeProperty()
        {
            NodeKey.DataProperty = new PacketPropertyFinder_c(NodeKey.DataPacketType, NodeKey.Leaf).LeafProperty;
        }

        /// <summary>
        /// Every node is mapped before any is parented, because parents are found by key.
        /// </summary>
        public virtual void BuildAttributeMap(RootGroupAttribute rootGroup)
        {
            rootGroup.NodeDictionary[NodeKey] = this;
        }

        public virtual void BuildParentChild(RootGroupAttribute rootGroup)
        {
            Parent = FindParentNode(rootGroup);
            Parent.AddChild(this);
        }

        public virtual DataGroupAttribute FindParentNode(RootGroupAttribute root)
        {
            return root;
        }

        /// <summary>
        /// Runs once every node has its parent, so hints declared further up can be found.
        /// </summary>
        public virtual void setupHintAttribute()
        {
        }

        #endregion

        #region Binding and events

        /// <summary>
        /// The node's changes, key presses and manipulator resets come back to this attribute.
        /// </summary>
        public override BindingNode_c Binding
        {
            get { return base.Binding; }
            set
            {
                base.Binding = value;
                if (value != null)
                {
                    value.PropertyChanged += PropertyChangedEvent;
                    value.AttrTreeKeyEvent += keyEvent;
                    value.ResetManipulatorsEvent += target => ResetSelectedManipulators();
                }
            }
        }

        public void PropertyChangedEvent(object sender, PropertyChangedEventArgs e)
        {
            propertyChanged(sender, e);
        }

        /// <summary>
        /// A change made by the user is reported up the tree. Changes made while the page updates
        /// or closes, and notifications that only refresh the view, are not. Focus given to the
        /// binding from outside the tree moves the tree's focus to this node.
        /// </summary>
        public virtual void propertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (UserInterface.InUpdate || UserInterface.InClose)
            {
                return;
            }
            BindingNode_c binding = sender as BindingNode_c;
            if (e.PropertyName == "HasFocus" && binding != null && binding.HasFocus && !binding.InternalNotify)
            {
                DataAttribute root = this;
                while (root.Parent != null)
                {
                    root = root.Parent;
                }
                root.ClearFocus(this);
                DefineFocus();
                Parent.DefinePathToFocusNode();
            }
            if (Array.IndexOf(m_viewProperties, e.PropertyName) >= 0)
            {
                return;
            }
            NotifyDataChanged(this, NodeKey.DataPacketType);
        }

        public virtual void keyEvent(BindingNode_c binding, Control ctrl, Key k)
        {
        }

        /// <summary>
        /// Each node passes the change to its parent until the root packet group raises it.
        /// </summary>
        public virtual void NotifyDataChanged(DataAttribute sentBy, Type packetType)
        {
            if (Parent != null)
            {
                Parent.NotifyDataChanged(sentBy, packetType);
            }
        }

        /// <summary>
        /// Removing first keeps one subscription per packet, however often a group adds this node.
        /// </summary>
        public void EnsurePacketChangedEventHandler(DataPacket_c packet)
        {
            packet.PropertyChanged -= PacketParameterChanged;
            packet.PropertyChanged += PacketParameterChanged;
        }

        protected bool OurPropertyChangedEvent(object sender, PropertyChangedEventArgs args)
        {
            return (sender is DataPacket_c) && (NodeKey.DataProperty != null) && (args.PropertyName == NodeKey.DataProperty.Name);
        }

        /// <summary>
        /// The binding reloads when the packet changes this node's property.
        /// </summary>
        protected virtual void PacketParameterChanged(object sender, PropertyChangedEventArgs args)
        {
            if (Binding != null && OurPropertyChangedEvent(sender, args))
            {
                Binding.ParameterChanged(NodeKey.DataProperty.GetGetMethod(), sender as DataPacket_c);
            }
        }

        #endregion

        #region State

        public virtual bool Enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        /// <summary>
        /// Every node takes part in event routing until ClearFocus takes it out.
        /// </summary>
        public bool HasFocus
        {
            get { return m_hasFocus; }
            set { m_hasFocus = value; }
        }

        public virtual void ActivateAttributeNode(bool state)
        {
            Enabled = state;
            if (Binding != null)
            {
                Binding.ActivateBindingNode(state);
            }
        }

        public virtual void OverrideEnabledStatus(bool enable)
        {
            if (Binding != null)
            {
                Binding.OverrideEnabled = enable;
            }
        }

        /// <summary>
        /// Takes effect at the next ActivateAttributeNode.
        /// </summary>
        public virtual void ProcessCollapseOverride(bool collapse)
        {
            if (Binding != null)
            {
                Binding.CollapseOverride = collapse;
            }
        }

        /// <summary>
        /// Rules apply only to a packet of this node's type, activation first, so visibility and
        /// enable rules have the last word.
        /// </summary>
        public virtual void processDependencyAttributes(DataPacket_c packet)
        {
            if (Binding == null || packet.GetType() != NodeKey.DataPacketType)
            {
                return;
            }
            ActivationDependencyAttribute activation = Binding.ActivationDependency;
            if (activation != null)
            {
                ActivateAttributeNode(activation.shouldActivate(packet));
            }
            VisibilityDependencyAttribute visibility = Binding.VisibilityDependency;
            if (visibility != null)
            {
                visibility.setVisibility(packet);
            }
            EnableDependencyAttribute enable = Binding.EnableDependency;
            if (enable != null)
            {
                enable.setEnable(packet);
            }
        }

        public virtual bool processChangeHintAttributes(Request_c request, DataPacket_c packet)
        {
            return false;
        }

        public virtual void LoadDynamicResources()
        {
            if (Binding != null)
            {
                Binding.LoadDynamicResources();
            }
        }

        public virtual string StatusPrompt()
        {
            return (Binding != null) ? Binding.StatusPrompt : null;
        }

        public virtual void ClearAll()
        {
        }

        #endregion

        #region Focus

        public virtual void DefineFocus()
        {
            HasFocus = true;
            if (Binding != null)
            {
                Binding.DefineFocus(PropertyChangedEvent);
            }
        }

        /// <summary>
        /// Every node but attrIn loses focus.
        /// </summary>
        public virtual void ClearFocus(DataAttribute attrIn)
        {
            if (attrIn == this)
            {
                return;
            }
            HasFocus = false;
            if (Binding != null)
            {
                Binding.ClearFocus(PropertyChangedEvent);
            }
        }

        /// <summary>
        /// A node whose binding asks to be first gets the focus, and the walk ends there.
        /// </summary>
        public virtual bool InitializeFocus()
        {
            if (Binding != null && Binding.FirstInGroupToGetFocus)
            {
                DefineFocus();
                return false;
            }
            return true;
        }

        public virtual bool ResetFocus()
        {
            return true;
        }

        public virtual bool ResetFocusForMultiSelection()
        {
            return true;
        }

        public virtual bool ResetFocusTextBox(DataPacket_c packet)
        {
            return true;
        }

        #endregion

        #region Selections and mouse

        /// <summary>
        /// A node that takes no selection lets every entity through.
        /// </summary>
        public virtual bool OnFilterSelection(EntityHitHandle_c hEntity)
        {
            return true;
        }

        public virtual bool RequiresDeselection(Request_c request, DataPacket_c packet, SelectionHandle_c hSelection, SelectionHandleList_c deselectList)
        {
            return false;
        }

        public virtual bool OnNewSelection(Request_c request, DataPacket_c packet, SelectionHandle_c hSelection, SelectionHandleList_c deselectList)
        {
            return false;
        }

        public virtual bool preClearSelect()
        {
            return true;
        }

        public virtual bool preRemoveCurSelListItems()
        {
            return true;
        }

        public virtual void clearManipulator()
        {
        }

        public virtual void destroyManipulators()
        {
        }

        public virtual void ResetSelectedManipulators()
        {
        }

        public virtual bool ActivateSelection()
        {
            return false;
        }

        public virtual bool ActivateNextSelection()
        {
            return false;
        }

        public virtual SelectionHandleList_c getCurrentSelections()
        {
            return null;
        }

        public virtual bool OnLButtonDown(Request_c request, CorePoint_s modelPoint)
        {
            return false;
        }

        public virtual bool OnMouseMove(Request_c request, CorePoint_s modelPoint)
        {
            return false;
        }

        public virtual bool OnLButtonUp(Request_c request, CorePoint_s modelPoint)
        {
            return false;
        }

        #endregion

        #region Data

        public virtual PacketGroupAttribute RootPacketAttribute()
        {
            return null;
        }

        public virtual PacketGroupAttribute MainPacketAttribute()
        {
            return null;
        }

        public virtual bool HasMinimumData()
        {
            return true;
        }

        /// <summary>
        /// A node is ready to preview once it has its minimum data.
        /// </summary>
        public virtual bool HasMinimumToPreview()
        {
            return HasMinimumData();
        }

        public virtual bool HasValidValue()
        {
            return true;
        }

        public virtual bool HasAnyMissingRefNow()
        {
            return false;
        }

        public virtual bool HadAnyMissingRefAtStartup(DataPacket_c packet)
        {
            return false;
        }

        public virtual void RemoveMissingReferences()
        {
        }

        public virtual void TransferDataToPacket(DataPacket_c dataPacket)
        {
        }

        public virtual void TransferDataFromPacket(DataPacket_c dataPacket)
        {
        }

        public virtual void TransferStatesFromPacket(DataPacket_c dataPacket)
        {
        }

        #endregion
    }
}
