using Microsoft.Maui.Storage;
using OBDFusion.Pages.Common;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.Primitives;
using OCTech.AppCore.Services.Platform.Maps;
using OCTech.Core.Primitives;
using OCTech.Mvvm.ViewModels.Maps;
using OCTech.Resources;

namespace OBDFusion.Pages.Maps;

/// <summary>
///     Display a map filled with waypoints from a datalog
/// </summary>
public sealed partial class MapsPage : LifecycleContentPage, IHandleSafeArea
{
    /// <summary>
    ///     Create me
    /// </summary>
    public MapsPage()
    {
        // Only the XAML is loaded. No binding context is set here, so it must come from XAML or
        // the caller.
        InitializeComponent();
    }
}
