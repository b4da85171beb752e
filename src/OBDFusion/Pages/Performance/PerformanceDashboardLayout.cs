/*
 * Transparent absolute layout used to position performance dashboard content.
 */
namespace OBDFusion.Pages.Performance;

internal sealed class PerformanceDashboardLayout : AbsoluteLayout
{
    public PerformanceDashboardLayout()
    {
        BackgroundColor = Colors.Transparent;
    }
}
