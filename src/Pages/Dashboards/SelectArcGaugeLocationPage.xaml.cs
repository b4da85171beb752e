using OBDFusion.Pages.Common;
using WelmeBex.Mvvm.ViewModels.Dashboards;
using WelmeBex.Utilities.Settings;
using WelmeBex.Utilities.Settings.Dashboards;

namespace OBDFusion.Pages.Dashboards;

public sealed partial class SelectArcGaugeLocationPage : NextSequencerContentPage
{
    public SelectArcGaugeLocationPage(SelectArcGaugeLocationViewModel viewModel, IUnitPreferences unitPreferencesASV, IArcGaugePreferences arcGaugePreferences)
        : base(viewModel.NextCommand)
    {
        InitializeComponent();
    }
}
