/*
 * Ties a selection list on screen to one or more data packet types, keeping a separate
 * SelectionList_c per packet type in m_selSet. All types share one list of selection handles,
 * which belongs to the MultipleSelectionBinding_c. Handles arrive from the UI through
 * WillTakeSelection and HasSameSelection, and from the packet through TransferDataFromPacket and
 * the wrapper events routed by PacketParameterChanged; TransferDataToPacket writes them back.
 * Adding or removing a handle also connects or disconnects the optional ManipulatorSet, and
 * removals raised by the user or the packet are reported to SelectionsCoupler. The required
 * selection types are published to SelectionsCoupler when the packet is read, when the node is
 * activated and when focus is defined.
 */
using System;
using System.Windows.Controls;
using CmdInterface;
using SolidCore;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using PM=CoreInterface;


namespace Controls {
    // Several model selection lists In ModelWrapperAttribute. 
    // Each currently has a single list; incorporated wholesale.

    public class ModelWrapperSetAttribute : SelectionAttribute {
        /// <summary>
        /// The base is keyed by the first type, so an empty array throws here. Each type gets its
        /// own SelectionList_c; a type that appears twice keeps only the list made last. The
        /// m_selSet initializer runs before the base constructor, so the field is already set when
        /// the loop uses it.
        /// </summary>
        public ModelWrapperSetAttribute (  Type[] dataPacketTypes, string path, int selectionListOrder )
          : base ( dataPacketTypes[0], path, selectionListOrder ) {
            foreach( Type dataPacketType in dataPacketTypes) {
                m_selSet[ dataPacketType ] = new SelectionList_c( SelectionListOrder );
            }
        }

        /// <summary>
        /// A path that names the whole packet ("" or "ActivePacket") resolves no property.
        /// </summary>
        protected override void setupDataNodeProperty () {
            if ( NodeKey.DataPath != "" && NodeKey.DataPath != "ActivePacket" ) {
                base.setupDataNodeProperty();
            }
        }

        /// <summary>
        /// Looks for a packet group for each packet type in turn, first keyed by this node's
        /// DataPath and then by its ParentPath. It returns the first group that does not already
        /// hold this node as a child, which lets BuildParentChild reach a different group on each
        /// pass. If none qualifies, it asks the root for a parent keyed by the first packet type
        /// and ParentPath.
        /// </summary>
        public override DataGroupAttribute FindParentNode ( RootGroupAttribute root ) {
            foreach( Type packetType in m_selSet.Keys) {
                // Find ModelGroup for this wrapper
                DataNodeKey_c modelKey = new DataNodeKey_c( packetType, NodeKey.DataPath, typeof(PacketGroupAttribute) ); 
                if (root.NodeDictionary.ContainsKey(modelKey)) {
                    PacketGroupAttribute parentNode= root.NodeDictionary[ modelKey ] as PacketGroupAttribute;
                    if (!parentNode.ChildAttributes.Contains(this) )
                        return parentNode;
                }

                modelKey = new DataNodeKey_c( packetType, NodeKey.ParentPath, typeof(PacketGroupAttribute) ); 
                if (root.NodeDictionary.ContainsKey(modelKey)) {
                    PacketGroupAttribute parentNode= root.NodeDictionary[ modelKey ] as PacketGroupAttribute;
                    if (!parentNode.ChildAttributes.Contains(this) )
                        return parentNode;
                }
            }

            // otherwise, was to structural atrribute? 
            return root.ParentNode ( new DataNodeKey_c ( NodeKey.DataPacketType, NodeKey.ParentPath, typeof(PacketGroupAttribute) ) );

        }

        /// <summary>
        /// Yields one line per packet type. For example, a type T at path "Edges" with one
        /// selection matching two types gives "DataPacket: T-&gt;Edges  Selection S : A B ".
        /// </summary>
        public override IEnumerable SelectionTypes {
            get {
                foreach (Type packetType in m_selSet.Keys) {
                string stypes = string.Format ( "DataPacket: {0}->{1} ", packetType.ToString(), NodeKey.DataPath );
                    foreach ( PropertySelection_c sel in m_selSet[ packetType ]) {
                        stypes += string.Format ( " Selection {0} : ", sel.GetType().ToString() );
                        foreach ( Type stype in sel.Matches () ) {
                            stypes += string.Format ( "{0} ", stype.ToString() );
                        }
                    }
                    yield return stypes;
                }
            }
        }

