// Stand-in for the CAD host's CmdInterface framework: selection lists, selection bookkeeping and
// manipulator entries, with only the members that the Controls library calls. What the host hands
// in (the couplers) stays an interface. The host itself is not rebuilt.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reflection;
using Controls;
using CoreInterface;
using SolidCore;

namespace CmdInterface
{
    public delegate void UserChangedManipulatorEventHandler(ManipulatorEntry_c mplr);

    public enum clrHighlight_e
    {
        unconnected
    }

    public class SelectionCouplingInterface_d
    {
        public enum WrapperChanged_e
        {
            ParmChange = 0
        }
    }

    /// <summary>
    /// An entity under the cursor, before it is picked.
    /// </summary>
    public class EntityHitHandle_c
    {
        public EntityHitHandle_c(Type selType)
        {
            SelType = selType;
        }

        public Type SelType { get; private set; }
    }

    /// <summary>
    /// The host's selection manager, as the page sees it.
    /// </summary>
    public interface ISelectionsCoupler
    {
        void setSelectionTypesRequired(SelectionSet_c selSet, int selectionListOrder);
        void removeSelectedObject(SelectionHandle_c selHandle);
        void updateSelectionName(SelectionHandle_c selHandle);
        void highlightSelectedObject(SelectionHandle_c selHandle, clrHighlight_e color);
        void listboxHighlight(SelectionHandle_c selHandle);
    }

    /// <summary>
    /// The on-screen handle that edits the values of one selection.
    /// </summary>
    public interface IManipulatorCoupler
    {
        event UserChangedManipulatorEventHandler ManipulatorChanged;
        SelectionHandle_c SelHandle { get; }
        bool Visibility { set; }
        bool HasEditableValue { get; }
        int getId();
        void AddManipulatorEntry(ManipulatorEntry_c entry, IUserInterface ui);
        void OnManipulatorStringChanged(int id, string value);
        void OnManipulatorBoolChanged(int index, bool value);
        void OnManipulatorDoubleChanged(int index, double value);
        void OnManipulatorPointChanged(int index, CorePoint_s value);
        void OnManipulatorVectorChanged(int index, CoreVector_s value);
        void OnManipulatorWrapperChanged(SelectionCouplingInterface_d.WrapperChanged_e change, CoreWrapper_w wrapper);
        void destroyManipulator();
    }

    /// <summary>
    /// One value that a manipulator edits: a property of the selected wrapper. The value at
    /// construction is the default.
    /// </summary>
    public abstract class ManipulatorEntry_c
    {
        private PropertyInfo m_wrapperProperty;
        private object m_default;
        protected object m_value;

        protected ManipulatorEntry_c(PropertyInfo wrapperProperty, CoreWrapper_w wrapper, int id, string resource, IUnitsConversion unitsConversion, IUserInterface ui)
        {
            m_wrapperProperty = wrapperProperty;
            Wrapper = wrapper;
            ID = id;
            TransferFromWrapper();
            m_default = m_value;
        }

        public int ID { get; private set; }

        public CoreWrapper_w Wrapper { get; private set; }

        public string Value
        {
            get { return Convert.ToString(m_value, CultureInfo.InvariantCulture); }
            set { m_value = value; }
        }

        public void TransferFromWrapper()
        {
            m_value = m_wrapperProperty.GetValue(Wrapper);
        }

        public void TransferToWrapper()
        {
            object value = m_value;
            if (value != null && !m_wrapperProperty.PropertyType.IsInstanceOfType(value))
            {
                value = Convert.ChangeType(value, m_wrapperProperty.PropertyType, CultureInfo.InvariantCulture);
            }
            m_wrapperProperty.SetValue(Wrapper, value);
        }

        /// <summary>
        /// The wrapper is part of the packet: its value is read, or else set from this entry.
        /// </summary>
        public void InitializeValue(DataPacket_c dataPacket, bool takeFromPacket)
        {
            if (takeFromPacket)
            {
                TransferFromWrapper();
            }
            else
            {
                TransferToWrapper();
            }
        }

        public void SetToDefault()
        {
            m_value = m_default;
            TransferToWrapper();
        }
    }

    public class BoolManipulatorEntry_c : ManipulatorEntry_c
    {
        public BoolManipulatorEntry_c(PropertyInfo wrapperProperty, CoreWrapper_w wrapper, int id, string resource, IUnitsConversion unitsConversion, IUserInterface ui)
            : base(wrapperProperty, wrapper, id, resource, unitsConversion, ui)
        {
        }

        public bool BoolValue { get { return Convert.ToBoolean(m_value, CultureInfo.InvariantCulture); } }
    }

    public class DoubleManipulatorEntry_c : ManipulatorEntry_c
    {
        public DoubleManipulatorEntry_c(PropertyInfo wrapperProperty, CoreWrapper_w wrapper, int id, string resource, IUnitsConversion unitsConversion, IUserInterface ui)
            : base(wrapperProperty, wrapper, id, resource, unitsConversion, ui)
        {
        }

