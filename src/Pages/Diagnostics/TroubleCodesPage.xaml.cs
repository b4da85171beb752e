using Microsoft.Maui.Controls;
using OBDFusion.Pages.Common;

namespace OBDFusion.Pages.Diagnostics;

public sealed partial class TroubleCodesPage : LifecycleContentPage
{
    public TroubleCodesPage()
    {
        InitializeComponent();
    }
}
