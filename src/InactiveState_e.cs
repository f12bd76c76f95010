namespace Controls
{
    /// <summary>
    /// How a control looks while its node is inactive; a node without [InactiveState] is disabled.
    /// </summary>
    public enum InactiveState_e
    {
        eDisabled,
        eEnabled,
        eHidden,
        eCollapsed
    }
}