        /// <summary>
        /// Base data goes first. Then the handles are grouped by selection type, keeping their list
        /// order; for example, handles e1(Edge), f1(Face), e2(Edge) give Edge:[e1,e2] and
        /// Face:[f1]. These groups are handed to every selection in the list for the packet's
        /// runtime type.
        /// </summary>
        public override void TransferDataToPacket ( DataPacket_c dataPacket ) {
            base.TransferDataToPacket ( dataPacket );

            PropertySelection_c.OrderedSels orderedSels = new PropertySelection_c.OrderedSels();
            bool firstSel = true;
            // If there is a set of wrappers that comprise the model, recreate that set of wrappers.
            foreach ( SelectionHandle_c selHandle in SelHandles ) {
                    // Only the first handle sets the point properties, through their reflected
                    // setters. ScreenPointProperty and ScreenNearPointProperty both receive that
                    // handle's ScreenPoint.
                    if ( firstSel && ScreenPointProperty != null ) {
                        ScreenPointProperty.GetSetMethod().Invoke ( dataPacket, new object[] { selHandle.ScreenPoint } );
                    }
                    if ( firstSel && ScreenNearPointProperty != null ) {
                        ScreenNearPointProperty.GetSetMethod().Invoke ( dataPacket, new object[] { selHandle.ScreenPoint } );
                    }
                    if ( firstSel && NearPointProperty != null ) {
                        NearPointProperty.GetSetMethod().Invoke ( dataPacket, new object[] { selHandle.NearPoint } );
                    }
                    firstSel = false;
                    if (!orderedSels.ContainsKey ( selHandle.SelType ) ) {
                        orderedSels[selHandle.SelType] = new LinkedList<SelectionHandle_c>();
                    }
                    orderedSels[ selHandle.SelType ].AddLast ( selHandle );
            }

            foreach ( PropertySelection_c sel in m_selSet[ dataPacket.GetType() ]) {
                sel.TransferToPacket ( dataPacket, SelectionsCoupler, orderedSels );
            }
        }

        /// <summary>
        /// Required types are published before the packet is read. Manipulators are connected once
        /// every selection has been read, and only for the handles this read added: the others
        /// were connected when they were added.
        /// </summary>
        public override void TransferDataFromPacket ( DataPacket_c dataPacket ) {
            SelectionsCoupler.setSelectionTypesRequired ( m_selSet, SelectionListOrder );
            // Snapshot of the handles before the read, used below to find which handles the read
            // added.
            SelectionHandleList_c listed = new SelectionHandleList_c ( SelHandles );
            foreach ( PropertySelection_c sel in m_selSet[ dataPacket.GetType() ]) {
                sel.TransferFromPacket ( dataPacket, SelectionsCoupler, SelHandles );
            }
            if (ManipulatorSet != null) {
                foreach ( SelectionHandle_c selHandle in SelHandles ) {
                    if ( !listed.Contains ( selHandle ) ) {
                        ManipulatorSet.ConnectToSelection( selHandle, true );
                    }
                }
            }
            // Colours are refreshed once, after all selections have been read and connected.
            Binding.InvalidateColors();
        }

        /// <summary>
        /// Both exits leave the loop on its first pass, so only the first selection in the type's
        /// list is asked to build a handle from the event. The handle is connected only when a
        /// manipulator set exists and a handle came back.
        /// </summary>
        private void AddWrapper ( DataPacket_c dataPacket, WrapperAddedEventArgs_c wrapperArgs ) {
            foreach ( PropertySelection_c sel in m_selSet[ dataPacket.GetType() ]) {
                SelectionHandle_c selHandle = sel.TransferFromEventArgs ( wrapperArgs, SelectionsCoupler, SelHandles ); 
                if ( (ManipulatorSet == null) || (selHandle == null) ) {
                    break;
                }
                ManipulatorSet.ConnectToSelection ( selHandle, true );
                return;
            }
        }

        /// <summary>
        /// Removes every handle without notifying SelectionsCoupler, then reports that the clear
        /// may go ahead.
        /// </summary>
        public override bool preClearSelect() {
            DataPacket_c dataPacket = null;
            if ((Parent != null) && (Parent is PacketGroupAttribute)) {
                dataPacket = (Parent as PacketGroupAttribute).DataPacket;
            }
            ClearAllWrappers ( dataPacket, false );
            return true;
        }

