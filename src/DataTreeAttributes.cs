/*
 * Builds the manipulator branch of an attribute tree, linking data packet properties to on-screen
 * manipulators for a selection. A ManipulatorAttribute is a leaf node. It finds its parent packet
 * group by key in the root's node dictionary and keeps a list of value attributes. When a
 * selection is connected, it asks its MultipleManipulatorBinding_c for a ManipulatorBinding_c,
 * creates one typed value binding per value attribute, and registers each binding's entry with the
 * selection's coupler. Manipulator changes come back through the coupler's ManipulatorChanged
 * event to onManipulatorChanged, which copies the entry into the wrapper and raises a Value
 * change.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.ComponentModel;
using SolidCore;
using CmdInterface;

namespace Controls
{
  #region ItemGroupContainerAttribute

  // the ItemGroupContainerAttribute class is a DataGroupAttribute that add an indexer.
  // Each IC container derives from this base class.
  //-------------------------
  public abstract class ItemGroupContainerAttribute : DataGroupAttribute
  {
    #region Private Data

    /// <summary>
    /// Active child index, written both by combo box notifications and by changeActiveChild.
    /// </summary>
    private int m_index;
    private PropertyInfo m_property;

    #endregion

    #region Construciton and Initialization

    public ItemGroupContainerAttribute(Type dataPacketType, string propertyPath, Type attributeType) : base(dataPacketType, propertyPath, attributeType)
    {
      // Rejects any packet type not derived from DataPacket_c; IsSubclassOf is false for the same
      // type, so DataPacket_c itself is rejected too.
      if (!dataPacketType.IsSubclassOf(typeof(DataPacket_c)))
        throw new ApplicationException(string.Format("{0} is  not a subclass of {1}", dataPacketType.ToString(), typeof(DataPacket_c).ToString()));
    }

    #endregion

    #region Event Handling

    public override void propertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // Notifications raised while the interface is updating or closing are dropped, so
      // programmatic combo box changes do not switch the active child.
      if (UserInterface.InUpdate || UserInterface.InClose)
        return;

      ComboBoxBinding_c combo = sender as ComboBoxBinding_c;
      if (combo == null)
        return;

      // Only the combo box index is handled here and every other property name goes to the base
      // handler; comparing first means a repeated notification with the same index does not call
      // changeActiveChild again.
      if (e.PropertyName == "ComboBoxIndex")
      {
        if (CurrentIndex != combo.ComboBoxIndex)
        {
          CurrentIndex = combo.ComboBoxIndex;
          // changeActiveChild is virtual, so a subclass can react to the new index; the version in
          // this class only stores it again.
          changeActiveChild(CurrentIndex, false);
        }
      }
      else
        base.propertyChanged(sender, e);
    }

    #endregion

    public PropertyInfo Property
    {
      get
      {
        return m_property;
      }

      set
      {
        m_property = value;
      }
    }

    /// <summary>
    /// Only records the index; the hint argument is not used at this level.
    /// </summary>
    public override void changeActiveChild(int index, bool hintAttrChange)
    {
      CurrentIndex = index;
    }

    public int CurrentIndex
    {
      get
      {
        return m_index;
      }

      set
      {
        m_index = value;
      }
    }

    //------------------------------------------------------------
    // the subclass for determining the interesting "factory" classes
    //------------------------------------------------------------
    protected class InterestingClasses : Dictionary<Type, bool>
    {
      /// <summary>
      /// Collects every non-abstract type in the property type's own assembly that is assignable to
      /// the property type, including the property type itself when it is concrete. Other
      /// assemblies are not scanned, and the value stored is always true, so the dictionary acts as
      /// a set of types.
      /// </summary>
      public InterestingClasses(Type propertyType)
      {
        Assembly assembly = propertyType.Assembly;
        // GetTypes throws ReflectionTypeLoadException if any type in the assembly fails to load.
        Type[] types = assembly.GetTypes();
        foreach (Type candidate in types)
        {
          if (candidate.IsAbstract)
            continue;

          if (propertyType.IsAssignableFrom(candidate))
            Add(candidate, true);
        }
      }
    }
  }
  #endregion

  #region LeafNodeAttribute

  // the LeafNodeAttribute class is a DataAttribute that is attached to a leaf node in an attribute tree
  //-------------------------
  public abstract class LeafNodeAttribute : DataAttribute
  {
    /// <summary>
    /// The key's attribute type starts as LeafNodeAttribute; ManipulatorAttribute replaces it in
    /// its own constructor.
    /// </summary>
    public LeafNodeAttribute(Type dataPacketType, string propertyPath) : base(dataPacketType, propertyPath, typeof(LeafNodeAttribute))
    {
    }

    public override DataGroupAttribute FindParentNode(RootGroupAttribute root)
    {
      // The parent is the packet group with the same packet type, this leaf's parent path and
      // attribute type PacketGroupAttribute.
      return  root.ParentNode(new DataNodeKey_c(NodeKey.DataPacketType, NodeKey.ParentPath, typeof(PacketGroupAttribute)));
    }

    public void FocusVisibilityBinding(BindingNode_c node)
    {
      // Lets the node's focus drive this leaf's visibility; the handler is added on every call, so
      // calling twice for one node subscribes twice.
      node.PropertyChanged += new PropertyChangedEventHandler(FocusChanged);
    }

    public virtual void FocusChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "HasFocus")
      {
        BindingNode_c node = sender as BindingNode_c;
        // Focus gives Visible and loss of focus gives Hidden, which keeps the element's layout
        // space, unlike Collapsed.
        if (node != null)
          Visible = node.HasFocus ? Visibility.Visible : Visibility.Hidden;
      }
    }

    /// <summary>
    /// Write-only, and it has no effect until a binding is attached.
    /// </summary>
    public Visibility Visible
    {
      set
      {
        if (Binding != null)
          Binding.Visible = value;
      }
    }
  }

  #endregion

  #region ManipulatorBinding

  //-------------------------
  public class ManipulatorAttribute : LeafNodeAttribute
  {
    #region Private Data

    /// <summary>
    /// Value attributes in insertion order; ConnectToSelection creates one value binding per entry
    /// in this order.
    /// </summary>
    private ManipulatorValueAttrList m_values = new ManipulatorValueAttrList();

    #endregion

    #region Construction and Initialization

    public ManipulatorAttribute(Type dataPacketType, string propertyPath) : base(dataPacketType, propertyPath)
    {
      // Replaces the LeafNodeAttribute type set by the base constructor, so this node is keyed as
      // a ManipulatorAttribute.
      NodeKey.AttributeType = typeof(ManipulatorAttribute);
    }

    //-------------------
    protected override void setupDataNodeProperty()  // shift needs by wrapper sub-tree elements
    {
      Type headPacketType = NodeKey.DataPacketType;
      // Wrapper packets are nested types of their head packet, so the property is looked up on the
      // declaring type.
      if (NodeKey.DataPacketType.DeclaringType?.IsSubclassOf(typeof(DataPacket_c)) == true)// for wrapper elements only
        headPacketType = NodeKey.DataPacketType.DeclaringType;
 
      // The leaf name is resolved on the head packet type, so for a wrapper nested inside a packet
      // the property is found on the enclosing packet.
      PacketPropertyFinder_c finder = new PacketPropertyFinder_c(headPacketType, NodeKey.Leaf);
      NodeKey.DataProperty = finder.LeafProperty;
   }

    //-------------------
    public override DataGroupAttribute FindParentNode(RootGroupAttribute root)
    {
      // Same head-packet rule as setupDataNodeProperty, so the key matches the packet group
      // registered for the enclosing packet.
      Type headPacketType = NodeKey.DataPacketType;
      if (NodeKey.DataPacketType.DeclaringType?.IsSubclassOf(typeof(DataPacket_c)) == true)// for wrapper elements only
        headPacketType = NodeKey.DataPacketType.DeclaringType;

      string localPath = NodeKey.ParentPath;
      DataNodeKey_c nodeKey = new DataNodeKey_c(headPacketType, localPath, typeof(PacketGroupAttribute));
      // When the parent group exists, this node is first offered to a selection attribute at its
      // own path; when no group is found, the root becomes the parent and no link is made.
      if (root.NodeDictionary.ContainsKey(nodeKey))
      {
        AttachToSelectionAttribute(root);
        return root.NodeDictionary[nodeKey] as DataGroupAttribute;
      }
      else
        return root;
    }

    //-------------------
    private void AttachToSelectionAttribute(RootGroupAttribute root)
    {
      Type headPacketType = NodeKey.DataPacketType;
      if (NodeKey.DataPacketType.DeclaringType?.IsSubclassOf(typeof(DataPacket_c)) == true)// for wrapper elements only
        headPacketType = NodeKey.DataPacketType.DeclaringType;

      // Looks for the node at this attribute's own data path keyed as LeafNodeAttribute; only a
      // ModelWrapperSetAttribute found there receives this attribute as its manipulator set.
      DataNodeKey_c Key = new DataNodeKey_c(headPacketType, NodeKey.DataPath, typeof(LeafNodeAttribute));
      if (root.NodeDictionary.ContainsKey(Key))
      {
        DataAttribute attr = root.NodeDictionary[Key];
        if (attr is ModelWrapperSetAttribute)
          (attr as ModelWrapperSetAttribute).ManipulatorSet = this;
      }
    }

    #endregion

    /// <summary>
    /// Both packet transfers are empty for this attribute; its values are handled by the
    /// manipulator entries created in ConnectToSelection.
    /// </summary>
    public override void TransferDataToPacket(DataPacket_c dataPacket)
    {
    }

    public override void TransferDataFromPacket(DataPacket_c dataPacket)
    {
    }


    #region Event Handling

    public void ConnectToSelection(SelectionHandle_c selHandle, bool takeFromPacket)
    {
      // Adds one ManipulatorBinding_c for this selection handle; this throws when Binding is not a
      // MultipleManipulatorBinding_c.
      ManipulatorBinding_c manipulatorBinding = MultipleManipulatorBinding.AddManipulatorBinding(selHandle);
      // The coupler has to be set before the value bindings connect, because the
      // ManipulatorCoupler setter subscribes to ManipulatorChanged only on its first assignment.
      manipulatorBinding.ManipulatorCoupler = selHandle.ManipulatorCoupler;
      manipulatorBinding.PropertyChanged += PropertyChangedEvent; // hook to changed events

      // Requires Parent to be a PacketGroupAttribute; with any other parent the as-cast gives null
      // and reading DataPacket throws.
      DataPacket_c packet = (Parent as PacketGroupAttribute).DataPacket;
      foreach (ManipulatorValueAttribute value in m_values)
      {
        ManipulatorValueBinding_c binding = value.CreateManipulatorValueBinding();
        manipulatorBinding.AddValueBinding(binding);
        // Each value binding creates its own typed entry, initializes it from the packet according
        // to takeFromPacket, and registers it with the coupler.
        binding.ConnectToSelection(packet, selHandle.ManipulatorCoupler, takeFromPacket);
      }
      // Once all entries are registered, each wrapper value is pushed to the coupler so the
      // manipulator starts with current values.
      manipulatorBinding.UpdateManipulator();
    }
    #endregion

    public void DisconnectFromSelection(SelectionHandle_c selHandle)
    {
      // Throws the same way as ConnectToSelection when Binding is not a
      // MultipleManipulatorBinding_c.
      MultipleManipulatorBinding.RemoveManipulatorBinding(selHandle);
    }

    public void addValueAttribute(ManipulatorValueAttribute value)
    {
      m_values.Add(value);
    }

    public ManipulatorValueAttrList ValueList
    {
      get
      {
        return m_values;
      }
    }

    public  void SetSelectedToDefault(SelectionHandleList_c list)
    {
      MultipleManipulatorBinding.SetSelectedToDefault(list);
    }

    /// <summary>
    /// Reports enabled in every state, whatever the base class would return.
    /// </summary>
    public override bool Enabled
    {
      get
      {
        return true;
      }
    }

    public MultipleManipulatorBinding_c MultipleManipulatorBinding
    {
      get
      {
        // Throws instead of returning null, so every caller of this property needs a
        // MultipleManipulatorBinding_c attached.
        if (Binding != null && Binding is MultipleManipulatorBinding_c)
        return Binding as MultipleManipulatorBinding_c;
        throw new ApplicationException("Binding type needed for ManipulatorAttribute is: MultipleManipulatorBinding_c");
      }
    }

    public override void ActivateAttributeNode(bool state)
    {
      base.ActivateAttributeNode(state);
      MultipleManipulatorBinding_c mb = MultipleManipulatorBinding;
      if (mb != null)
      {
        // the VisibilityDependency object is responsible for setting visibility
        VisibilityDependencyAttribute vda = mb.VisibilityDependency;
        // Activation drives visibility only when the dependency is a
        // CalloutBoolVisibilityDependencyAttribute; with any other dependency, or none, visibility
        // is left alone here.
        if (vda != null && vda is CalloutBoolVisibilityDependencyAttribute)
        {
          Visibility visible = state ? Visibility.Visible : Visibility.Hidden;
          mb.SetVisibility(visible);
        }
      }
    }

    //-------------------------
    public class ManipulatorValueAttrList : List<ManipulatorValueAttribute>
    {
      /// <summary>
      /// Initial capacity of 8 only preallocates; the list grows past it as needed.
      /// </summary>
      public ManipulatorValueAttrList()
        : base(8)
      {
      }
    };
  }
  #endregion

  #region ManipulatorValueBinding

  //-------------------------
  public class ManipulatorBinding_c : BindingNode_c
  {
    #region Private Data

    /// <summary>
    /// Assigned once through the ManipulatorCoupler setter; later assignments are ignored.
    /// </summary>
    private IManipulatorCoupler m_manipulatorCoupler;
    /// <summary>
    /// One delegate instance, so the handler attached to the coupler is the same object that
    /// ManipulatorEvenHandler returns.
    /// </summary>
    private UserChangedManipulatorEventHandler m_userChangedManipulator;
    
    private ManipulatorValueBindingList_c m_valueBindingList = new ManipulatorValueBindingList_c();
    #endregion

    //-------------------------
    public ManipulatorBinding_c() : base(true)
    {
      // manipulator callback event delegate for manipulator value changes
      m_userChangedManipulator = new UserChangedManipulatorEventHandler(onManipulatorChanged);
    }

    //-------------------
    public override void TransferParameterToPacket(MethodInfo setMethod, object dataPacket)
    {
    }

    public override void TransferParameterFromPacket(MethodInfo getMethod, object dataPacket)
    {
    }

    public override void TransferParameterToSettings(EnvironmentKey_c key)
    {
    }

    public override void TransferParameterFromSettings(EnvironmentKey_c key)
    {
    }

    public override void TransferParameterToRegistry(RegistryEnvironmentKey_c key)
    {
    }

    public override void TransferParameterFromRegistry(RegistryEnvironmentKey_c key)
    {
    }

    public IManipulatorCoupler ManipulatorCoupler
    {
      get
      {
        return m_manipulatorCoupler;
      }

      set
      {
        // The first assignment wins and subscribes to ManipulatorChanged; later assignments, even
        // of a different coupler, are ignored, so the handler is never added twice.
        if (m_manipulatorCoupler == null)
        {
          m_manipulatorCoupler = value;
          m_manipulatorCoupler.ManipulatorChanged += m_userChangedManipulator; // hook to manipulator-cooupler
        }
      }
    }

    public override System.Windows.Visibility Visible
    {
      set
      {
        // The base visibility is set first; the coupler's manipulator handle is shown only for
        // Visible, and both Hidden and Collapsed hide it.
        base.Visible = value;

        // the coupler may be a Wrapper_w or a MplrCplr_c
        // maek thier manipulatorHandle visible
        if (m_manipulatorCoupler != null)
          m_manipulatorCoupler.Visibility = (value == Visibility.Visible);
      }
    }

    #region Event Handling

    // callback obtined from M_userChangedManipulator
    // manipulator notifies changed condition
    // mehtod to invoke on a manipulator value change
    //-------------------
    public void onManipulatorChanged(ManipulatorEntry_c mplr)
    {
      // The entry is copied into the wrapper before the notification, so listeners to Value read
      // the updated wrapper.
      mplr.TransferToWrapper();
      NotifyPropertyChanged("Value");
    }
    #endregion

    //-------------------
    public void SetToDefault()
    {
      // Each value binding resets its entry, then the entry's default string is sent to the
      // coupler under the entry's ID; without a coupler only the entries are reset.
      foreach (ManipulatorValueBinding_c valueBind in ValueBindingList)
      {
        valueBind.SetToDefault();
        if (m_manipulatorCoupler != null)
        {
          int id = valueBind.ManipulatorEntry.ID;
          string defaultValue = valueBind.ManipulatorEntry.Value;

          m_manipulatorCoupler.OnManipulatorStringChanged(id, defaultValue);
        }
      }
    }

    public void UpdateManipulator()
    {
      foreach (ManipulatorValueBinding_c valueBind in ValueBindingList)
      {
        // Each typed binding reads its entry from the wrapper and forwards the value to this
        // coupler.
        valueBind.UpdateManipulatorValue(m_manipulatorCoupler);
      }
    }

    /// <summary>
    /// Applies a radius choice only to value bindings whose wrapper is an EdgeFaceBendWrapper_w of
    /// face type, and the two special strings act as a toggle. For example, an entry holding
    /// "-Default-" that receives "-Original-" gets flag 0 and the value "-Original-", then the
    /// wrapper and coupler are updated; an entry already holding "-Original-" is skipped. Any other
    /// string is written to every face entry.
    /// </summary>
    public void SetManipulatorValue(string radiusStrValIn)
    {
      foreach (ManipulatorValueBinding_c valueBind in ValueBindingList)
      {
        // here for radius.  See typeChoiceBinding_c
        if (valueBind.ManipulatorEntry.Wrapper is SolidToSheetMetalRequest_c.BendRipMainPacket_c.EdgeFaceBendWrapper_w)
        {
          SolidToSheetMetalRequest_c.BendRipMainPacket_c.EdgeFaceBendWrapper_w wr = (SolidToSheetMetalRequest_c.BendRipMainPacket_c.EdgeFaceBendWrapper_w)valueBind.ManipulatorEntry.Wrapper;

          // Only if this is a face
          if (wr.IsFaceType)
          {
            if ("-Original-" == radiusStrValIn)
            {
              if (valueBind.ManipulatorEntry.Value != "-Default-")
                continue;
              else
              {
                wr.BendFaceValFlagType = 0; // -Original-
              }
            }
            else if ("-Default-" == radiusStrValIn)
            {
              if (valueBind.ManipulatorEntry.Value != "-Original-")
                continue;
              else
              {
                wr.BendFaceValFlagType = 1; // -Default-, restore value pasked upon select.
                valueBind.SetToDefault();
              }
            }

            // Set after SetToDefault, so the entry ends up holding the requested string, which is
            // then copied into the wrapper and sent to the coupler.
            valueBind.ManipulatorEntry.Value = radiusStrValIn;
            valueBind.ManipulatorEntry.TransferToWrapper();
            m_manipulatorCoupler.OnManipulatorStringChanged(valueBind.ManipulatorEntry.ID, radiusStrValIn);
          }
        }
      }
    }

    //-------------------
    public void AddValueBinding(ManipulatorValueBinding_c valueBinding)
    {
      m_valueBindingList.Add(valueBinding);
    }

    //-------------------
    public void ClearValueBindings()
    {
      // Only empties the list; the coupler and its ManipulatorChanged subscription stay as they
      // are.
      m_valueBindingList.Clear();
    }

    //-------------------
    public ManipulatorValueBindingList_c ValueBindingList
    {
      get
      {
        return m_valueBindingList;
      }
    }

    // only used for ValuePropertyNode to retreive the 
    // UserChangedManipulatorEventHandler event.
    //-------------------
    public UserChangedManipulatorEventHandler ManipulatorEvenHandler
    {
      get
      {
        return m_userChangedManipulator;
      }
    }

    // only used for ClearProfilesEditorAttribute when cancel button is pressed
    public void destroyManipulators()
    {
      // Requires a coupler to have been assigned first.
      m_manipulatorCoupler.destroyManipulator();
    }

    //-------------------------
    public class ManipulatorValueBindingList_c : List<ManipulatorValueBinding_c>
    {
      /// <summary>
      /// Capacity 4 only preallocates.
      /// </summary>
      public ManipulatorValueBindingList_c()
        : base(4)
      {
      }
    };
  }
  #endregion

   #region ManipulatorValueBinding

  //-------------------------
  public abstract class ManipulatorValueBinding_c : BindingNode_c
  {
    #region Private Data

    private Type m_dataPacketType;
    private string m_propertyPath;
    private PropertyInfo m_wrapperProperty;
    private ManipulatorEntry_c m_calloutEntry;
    private string m_resourceName;

    #endregion

    //-------------------------
    public ManipulatorValueBinding_c(Type dataPacketType, string propertyPath, PropertyInfo wrapperProperty, string resourceName, IUserInterface ui) : base(true)
    {
      Ui = ui;
      m_dataPacketType = dataPacketType;
      m_propertyPath = propertyPath;
      m_wrapperProperty = wrapperProperty;
      m_resourceName = resourceName;
    }

    //-------------------
    public override void TransferParameterToPacket(MethodInfo setMethod, object dataPacket)
    {
    }

    public override void TransferParameterFromPacket(MethodInfo getMethod, object dataPacket)
    {
    }

    public override void TransferParameterToSettings(EnvironmentKey_c key)
    {
    }

    public override void TransferParameterFromSettings(EnvironmentKey_c key)
    {
    }

    public override void TransferParameterToRegistry(RegistryEnvironmentKey_c key)
    {
    }

    public override void TransferParameterFromRegistry(RegistryEnvironmentKey_c key)
    {
    }
    #region Event Handling

    // Callout panel solicits update from the manipulator, to display values
    //-------------------
    public virtual void ConnectToSelection(DataPacket_c dataPacket, IManipulatorCoupler mplrCplr, bool takeFromPacket)
    {
      // the manipulatorEntrn_c knows how to transfer values from the datapacket field to double_s
      // the Entry index is the connection to the internal ManipulatorHandle values
      // the UiHandle is an interface back to the UI in case the manipulator deletes and recreates itself
      ManipulatorEntry.InitializeValue(dataPacket, takeFromPacket);
      mplrCplr.AddManipulatorEntry(ManipulatorEntry, Ui);
    }

    // Wrapper solicits update from the manipulator, to display values
    //-------------------
    public virtual void ConnectToWrapper(IManipulatorCoupler cplr)
    {
      // Unlike ConnectToSelection, the starting value is read from the wrapper instead of from a
      // packet, and then the entry is registered.
      ManipulatorEntry.TransferFromWrapper();
      cplr.AddManipulatorEntry(ManipulatorEntry, Ui);
    }

    #endregion

    /// <summary>
    /// Null until a subclass's ConnectToSelection or ConnectToWrapper creates the entry;
    /// SetToDefault and UpdateManipulatorValue need it set.
    /// </summary>
    public ManipulatorEntry_c ManipulatorEntry
    {
      get
      {
        return m_calloutEntry;
      }

      set
      {
        m_calloutEntry = value;
      }
    }

    public PropertyInfo WrapperProperty
    {
      get
      {
        return m_wrapperProperty;
      }
    }

    //-------------------
    public string ResoureceString
    {
      get
      {
        return m_resourceName;
      }
    }
    //-------------------
    public  void SetToDefault()
    {
      ManipulatorEntry.SetToDefault();
    }

    /// <summary>
    /// Each subclass reads its entry from the wrapper and forwards the typed value to the coupler.
    /// </summary>
    public abstract void UpdateManipulatorValue(IManipulatorCoupler manipulatorCoupler);
  }
  #endregion

  #region ManipulatorValueBoolBinding

  //-------------------------
  public class ManipulatorValueBoolBinding_c : ManipulatorValueBinding_c
  {
    //-------------------------
    public ManipulatorValueBoolBinding_c(Type dataPacketType, string propertyPath, PropertyInfo wrapperProperty, string resourceName, IUserInterface ui) : base(dataPacketType, propertyPath, wrapperProperty, resourceName, ui)
    {
    }

    #region Event Handling

    public override void ConnectToSelection(DataPacket_c dataPacket, IManipulatorCoupler mplrCplr, bool takeFromPacket)
    {
      // Each connect creates a fresh entry, bound to the selection's core wrapper and a new id
      // from the coupler, before the base class initializes and registers it.
      ManipulatorEntry = new BoolManipulatorEntry_c(WrapperProperty, mplrCplr.SelHandle.CoreWrapper, mplrCplr.getId(), ResoureceString, UnitsConversion, Ui);
      base.ConnectToSelection(dataPacket, mplrCplr, takeFromPacket);
    }

    public override void ConnectToWrapper(IManipulatorCoupler mplrCplr)
    {
      ManipulatorEntry = new BoolManipulatorEntry_c(WrapperProperty, mplrCplr.SelHandle.CoreWrapper, mplrCplr.getId(), ResoureceString, UnitsConversion, Ui);
      base.ConnectToWrapper(mplrCplr);
    }

    //-------------------
    public override void UpdateManipulatorValue(IManipulatorCoupler manipulatorCoupler)
    {
      ManipulatorEntry.TransferFromWrapper();

      // upcast to a boolManipulatorEntry to invoke OnManipulatorBoolChanged
      if (ManipulatorEntry is BoolManipulatorEntry_c)
      {
        bool value = (ManipulatorEntry as BoolManipulatorEntry_c).BoolValue;
        // The value is sent with index 0, not with the entry's ID.
        manipulatorCoupler.OnManipulatorBoolChanged(0, value);
      }
    }
    #endregion
  }
  #endregion

  #region ManipulatorValueDoubleBinding

  //-------------------------
  public class ManipulatorValueDoubleBinding_c : ManipulatorValueBinding_c
  {
    //-------------------------
    public ManipulatorValueDoubleBinding_c(Type dataPacketType, string propertyPath, PropertyInfo wrapperProperty, string resourceName, IUserInterface ui) :
                                          base(dataPacketType, propertyPath, wrapperProperty, resourceName, ui)
    {
    }

    #region Event Handling

    public override void ConnectToSelection(DataPacket_c dataPacket, IManipulatorCoupler mplrCplr, bool takeFromPacket)
    {
      // Same flow as the bool binding, but with a DoubleManipulatorEntry_c.
      ManipulatorEntry = new DoubleManipulatorEntry_c(WrapperProperty, mplrCplr.SelHandle.CoreWrapper, mplrCplr.getId(), ResoureceString, UnitsConversion, Ui);
      base.ConnectToSelection(dataPacket, mplrCplr, takeFromPacket);
    }

    public override void ConnectToWrapper(IManipulatorCoupler mplrCplr)
    {
      ManipulatorEntry = new DoubleManipulatorEntry_c(WrapperProperty, mplrCplr.SelHandle.CoreWrapper, mplrCplr.getId(), ResoureceString, UnitsConversion, Ui);
      base.ConnectToWrapper(mplrCplr);
    }

    //-------------------
    public override void UpdateManipulatorValue(IManipulatorCoupler manipulatorCoupler)
    {
      ManipulatorEntry.TransferFromWrapper();

      // upcast to a DoubleManipulatorEntry_c to invoke OnManipulatorDoubleChanged
      if (ManipulatorEntry is DoubleManipulatorEntry_c)
      {
        double value = (ManipulatorEntry as DoubleManipulatorEntry_c).DoubleValue;
        // Forwarded with index 0, as in the bool binding.
        manipulatorCoupler.OnManipulatorDoubleChanged(0, value);
      }
    }
    #endregion
  }
  #endregion

  #region ManipulatorValuePointBinding

  //-------------------------
  public class ManipulatorValuePointBinding_c : ManipulatorValueBinding_c
  {
    //-------------------------
    public ManipulatorValuePointBinding_c(Type dataPacketType, string propertyPath, PropertyInfo wrapperProperty, string resourceName, IUserInterface ui) :
                                        base(dataPacketType, propertyPath, wrapperProperty, resourceName, ui)
    {
    }

    #region Event Handling

    public override void ConnectToSelection(DataPacket_c dataPacket, IManipulatorCoupler mplrCplr, bool takeFromPacket)
    {
      // Same flow as the other typed bindings, with a PointManipulatorEntry_c.
      ManipulatorEntry = new PointManipulatorEntry_c(WrapperProperty, mplrCplr.SelHandle.CoreWrapper, mplrCplr.getId(), ResoureceString, UnitsConversion, Ui);
      base.ConnectToSelection(dataPacket, mplrCplr, takeFromPacket);
    }

    public override void ConnectToWrapper(IManipulatorCoupler mplrCplr)
    {
      ManipulatorEntry = new PointManipulatorEntry_c(WrapperProperty, mplrCplr.SelHandle.CoreWrapper, mplrCplr.getId(), ResoureceString, UnitsConversion, Ui);
      base.ConnectToWrapper(mplrCplr);
    }

    public override void UpdateManipulatorValue(IManipulatorCoupler manipulatorCoupler)
    {
      ManipulatorEntry.TransferFromWrapper();

      // upcast to a PointManipulatorEntry_c to invoke OnManipulatorPointChanged
      if (ManipulatorEntry is PointManipulatorEntry_c)
      {
        CorePoint_s pointValue = (ManipulatorEntry as PointManipulatorEntry_c).PointValue;
        // Forwarded with index 0, as in the other typed bindings.
        manipulatorCoupler.OnManipulatorPointChanged(0, pointValue);
      }
    }
    #endregion
  }
  #endregion
}
