using Microsoft.Extensions.DependencyInjection;
using OCTech.Mvvm.Core.Primitives;
using OCTech.Mvvm.ViewModels.Monitors;
using OCTech.OBD2;
using OCTech.OBD2.Primitives;
using OCTech.Resources;

namespace OBDFusion.Pages.Monitors;

/// <summary>
///     Set of controls to enter test result information
/// </summary>
public sealed partial class TestResultsView : ContentView
{
    /// <summary>
    ///     Constructor
    /// </summary>
    public TestResultsView()
    {
        // No binding context is set here. The view inherits it from its parent or the caller.
        InitializeComponent();
    }
}
