using System;

namespace Controls
{
    /// <summary>
    /// Base of every attribute that a page property carries. The page builder sets Binding to the
    /// node of the property's control, and UserInterface to the page that it builds.
    /// </summary>
    public abstract class UiAttribute : Attribute
    {
        private static IUserInterface m_userInterface;
        private BindingNode_c m_binding;

        public virtual BindingNode_c Binding
        {
            get { return m_binding; }
            set { m_binding = value; }
        }

        /// <summary>
        /// Attributes are made by reflection, so the page cannot be passed in: the caller sets it
        /// for the page being built.
        /// </summary>
        public static IUserInterface UserInterface
        {
            get { return m_userInterface; }
            set { m_userInterface = value; }
        }
    }
}
