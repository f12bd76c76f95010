using System;
using System.Reflection;
using System.Windows;
using CmdInterface;
using SolidCore;

namespace Controls
{
    /// <summary>
    /// Tracks the mouse into a point binding: moves preview the point, and a left click fixes it
    /// and stops tracking.
    /// </summary>
    public class MouseEventHandlerAttribute : LeafNodeAttribute
    {
        public enum ApplyCondition_e
        {
            PreviewOnly,
            Ok
        }
        private bool m_trackerStarted = false;
        public MouseEventHandlerAttribute(System.Type dataPacketType, string propertyPath)
            : base(dataPacketType, propertyPath)
		{
		}

        #region MouseEvents

        public override bool OnLButtonDown(Request_c request, CorePoint_s modelPoint)
        {
            // The click is taken only while tracking and only after a move has set a point;
            // otherwise it falls through to other handlers.
            if (m_trackerStarted && Binding != null && Binding is PointBinding_c) 
            {
                PointBinding_c pointBinding = Binding as PointBinding_c;
                if (pointBinding.Point != null)
                {
                    m_trackerStarted = false;
                    pointBinding.Point = modelPoint;
                    return true;
                }
            }
            return false;
        }

        #endregion
        /// <summary>
        /// Marks this attribute active and gives it the focus. When activated
        /// while its point binding has no point yet, it starts tracking the
        /// mouse; when deactivated, tracking stops.
        /// </summary>
        /// <param name="state"></param>
        public override void ActivateAttributeNode(bool state)
        {
            // Always activates the base with true, even when state is false; state only switches
            // tracking.
            base.ActivateAttributeNode(true);
            HasFocus = true;
            if (state)
            {
                // Tracking starts only when no point is set yet, so a point that is already placed
                // is not overwritten by moves.
                if (Binding != null && Binding is PointBinding_c && (Binding as PointBinding_c).Point == null)
                {
                    m_trackerStarted = true;
                }
            }
            else
            {
                m_trackerStarted = false;
            }
            
        }
        public override void ClearFocus(DataAttribute attrIn)
        {            
        }
        /// <summary>
        /// Complete only once a point has been fixed by a click, meaning tracking stopped and the
        /// point is set.
        /// </summary>
        public override bool HasMinimumData()
        {
            if (!m_trackerStarted && Binding != null && Binding is PointBinding_c && (Binding as PointBinding_c).Point != null)
            {
                return true;                
            }
            return false;
        }
        /// <summary>
        /// Preview is offered only while the point is still following the mouse.
        /// </summary>
        public override bool HasMinimumToPreview()
        {
            return m_trackerStarted;
        }
 
        /// <summary>
        /// This will be called whenever the viewport receives a MouseMove event.
        /// While tracking, the point binding follows the mouse.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="modelPoint"></param>
        /// <returns></returns>
        public override bool OnMouseMove(Request_c request, CorePoint_s modelPoint)
        {
            if (m_trackerStarted && Binding != null && Binding is PointBinding_c)
            {
                (Binding as PointBinding_c).Point = modelPoint;
                return true;
            }
            return false;
        }
        /// <summary>
        /// This attribute does not handle left button up events.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="modelPoint"></param>
        /// <returns></returns>
        public override bool OnLButtonUp(Request_c request, CorePoint_s modelPoint)
        {
            return false;
        }
        public override void ClearAll()
        {
            // Clearing the point while not tracking also resets the tracker, so the next
            // activation starts tracking again.
            if (Binding != null && Binding is PointBinding_c)
            {
                (Binding as PointBinding_c).Point = null;
                m_trackerStarted = false;
            }
            base.ClearAll();
        }
        public override void TransferDataToPacket(DataPacket_c dataPacket)
        {
            base.TransferDataToPacket(dataPacket);
            Binding.TransferParameterToPacket(NodeKey.DataProperty.GetSetMethod(), dataPacket);
        }
        public override void TransferDataFromPacket(DataPacket_c dataPacket)
        {
            Binding.TransferParameterFromPacket(NodeKey.DataProperty.GetGetMethod(), dataPacket);
        }
    }
}
