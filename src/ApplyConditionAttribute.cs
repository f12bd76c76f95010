namespace Controls
{
    /// <summary>
    /// Marks when a control's value applies; every binding node starts with one of its own.
    /// </summary>
    public class ApplyConditionAttribute : ControlAttribute
    {
        public ApplyConditionAttribute()
        {
        }

        public override void ApplyAttribute(RootGroupAttribute root, BindingNode_c node)
        {
            node.ApplyCondition = this;
        }
    }
}
