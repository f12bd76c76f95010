using System;
using System.Reflection;
using System.Windows;


using System.Windows.Controls;
using CmdInterface;
using SolidCore;
namespace Controls
{
    /// <summary>
    /// Binds a manipulator value to a model wrapper, so a value change is reported to the coupler
    /// as a wrapper change rather than a plain value.
    /// </summary>
    public class ManipulatorValueWrapperBinding_c : ManipulatorValueBinding_c
    {
        public ManipulatorValueWrapperBinding_c(Type dataPacketType, string propertyPath, 
            PropertyInfo wrapperProperty, string resourceName, IUserInterface ui)
            : base(dataPacketType, propertyPath, wrapperProperty, resourceName, ui)
        { }
        /// <summary>
        /// Called when a user argument changes and we update the main 
        /// objects
        /// </summary>
        /// <param name="mplrCplr"></param>
        public override void ConnectToSelection(DataPacket_c dataPacket, IManipulatorCoupler mplrCplr, bool takeFromPacket)
        {
            // The entry must be built before the base call, because the base connection works on
            // ManipulatorEntry and would otherwise use a stale or null entry.
            ManipulatorEntry = new WrapperManipulatorEntry_c(WrapperProperty, mplrCplr.SelHandle.CoreWrapper,
                                                            mplrCplr.getId(), ResoureceString, UnitsConversion, Ui);
            base.ConnectToSelection(dataPacket, mplrCplr, takeFromPacket);

        }
        /// <summary>
        /// Connect the binding to the manipulator
        /// </summary>
        /// <param name="mplrCplr"></param>
        public override void ConnectToWrapper(IManipulatorCoupler mplrCplr)
        {
            // A fresh entry is made for each connection so it points at the wrapper of the
            // coupler's current selection handle.
            ManipulatorEntry = new WrapperManipulatorEntry_c(WrapperProperty, mplrCplr.SelHandle.CoreWrapper,
                                                    mplrCplr.getId(), ResoureceString, UnitsConversion, Ui);
            base.ConnectToWrapper(mplrCplr);
        }

        /// <summary>
        /// Here we need to tell the target object that their value has changed
        /// </summary>
        /// <param name="manipulatorCoupler"></param>
        public override void UpdateManipulatorValue(IManipulatorCoupler manipulatorCoupler)
        {
            // Pull the value from the wrapper first so the wrapper reported below holds the new
            // value.
            ManipulatorEntry.TransferFromWrapper();

            // Only a wrapper entry carries a wrapper to report; any other entry type is refreshed
            // but not reported.
            if (ManipulatorEntry is WrapperManipulatorEntry_c)
            {
                CoreWrapper_w wrapper = (ManipulatorEntry as WrapperManipulatorEntry_c).Wrapper;
                manipulatorCoupler.OnManipulatorWrapperChanged(0, wrapper);
            }
        }
    }
}
