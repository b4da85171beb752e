using Microsoft.Maui.Controls;
using OBDFusion.Pages.Common;

namespace OBDFusion.Pages.Diagnostics;

public sealed partial class PIDValuesPage : LifecycleContentPage
{
    public PIDValuesPage()
    {
        InitializeComponent();
    }
}
