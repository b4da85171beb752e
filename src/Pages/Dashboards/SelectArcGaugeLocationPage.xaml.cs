/*
 * Binds the arc gauge location view model to its XAML and hands that view model's next command to
 * the base page.
 */
using OBDFusion.Pages.Common;
using OCTech.Mvvm.ViewModels.Dashboards;
using OCTech.Utilities.Settings;
using OCTech.Utilities.Settings.Dashboards;

namespace OBDFusion.Pages.Dashboards;

public sealed partial class SelectArcGaugeLocationPage : NextSequencerContentPage
{
    public SelectArcGaugeLocationPage(SelectArcGaugeLocationViewModel viewModel, IUnitPreferences unitPreferences, IArcGaugePreferences arcGaugePreferences)
        : base(viewModel.NextCommand)
    {
        BindingContext = viewModel;
        InitializeComponent();
    }
}
