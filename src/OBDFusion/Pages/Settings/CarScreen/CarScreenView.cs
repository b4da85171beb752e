using OBDFusion.Pages.Settings.CarScreen;
using OCTech.AppCore.CarScreen;
using OCTech.AppCore.Services;

namespace OBDFusion.Pages.Dashboards;

/// <summary>
/// Gives the mock car screen the screens of the car screen configuration.
/// </summary>
public sealed class ModalCarScreenSurfaceViewModel(ICarScreenService carScreenService)
{
    public CarScreenLoggableItemConfiguration? GetScreen(int screenId) => carScreenService.Screens.FirstOrDefault(s => s.Id == screenId);
}

/// <summary>
/// A mock car screen inside the app: the screen's name, then each of its PIDs with its last value, as the car would show it.
/// </summary>
public sealed class CarScreenView : ContentView
{
    public CarScreenView(ModalCarScreenSurfaceViewModel viewModel, int screenId, IErrorService errorService)
    {
        var layout = new VerticalStackLayout();
        if (viewModel.GetScreen(screenId) is { } screen)
        {
            layout.Add(new Label { Text = $"Car screen: {screen.Name}" });
            foreach (var (item, index) in screen.LoggableItems.Select((item, index) => (item, index)))
            {
                var value = (item as PIDLoggableItem)?.Response?.FormattedValue ?? AppSettings.GetNoDataText(screenId, index);
                layout.Add(new Label { Text = $"{item.DisplayName}: {value}" });
            }
        }

        Content = layout;
    }
}
