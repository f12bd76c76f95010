namespace Controls
{
    /// <summary>
    /// Base of the rules a binding node keeps in its DependencyAttributeList: activation,
    /// visibility and enable rules that are decided from a packet.
    /// </summary>
    public abstract class DependencyAttribute : ControlAttribute
    {
    }
}
