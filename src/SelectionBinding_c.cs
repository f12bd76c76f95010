using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using CmdInterface;
using SolidCore;
using EnvironmentCore;

namespace Controls
{
    /// <summary>
    /// Description of SelectionBinding_c.
    /// </summary>
    public abstract class SelectionBinding_c : BindingNode_c
    {
        #region Constructors

        public SelectionBinding_c() : base(true) { }
        #endregion

        #region Variables

        abstract public SelectionHandleList_c SelHandles {
            get;
        }
        private SelectionInferenceAttribute m_selAttr;
        private int m_SelectionListOrder;
        private bool m_firstSelection = false;
        private bool m_activeSelection = false;         
        private bool m_useSelectionManager = false;
        private ISelectionsCoupler m_selCoupler;

        #endregion

        #region Properties

        public int SelectionListOrder {
            get { return m_SelectionListOrder; }
            set { m_SelectionListOrder = value; }
        }
        
        public bool FirstSelection {
            get { return m_firstSelection; }
            set { m_firstSelection = value; }
        }
        
         public bool ActiveSelection {
            get { return m_activeSelection; }
            set {
                m_activeSelection = value;
                NotifyPropertyChanged("ActiveSelection");}
        }
        
        /// <summary>
        /// Only orders 1 to 4 have their own colour resource; any other value, including 0, uses
        /// Selection1Color.
        /// </summary>
        private string SelectionColorName {
            get {
                int i = SelectionListOrder;
                if (i < 1 || i > 4) {
                    i = 1;
                }
                return string.Format("Selection{0}Color", i.ToString());
            }
        }

        public ISelectionsCoupler SelectionsCoupler {
            get { return m_selCoupler; }
            set {m_selCoupler = value; }
        }

        public override bool Autosize {
            get { return base.Autosize ; }
            set {
                base.Autosize = value;
                ResizeIfAutosized();
            }
        }

        public override bool UseSelectionManager {
            get { return m_useSelectionManager; } 
            set  {m_useSelectionManager = value;}
        }
        #endregion
        #region Methods

        /// <summary>
        /// Deletes the selections from the list and the solid geometry manager.
        /// Delete removes selection handles but does not recompute geometry, nor distrube other
        /// selection handles.
        /// </summary>
        public void DeleteSelections(bool deleteAll) {
            // Deleting goes through the same Delete-key path the user triggers, so list and
            // coupler removal stay in one place.
            if (Element != null && Element is ListBox) {
                ListBox lb = Element as ListBox;
                if (deleteAll) { lb.SelectAll(); }
                internalKeyDown(lb, Key.Delete);
                ForceFocus();
                // Resizes only after a full delete; a partial delete relies on the
                // collection-changed handler instead.
                if (deleteAll) { ResizeIfAutosized(); }
            }
        }

        public void ResizeIfAutosized() {
            if (Autosize && Element is ListBox) {
                ListBox lb = Element as ListBox;
                // Each row is taken as 16.25 units high; for example, 4 items give 65, and 16.25
                // more is added below.
                double new_ht = lb.Items.Count * 16.25;
                if (lb.Parent is Grid) {
                    Grid parent = lb.Parent as Grid;
                    // Once the item count reaches LBMaxItems_HeightLimit the height is capped at
                    // LBMinHeight plus 308.75.
                    if (lb.Items.Count >= LBMaxItems_HeightLimit) {
                        SelectionListMaxHeightReached = true;
                    } else {
                        SelectionListMaxHeightReached = false;
                    }
                    if (lb.Items.Count >= 2 && !SelectionListMaxHeightReached) {
                        lb.Height = new_ht + 16.25;
                    } else if (SelectionListMaxHeightReached) {
                        lb.Height = LBMinHeight + 308.75;
                    } else {
                        // Zero or one item keeps the minimum height.
                        lb.Height = LBMinHeight;
                    }
                    int i = Grid.GetRow(lb);
                    // The containing grid row is resized too, otherwise the row would clip or
                    // leave a gap around the list.
                    parent.RowDefinitions[i].Height = new GridLength(lb.Height);
                }
            }
        }