        /// <summary>
        /// Unlike preClearSelect, this keeps the handles and only drops their manipulator
        /// connections.
        /// </summary>
        public override void clearManipulator() {
            DataPacket_c dataPacket = null;
            if ((Parent != null) && (Parent is PacketGroupAttribute)) {
                dataPacket = (Parent as PacketGroupAttribute).DataPacket;
            }
            ClearManipulatorBinding ( dataPacket, false );
        }

        private void ClearManipulatorBinding ( DataPacket_c dataPacket, bool notify ) {
            // The handles are copied first so that the loop below walks a separate list.
            SelectionHandleList_c selHandles = new SelectionHandleList_c();
            foreach ( SelectionHandle_c selHandle in SelHandles ) {
                selHandles.Add ( selHandle );
            }
            foreach ( SelectionHandle_c oldSelHandle in selHandles ) {
                RemoveManipulatorBinding ( oldSelHandle, notify );
            }
        }

        private void RemoveManipulatorBinding ( SelectionHandle_c selHandle, bool notify ) {
            if ( (selHandle != null) && (ManipulatorSet != null) ) {
                ManipulatorSet.DisconnectFromSelection ( selHandle );
            }
        }

        /// <summary>
        /// Iterates over a copy because RemoveSelection removes from SelHandles. The binding is
        /// invalidated once after the whole batch, not once per handle.
        /// </summary>
        private void ClearAllWrappers ( DataPacket_c dataPacket, bool notify ) {
            SelectionHandleList_c selHandles = new SelectionHandleList_c();
            foreach ( SelectionHandle_c selHandle in SelHandles ) {
                selHandles.Add ( selHandle );
            }
            foreach ( SelectionHandle_c oldSelHandle in selHandles ) {
                RemoveSelection ( oldSelHandle, notify );
            }
            SelectionBinding.invalidateSelHandles();         
        }

        /// <summary>
        /// Finds the first handle whose wrapper equals the removed one, using static Equals. If no
        /// handle matches, null is passed and RemoveSelection does nothing.
        /// </summary>
        private void RemoveWrapper ( DataPacket_c dataPacket, WrapperRemovedEventArgs_c wrapperArgs, bool notify ) {
            CoreWrapper_w wrapper = wrapperArgs.CoreWrapper;
            if ( wrapper != null) {
                SelectionHandle_c oldSelHandle = null;
                foreach ( SelectionHandle_c selHandle in SelHandles ) {
                    if ( Equals ( selHandle.CoreWrapper, wrapper ) ) {
                        oldSelHandle = selHandle;
                        break;
                    }
                }
                RemoveSelection ( oldSelHandle, notify );
            }
        }

        /// <summary>
        /// Disconnects the manipulator before removing the handle. notify is true for removals
        /// raised by the user or by packet events, and false for internal clears. The caller must
        /// invalidate the binding's handle list afterwards.
        /// </summary>
        private void RemoveSelection ( SelectionHandle_c selHandle, bool notify ) {
            if ( selHandle != null) {
                if (ManipulatorSet != null) {
                    ManipulatorSet.DisconnectFromSelection ( selHandle );
                }

                SelHandles.Remove ( selHandle );
                if (notify) {
                    SelectionsCoupler.removeSelectedObject ( selHandle );
                }

                Binding.InvalidateColors();
            }
        }

        private void ChangeLoopWrapper ( DataPacket_c dataPacket, LoopWrapperChangeEventArgs_c wrapperArgs, bool notify ) {
            CoreWrapper_w wrapper = wrapperArgs.CoreWrapper;
            if ( wrapper != null) {
                SelectionHandle_c selHandle = null;
                foreach ( SelectionHandle_c oSelHandle in SelHandles ) {
                    if ( Equals ( oSelHandle.CoreWrapper, wrapper ) ) {
                        selHandle = oSelHandle;
                        break;
                    }
                }
                ChangeLoopWrapper ( selHandle, wrapperArgs, notify );
            }
        }

        /// <summary>
        /// Tells the handle's manipulator that a parameter changed and refreshes its displayed
        /// name. The handle is then removed and inserted again at the same index, so the order does
        /// not change.
        /// </summary>
        private void ChangeLoopWrapper ( SelectionHandle_c selHandle, LoopWrapperChangeEventArgs_c wrapperArgs, bool notify ) {
            if ( selHandle != null) {
                selHandle.ManipulatorCoupler.OnManipulatorWrapperChanged ( SelectionCouplingInterface_d.WrapperChanged_e.ParmChange, selHandle.CoreWrapper );
                SelectionsCoupler.updateSelectionName ( selHandle );

                int index = SelHandles.IndexOf ( selHandle );
                SelHandles.RemoveAt ( index );
                SelHandles.Insert ( index, selHandle );
            }
        }

