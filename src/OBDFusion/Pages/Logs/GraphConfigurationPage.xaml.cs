using OBDFusion.Pages.Common;

namespace OBDFusion.Pages.Logs
{
    /// <summary>
    /// Page used to configure graph layout.
    /// </summary>
    public sealed partial class GraphConfigurationPage : LifecycleContentPage
    {
    }
}
