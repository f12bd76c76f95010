// Stand-in for the CAD host's WPFRes framework: the numeric text control, with only the members
// that the Controls library calls. The host itself is not rebuilt.
using System;
using System.Windows;
using System.Windows.Controls;

namespace WPFRes
{
    /// <summary>
    /// The units a numeric control shows its value in.
    /// </summary>
    public interface Unitsinterface
    {
    }

    /// <summary>
    /// A text box for a number: Value is the bound text, RawValue what the user has typed since.
    /// The limits, step, units and parser are kept for the host's spinning and checking.
    /// </summary>
    public class NumericCtrl_c : UserControl
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(string), typeof(NumericCtrl_c),
                new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((NumericCtrl_c)d).UpdateTextBlock()));

        private TextBox m_textBox = new TextBox();

        public NumericCtrl_c()
        {
            Content = m_textBox;
        }

        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public string RawValue
        {
            get { return m_textBox.Text; }
        }

        public void UpdateTextBlock()
        {
            m_textBox.Text = Value;
        }

        public double MinimumValue { get; set; }
        public double MaximumValue { get; set; }
        public double StepValue { get; set; }
        public Unitsinterface UnitInterface { get; set; }
        public Func<string, double> GetStringValue { get; set; }
    }
}