        public double DoubleValue { get { return Convert.ToDouble(m_value, CultureInfo.InvariantCulture); } }
    }

    public class PointManipulatorEntry_c : ManipulatorEntry_c
    {
        public PointManipulatorEntry_c(PropertyInfo wrapperProperty, CoreWrapper_w wrapper, int id, string resource, IUnitsConversion unitsConversion, IUserInterface ui)
            : base(wrapperProperty, wrapper, id, resource, unitsConversion, ui)
        {
        }

        public CorePoint_s PointValue { get { return m_value as CorePoint_s; } }
    }

    public class VectorManipulatorEntry_c : ManipulatorEntry_c
    {
        public VectorManipulatorEntry_c(PropertyInfo wrapperProperty, CoreWrapper_w wrapper, int id, string resource, IUnitsConversion unitsConversion, IUserInterface ui)
            : base(wrapperProperty, wrapper, id, resource, unitsConversion, ui)
        {
        }

        public CoreVector_s Direction { get { return m_value as CoreVector_s; } }
    }

    public class WrapperManipulatorEntry_c : ManipulatorEntry_c
    {
        public WrapperManipulatorEntry_c(PropertyInfo wrapperProperty, CoreWrapper_w wrapper, int id, string resource, IUnitsConversion unitsConversion, IUserInterface ui)
            : base(wrapperProperty, wrapper, id, resource, unitsConversion, ui)
        {
        }
    }

    /// <summary>
    /// Marks a wrapper property whose selection may stay empty.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class OptionalModelRef : Attribute
    {
    }

    /// <summary>
    /// What a submittable hint is asked about.
    /// </summary>
    public class SubmittableContext_c
    {
        public SubmittableContext_c(Request_c request, DataPacket_c packet, PropertyInfo nearPointProperty, CorePoint_s nearPoint)
        {
        }
    }

    /// <summary>
    /// One wrapper property of a packet that takes one pick of its wrapper type.
    /// </summary>
    public abstract class PropertySelection_c
    {
        /// <summary>
        /// Picks by type, in the order they were made.
        /// </summary>
        public class OrderedSels : Dictionary<Type, LinkedList<SelectionHandle_c>>
        {
        }

        private Type m_wrapperType;
        private PropertyInfo m_property;

        protected PropertySelection_c(Type wrapperType, PropertyInfo property, int selectionListOrder)
        {
            m_wrapperType = wrapperType;
            m_property = property;
        }

        public abstract bool Required { get; }

        public bool FoundMissingRef { get; private set; }

        public bool Takes(Type selType)
        {
            return selType != null && m_wrapperType.IsAssignableFrom(selType);
        }

        public IEnumerable<Type> Matches()
        {
            yield return m_wrapperType;
        }

        public bool Satisfied(SelectionHandle_c selHandle)
        {
            return (selHandle == null) ? !Required : Takes(selHandle.SelType);
        }

        /// <summary>
        /// Takes the earliest pick of a type this selection takes; with none the property is
        /// cleared.
        /// </summary>
        public void TransferToPacket(DataPacket_c packet, ISelectionsCoupler coupler, OrderedSels orderedSels)
        {
            CoreWrapper_w wrapper = null;
            foreach (KeyValuePair<Type, LinkedList<SelectionHandle_c>> sels in orderedSels)
            {
                if (Takes(sels.Key) && sels.Value.Count > 0)
                {
                    wrapper = sels.Value.First.Value.CoreWrapper;
                    sels.Value.RemoveFirst();
                    break;
                }
            }
            m_property.SetValue(packet, wrapper);
        }

        /// <summary>
        /// The packet's wrapper becomes a pick of the list, unless the list already holds it.
        /// </summary>
        public void TransferFromPacket(DataPacket_c packet, ISelectionsCoupler coupler, SelectionHandleList_c selHandles)
        {
            CoreWrapper_w wrapper = m_property.GetValue(packet) as CoreWrapper_w;
            if (wrapper == null)
            {
                return;
            }
            foreach (SelectionHandle_c selHandle in selHandles)
            {
                if (wrapper.Equals(selHandle.CoreWrapper))
                {
                    FoundMissingRef = FoundMissingRef || selHandle.HasMissingReference;
                    return;
                }
            }
            selHandles.Add(new SelectionHandle_c(wrapper.GetType(), wrapper));
        }

        /// <summary>
        /// A wrapper added to this property becomes a pick; null when the event is for another
        /// property or another type.
        /// </summary>
        public SelectionHandle_c TransferFromEventArgs(WrapperAddedEventArgs_c args, ISelectionsCoupler coupler, SelectionHandleList_c selHandles)
        {
            if (args.PropertyName != m_property.Name || args.CoreWrapper == null || !Takes(args.CoreWrapper.GetType()))
            {
                return null;
            }
            SelectionHandle_c selHandle = new SelectionHandle_c(args.CoreWrapper.GetType(), args.CoreWrapper);
            selHandles.Add(selHandle);
            return selHandle;
        }
    }

