/*
 * View built from its XAML content, with DebugEx calls before and after the build. No binding
 * context or title is set here.
 */
using Microsoft.Maui.Controls;
using OBDFusion.Resources.Localization;
using System.Runtime.CompilerServices;

namespace OBDFusion.Pages.Common;

public sealed partial class LoggableItemCategoryView : ContentView
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public LoggableItemCategoryView()
    {
        DebugEx.IO.Method();
        InitializeComponent();
        DebugEx.IO.Debug("Loaded the Non VIN Vehicle Category View.");
    }
}
