using System.Runtime.CompilerServices;
using WelmeBex.Dashboards.Gauges;
using WelmeBex.Mvvm.ViewModels.Dashboards.Style;
using WelmeBex.AppCore.Services;
using WelmeBex.AppCore.Primitives;
namespace OBDFusion.Pages.Dashboards.Style;

public sealed partial class LoadTemplatePage : ContentPage
{
    
    internal LoadTemplatePage(LoadTemplateViewModel vm, IErrorService errorService)
    {
        
        BindingContext = vm;
        InitializeComponent();
        Unloaded += OnUnloaded;
    }

   

    private void OnUnloaded(object? sender, EventArgs e)
    {
    }
}
