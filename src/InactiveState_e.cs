namespace Controls
{
    /// <summary>
    /// How a control looks while its node is inactive.
    /// </summary>
    public enum InactiveState_e
    {
        eEnabled,
        eDisabled,
        eHidden,
        eCollapsed
    }
}
