/*
 * Expands one declaration into a ModelWrapperAttribute for each subclass of baseType, all sharing
 * the selection list order given here.
 */
using System;
using System.Windows;
using System.Windows.Controls;


using CmdInterface;
using SolidCore;
namespace Controls
{
    public class ModelWrapperAllSubTypesAttribute : UiAllSubClassAttrs
    {
        private int m_selectionListOrder;
        public ModelWrapperAllSubTypesAttribute(Type baseType, string packetPropertyPath, int selectionListOrder)
            : base(baseType, packetPropertyPath)
        {
            m_selectionListOrder = selectionListOrder;
        }
        /// <summary>
        /// Each created attribute gets the subclass as its packet type plus the stored order.
        /// </summary>
        public override UiAttribute CreateAttr(Type subClass, string path)
        {
            return new ModelWrapperAttribute(subClass, path, m_selectionListOrder);
        }
    }
}
