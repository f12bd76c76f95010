using System;
using System.Reflection;
using System.Windows;
using CmdInterface;
using CoreInterface;
using EnvironmentCore;

namespace Controls
{
    /// <summary>
    /// The property page that the library's caller builds and hands in: its resources, settings,
    /// state, tool tips, context menu and focus.
    /// </summary>
    public interface IUserInterface
    {
        /// <summary>
        /// Looks up a string resource by its key; null when the page has no resources yet.
        /// </summary>
        Func<string, string> FindStringResource { get; }

        object FindSwResource(string key);

        bool IsCreate { get; }

        bool UseAutoSavedSettings { get; }

        bool InUpdate { get; }

        bool InClose { get; }

        ISettingsCoupler SettingsCoupler { get; }

        string PageTitle { get; }

        IUnitsConversion UnitsConversion { get; }

        bool SuppressEscapeHandler { get; set; }

        void DisplayToolTip(CoreStatus_c status, FrameworkElement element);

        void DestroyToolTip();

        void DestroyToolTipWithRepaint();

        void addTabhadlerElement(FrameworkElement element);

        bool HandleTabEvent();

        void DisplayContextMenu(BindingNode_c node);

        bool IsContextMenuUp();

        void OnSelectItemsInListBox(SelectionHandleList_c selection);

        void InitializeFocus();

        /// <summary>
        /// Builds the controls of a packet group made at run time, as for the page's own groups.
        /// </summary>
        void AddPacketAttribute(PropertyInfo propInfo, BindingNode_c node, PacketGroupAttribute packetGroup);
    }
}
