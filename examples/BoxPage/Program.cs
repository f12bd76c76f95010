// Example: a property page over one packet, built as a page builder builds it. WPF runs only on
// Windows: there `dotnet run --project examples/BoxPage` shows the page, and closing it writes the
// controls back into the packet and prints it.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using CmdInterface;
using Controls;
using CoreInterface;
using EnvironmentCore;
using SolidCore;

namespace BoxPage
{
    public class BoxPacket_c : MainDataPacket_c
    {
        [LengthUnitsAttr(0.001, 1.0)]
        public double Width { get; set; } = 0.05;

        public bool Rounded { get; set; }
    }

    /// <summary>
    /// The page: each property is the binding node of one control, tied to the packet by its
    /// attributes.
    /// </summary>
    public class BoxPage_c : IUserInterface
    {
        [PacketGroupAttribute(typeof(BoxPacket_c))]
        public StaticBinding_c Title { get; } = new StaticBinding_c();

        [ModelParameterAttribute(typeof(BoxPacket_c), "Width")]
        public DoubleBinding_c Width { get; } = new DoubleBinding_c();

        [ModelParameterAttribute(typeof(BoxPacket_c), "Rounded")]
        public BoolBinding_c Rounded { get; } = new BoolBinding_c();

        /// <summary>
        /// Returning the key unchanged makes StringResource yield the bare resource name.
        /// </summary>
        public Func<string, string> FindStringResource => key => key;
        public object FindSwResource(string key) => null;
        public bool IsCreate => true;
        public bool UseAutoSavedSettings => false;
        /// <summary>
        /// Settable so Main can mark the initial load as an update.
        /// </summary>
        public bool InUpdate { get; set; }
        public bool InClose => false;
        public ISettingsCoupler SettingsCoupler => null;
        public string PageTitle => "Box";
        public IUnitsConversion UnitsConversion => null;
        public bool SuppressEscapeHandler { get; set; }
        public void DisplayToolTip(CoreStatus_c status, FrameworkElement element) => MessageBox.Show(status.Text);
        public void DestroyToolTip() { }
        public void DestroyToolTipWithRepaint() { }
        public void addTabhadlerElement(FrameworkElement element) { }
        public bool HandleTabEvent() => false;
        public void DisplayContextMenu(BindingNode_c node) { }
        public bool IsContextMenuUp() => false;
        public void OnSelectItemsInListBox(SelectionHandleList_c selection) { }
        public void InitializeFocus() { }
        public void AddPacketAttribute(PropertyInfo propInfo, BindingNode_c node, PacketGroupAttribute packetGroup) { }
    }

    public static class Program
    {
        /// <summary>
        /// WPF needs a single-threaded apartment on the thread that creates windows.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // The attributes read the page through the static UiAttribute.UserInterface rather
            // than a parameter, so it is set here, before any attribute is created or bound.
            BoxPage_c page = new BoxPage_c();
            UiAttribute.UserInterface = page;
            RootGroupAttribute root = new RootGroupAttribute();
            List<DataAttribute> nodes = new List<DataAttribute>();
            foreach (PropertyInfo property in typeof(BoxPage_c).GetProperties())
            {
                BindingNode_c node = property.GetValue(page) as BindingNode_c;
                // Every public property is read here, so the page's interface members (strings,
                // flags, delegates) come back as something other than a node and are skipped.
                if (node == null) continue;
                node.Ui = page;
                node.Property = property;
                // GetCustomAttributes builds new attribute instances, and each constructor
                // resolves its packet property then; setting Binding on them subscribes them to
                // the node's change, key and manipulator events.
                foreach (DataAttribute attr in property.GetCustomAttributes(typeof(DataAttribute), false))
                {
                    if (attr.NodeKey.DataProperty != null) node.ValidateProperty(attr.NodeKey.DataProperty);
                    attr.Binding = node;
                    nodes.Add(attr);
                }
            }
            // Every node is mapped before any is parented, because parents are found by key; hints
            // are set up last, once every parent is known.
            nodes.ForEach(attr => attr.BuildAttributeMap(root));
            nodes.ForEach(attr => attr.BuildParentChild(root));
            nodes.ForEach(attr => attr.setupHintAttribute());

            // The predicate accepts every attribute, so the page's single packet group, the one on
            // Title, is the one returned.
            PacketGroupAttribute group = root.FilterAttrs<PacketGroupAttribute>(attr => true);
            group.DataChanged += (packetGroup, path) => Console.WriteLine("changed: " + path);
            BoxPacket_c packet = (BoxPacket_c)group.DataPacket;
            // While InUpdate is true, DataAttribute.propertyChanged returns early, so loading the
            // packet into the controls is not reported as a user change; clearing it afterwards
            // lets later edits raise DataChanged.
            page.InUpdate = true;
            root.TransferDataFromPacket(packet);
            page.InUpdate = false;

            TextBox width = new TextBox();
            CheckBox rounded = new CheckBox { Content = "Rounded" };
            StackPanel panel = new StackPanel { DataContext = page, Children = { width, rounded } };
            page.Width.ConnectBinding(width);
            page.Rounded.ConnectBinding(rounded);
            // Run blocks until the window closes, so the transfer below sees the final state of
            // the controls.
            new Application().Run(new Window { Title = page.PageTitle, Content = panel, Width = 240, Height = 120 });

            root.TransferDataToPacket(packet);
            // The format labels Width in metres.
            Console.WriteLine("Width {0} m, rounded {1}", packet.Width, packet.Rounded);
        }
    }
}