    public class SingleSelection_c : PropertySelection_c
    {
        public SingleSelection_c(Type wrapperType, PropertyInfo property, int selectionListOrder)
            : base(wrapperType, property, selectionListOrder)
        {
        }

        public override bool Required { get { return true; } }
    }

    public class OptionalSelection_c : PropertySelection_c
    {
        public OptionalSelection_c(Type wrapperType, PropertyInfo property, int selectionListOrder)
            : base(wrapperType, property, selectionListOrder)
        {
        }

        public override bool Required { get { return false; } }
    }

    /// <summary>
    /// The selections of one packet type. Each takes one pick; picks are placed in list order, each
    /// in the first free selection that takes its type.
    /// </summary>
    public class SelectionList_c : List<PropertySelection_c>
    {
        private int m_selectionListOrder;

        public SelectionList_c(int selectionListOrder)
        {
            m_selectionListOrder = selectionListOrder;
        }

        /// <summary>
        /// One selection for each wrapper property of the packet type.
        /// </summary>
        public void ProcessSelections(Type packetType)
        {
            foreach (PropertyInfo property in packetType.GetProperties())
            {
                AddSelection(property);
            }
        }

        public void ProcessSelectionsForProperty(Type packetType, string path)
        {
            AddSelection(packetType.GetProperty(path.Substring(path.LastIndexOf('.') + 1)));
        }

        private void AddSelection(PropertyInfo property)
        {
            Type wrapperType = property.PropertyType;
            if (!wrapperType.IsSubclassOf(typeof(CoreWrapper_w)))
            {
                return;
            }
            if (property.IsDefined(typeof(OptionalModelRef), false))
            {
                Add(new OptionalSelection_c(wrapperType, property, m_selectionListOrder));
            }
            else
            {
                Add(new SingleSelection_c(wrapperType, property, m_selectionListOrder));
            }
        }

        public bool willTakeSelType(Type t)
        {
            return Exists(sel => sel.Takes(t));
        }

        /// <summary>
        /// Every selection takes a bounded number of picks.
        /// </summary>
        public bool IsLimited()
        {
            return TrueForAll(sel => sel is SingleSelection_c || sel is OptionalSelection_c);
        }

        /// <summary>
        /// The selections that stay free once the picks are placed; null when a pick finds no
        /// place.
        /// </summary>
        public List<PropertySelection_c> FreeSelections(IEnumerable<SelectionHandle_c> selHandles)
        {
            List<PropertySelection_c> free = new List<PropertySelection_c>(this);
            foreach (SelectionHandle_c selHandle in selHandles)
            {
                PropertySelection_c place = free.Find(sel => sel.Takes(selHandle.SelType));
                if (place == null)
                {
                    return null;
                }
                free.Remove(place);
            }
            return free;
        }

        public bool matchesPrecisely(SelectionHandleList_c selHandles)
        {
            return FreeSelections(selHandles) != null;
        }

        public bool canMatchSelections(SelectionHandleList_c selHandles)
        {
            List<PropertySelection_c> free = FreeSelections(selHandles);
            return free != null && !free.Exists(sel => sel.Required);
        }

        public bool AllowsMoreSelections(SelectionHandleList_c selHandles)
        {
            List<PropertySelection_c> free = FreeSelections(selHandles);
            return free != null && free.Count > 0;
        }
    }

    /// <summary>
    /// The selection lists of an attribute, by packet type.
    /// </summary>
    public class SelectionSet_c : SortedList<Type, SelectionList_c>
    {
        private class TypeComparer_c : IComparer<Type>
        {
            public int Compare(Type x, Type y)
            {
                return string.CompareOrdinal(x.AssemblyQualifiedName, y.AssemblyQualifiedName);
            }
        }

        public SelectionSet_c() : base(new TypeComparer_c())
        {
        }
    }

    /// <summary>
    /// The picks of a selection box; the list box shows them.
    /// </summary>
    public class SelectionHandleList_c : ObservableCollection<SelectionHandle_c>
    {
        public SelectionHandleList_c()
        {
        }

        public SelectionHandleList_c(IEnumerable<SelectionHandle_c> other) : base(other)
        {
        }

        /// <summary>
        /// Whether a selection that takes selType is still free once these picks are placed.
        /// </summary>
        public bool hasOpeningForType(SelectionList_c selList, Type selType)
        {
            List<PropertySelection_c> free = selList.FreeSelections(this);
            return free != null && free.Exists(sel => sel.Takes(selType));
        }

        public bool removeFirstOfType(Type selType, SelectionHandleList_c deselectList)
        {
            foreach (SelectionHandle_c selHandle in this)
            {
                if (selHandle.SelType == selType)
                {
                    Remove(selHandle);
                    deselectList.Add(selHandle);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The earliest picks go first until the rest find a place in the list.
        /// </summary>
        public void removeExcess(SelectionList_c selList, SelectionHandleList_c deselectList)
        {
            while (Count > 0 && selList.FreeSelections(this) == null)
            {
                deselectList.Add(this[0]);
                RemoveAt(0);
            }
        }
    }
}
