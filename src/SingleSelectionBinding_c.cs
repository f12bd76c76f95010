/*
 * Keeps the multiple-selection list behaviour but overrides ListBoxHeight, so ConnectBinding gives
 * the list box a fixed height of 24.
 */
namespace Controls
{
    /// <summary>
    /// Description of SingleSelectionBinding_c.
    /// </summary>
    public class SingleSelectionBinding_c : MultipleSelectionBinding_c
    {
        #region Constructors

        public SingleSelectionBinding_c() { }
        #endregion
        #region Methods
        protected override int ListBoxHeight()
        {
            return 24;
        }
         #endregion
    }
}
