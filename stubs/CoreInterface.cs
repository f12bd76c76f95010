// Stand-in for the CAD host's CoreInterface framework: status messages and the page's units,
// with only the members that the Controls library calls. The host itself is not rebuilt.
namespace CoreInterface
{
    public enum CoreSeverity_e
    {
        ERROR_SEVERITY,
        Error,
        Warning
    }

    public enum CoreDisplayType_e
    {
        POPUP,
        ToolTip
    }

    /// <summary>
    /// A message for the user: a resource id or a text, how grave it is and where it shows.
    /// </summary>
    public class CoreStatus_c
    {
        public CoreStatus_c(string resourceId, string text, CoreSeverity_e severity)
            : this(resourceId, text, severity, CoreDisplayType_e.POPUP)
        {
        }

        public CoreStatus_c(string resourceId, string text, CoreSeverity_e severity, CoreDisplayType_e displayType)
        {
            Text = text;
        }

        public string Text { get; private set; }
        public bool UseFeatureName { get; set; }
        public string FeatureName { get; set; }
    }

    /// <summary>
    /// The document's units, handed in by the host.
    /// </summary>
    public interface IUnitsConversion
    {
    }
}