        /// <summary>
        /// Ignores keys during a UI update, and keys for any other binding or control, or when the
        /// binding is not a SelectionBinding_c.
        /// </summary>
        public override void keyEvent ( BindingNode_c binding, Control ctrl, Key k ) {
            if (UserInterface.InUpdate || binding != Binding || Binding.Element != ctrl || !(binding is SelectionBinding_c) ) 
                return;
            base.keyEvent ( binding, ctrl, k);

            // Delete removes the handles chosen in the list box, unless the binding is derived.
            // Items that are not handles are skipped.
            if (k == Key.Delete && (ctrl is ListBox) && !Binding.IsDerived) {
                IList selectedItems = (ctrl as ListBox).SelectedItems;
                if (selectedItems.Count > 0) {
                    // The chosen items are copied before any removal, because removing handles can
                    // change the list box's selected items.
                    SelectionHandleList_c selHandles = new SelectionHandleList_c();
                    foreach ( Object item in selectedItems ) {
                        if ( item is SelectionHandle_c ) {
                            selHandles.Add ( item as SelectionHandle_c );
                        }
                    }
                    foreach ( SelectionHandle_c selHandle in selHandles ) {
                        RemoveSelection ( selHandle, true );
                    }
                    SelectionBinding.invalidateSelHandles(); 
                    if ( binding != null ) {
                        binding.ForceFocus();
                        binding.InvalidateColors();
                    }
                    else
                        UserInterface.InitializeFocus();
                }
            }
        }

        /// <summary>
        /// Wrapper add, remove and clear events are acted on only when OurPropertyChangedEvent
        /// accepts them. Such an event of any other kind is dropped without calling the base.
        /// </summary>
        protected override void PacketParameterChanged ( object sender, PropertyChangedEventArgs args ) {
            if ( OurPropertyChangedEvent ( sender, args ) && args is WrapperEventArgs_c ) {
                if (args is WrapperAddedEventArgs_c) {
                    AddWrapper ( sender as DataPacket_c, args as WrapperAddedEventArgs_c );
                    return;
                }
                if (args is WrapperRemovedEventArgs_c) {
                    RemoveWrapper ( sender as DataPacket_c, args as WrapperRemovedEventArgs_c, true );
                    return;
                }
                if (args is ClearWrapperRemovedEventArgs_c) {
                    ClearAllWrappers ( sender as DataPacket_c, true );
                    return;
                }
            }
            else {
                // Manipulator update and loop-wrapper change events are handled here whoever
                // raised them. Everything else goes to the base.
                if (args is UpdateManipulatorsEventArgs_c) {
                    ManipulatorSet.MultipleManipulatorBinding.UpdateManipulators ();
                    return;
                }
                if (args is LoopWrapperChangeEventArgs_c) {
                    ChangeLoopWrapper ( sender as DataPacket_c, args as LoopWrapperChangeEventArgs_c, true );
                    return;
                }
                base.PacketParameterChanged ( sender, args );
            }
        }

        /// <summary>
        /// Each pass attaches this node to another packet group, since FindParentNode skips groups
        /// that already contain it. Parent ends up as the group found on the last pass.
        /// </summary>
        public override void BuildParentChild ( RootGroupAttribute rootGroup ) {
            foreach (Type packetType in m_selSet.Keys) {
                Parent = FindParentNode ( rootGroup );
           
                Parent.AddChild ( this );
            }
        }

        /// <summary>
        /// Both checks use the list for the given packet type and test it against the shared handle
        /// list.
        /// </summary>
        public override bool AllowsMoreSelections ( Type packetType ) {
            return m_selSet[packetType].AllowsMoreSelections ( SelHandles );
        }

        public override bool IsSatisfied ( Type packetType ) {
            return m_selSet[packetType].canMatchSelections ( SelHandles );
        }

        public override void ProcessSelections() {
            foreach (Type packetType in m_selSet.Keys) {
                m_selSet[packetType].ProcessSelections( packetType);
            }
        }

