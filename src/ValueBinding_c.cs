/*
 * Abstract binding node that links a string Value to a WPF control, tracks whether the last value
 * was valid along with its error status, and can write text straight into the control.
 * HasValidValue and ResetText act on Element, and ResetText does nothing while Element is null.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CmdInterface;
using CoreInterface;
using WPFRes;

namespace Controls
{
    public abstract class ValueBinding_c : BindingNode_c
    {
        public abstract string Value { get; set; }
        /// <summary>
        /// Starts true, so a new binding counts as valid until something clears the flag through
        /// LastValueValid.
        /// </summary>
        bool m_isValidValue = true;
        /// <summary>
        /// The activeNode argument is not used; the base is always constructed with true.
        /// </summary>
        public ValueBinding_c(bool activeNode) : base(true)
        {
        }

        public bool LastValueValid
        {
            get => m_isValidValue; 
            set => m_isValidValue = value;
        }

        /// <summary>
        /// Error result from last value validity check
        /// </summary>
        public CoreStatus_c LastErrorStatus
        {
            get => m_lastErrorStatus;
            set => m_lastErrorStatus = value;
        }

        CoreStatus_c m_lastErrorStatus = null;
        /// <summary>
        /// Check that the coded value is valid and can be applied using SetValue.
        /// </summary>
        /// <returns>True if valid, false otherwise. In false case, status has error</returns>
        public override bool HasValidValue()
        {
            // A recheck happens only when the node is flagged invalid and holds an error status;
            // an invalid flag with a null status returns false with no recheck and no tooltip.
            if (!m_isValidValue && LastErrorStatus != null)
            {
                updateValidValueStatus();
                if (!m_isValidValue && LastErrorStatus != null)
                {
                    // The tooltip appears only if the recheck still leaves the value invalid.
                    Ui.DisplayToolTip(LastErrorStatus, Element);
                }
            }
            return m_isValidValue;
        }
        /// <summary>
        /// Connect binding to XML coded value
        /// </summary>
        /// <param name="element">Control to bind to</param>
        public override void ConnectBinding(FrameworkElement element)
        {
            base.ConnectBinding(element);
            if (element is TextBox)
            {
                // The binding path is Name plus ".Value", so a node named Speed binds to
                // "Speed.Value" and resolves against the control's data context. The branches are
                // tested in order and the first match wins; elements of other types get no
                // binding.
                element.SetBinding(TextBox.TextProperty, string.Format("{0}.Value", Name));
            }
            else if (element is NumericCtrl_c)
            {
                element.SetBinding(NumericCtrl_c.ValueProperty, string.Format("{0}.Value", Name));
            }
            else if (element is RangeBase || (element is System.Windows.Controls.Slider))
            {
                element.SetBinding(RangeBase.ValueProperty, string.Format("{0}.Value", Name));
            }
            else if (element is Label)
            {
                element.SetBinding(Label.ContentProperty, string.Format("{0}.Value", Name));
            }
            else if (element is TextBlock)
            {
                element.SetBinding(TextBlock.TextProperty, string.Format("{0}.Value", Name));
            }
        }

        /// <summary>
        /// Writes the text into the control directly rather than through Value; range controls such
        /// as sliders are not handled here and stay unchanged.
        /// </summary>
        protected virtual void ResetText(string value)
        {
            if (Element == null)
            {
                return;
            }
            else if (Element is TextBox)
            {
                (Element as TextBox).Text = value;
                return;
            }
            else if (Element is NumericCtrl_c)
            {
                var numeric = (Element as NumericCtrl_c);
                numeric.Value = value;
                // The numeric control's displayed text is refreshed separately after its Value is
                // set.
                numeric.UpdateTextBlock();
                return;
            }
            else if (Element is Label)
            {
                (Element as Label).Content = value;
                return;
            }
            else if (Element is TextBlock)
            {
                (Element as TextBlock).Text = value;
                return;
            }
        }
    }
}
