/*
 * Gauge type picker page that shows the GaugeTypeOption list the view model sends through
 * AnalzyedDictionary.
 */
using OBDFusion.Pages.Common;
using OCTech.Mvvm.ViewModels.Dashboards;
using OCTech.AppCore.Services;

namespace OBDFusion.Pages.Dashboards;

public sealed partial class SelectNewDisplayTypePage : NextSequencerContentPage
{
    

    /// <summary>
    /// Takes the error service from App.
    /// </summary>
    public SelectNewDisplayTypePage(SelectNewDisplayTypeViewModel vm)
            : this(vm, App.ErrorService!)
    {
    }

    public SelectNewDisplayTypePage(SelectNewDisplayTypeViewModel vm,IErrorService errorService)
            : base(vm, errorService)
    {
        InitializeComponent();
        vm.AnalzyedDictionary+=HandleDictionary;
    }
    /// <summary>
    /// Each raise replaces the list's whole ItemsSource with the new options.
    /// </summary>
    private void HandleDictionary(object? sender, List<GaugeTypeOption> options)
    {

        displayTypesListView.ItemsSource = options;

    }

}
