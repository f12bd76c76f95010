using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using CmdInterface;
using SolidCore;
using EnvironmentCore;

namespace Controls
{
    public class MultipleSelectionBinding_c : SelectionBinding_c
    {
        #region Constructors
        public MultipleSelectionBinding_c() {
            // The handler is attached at construction, so any change to the list resizes it when
            // autosize is on.
            m_selHandleList.CollectionChanged += CollectionChanged;
        }
        #endregion

        #region Variables 

        // SelectionList style handlers -- InvalidateColors
        private Style m_lostFocusStyle;
        private Style m_hasFocusStyle;
        private Style m_missingRefStyle;

        private SelectionHandleList_c m_selHandleList = new SelectionHandleList_c();
        public override SelectionHandleList_c SelHandles { 
            get { return m_selHandleList; } 
        }
        #endregion

        #region Methods
        protected override int ListBoxHeight()
        {
            return LBMinHeight;
        }
        /// <summary>
        /// If the list box does not have a button to clear inferences, then put in a
        /// Context menu item
        /// </summary>
        public override void createContextMenuEntries(ItemList_c entryList)
        {
            // check if we have a listbox with no clear button.  if so context menu will clear all
            // checked buttons (for now)
            if ((Element is ListBox) && (Element as ListBox).MinHeight != 22d && !Autosize) {
                ListBoxItem_c autoSizeItem = new AutoSizeItem_c(this);
                entryList.Add(autoSizeItem);
            }
            ListBoxItem_c clearSelections = new ClearSelectionsItem_c(this);
            entryList.Add(clearSelections);
            // List box context menu for selection list group
            base.createContextMenuEntries(entryList);  // add Delete selections.
            // At most one reset entry is added, however many handles are editable.
            foreach (SelectionHandle_c handle in SelHandles) {
                if (handle.ManipulatorCoupler != null
                    && !handle.HasMissingReference
                    && handle.ManipulatorCoupler.HasEditableValue) {
                    ListBoxItem_c item = new ResetManipulatorsItem_c(this);
                    entryList.Add(item);
                    break;
                }
            }
        }

        public void CollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!(sender is SelectionHandleList_c)) { return; }
            switch (e.Action) {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    break;
            }
            // The switch takes no action for any case; every change, whatever its kind, ends in a
            // resize.
            ResizeIfAutosized();
        }

        /// <summary>
        /// Defined for element to handle delete key
        /// </summary>
        public override bool OnDeleteKey(object sender)
        {
            // Store if something is removed, such that we know if we need to reset the machine state
            bool valueChanged = false;
            // Allow list box class to handle deletion key.
            if (sender is ListBox && !IsDerived) {
                IList selItems = (sender as ListBox).SelectedItems;
                if (selItems.Count > 0) {
                    // Selected items are copied first because removing handles changes the
                    // ListBox's SelectedItems while it is being enumerated.
                    System.Collections.Generic.List<SelectionHandle_c> selected =
                        new System.Collections.Generic.List<SelectionHandle_c>();
                    foreach (Object obj in selItems) {
                        if (obj is SelectionHandle_c) {
                            selected.Add(obj as SelectionHandle_c);
                        }
                    }
                    foreach (SelectionHandle_c selHandle in selected) {
                        m_selHandleList.Remove(selHandle);
                        // The handle leaves the bound list before the coupler is told;
                        // SelectionsCoupler must be set, or this throws.
                        SelectionsCoupler.removeSelectedObject(selHandle);
                        valueChanged = true;
                    }// end foreach
                }// end if
            }
            // True only when at least one handle was removed; derived bindings never remove
            // anything.
            return valueChanged;
        }// end function

        /// <summary>
        /// The list box's parent should be defined by the element associated with this
        /// binding node.
        /// </summary>
        public override void OnListSelect(IList selected)
        {

            // The list is new, so Ui receives only the chosen handles, each of which has already
            // been highlighted.
            SelectionHandleList_c selection = new SelectionHandleList_c();            
            foreach (Object obj in selected) {
                if (obj is SelectionHandle_c) {
                    SelectionHandle_c handle = obj as SelectionHandle_c;
                    SelectionsCoupler.listboxHighlight(handle);
                    selection.Add(handle);
                }
            }
            Ui.OnSelectItemsInListBox(selection);
        }
        /// <summary>
        /// Adding in an additional invalid property change value.
        /// </summary>
        public void invalidateSelHandles() { NotifyPropertyChanged("SelHandles"); }
        #endregion
        #region Methods

        public override void ConnectBinding(FrameworkElement element)
        {
            base.ConnectBinding(element);
            // Don't bind the listbox to selection handles as the list gets a copy of the 
            // original list.
            if (element is ListBox) {

                object lostFocusStyle = Ui.FindSwResource("PMSelectionList_LostFocus");
                // A missing or non-Style resource leaves the field unchanged, and InvalidateColors
                // then does nothing.
                if (lostFocusStyle != null && lostFocusStyle is Style) { m_lostFocusStyle = lostFocusStyle as Style; }

                object hasFocusStyle = Ui.FindSwResource("PMSelectionList_HasFocus");
                if (hasFocusStyle != null && hasFocusStyle is Style) { m_hasFocusStyle = hasFocusStyle as Style; }

                object missingRefStyle = Ui.FindSwResource("PMSelectionList_MissingRef");
                if (missingRefStyle != null && missingRefStyle is Style) { m_missingRefStyle = missingRefStyle as Style; }

                // The list starts in the lost-focus look until focus arrives.
                element.Style = m_lostFocusStyle;
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// For multi-items
        /// </summary>
        public override void InvalidateColors()
        {
            // All three styles must have loaded; otherwise the element style is left as it is.
            if (m_missingRefStyle != null && m_hasFocusStyle != null && m_lostFocusStyle != null) {
                if (HasFocus) {
                    // A missing reference shows only while the list has focus; without focus the
                    // lost-focus style is used.
                    if (HasAMissingReference) {
                        Element.Style = m_missingRefStyle;
                    } else {
                        Element.Style = m_hasFocusStyle;
                    }
                } else {
                    Element.Style = m_lostFocusStyle;
                }
            }
        }

        public override bool HasAMissingReference {
            get { foreach (SelectionHandle_c handle in SelHandles) { if (handle.HasMissingReference) { return true;}} return false; }
            // Derived from the handles, so the setter ignores its value.
            set { }
        }

        /// <summary>
        /// Gets the currently selected items from the listbox
        /// </summary>
        virtual public SelectionHandleList_c getCurrentSelectedHandles() {
            if (Element is ListBox) {
                IList selItems = (Element as ListBox).SelectedItems;
                if (selItems.Count > 0) {
                    SelectionHandleList_c mySelectedHandles = new SelectionHandleList_c();
                    foreach (object obj in selItems) {
                        if (obj is SelectionHandle_c) {
                            mySelectedHandles.Add(obj as SelectionHandle_c);
                        }
                    }
                    return mySelectedHandles;
                }
            }
            // Returns null, not an empty list, when nothing is selected or the element is not a
            // ListBox.
            return null;
        }

        /// <summary>
        /// Sets the list box's current selection
        /// </summary>
        virtual public void SetCurrentSelectedItem(SelectionHandle_c selectedItemIn) {
            if (Element is ListBox) {
                (Element as ListBox).SelectedItem = selectedItemIn;
            }
        }


        #endregion
    }
}
