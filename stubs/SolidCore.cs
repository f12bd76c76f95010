// Stand-in for the CAD host's SolidCore framework: packets, wrappers, points, units and hints,
// with only the members that the Controls library calls. The host itself is not rebuilt.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using CmdInterface;
using CoreInterface;
using WPFRes;

namespace SolidCore
{
    public delegate void ReplacePacketEventHandler(DataPacket_c oldPacket, DataPacket_c newPacket);

    /// <summary>
    /// A record of a command's parameters. The host raises its events; OnPropertyChanged and
    /// Replace are the plain way to do so.
    /// </summary>
    public class DataPacket_c : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public event ReplacePacketEventHandler ReplacePacket;

        public DataPacket_c()
        {
        }

        /// <summary>
        /// A packet at the top of a request; set by the packet type.
        /// </summary>
        public bool IsRootPacket { get; protected set; }

        public CoreStatus_c CoreStatus { get; set; }

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        /// <summary>
        /// Tells the listeners that newPacket now stands in this packet's place.
        /// </summary>
        public void Replace(DataPacket_c newPacket)
        {
            if (ReplacePacket != null)
            {
                ReplacePacket(this, newPacket);
            }
        }

        /// <summary>
        /// Every writable property goes back to the value a new packet of this type has.
        /// </summary>
        public virtual void ClearAll()
        {
            object fresh = Activator.CreateInstance(GetType());
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    property.SetValue(this, property.GetValue(fresh));
                }
            }
        }

        /// <summary>
        /// Whether the page warns when a reference of this property is missing.
        /// </summary>
        public virtual bool DisplayWarningForMissingRef(PropertyInfo property)
        {
            return true;
        }
    }

    public class SubDataPacket_c : DataPacket_c
    {
    }

    public class MainDataPacket_c : DataPacket_c
    {
    }

    public class Request_c
    {
    }

    public class CorePoint_s
    {
    }

    public class CoreVector_s
    {
    }

    /// <summary>
    /// A reference to an entity of the model.
    /// </summary>
    public class CoreWrapper_w
    {
    }

    /// <summary>
    /// A wrapper for geometry of some kind; the kind is the wrapped type.
    /// </summary>
    public class GeometryWrapper_w : CoreWrapper_w
    {
        private Type m_wrapperType;

        public GeometryWrapper_w(Type wrapperType)
        {
            m_wrapperType = wrapperType;
        }

        public Type getWrapperType()
        {
            return m_wrapperType;
        }
    }

    /// <summary>
    /// A model selection handed to the page: its wrapper, the type it was picked as, the points
    /// of the pick and the manipulator that edits it.
    /// </summary>
    public class SelectionHandle_c
    {
        public SelectionHandle_c(Type selType, CoreWrapper_w coreWrapper)
        {
            SelType = selType;
            CoreWrapper = coreWrapper;
        }

        public Type SelType { get; private set; }
        public CoreWrapper_w CoreWrapper { get; set; }
        public IManipulatorCoupler ManipulatorCoupler { get; set; }
        public bool HasMissingReference { get; set; }
        public CorePoint_s ScreenPoint { get; set; }
        public CorePoint_s NearPoint { get; set; }

        public void DestroyManipulatorCoupler()
        {
            if (ManipulatorCoupler != null)
            {
                ManipulatorCoupler.destroyManipulator();
                ManipulatorCoupler = null;
            }
        }
    }

    /// <summary>
    /// Events a packet raises for one of its wrapper properties; PropertyName names it.
    /// </summary>
    public class WrapperEventArgs_c : PropertyChangedEventArgs
    {
        public WrapperEventArgs_c(string propertyName, CoreWrapper_w coreWrapper) : base(propertyName)
        {
            CoreWrapper = coreWrapper;
        }

        public CoreWrapper_w CoreWrapper { get; private set; }
    }

    public class WrapperAddedEventArgs_c : WrapperEventArgs_c
    {
        public WrapperAddedEventArgs_c(string propertyName, CoreWrapper_w coreWrapper) : base(propertyName, coreWrapper)
        {
        }
    }

    public class WrapperRemovedEventArgs_c : WrapperEventArgs_c
    {
        public WrapperRemovedEventArgs_c(string propertyName, CoreWrapper_w coreWrapper) : base(propertyName, coreWrapper)
        {
        }
    }

    public class ClearWrapperRemovedEventArgs_c : WrapperEventArgs_c
    {
        public ClearWrapperRemovedEventArgs_c(string propertyName) : base(propertyName, null)
        {
        }
    }

    public class LoopWrapperChangeEventArgs_c : PropertyChangedEventArgs
    {
        public LoopWrapperChangeEventArgs_c(string propertyName, CoreWrapper_w coreWrapper) : base(propertyName)
        {
            CoreWrapper = coreWrapper;
        }

        public CoreWrapper_w CoreWrapper { get; private set; }
    }

    public class UpdateManipulatorsEventArgs_c : PropertyChangedEventArgs
    {
        public UpdateManipulatorsEventArgs_c(string propertyName) : base(propertyName)
        {
        }
    }

    /// <summary>
    /// Marks a property whose value the command derives itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IsDerivedAttr : Attribute
    {
    }

    /// <summary>
    /// Names, for a packet property, the packet types that are valid now and the default one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public abstract class ValidTypesHintAttr : Attribute
    {
        public class ValidTypes_c
        {
            public ValidTypes_c(Type defaultType, List<Type> typeList)
            {
                DefaultType = defaultType;
                TypeList = typeList;
            }

            public Type DefaultType { get; private set; }
            public List<Type> TypeList { get; private set; }
        }

        public abstract ValidTypes_c ValidTypes(Request_c request, DataPacket_c packet);
    }

    /// <summary>
    /// Decides, for a packet property, whether a picked wrapper may be submitted.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public abstract class IsSubmittableHintAttr : Attribute
    {
        public abstract bool IsSubmittable(Request_c request, DataPacket_c packet, CoreWrapper_w wrapper);
    }

    /// <summary>
    /// Converts a property's values between system units and the text a control shows, within a
    /// minimum and a maximum in system units. The UI unit is set by the kind: UiFactor system
    /// units make one UI unit.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public abstract class UnitsAttr : Attribute, Unitsinterface
    {
        private double m_minimum;
        private double m_maximum;

        protected UnitsAttr(double minimum, double maximum)
        {
            m_minimum = minimum;
            m_maximum = maximum;
        }

        protected abstract double UiFactor { get; }

        protected abstract string UnitName { get; }

        public double MinimumValue { get { return m_minimum; } }
        public double MaximumValue { get { return m_maximum; } }
        public double MinimumDisplay { get { return m_minimum; } }
        public double MaximumDisplay { get { return m_maximum; } }

        /// <summary>
        /// One UI unit, in system units.
        /// </summary>
        public double StepValue(IUnitsConversion conversion)
        {
            return UiFactor;
        }

        public bool IsValidValueString(IUnitsConversion conversion, string value)
        {
            double uiValue;
            if (!TryParseUi(value, out uiValue))
            {
                return false;
            }
            double systemValue = uiValue * UiFactor;
            return systemValue >= m_minimum && systemValue <= m_maximum;
        }

        public double ConvertToSystem(IUnitsConversion conversion, string value)
        {
            double uiValue;
            if (!TryParseUi(value, out uiValue))
            {
                throw new ArgumentException(string.Format("{0} is not a number", value));
            }
            return uiValue * UiFactor;
        }

        /// <summary>
        /// withUnits appends the unit name; trimZeros drops the fixed decimals.
        /// </summary>
        public string ConvertToUi(IUnitsConversion conversion, double value, bool withUnits, bool trimZeros)
        {
            string text = (value / UiFactor).ToString(trimZeros ? "G" : "F3", CultureInfo.InvariantCulture);
            return withUnits ? text + UnitName : text;
        }

        public string ConvertToUiValue(IUnitsConversion conversion, double value)
        {
            return (value / UiFactor).ToString("G", CultureInfo.InvariantCulture);
        }

        public double convertToUiLengthVal(IUnitsConversion conversion, string value)
        {
            double uiValue;
            if (!TryParseUi(value, out uiValue))
            {
                throw new ArgumentException(string.Format("{0} is not a number", value));
            }
            return uiValue;
        }

        private bool TryParseUi(string value, out double uiValue)
        {
            string text = (value ?? "").Trim();
            if (UnitName != "" && text.EndsWith(UnitName))
            {
                text = text.Substring(0, text.Length - UnitName.Length).Trim();
            }
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out uiValue);
        }
    }

    /// <summary>
    /// Lengths in metres, shown in millimetres.
    /// </summary>
    public class LengthUnitsAttr : UnitsAttr
    {
        public LengthUnitsAttr(double minimum, double maximum) : base(minimum, maximum)
        {
        }

        protected override double UiFactor { get { return 0.001; } }
        protected override string UnitName { get { return "mm"; } }
    }

    /// <summary>
    /// Angles in radians, shown in degrees.
    /// </summary>
    public class AngleUnitsAttr : UnitsAttr
    {
        public AngleUnitsAttr(double minimum, double maximum) : base(minimum, maximum)
        {
        }

        protected override double UiFactor { get { return Math.PI / 180.0; } }
        protected override string UnitName { get { return "deg"; } }
    }

    /// <summary>
    /// Plain counts.
    /// </summary>
    public class NoUnitsIntAttr : UnitsAttr
    {
        public NoUnitsIntAttr(double minimum, double maximum) : base(minimum, maximum)
        {
        }

        protected override double UiFactor { get { return 1.0; } }
        protected override string UnitName { get { return ""; } }
    }

    public class SolidToSheetMetalRequest_c : Request_c
    {
        public class BendRipMainPacket_c : MainDataPacket_c
        {
            /// <summary>
            /// A bend at an edge or a face; BendFaceValFlagType is 0 for the original radius and
            /// 1 for the default one.
            /// </summary>
            public class EdgeFaceBendWrapper_w : CoreWrapper_w
            {
                public bool IsFaceType { get; set; }
                public int BendFaceValFlagType { get; set; }
            }
        }
    }
}
