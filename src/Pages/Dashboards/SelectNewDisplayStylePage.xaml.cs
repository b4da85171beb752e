/*
 * Style picker page that lists the style groups the view model sends through its
 * AnalzyedDictionary event.
 */
using OBDFusion.Pages.Common;
using OCTech.Dashboards.Gauges;
using OCTech.Mvvm.ViewModels.Dashboards;
using OCTech.AppCore.Services;
using OCTech.AppCore.Primitives;
namespace OBDFusion.Pages.Dashboards;

public sealed partial class SelectNewDisplayStylePage : NextSequencerContentPage
{


    public SelectNewDisplayStylePage(SelectNewDisplayStyleViewModel vm, IErrorService errorService)
            : base(vm,errorService)
    {
        InitializeComponent();
        // Subscribed after InitializeComponent so that displayTypesListView exists when the
        // handler runs; each raise replaces the list.
        vm.AnalzyedDictionary += HandleDictionary;
    }
    private void HandleDictionary(object? sender, List<DashboardGaugeStyleRowGroup> groups)
    {

        displayTypesListView.ItemsSource = groups;

    }

}
