using OBDFusion.Pages.Common;
using WelmeBex.Mvvm.ViewModels.Dashboards;
using WelmeBex.AppCore.Services;

namespace OBDFusion.Pages.Dashboards;

public sealed partial class SelectNewDisplayTypePage : NextSequencerContentPage
{
    

    public SelectNewDisplayTypePage(SelectNewDisplayTypeViewModel vm,IErrorService errorService)
            : base(vm, errorService)
    {
        InitializeComponent();
        vm.AnalzyedDictionary+=HandleDictionary;
    }
    private void HandleDictionary(object? sender, List<GaugeTypeOption> dict)
    {

        displayTypesListView.ItemsSource = dict;

    }

}
