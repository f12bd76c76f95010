/*
 * Binding node that keeps one ManipulatorBinding_c per selection handle and fans operations out to
 * them: updating, destroying, visibility, resetting to default and setting a value string. The
 * packet, settings and registry transfer overrides do nothing, so this node carries no parameter
 * value of its own. Callers add a binding per handle and must remove it to clean up its
 * manipulators.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using CmdInterface;
using SolidCore;
namespace Controls
{
    public class MultipleManipulatorBinding_c : BindingNode_c
    {
        /// <summary>
        /// The 8 is only the dictionary's starting capacity; it grows as needed.
        /// </summary>
        public class ManipulatorDictionary_c : Dictionary<SelectionHandle_c, ManipulatorBinding_c>
        {
            public ManipulatorDictionary_c()
                : base(8)
            {
            }
        }
        private ManipulatorDictionary_c m_manipulatorBindings = new ManipulatorDictionary_c();
        public MultipleManipulatorBinding_c()
            : base(true)
        {
        }


        public override void TransferParameterToPacket(MethodInfo setMethod, object dataPacket)
        { }
        public override void TransferParameterFromPacket(MethodInfo getMethod, object dataPacket)
        { }
        public override void TransferParameterToSettings(EnvironmentKey_c key)
        { }
        public override void TransferParameterFromSettings(EnvironmentKey_c key)
        { }
        public override void TransferParameterToRegistry(RegistryEnvironmentKey_c key)
        { }
        public override void TransferParameterFromRegistry(RegistryEnvironmentKey_c key)
        { }

        /// <summary>
        /// A second call with the same handle throws. Otherwise the new, empty binding is returned
        /// for the caller to configure.
        /// </summary>
        public ManipulatorBinding_c AddManipulatorBinding(SelectionHandle_c selHandle)
        {
            if (m_manipulatorBindings.ContainsKey(selHandle))
            {
                throw new System.ApplicationException("A manipulator binding already exists for this selection.");
            }
            m_manipulatorBindings[selHandle] = new ManipulatorBinding_c();
            return m_manipulatorBindings[selHandle];
        }
        /// <summary>
        /// Unknown handles are ignored. Value bindings are cleared before the manipulators are
        /// destroyed, and the entry is then dropped.
        /// </summary>
        public void RemoveManipulatorBinding(SelectionHandle_c selHandle)
        {
            if (m_manipulatorBindings.ContainsKey(selHandle))
            {
                ManipulatorBinding_c mplr = m_manipulatorBindings[selHandle];
                mplr.ClearValueBindings();
                mplr.destroyManipulators();
                m_manipulatorBindings.Remove(selHandle);
            }
        }
        public void UpdateManipulators()
        {
            foreach (ManipulatorBinding_c mplr in m_manipulatorBindings.Values)
            {
                mplr.UpdateManipulator();
            }
        }
        /// <summary>
        /// Destroys every manipulator but keeps all entries, so later calls still reach them.
        /// </summary>
        public void destroyManipulators()
        {
            foreach (ManipulatorBinding_c mplr in m_manipulatorBindings.Values)
            {
                mplr.destroyManipulators();
            }
        }
        /// <summary>
        /// Setter only; it does the same as SetVisibility.
        /// </summary>
        public override System.Windows.Visibility Visible 
        { 
            set 
            {
                foreach (ManipulatorBinding_c mplr in m_manipulatorBindings.Values)
                {
                    mplr.Visible = value;
                }
             }
        }
        /// <summary>
        /// Handles in the list that have no binding here are skipped.
        /// </summary>
        public void SetSelectedToDefault(SelectionHandleList_c list)
        {
            foreach (SelectionHandle_c SH in list)
            {
                if (m_manipulatorBindings.ContainsKey(SH))
                {
                    m_manipulatorBindings[SH].SetToDefault();
                }
            }
        }

        public void SetDefaultRadiusOnAllPreMadeBends(string radiusStrValIn)
        {
            foreach (ManipulatorBinding_c mplr in m_manipulatorBindings.Values)
            {
                // The same string goes unchanged to every manipulator.
                mplr.SetManipulatorValue(radiusStrValIn);
            }
        }
        /// <summary>
        /// The argument is not used; every manipulator receives the fixed "-Original-" string.
        /// </summary>
        public void ResetOrigRadiusStatusOnPreMadeBends(string radiusStrValIn)
        {
            foreach (ManipulatorBinding_c mplr in m_manipulatorBindings.Values)
            {
                string radiusStrVal = "-Original-";
                mplr.SetManipulatorValue(radiusStrVal);
            }
        }
        public void SetVisibility(System.Windows.Visibility vis)
        {
            foreach (ManipulatorBinding_c mplr in m_manipulatorBindings.Values)
            {
                mplr.Visible = vis;
            }
        }

    }
}
