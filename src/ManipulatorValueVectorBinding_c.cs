using System;
using System.Linq.Expressions;
using System.Reflection;

using CmdInterface;
using SolidCore;
namespace Controls
{
    /// <summary>
    /// Binds a manipulator value to a direction vector, reporting changes to the coupler as vector
    /// changes.
    /// </summary>
    public class ManipulatorValueVectorBinding_c : ManipulatorValueBinding_c
    {
        public ManipulatorValueVectorBinding_c(Type dataPacketType, string propertyPath,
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
            // Built before the base call, which connects using ManipulatorEntry.
            ManipulatorEntry = new VectorManipulatorEntry_c(WrapperProperty, mplrCplr.SelHandle.CoreWrapper,
                            mplrCplr.getId(), ResoureceString, UnitsConversion, Ui);
            base.ConnectToSelection(dataPacket, mplrCplr, takeFromPacket);

        }
        /// <summary>
        /// Connect the binding to the manipulator
        /// </summary>
        /// <param name="mplrCplr"></param>
        public override void ConnectToWrapper(IManipulatorCoupler mplrCplr)
        {
            // Rebuilt on every connection so the entry follows the coupler's current selection
            // handle.
            ManipulatorEntry = new VectorManipulatorEntry_c(WrapperProperty, mplrCplr.SelHandle.CoreWrapper,
                            mplrCplr.getId(), ResoureceString, UnitsConversion, Ui);
            base.ConnectToWrapper(mplrCplr);
        }

        /// <summary>
        /// Here we need to tell the target object that their value has changed
        /// </summary>
        /// <param name="manipulatorCoupler"></param>
        public override void UpdateManipulatorValue(IManipulatorCoupler manipulatorCoupler)
        {
            // Refresh from the wrapper before reading Direction, so the reported vector is
            // current.
            ManipulatorEntry.TransferFromWrapper();

            // Only a vector entry has a Direction; other entry types are refreshed but not
            // reported.
            if (ManipulatorEntry is VectorManipulatorEntry_c)
            {
                CoreVector_s direction = (ManipulatorEntry as VectorManipulatorEntry_c).Direction;
                manipulatorCoupler.OnManipulatorVectorChanged(0, direction);
            }
        }
    }
}