        public SelectionInferenceAttribute SelectionInferenceEngine
        {
            get { return m_selAttr; }
            set { m_selAttr = value; }
        }

        #region Children methods
        /// <summary>
        /// Selections are not moved through packets, settings or the registry, so every transfer is
        /// a no-op.
        /// </summary>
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

        public override void TransferParameterToRegistry(RegistryEnvironmentKey_c key) {
        }

        public override void TransferParameterFromRegistry(RegistryEnvironmentKey_c key) {
        }
        #endregion

        #region Listbox methods
        protected abstract int ListBoxHeight();

        /// <summary>
        /// Need to add a context menu entry for delete selection item
        /// </summary>
        public override void createContextMenuEntries(ItemList_c entryList)
        {
            base.createContextMenuEntries(entryList);
            // Add in delete selection item
            if (Element != null && Element is ListBox && (Element as ListBox).SelectedItems.Count > 0) {
                ListBoxItem_c deleteSelection = new DeleteSelectionItem_c(this);
                entryList.Add(deleteSelection);
            }
        }
        /// <summary>
        /// When the selection binding has focus then color it appropriately
        /// </summary>
        public override bool HasFocus
        {
            get { return base.HasFocus; }
            set {
                // ActiveSelection is set before the base call so that colour updates triggered by
                // focus see the new state.
                ActiveSelection = value;
                base.HasFocus = value;
                // This unhighlight the current highlights
                if (!value && Element is ListBox) { (Element as ListBox).UnselectAll();}
                // If the control gets focus and there is just one element then select it.
                if (value && Element is ListBox) {
                    ListBox lb = Element as ListBox;
                    // A single item is selected automatically when focus arrives, so Delete works
                    // without clicking it.
                    if (lb.Items.Count == 1) {
                        lb.SelectAll();
                    }
                }
            }
        }

        /// <summary>
        /// Colours are invalidated after forcing focus so the focus style is applied at once.
        /// </summary>
        public override void ForceFocus() {
            ActiveSelection = true;
            base.ForceFocus();
            InvalidateColors();
        }

        public override void ConnectBinding(FrameworkElement element)
        {
            base.ConnectBinding(element);
            // Don't bind the listbox to selection handles as the list gets a copy of the 
            // original list.
            if (element is ListBox) {
                // Just bind the list of selection, no need to bind grid and only need to make
                // next to unchanging objects.
                element.SetBinding(ListBox.ItemsSourceProperty,
                                   string.Format("{0}.SelHandles", Name));
                // Some processing will happen as focus caller is changing
                element.LostFocus += new RoutedEventHandler(ListBoxLostFocus);

                // The starting height comes from the subclass: 24 for a single selection,
                // LBMinHeight for a multiple one.
                int height = ListBoxHeight();
                (element as ListBox).Height = height;
                NotifyPropertyChanged("Height");

            } else {
                //   Set SelectionColor
                const string expression = "_SelectionHintColor$";
                Regex re = new Regex(expression);
                // Only elements whose name ends in _SelectionHintColor get the order-specific
                // colour, and only if they are Rectangles.
                if (re.IsMatch(element.Name)) {
                    if (element is Rectangle) {
                        (element as Rectangle).Fill = element.FindResource(SelectionColorName) as SolidColorBrush;
                    }
                }
            }
        }

        /// <summary>
        /// This method will generate a removal from the solid geometry manager the selected list
        /// element.
        /// </summary>
        private void ListBoxLostFocus(object sender, RoutedEventArgs e)
        {
            // Ctrl-tab should not dismiss context menu.
            KeyboardDevice device = InputManager.Current.PrimaryKeyboardDevice;
            // With Ctrl held down, losing focus leaves the context menu check alone.
            bool ctrlKey = device.IsKeyDown(Key.LeftCtrl) || device.IsKeyDown(Key.RightCtrl);
            // Metal Stud options will pick up focus for some reason after menu item selection
            if (Element is ListBox && !ctrlKey) {Ui.IsContextMenuUp();}
        }
        #endregion
        #endregion
    }
}
