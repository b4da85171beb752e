using OBDFusion.Pages.Common;
using WelmeBex.Dashboards.Gauges;
using WelmeBex.Mvvm.ViewModels.Dashboards;
using WelmeBex.AppCore.Services;
using WelmeBex.AppCore.Primitives;
namespace OBDFusion.Pages.Dashboards;

public sealed partial class SelectNewDisplayStylePage : NextSequencerContentPage
{


    public SelectNewDisplayStylePage(SelectNewDisplayStyleViewModel vm, IErrorService errorService)
            : base(vm,errorService)
    {
        InitializeComponent();
        vm.AnalzyedDictionary += HandleDictionary;
    }
    private void HandleDictionary(object? sender, List<DashboardGaugeStyleRowGroup> dict)
    {

        displayTypesListView.ItemsSource = dict;

    }

}
