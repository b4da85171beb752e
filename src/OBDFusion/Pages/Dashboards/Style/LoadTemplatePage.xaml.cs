/*
 * Template loading page bound to a LoadTemplateViewModel; it pops itself off the navigation stack
 * when the view model raises Closed.
 */
using System.Runtime.CompilerServices;
using OCTech.Dashboards.Gauges;
using OCTech.Mvvm.ViewModels.Dashboards.Style;
using OCTech.AppCore.Services;
using OCTech.AppCore.Primitives;
namespace OBDFusion.Pages.Dashboards.Style;

public sealed partial class LoadTemplatePage : ContentPage
{
    
    internal LoadTemplatePage(LoadTemplateViewModel vm)
        : this(vm, App.ErrorService!)
    {
    }

    internal LoadTemplatePage(LoadTemplateViewModel vm, IErrorService errorService)
    {
        
        BindingContext = vm;
        // Each Closed raise pops one page, and the pop is awaited inside the async handler.
        vm.Closed += async (_, _) => await Navigation.PopAsync();
        InitializeComponent();
        Unloaded += OnUnloaded;
    }

   

    private void OnUnloaded(object? sender, EventArgs e)
    {
    }
}
