/*
 * Abstract leaf node for selection inputs that decides whether picked entities are accepted and
 * whether this input is the active selection. It reads and writes selection state through the
 * node's binding, cast to SelectionBinding_c. Subclasses supply the type checks, the matching of
 * duplicate selections and the connect and disconnect steps that the shared methods call. Setting
 * Binding copies SelectionListOrder onto the new binding, so the order fixed in the constructor
 * follows every rebinding. A new selection goes through the binding's inference engine when one is
 * present, and otherwise through the subclass's WillTakeSelection.
 */
using System;
using System.Reflection;
using System.Collections;
using CmdInterface;
using SolidCore;


namespace Controls
{
    // -------------------------------------------------------------------------------
    // -------------------------------------------------------------------------------
    // Class:
    //      SelectionAttribute
    // Description:
    //      Creation selection attribute flyout control node
    //		
    // -------------------------------------------------------------------------------
    // -------------------------------------------------------------------------------

    public abstract class SelectionAttribute : LeafNodeAttribute
    {
        // -------------------------------------------------------------
        //				m e m b e r   f i e l d s 
        // -------------------------------------------------------------

        #region member fields

        private PropertyInfo m_nearPointProperty;
        private PropertyInfo m_screenPointProperty;
        private PropertyInfo m_screenNearPointProperty;
        private ISelectionsCoupler m_selCoupler;
        private IsSubmittableHintAttr m_submittableHint;
        private int m_selectionListOrder;

        public SelectionAttribute(Type dataPacketType, string propertyPath, int selectionListOrder)
          :
          base(dataPacketType, propertyPath)
        {
            // Orders outside 1..4 fall back to 1, so 0 and 5 both become 1; every later read of
            // SelectionListOrder sees a value from 1 to 4.
            if (selectionListOrder < 1 || selectionListOrder > 4)
            {
                selectionListOrder = 1;
            }
            m_selectionListOrder = selectionListOrder;
        }


        #endregion

        // -------------------------------------------------------------
        //			s e l e c t i o n  s t u f f
        // -------------------------------------------------------------

        #region selection stuff

        protected SelectionBinding_c SelBinding
        {
            get
            {
                // The as-cast yields null when the binding is some other BindingNode_c; the
                // members below that read SelBinding expect a SelectionBinding_c.
                return Binding as SelectionBinding_c;
            }
        }

        public override BindingNode_c Binding
        {
            get
            {
                return base.Binding;
            }
            set
            {
                // The base setter runs first so that SelBinding reads the new binding when the
                // stored order is copied onto it.
                base.Binding = value;
                SelBinding.SelectionListOrder = SelectionListOrder;
            }
        }
        protected bool ActiveSelection
        {
            get
            { 
                return SelBinding.ActiveSelection; 
            }
        }

        /// <summary>
        /// Returns false here, so unless a subclass overrides it, ActivateSelection clears focus
        /// and defers to the base implementation.
        /// </summary>
        public virtual bool AllowsMoreSelections(Type packetType)
        {
            return false;
        }

        public override bool ActivateSelection()
        {
            // Both conditions are needed: more selections must be allowed and the binding must be
            // visible. If either fails, focus is cleared and the base decides the result.
            if (AllowsMoreSelections(this.NodeKey.DataPacketType))
            {
                if (SelBinding.Visible == System.Windows.Visibility.Visible)
                {
                    SelBinding.ActiveSelection = true;
                    SelBinding.HasFocus = true;
                    return true;
                }
                else
                {
                    SelBinding.HasFocus = false;
                }
            }
            else
            {
                SelBinding.HasFocus = false;
            }

            return base.ActivateSelection();

        }

        /// <summary>
        /// Returning false lets the hit through. That happens only when this node is the active
        /// selection, its binding isn't derived, and the subclass accepts the entity's selection
        /// type; every other case returns true.
        /// </summary>
        public override bool OnFilterSelection(EntityHitHandle_c hEntity)
        {
            if (ActiveSelection && !Binding.IsDerived)
            {
                Type selType = hEntity.SelType;
                if (WillTakeSelType(selType))
                {
                    return false;
                }
            }
            return true;
        }

        //-----------------------------------------------------------------------------------------
        //	fn:	RequiresDeselection 
        //
        //	de:	1. Checks if a selection has already been used by the data packet, and need to
        //			 be deselected (can only have max of 8 selections)
        //		2. Populates deselect if tags are required for the selected objects

        public override bool RequiresDeselection(Request_c request, DataPacket_c packet, SelectionHandle_c hSelection, SelectionHandleList_c deselectList)
        {
            // A derived binding never asks for deselection. Otherwise the subclass checks for a
            // duplicate with forceDeselect set to false and may add handles to deselectList.
            if (!Binding.IsDerived)
            {
                if (HasSameSelection(request, packet, hSelection, false, deselectList))
                {
                    return true;
                }
            }
            return false;
        }

