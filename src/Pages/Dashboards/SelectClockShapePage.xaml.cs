/*
 * Content comes entirely from XAML; no binding context is set.
 */
using OBDFusion.Pages.Common;

namespace OBDFusion.Pages.Dashboards;

public sealed partial class SelectClockShapePage : NextSequencerContentPage
{
    public SelectClockShapePage()
    {
        InitializeComponent();
    }
}
