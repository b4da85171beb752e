/*
 * Tabbed page for the monitors area whose four tabs are the injected readiness, oxygen sensor,
 * on-board monitoring and vehicle information pages.
 */
using OBDFusion.Pages.Common;
using OBDFusion.Services.Interfaces;
using OCTech.AppCore.Services;

namespace OBDFusion.Pages.Monitors;

public sealed class MonitorsPage : StyledTabbedPage
{
    public MonitorsPage(
        IMReadinessPage imReadinessPage,
        OxygenSensorsPage oxygenSensorsPage,
        OnBoardMonitoringPage onBoardMonitoringPage,
        VehicleInformationPage vehicleInformationPage
    ) 
    {
        Title = "Monitors";
        // Tabs appear in the order they are added.
        Children.Add(imReadinessPage);
        Children.Add(oxygenSensorsPage);
        Children.Add(onBoardMonitoringPage);
        Children.Add(vehicleInformationPage);
    }
}