        //-----------------------------------------------------------------------------------------
        //	fn:	OnNewSelection 
        //
        //	de:	Stores a selection handle from a new entity selection

        public override bool OnNewSelection(Request_c request, DataPacket_c packet, SelectionHandle_c hSelection, SelectionHandleList_c deselectList)
        {
            if (ActiveSelection && !Binding.IsDerived)
            {
                // With an inference engine present, its answer alone decides the result: on true
                // the handle is connected here at once. Without an engine, WillTakeSelection
                // decides and no connect is made in this method.
                SelectionInferenceAttribute sia = SelBinding.SelectionInferenceEngine;
                if (sia != null)
                {
                    if (sia.InferSelections(this, request, packet, hSelection, deselectList))
                    {
                        ConnectSelection(hSelection);
                        return true;
                    }
                    else
                        return false;
                }
                else
                {
                    // Take the selections upon completion of the request
                    if (WillTakeSelection(request, packet, hSelection, deselectList))
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        public abstract void ProcessSelections();

        public abstract bool WillTakeSelType(Type t);

        public abstract Boolean HasSameSelection(Request_c request, DataPacket_c packet, SelectionHandle_c selHandle, bool forceDeselect, SelectionHandleList_c deselectList);

        public abstract Boolean WillTakeSelection(Request_c request, DataPacket_c packet, SelectionHandle_c selHandle, SelectionHandleList_c deselectList);

        public abstract void ConnectSelection(SelectionHandle_c selHandle);

        public abstract void DisconnectSelection(SelectionHandle_c selHandle);

        /// <summary>
        /// Stored and returned only; nothing in this class reads the coupler.
        /// </summary>
        public ISelectionsCoupler SelectionsCoupler
        {
            set { m_selCoupler = value; }
            get { return m_selCoupler; }
        }

        #endregion

        // -------------------------------------------------------------
        //			P r o p e r t i e s
        // -------------------------------------------------------------

        #region Properties

        public PropertyInfo NearPointProperty
        {
            set
            {
                m_nearPointProperty = value;
            }

            get
            {
                return m_nearPointProperty;
            }
        }

        public PropertyInfo ScreenPointProperty
        {
            set
            {
                m_screenPointProperty = value;
            }
            get
            {
                return m_screenPointProperty;
            }
        }

        public PropertyInfo ScreenNearPointProperty
        {
            set
            {
                m_screenNearPointProperty = value;
            }
            get
            {
                return m_screenNearPointProperty;
            }
        }

        /// <summary>
        /// Walks from this node up through Parent links and reads IsSubmittableHintAttr from each
        /// node's data property. Only the first such attribute on a property is taken, but the walk
        /// keeps going upward, so a hint on an ancestor overwrites one found nearer to this node.
        /// For example, if both this node's property and its parent's property carry a hint, the
        /// parent's hint is kept. When no property has one, SubmittableHint keeps its earlier
        /// value.
        /// </summary>
        public override void setupHintAttribute()
        {
            DataAttribute currentAttr = this;
            while (currentAttr != null)
            {
                PropertyInfo currentPropInfo = currentAttr.NodeKey.DataProperty;
                if (currentPropInfo != null)
                {
                    var submittableHintAttr = currentPropInfo.GetCustomAttributes(typeof(IsSubmittableHintAttr), false);
                    for (int i = 0; i < submittableHintAttr.Length; i++)
                    {
                        IsSubmittableHintAttr attr = (IsSubmittableHintAttr)submittableHintAttr[i];
                        this.SubmittableHint = attr;
                        break;
                    }
                }
                currentAttr = currentAttr.Parent;
            }
        }

        public IsSubmittableHintAttr SubmittableHint
        {
            set
            {
                m_submittableHint = value;
            }

            get
            {
                return m_submittableHint;
            }
        }

        /// <summary>
        /// Read-only; it holds the constructor's value after the 1..4 check, and the Binding setter
        /// copies it onto each new binding.
        /// </summary>
        public int SelectionListOrder
        {
            get
            {
                return m_selectionListOrder;
            }
        }


        #endregion

        #region Browse Control Member Functions

        /// <summary>
        /// Subclasses list the selection types this control accepts.
        /// </summary>
        public abstract System.Collections.IEnumerable SelectionTypes { get;  }


        /// <summary>
        /// Subclasses report, for the given packet type, whether this selection input has what it
        /// needs.
        /// </summary>
        public abstract bool IsSatisfied(Type packetType);


        #endregion

    } // End of class - SelectionAttribute

} // End of namespace - Controls
