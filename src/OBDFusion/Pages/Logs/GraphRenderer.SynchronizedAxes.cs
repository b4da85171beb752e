using Syncfusion.Maui.Toolkit.Charts;

namespace OBDFusion.Pages.Logs;

internal sealed partial class GraphRenderer
{
    readonly Grid grid;

    private class SynchronizedAxisBase : NumericalAxis
    {
        public NumericalAxis? SynchronizedDataAxis { get; set; }
    }

    /// <summary>
    /// SynchronizedDataAxis names the source axis. SynchronizeYAxes fills SynchronizedAxis with the
    /// axis whose AlternativeAxis matches it.
    /// </summary>
    private sealed class SynchronizedDataAxis : SynchronizedAxisBase
    {
        public SynchronizedDataAxis? SynchronizedAxis { get; set; }

        public NumericalAxis? AlternativeAxis { get; set; }
    }
}
