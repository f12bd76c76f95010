/*
 * Abstract base for a data group that acts as one mode among alternatives chosen by a radio
 * binding; subclasses supply the DataPacket. StaticIndex is kept in step with the radio binding's
 * item index. When that radio reports IsChecked, the parent is told to make this index the active
 * child before the base handler runs.
 */
using System;
using System.ComponentModel;
using System.Windows;

using CmdInterface;
using Controls;
using SolidCore;
namespace Controls
{
	public abstract class ModalGroupAttribute : DataGroupAttribute
    {
        private int m_index = 0;

        public abstract DataPacket_c DataPacket { get; }


        protected ModalGroupAttribute(Type dataPacketType, Type attributeType)
            :base(dataPacketType, "",
             attributeType)
        {       }


		protected ModalGroupAttribute(System.Type dataPacketType, string propertyPath, System.Type attributeType)
            :base(dataPacketType, propertyPath, attributeType)
		{
		}

		/// <summary>
		/// Changes are dropped while the interface is updating or closing, and when the binding is
		/// missing or disabled.
		/// </summary>
		public override void propertyChanged(object sender, PropertyChangedEventArgs e)
		{
            bool enabled = false;
			if (Binding != null) {
				enabled = Binding.Enabled;
			}
			
            if (UserInterface.InUpdate ||
                UserInterface.InClose ||
                ! enabled) 
			{
                return;
            }
            
            if (e.PropertyName == "IsChecked" && sender is RadioValueBinding_c) {
                Parent.changeActiveChild(StaticIndex, false);
			}

            base.propertyChanged(sender, e);
		}

        #region Public Properties

        public int StaticIndex
        {
            get
            {
                return m_index;
            }
            // Without a radio binding the index is only stored; a radio binding also receives it
            // as RadioItemIndex.
            set
            {
                RadioValueBinding_c radioBinding = Binding as RadioValueBinding_c;
                if (radioBinding != null)
                {
                    radioBinding.RadioItemIndex = value;
                }
                m_index = value;
            }
        }

        /// <summary>
        /// Defaults to false and the setter discards its value.
        /// </summary>
        public virtual bool PacketArrayMember
        {
            get
            {
                return false;
            }
            set { }
        }
        

        #endregion
    }
}
