/*
 * Abstract base for a node that ties one property of a data packet to a WPF control in an
 * attribute tree. ConnectBinding binds the control's Tag, IsEnabled and Visibility to this node's
 * Name, Name.Enabled and Name.Visible paths. It also routes key and mouse events to the
 * IUserInterface held in Ui, so Ui must be set before those handlers run. Setters for Visible,
 * Enabled, OverrideEnabled and HasFocus raise PropertyChanged for the changed name and then for
 * AllProps, unless the UI is closing. ActivateBindingNode maps the active or inactive state plus
 * ControlAction onto Enabled and Visible. Subclasses supply the value transfers to and from
 * packets, settings and registry keys.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Reflection;
using System.Collections;
using System.Xml.Serialization;
using SolidCore;
using CoreInterface;
using CmdInterface;
using WPFRes;

namespace Controls
{
    /// <summary>
    /// Raised by internalKeyDown with this node, the sending control and the key, only after Tab or
    /// Delete was accepted.
    /// </summary>
    public delegate void AttrTreeKeyEventHandler(BindingNode_c target, Control ctrl, Key k);
    /// <summary>
    /// Raised by NotifyResetManipulators with the node that asked for the reset.
    /// </summary>
    public delegate void ResetManipulatorsEventHandler(BindingNode_c target);



    /// <summary>
    /// Subclasses implement the six transfer methods. The packet pair receives an accessor
    /// MethodInfo plus the packet, and the settings and registry pairs receive a key.
    /// </summary>
    public abstract class BindingNode_c : INotifyPropertyChanged
    {
        public abstract void TransferParameterToPacket(MethodInfo setMethod, Object dataPacket);

        /// <summary>
        /// ParameterChanged calls this with the getter and packet it was given.
        /// </summary>
        public abstract void TransferParameterFromPacket(MethodInfo getMethod, Object dataPacket);

        public abstract void TransferParameterToSettings(EnvironmentKey_c key);

        public abstract void TransferParameterFromSettings(EnvironmentKey_c key);

        public abstract void TransferParameterToRegistry(RegistryEnvironmentKey_c key);

        public abstract void TransferParameterFromRegistry(RegistryEnvironmentKey_c key);

        #region ---$$$--- INTERNAL -----------------------
        /// <summary>
        /// Backing field of HasFocus; ForceFocus writes it directly without the change check.
        /// </summary>
        private bool m_hasFocus;
        private bool m_focusFirst;
        /// <summary>
        /// True only while DefineFocus or ClearFocus changes HasFocus, so PropertyChanged handlers
        /// running during that change see true.
        /// </summary>
        private bool m_internalNotify;
        #endregion

        /// <summary>
        /// While true, Enabled reads false whatever m_enabled holds. m_enabled is left alone, so
        /// clearing the override restores the earlier state.
        /// </summary>
        private bool m_overrideEnabled = false;
        private string m_StatusPrompt;
        private bool m_isDerived;
        private bool m_preventDeselect;
        /// <summary>
        /// When set, ActivateBindingNode always disables and collapses the node, ignoring
        /// makeActive and ControlAction.
        /// </summary>
        private bool m_collapseOverride;

        #region ---$$$--- PRIVATE -----------------------
        /// <summary>
        /// Null until ConnectBinding stores the element; element_MouseRightButtonUp tests its type
        /// and Element returns it.
        /// </summary>
        private FrameworkElement m_element;
        private PropertyInfo m_property;
        private Visibility m_visible;
        /// <summary>
        /// Chooses how ActivateBindingNode shows the node when inactive; the visibility dependency
        /// attributes also read it to pick Collapsed over Hidden.
        /// </summary>
        private InactiveState_e m_ctrlAction;
        private IUserInterface m_ui;
        private UnitsAttr m_unitsAttr;
        private IUnitsConversion m_unitsConversion;

        /// <summary>
        /// Starts true, so a new node reads enabled unless OverrideEnabled is set.
        /// </summary>
        private Boolean m_enabled = true;
        /// <summary>
        /// Kept in insertion order; each *Dependency getter returns the first entry of its kind, so
        /// a later entry of the same kind is never returned.
        /// </summary>
        private DependencyAttributeList m_dependencyList = new DependencyAttributeList();
        private ApplyConditionAttribute m_applyOnFinishOnly = new ApplyConditionAttribute();

        private bool m_handleTabKey;
        private bool m_autosize = true;

        private bool m_maxHeightReached = false;
        /// <summary>
        /// These two limits are fixed here and exposed read-only through LBMinHeight and
        /// LBMaxItems_HeightLimit.
        /// </summary>
        private int lb_minHeight = 38;
        private int lb_items_toLimitHeight = 20;
        #endregion

        #region ---$$$--- CONSTRUCTOR -------------------
        /// <summary>
        /// Raised twice per notified change: once for the changed name and once for AllProps.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public event AttrTreeKeyEventHandler AttrTreeKeyEvent;

        public BindingNode_c(Boolean activeNode)
        {
        }
        #endregion

        #region ---$$$--- EVENTS -----------------------

        public event ResetManipulatorsEventHandler ResetManipulatorsEvent;

        #endregion

        #region ---$$$--- METHODS FOR GENERATING EVENTS ----------
        /// <summary>
        /// With no Ui the events still fire; only a Ui reporting InClose suppresses them.
        /// </summary>
        protected void NotifyPropertyChanged(String info)
        {
            // The Ui may be null if this binding node was created by a prop definition with no control, e.g. just to control
            // visibility of other attributes. The propmanager will call back when the ui is set.
            bool UIClosing= false;
            if (Ui != null)
            {
                UIClosing=Ui.InClose;
            }

            if (PropertyChanged != null && !UIClosing)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
                // AllProps is rebuilt by reflection on each read, so this second event makes any
                // view of it refresh after every notified change.
                PropertyChanged(this, new PropertyChangedEventArgs("AllProps"));
            }
        }

        /// <summary>
        /// Called only from internalKeyDown.
        /// </summary>
        private void NotifyKeyEvent(Control ctrl, Key k)
        {
            if (AttrTreeKeyEvent != null)
            {
                AttrTreeKeyEvent(this, ctrl, k);
            }
        }

        public void NotifyResetManipulators()
        {
            if (ResetManipulatorsEvent != null)
            {
                ResetManipulatorsEvent(this);
            }

        }
        #endregion

        #region   ---$$$--- Interface -------------------
        /// <summary>
        /// The setter notifies only on an actual change, so assigning the same value twice raises
        /// one event.
        /// </summary>
        public virtual Visibility Visible
        {
            get
            {
                return m_visible;
            }
            set
            {
                if (m_visible != value)
                {
                    m_visible = value;
                    NotifyPropertyChanged("Visible");
                }
            }
        }

        /// <summary>
        /// Lists every public property of the runtime type as name and text pairs. Each getter is
        /// invoked on enumeration; a null value shows as "Null" and a property with no public
        /// getter as "NO GET METHOD". Reading AllProps itself yields an unenumerated iterator whose
        /// ToString is shown, so the listing does not recurse.
        /// </summary>
        public IEnumerable AllProps
        {
            get
            {
                foreach (PropertyInfo prop in GetType().GetProperties())
                {
                    if (prop.GetGetMethod() != null)
                    {
                        Object ret = prop.GetGetMethod().Invoke(this, null);
                        if (ret != null)
                        {
                            yield return new BindingPropInfo_c(prop.Name, ret.ToString());
                        }
                        else
                        {
                            yield return new BindingPropInfo_c(prop.Name, "Null");
                        }
                    }
                    else
                    {
                        yield return new BindingPropInfo_c(prop.Name, "NO GET METHOD");
                    }
                }
            }
        }

        /// <summary>
        /// True only when m_enabled is true and OverrideEnabled is false; for example, Enabled set
        /// true while OverrideEnabled is true still reads false. The setter compares against
        /// m_enabled, not against the combined value.
        /// </summary>
        public Boolean Enabled
        {
            get
            {
                return m_enabled && !m_overrideEnabled;
            }
            set
            {
                if (m_enabled != value)
                {
                    m_enabled = value;
                    NotifyPropertyChanged("Enabled");
                }
            }
        }

        /// <summary>
        /// Raises "Enabled" rather than "OverrideEnabled", because the combined Enabled value is
        /// what the control's IsEnabled binding reads.
        /// </summary>
        public bool OverrideEnabled
        {
            get { return m_overrideEnabled; }
            set
            {
                if (m_overrideEnabled != value)
                {
                    m_overrideEnabled = value;
                    NotifyPropertyChanged("Enabled");
                }
            }
        }

        /// <summary>
        /// Stored without raising PropertyChanged, unlike Visible and Enabled.
        /// </summary>
        public String StatusPrompt
        {
            get { return m_StatusPrompt; }
            set
            {
                if (m_StatusPrompt != value)
                {
                    m_StatusPrompt = value;
                }
            }
        }

        /// <summary>
        /// May stay null when the node has no control. NotifyPropertyChanged allows for that, but
        /// the mouse and key handlers call it directly, so it must be set before the element gets
        /// input.
        /// </summary>
        public IUserInterface Ui
        {
            get
            {
                return m_ui;
            }
            set
            {
                m_ui = value;
            }
        }
        #endregion

        #region ---$$$--- INTERFACE ---------------------
        /// <summary>
        /// The base loads nothing.
        /// </summary>
        public virtual void LoadDynamicResources()
        {

        }

        /// <summary>
        /// Set the binding for the UI element (right after object creation).
        /// Default implementation binds the element to the Tag and Enabled Properties.
        /// </summary>
        /// <param name="element"></param>
        public virtual void ConnectBinding(FrameworkElement element)
        {
            // The paths are resolved against the element's DataContext, which must expose this
            // node under its Name. For example, a node whose Property is Width binds IsEnabled to
            // "Width.Enabled", so Property must be set before this call.
            m_element = element;

            // bind to the tag property
            element.SetBinding(FrameworkElement.TagProperty, String.Format("{0}", Name));

            // bind to the Enabled property
            element.SetBinding(FrameworkElement.IsEnabledProperty, String.Format("{0}.Enabled", Name));

            // bind to the Visibility property
            element.SetBinding(FrameworkElement.VisibilityProperty, String.Format("{0}.Visible", Name));

            // Keys go through internalKeyDown, which subclasses may override; a true result marks
            // the event handled.
            element.KeyDown += new KeyEventHandler(element_onKeyDown);

            element.MouseRightButtonUp += new MouseButtonEventHandler(element_MouseRightButtonUp);

            //The following is a work around to force a TreeViewItem to fire its click event.
            //In Microsoft's infinite wisdom, they added an auto opent/close feature to
            //TreeViewItems, effectivly preventing click events from firing.
            element.MouseLeftButtonDown += new MouseButtonEventHandler(element_MouseLeftButtonDown);
            element.MouseRightButtonDown += new MouseButtonEventHandler(element_MouseRightButtonDown);
            // Registers the element with the UI's tab handling only if HandleTabKey was already
            // set; setting it later does not register an element that is already connected.
            if (HandleTabKey)
            {
                Ui.addTabhadlerElement(element);
            }
        }

        /// <summary>
        /// Both mouse-down handlers only remove the tooltip and repaint, and leave the event
        /// unhandled so normal processing continues.
        /// </summary>
        void element_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Ui.DestroyToolTipWithRepaint();
        }

        void element_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Ui.DestroyToolTipWithRepaint();
        }

        /// <summary>
        /// A NumericCtrl_c gets the event explicitly unhandled for its own use. An Expander gets no
        /// menu and the event is untouched. Any other control shows this node's context menu and
        /// marks the event handled.
        /// </summary>
        void element_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (m_element is NumericCtrl_c)
            {
                e.Handled = false;
                return;
            }

            if (!(m_element is System.Windows.Controls.Expander))
            {
                Ui.DisplayContextMenu(this);
                e.Handled = true;
            }
        }

        protected void element_onKeyDown(object sender, KeyEventArgs e)
        {
            if (internalKeyDown(sender, e.Key))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Tab counts as valid only when Ui.HandleTabEvent reports it handled; Delete always
        /// counts. Any other key returns false, though the tooltip is still destroyed. For a valid
        /// key sent by a Control, AttrTreeKeyEvent is raised.
        /// </summary>
        public virtual bool internalKeyDown(object sender, Key k)
        {
            Ui.DestroyToolTip();
            bool evtWasValid = false;
            switch (k)
            {
                case Key.Tab:
                    evtWasValid = Ui.HandleTabEvent();
                    break;

                case Key.Delete:
                    evtWasValid = true;
                    break;
            }

            if (evtWasValid && sender is Control)
            {
                Control ctrl = sender as Control;
                NotifyKeyEvent(ctrl, k);
            }

            return evtWasValid;
        }

        /// <summary>
        /// The base always reports a valid value.
        /// </summary>
        public virtual bool HasValidValue()
        {
            return true;
        }

        public virtual void updateValidValueStatus()
        {
        }

        public InactiveState_e ControlAction
        {
            get
            {
                return m_ctrlAction;
            }
            set
            {
                m_ctrlAction = value;
            }
        }

        public bool FirstInGroupToGetFocus
        {
            get
            {
                return m_focusFirst;
            }
            set
            {
                m_focusFirst = value;
            }
        }

        public bool PreventDeselect
        {
            get { return m_preventDeselect; }
            set { m_preventDeselect = value; }
        }

        /// <summary>
        /// Returns the bound property's name, or object.ToString's type name when Property is null;
        /// Name relies on this.
        /// </summary>
        public override String ToString()
        {
            //Until BindingNode get refactored, I will need to account for a null property.
            if (Property != null)
            {
                return Property.Name;
            }

            else
            {
                return base.ToString();
            }
        }

        public String Name
        {
            get
            {
                return ToString();
            }
        }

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

        public IUnitsConversion UnitsConversion
        {
            get
            {
                return m_unitsConversion;
            }
            set
            {
                m_unitsConversion = value;
            }
        }

        public UnitsAttr UnitsAttr
        {
            get
            {
                return m_unitsAttr;
            }
            set
            {
                m_unitsAttr = value;
            }
        }

        /// <summary>
        /// Indicates that this binding node is using a derived property.
        /// See the ValidateProperty method for how it is set.
        /// </summary>
        public bool IsDerived
        {
            get
            {
                return m_isDerived;
            }
            set
            {
                m_isDerived = value;
            }
        }

        /// <summary>
        /// Sets IsDerived when propInfo carries at least one IsDerivedAttr, ignoring inherited
        /// attributes. It never clears the flag, and a null propInfo changes nothing.
        /// </summary>
        public virtual void ValidateProperty(PropertyInfo propInfo)
        {
            if (propInfo != null)
            {
                object[] attList = propInfo.GetCustomAttributes(typeof(IsDerivedAttr), false);
                foreach (object o in attList)
                {
                    IsDerived = true;
                    return;
                }
            }
        }

        /// <summary>
        /// An active node is shown and enabled. An inactive one follows ControlAction: eEnabled
        /// leaves it usable, eDisabled greys it but keeps it visible, eHidden keeps its layout
        /// space, and eCollapsed removes it. Any other ControlAction value leaves an inactive node
        /// unchanged.
        /// </summary>
        public virtual void ActivateBindingNode(bool makeActive)
        {
            if (CollapseOverride)
            {
                Enabled = false;
                Visible = System.Windows.Visibility.Collapsed;
                return;
            }
            if (makeActive)
            {
                Visible = Visibility.Visible;
                Enabled = true;
            }
            else
            {
                switch (m_ctrlAction)
                {
                    case InactiveState_e.eEnabled:
                        Enabled = true;
                        Visible = Visibility.Visible;
                        return;
                    case InactiveState_e.eDisabled:
                        Enabled = false;
                        Visible = Visibility.Visible;
                        return;
                    case InactiveState_e.eHidden:
                        Enabled = false;
                        Visible = Visibility.Hidden;
                        return;
                    case InactiveState_e.eCollapsed:
                        Enabled = false;
                        Visible = Visibility.Collapsed;
                        return;
                }
            }
        }

        public virtual void OnListSelect(System.Collections.IList selected)
        {

        }

        public virtual void OnItemSelected(String selected)
        {
        }


        public virtual Boolean OnDeleteKey(Object sender)
        {
            return false;
        }

        internal bool InternalNotify
        {
            get
            {
                return m_internalNotify;
            }
            set
            {
                m_internalNotify = value;
            }
        }

        /// <summary>
        /// The HasFocus change happens with InternalNotify true, so its PropertyChanged and
        /// InvalidateColors calls see it set; the flag is reset afterwards.
        /// </summary>
        internal void DefineFocus(PropertyChangedEventHandler h)
        {
            this.InternalNotify = true;
            this.HasFocus = true;
            this.InternalNotify = false;
        }

        internal void ClearFocus(PropertyChangedEventHandler h)
        {
            this.InternalNotify = true;
            this.HasFocus = false;
            this.InternalNotify = false;
        }

        /// <summary>
        /// Defaults to true.
        /// </summary>
        public virtual Boolean Autosize
        {
            get
            {
                return m_autosize;
            }
            set
            {
                m_autosize = value;
            }
        }

        public bool SelectionListMaxHeightReached
        {
            get { return m_maxHeightReached; }
            set { m_maxHeightReached = value; }
        }

        public int LBMinHeight
        {
            get { return lb_minHeight; }
        }

        public int LBMaxItems_HeightLimit
        {
            get { return lb_items_toLimitHeight; }
        }


        /// <summary>
        /// On a real change, raises "HasFocus" and then calls InvalidateColors, which does nothing
        /// in the base.
        /// </summary>
        public virtual Boolean HasFocus
        {
            get
            {
                return m_hasFocus;
            }
            set
            {
                if (m_hasFocus != value)
                {
                    m_hasFocus = value;
                    NotifyPropertyChanged("HasFocus");
                    InvalidateColors();
                }
            }
        }

        /// <summary>
        /// Raises "HasFocus" even when already focused, and skips InvalidateColors.
        /// </summary>
        public virtual void ForceFocus()
        {
            m_hasFocus = true;
            NotifyPropertyChanged("HasFocus");
        }

        public virtual void InvalidateColors()
        {
        }

        /// <summary>
        /// Defaults to a new ApplyConditionAttribute, so it is non-null unless set to null.
        /// </summary>
        public ApplyConditionAttribute ApplyCondition
        {
            get
            {
                return m_applyOnFinishOnly;
            }
            set
            {
                m_applyOnFinishOnly = value;
            }
        }

        /// <summary>
        /// Copies the packet value into the node through TransferParameterFromPacket; the base
        /// always returns true.
        /// </summary>
        public virtual bool ParameterChanged(MethodInfo getMethod, DataPacket_c packet)
        {
            TransferParameterFromPacket(getMethod, packet);
            return true;
        }

        public bool CollapseOverride
        {
            get
            {
                return m_collapseOverride;
            }
            set
            {
                m_collapseOverride = value;
            }
        }
        #endregion

        /// <summary>
        /// Each of these getters returns the first entry matching its kind, or null when none was
        /// added. Subclass instances also match, so a CalloutBoolVisibilityDependencyAttribute is
        /// returned here.
        /// </summary>
        public ActivationDependencyAttribute ActivationDependency
        {
            get
            {
                foreach (DependencyAttribute atr in m_dependencyList)
                {
                    if (atr is ActivationDependencyAttribute)
                    {
                        return (atr as ActivationDependencyAttribute);
                    }
                }
                return null;
            }

        }

        /// <summary>
        /// PacketbasedEnableDependencyAttribute derives from VisibilityDependencyAttribute, so it
        /// is found here and not by EnableDependency.
        /// </summary>
        public VisibilityDependencyAttribute VisibilityDependency
        {
            get
            {
                foreach (DependencyAttribute atr in m_dependencyList)
                {
                    if (atr is VisibilityDependencyAttribute)
                    {
                        return (atr as VisibilityDependencyAttribute);
                    }
                }
                return null;
            }
        }

        public EnableDependencyAttribute EnableDependency
        {
            get
            {
                foreach (DependencyAttribute atr in m_dependencyList)
                {
                    if (atr is EnableDependencyAttribute)
                    {
                        return (atr as EnableDependencyAttribute);
                    }
                }
                return null;
            }
        }


        /// <summary>
        /// Appends without checking for an entry of the same kind.
        /// </summary>
        public void AddDependencyAttribute(DependencyAttribute attr)
        {
            m_dependencyList.Add(attr);
        }

        /// <summary>
        /// The base reports false and ignores assignment; overriding nodes can opt in.
        /// </summary>
        public virtual bool UseSelectionManager
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// The base adds no entries.
        /// </summary>
        public virtual void createContextMenuEntries(ItemList_c entryList) { }



        public FrameworkElement Element
        {
            get { return m_element; }
        }
        public virtual bool HasAMissingReference
        {
            get
            {
                return false;
            }
            set { }
        }

        /// <summary>
        /// Read only by ConnectBinding, so it must be set before the element is connected.
        /// </summary>
        public bool HandleTabKey
        {
            get
            {
                return m_handleTabKey;
            }
            set
            {
                m_handleTabKey = value;
            }
        }
    }
}