        /// <summary>
        /// True as soon as any packet type's list accepts the type.
        /// </summary>
        public override bool WillTakeSelType ( Type t ) {
            foreach (Type packetType in m_selSet.Keys) {
                if (m_selSet[ packetType ].willTakeSelType(t ) ) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The handle list lives on the binding, so every packet type's list is checked against the
        /// same handles.
        /// </summary>
        protected SelectionHandleList_c SelHandles {
            get {
                return SelectionBinding.SelHandles;
            }
        }

        public override bool HasAnyMissingRefNow () {
            foreach ( SelectionHandle_c selHandle in SelHandles ) {
                if (selHandle.HasMissingReference ) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Shows a tooltip warning for every selection that found a missing reference, provided the
        /// packet asks for one for this property. The warning is titled with the page title and
        /// placed at the binding's element, or with no element when there is no binding.
        /// </summary>
        public override bool HadAnyMissingRefAtStartup ( DataPacket_c packet ) {
            foreach ( Type packetType in m_selSet.Keys ) {
                foreach ( PropertySelection_c selection in m_selSet[packetType]) {
                    if (selection.FoundMissingRef ) {
                        if (packet.DisplayWarningForMissingRef ( NodeKey.DataProperty ) ) {
                            PM.CoreStatus_c cmdStatus = new PM.CoreStatus_c ( "MissingRefError_ReferencesRemoved", null, PM.CoreSeverity_e.Warning,  PM.CoreDisplayType_e.ToolTip );
                            cmdStatus.UseFeatureName = true;
                            cmdStatus.FeatureName = UserInterface.PageTitle;
                            FrameworkElement uiEl = null;
                            BindingNode_c bn = SelectionBinding;
                            if (bn != null) {
                                uiEl = bn.Element;
                            }
                            UserInterface.DisplayToolTip( cmdStatus, uiEl );
                        }
                    }
                }
            }
            return false; // allow view binding to continue to use element
        }

        /// <summary>
        /// Collects the handles first so SelHandles is not changed while it is being walked. All
        /// removals notify, and the binding is invalidated once at the end.
        /// </summary>
        public override void RemoveMissingReferences () {
            SelectionHandleList_c selHandles = new SelectionHandleList_c();
            foreach ( SelectionHandle_c selHandle in SelHandles ) {
                if (selHandle.HasMissingReference ) {
                    selHandles.Add ( selHandle );
                }
            }
            foreach ( SelectionHandle_c selHandle in selHandles ) {
                RemoveSelection (selHandle, true );
            }
            SelectionBinding.invalidateSelHandles(); 
        }


        /// <summary>
        /// Without a hint, every handle is submittable. Otherwise the hint judges the request, the
        /// packet and the handle's wrapper.
        /// </summary>
        private bool CheckSubmittable ( Request_c request, DataPacket_c packet, SelectionHandle_c selHandle ) {
            if (SubmittableHint != null) {
                SubmittableContext_c context = new SubmittableContext_c ( request, packet, NearPointProperty, selHandle.NearPoint ); 
                return SubmittableHint.IsSubmittable ( request, packet, selHandle.CoreWrapper );
            }
            return true;
        }

        /// <summary>
        /// Toggles off an existing selection. When deselection is allowed or forced, the first
        /// handle with an equal wrapper moves to deselectList, its manipulator is disconnected and
        /// the packet status is cleared. Static Equals also treats two null wrappers as equal. The
        /// method returns at once, so the removal never upsets the loop.
        /// </summary>
        public override bool HasSameSelection ( Request_c request, DataPacket_c packet, SelectionHandle_c selHandle, bool forceDeselect, SelectionHandleList_c deselectList ) {
            if (! (Binding.PreventDeselect ) | forceDeselect ) {
                foreach ( SelectionHandle_c oSelHandle in SelHandles ) {
                    if ( Equals( oSelHandle.CoreWrapper, selHandle.CoreWrapper ) )  {
                        deselectList.Add ( oSelHandle );
                        if (ManipulatorSet != null) {
                            ManipulatorSet.DisconnectFromSelection ( oSelHandle );
                        }
                        SelHandles.Remove ( oSelHandle );
                        SelectionBinding.invalidateSelHandles(); 
                        packet.CoreStatus = null;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Any existing manipulator connection is dropped before a new one is made.
        /// </summary>
        public override void ConnectSelection ( SelectionHandle_c selHandle ) {
            if ( ManipulatorSet != null ) {
                ManipulatorSet.DisconnectFromSelection ( selHandle );
                ManipulatorSet.ConnectToSelection ( selHandle, true );
            }
        }

        public override void DisconnectSelection ( SelectionHandle_c selHandle ) {
            if ( ManipulatorSet != null ) {
                ManipulatorSet.DisconnectFromSelection ( selHandle );
            }
        }

        /// <summary>
        /// Decides whether a new handle can join the shared list, moving every handle it drops into
        /// deselectListOut. Returns false when the new handle is a deselect toggle or finds no
        /// place.
        /// </summary>
        public override bool WillTakeSelection ( Request_c request, DataPacket_c packet, SelectionHandle_c selHandle, SelectionHandleList_c deselectListOut ) {
            // Must all points already have the "tip" wrapper?  Are there any points in list without a "tip" wrapper?, meaning in 2-point line tool, there was no tip on this point.

            SelectionHandleList_c tmpList = new SelectionHandleList_c ( SelHandles );
            // remove any selections that do not have a wrapper
            foreach ( SelectionHandle_c oSelHandle in tmpList ) {
                // Step 1 drops handles that have no wrapper. It walks tmpList so that removing
                // from SelHandles is allowed.
                if (oSelHandle.CoreWrapper == null ) {
                    deselectListOut.Add ( oSelHandle );
                    if (ManipulatorSet != null) {
                        ManipulatorSet.DisconnectFromSelection ( oSelHandle );
                    }
                    SelHandles.Remove ( oSelHandle );
                }
            }

            // Step 2: clicking a wrapper that is already selected removes that handle instead of
            // adding a new one. Step 1 has left only handles with a wrapper, so the instance
            // Equals call has a target.
            if (! ( Binding.PreventDeselect ) ) {
                foreach ( SelectionHandle_c oSelHandle in SelHandles ) {
                    if ( oSelHandle.CoreWrapper.Equals( selHandle.CoreWrapper ) )  {
                        deselectListOut.Add ( oSelHandle );
                        if (ManipulatorSet != null) {
                            ManipulatorSet.DisconnectFromSelection ( oSelHandle );
                        }
                        SelHandles.Remove ( oSelHandle );
                        SelectionBinding.invalidateSelHandles(); 
                        return false;
                    }
                }
            }
            // Step 3: for each list that takes the type and passes CheckSubmittable, the new
            // handle is accepted if the current handles plus it match precisely. For example, with
            // [e1] held, [e1,e2] is tested. Lists that reject the handle destroy its manipulator
            // coupler and clear allLimited if they are not limited.
            bool allLimited = true;
            foreach ( Type packetType in m_selSet.Keys ) {
                SelectionList_c selList = m_selSet[ packetType ];
                if ( selList.willTakeSelType ( selHandle.SelType ) && CheckSubmittable ( request, packet, selHandle)) {
                    SelectionHandleList_c newSelHandles = new SelectionHandleList_c ( SelHandles );
                    newSelHandles.Add ( selHandle );
                    if (selList.matchesPrecisely ( newSelHandles ) ) {
                        SelHandles.Add ( selHandle );
                        if ( ManipulatorSet != null ) {
                            ManipulatorSet.ConnectToSelection ( selHandle, true );
                        }
                        NotifyDataChanged(this, packetType);
                        return true;
                    }
                    continue;
                }
                if ( ! selList.IsLimited() ) {
                    allLimited = false;
                }
                selHandle.DestroyManipulatorCoupler ();
            }
            // If any rejecting list is unlimited, no replacement is tried.
            if (!allLimited) {
                return false;
            }
            // Step 4, replacement. If hasOpeningForType reports no room, removeFirstOfType must
            // free a handle of that type into deselectListOut before the new handle is added.
            // removeExcess then trims the list, again into deselectListOut.
            foreach ( Type packetType in m_selSet.Keys ) {
                SelectionList_c selList = m_selSet[ packetType ];
                if ( selList.willTakeSelType ( selHandle.SelType ) && CheckSubmittable ( request, packet, selHandle)) {
                    bool done = SelHandles.hasOpeningForType ( selList, selHandle.SelType );
                    if (! done ) {
                        done = SelHandles.removeFirstOfType ( selHandle.SelType, deselectListOut );
                    }
                    if ( done ) {
                        SelHandles.Add ( selHandle );
                        if ( ManipulatorSet != null ) {
                            ManipulatorSet.ConnectToSelection ( selHandle, true );
                        }

                        SelHandles.removeExcess( selList, deselectListOut);
                        NotifyDataChanged(this, packetType);
                        return true;
                    }
                    else {
                        continue;
                    }
                }
                selHandle.DestroyManipulatorCoupler ();
            }
            return false;
        }

        public override void ActivateAttributeNode ( bool state ) {
            base.ActivateAttributeNode ( state );
            // Removes the handles whose type no list accepts and highlights them as unconnected.
            // The search restarts after each removal, so the list is never changed while it is
            // being walked.
            if ( state && ActiveSelection ) {
                SelectionsCoupler.setSelectionTypesRequired ( m_selSet, SelectionListOrder ); // Let ModelView know what types of selections are wanted
                SelectionHandle_c h = findFirstSelHandleNotInSet();
                while (h != null) {
                    SelHandles.Remove ( h );
                    SelectionsCoupler.highlightSelectedObject ( h, clrHighlight_e.unconnected );
                    h = findFirstSelHandleNotInSet();
                }
            }
        }

        SelectionHandle_c findFirstSelHandleNotInSet() {
            foreach ( SelectionHandle_c selHandle in SelHandles ) {
                if (!WillTakeSelType ( selHandle.SelType ) ) {
                    return selHandle;
                }
            }
            return null;
        }

        public override bool Enabled {
            set {
                base.Enabled = value;
            }
        }

        /// <summary>
        /// Throws an ApplicationException naming the packet type and path when the binding is not a
        /// multiple-selection binding. Every use of SelHandles goes through this getter.
        /// </summary>
        protected MultipleSelectionBinding_c SelectionBinding {
            get {
                MultipleSelectionBinding_c _selBinding = Binding as MultipleSelectionBinding_c;
                if (_selBinding == null) {
                    throw new ApplicationException ( String.Format ( "Missing MultipleSelectionBinding_c for this type {0} and this property {1}", NodeKey.DataPacketType, NodeKey.DataPath ) );
                }
                return _selBinding;
            }
        }

        public SelectionSet_c SelSet {
            get { return m_selSet; }
        }
        /// <summary>
        /// Holds one SelectionList_c per packet type passed to the constructor.
        /// </summary>
        private SelectionSet_c m_selSet = new SelectionSet_c (); // allow more than one type of options 

                #region Focus
        public override void DefineFocus () {
            base.DefineFocus();
            // Required types are published after the base focus setup.
            SelectionsCoupler.setSelectionTypesRequired ( m_selSet, SelectionListOrder ); // Let ModelView know what types of selections are wanted
        }
        #endregion

        /// <summary>
        /// Wrappers are cleared without notification before the base clears its own state.
        /// </summary>
        public override void ClearAll() {
            ClearAllWrappers( null, false );
            base.ClearAll();
        }

        /// <summary>
        /// Optional. When it is null, handles are added and removed with no manipulator connection.
        /// </summary>
        private ManipulatorAttribute m_manipulatorAttribute = null;
        public ManipulatorAttribute ManipulatorSet {
            get { return m_manipulatorAttribute;}
            set { m_manipulatorAttribute = value; }
        }

        public override void destroyManipulators () {
            if ( (ManipulatorSet != null) && (ManipulatorSet.MultipleManipulatorBinding != null )) {
                ManipulatorSet.MultipleManipulatorBinding.destroyManipulators();
            }
        }

        /// <summary>
        /// Works only when the element is a ListBox. The foreach casts each selected item to
        /// SelectionHandle_c, so an item of any other type throws InvalidCastException. The chosen
        /// manipulators are reset to their defaults, and the change is reported with no packet
        /// type.
        /// </summary>
        public override void ResetSelectedManipulators () {
            if ( m_manipulatorAttribute != null ) {
                var sb = SelectionBinding;
                if ( sb.Element is ListBox ) {
                    ListBox lb = sb.Element as ListBox;
                    SelectionHandleList_c selection = new SelectionHandleList_c();
                    foreach ( SelectionHandle_c h in lb.SelectedItems ) {
                        selection.Add ( h );
                    }
                    m_manipulatorAttribute.SetSelectedToDefault ( selection );
                    NotifyDataChanged ( this, null );
                }
            }
        }


        public override SelectionHandleList_c getCurrentSelections () {
            return SelectionBinding.getCurrentSelectedHandles();
        }

    }

}
