using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using OBDFusion.Pages.Dashboards;
using OBDFusion.Pages.Settings.CarScreen;
using OCTech.AppCore.CarScreen;
using OCTech.AppCore.PIDs;
using OCTech.AppCore.Services;
using OCTech.OBD2.PIDs;
using OCTech.Utilities.Services;

namespace OBDFusion.Tests;

public sealed class CarScreenSettingsTests : IDisposable
{
    readonly AppSession app = new();
    readonly (IDialogService Service, Scripted Script) dialog = Scripted.For<IDialogService>();
    readonly (INavigationService Service, Scripted Script) navigation = Scripted.For<INavigationService>();

    public CarScreenSettingsTests() => app.Send("tap OK");

    public void Dispose() => app.Dispose();

    ICarScreenService CarScreen => app.Screen.Services.GetRequiredService<ICarScreenService>();

    CarScreenConfiguration Stored => CarScreenConfiguration.LoadFromJsonFileAsync(null!, app.Screen.Services.GetRequiredService<IFilePathService>().CreatePreferencesFilePath()).Result!;

    string Open(Func<IServiceProvider, Page> page)
    {
        Dispatcher.Main.Invoke(() => ((FlyoutPage)app.Screen.Window.Page!).Detail.Navigation.PushAsync(page(app.Screen.Services)));
        return app.Send("show");
    }

    [Fact]
    public void Screens_are_added_by_name_renamed_deleted_and_stored()
    {
        var names = new Queue<string?>(["Motorway", null, "Town"]);
        dialog.Script.Answers[nameof(IDialogService.PromptAsync)] = _ => names.Dequeue();
        dialog.Script.Answers[nameof(IDialogService.ConfirmAsync)] = _ => true;
        Microsoft.Maui.Storage.Preferences.Default.Set(CarScreenViewModel.MockCarScreenKey, true);
        CarScreenScreensViewModel viewModel = null!;
        var screen = Open(s => new CarScreenScreensPage(viewModel = ActivatorUtilities.CreateInstance<CarScreenScreensViewModel>(s, dialog.Service, navigation.Service),
            new ModalCarScreenSurfaceViewModel(CarScreen), s.GetRequiredService<IErrorService>()));
        Assert.Contains("Screen 1", screen);

        Assert.Contains("Motorway", app.Send("tap Add Screen"));
        app.Send("tap Add Screen");
        Assert.Equal(2, CarScreen.Screens.Count);

        Assert.Contains("Town", app.Send("tap Rename"));
        Assert.Contains("Car screen: Town", app.Send("tap Town"));
        Assert.DoesNotContain("*   Town", app.Send("tap Delete"));
        Assert.Equal(["Motorway"], Stored.ItemConfigurations.Select(s => s.Name));

        dialog.Script.Answers[nameof(IDialogService.PromptAsync)] = _ => "More";
        while (viewModel.AddScreenCommand.CanExecute(null))
        {
            app.Send("tap Add Screen");
        }

        Assert.Equal(CarScreen.MaxScreenCount, Stored.ItemConfigurations.Count);
        app.Send("tap Delete All");
        Assert.Empty(Stored.ItemConfigurations);
        Assert.True(viewModel.AddScreenCommand.CanExecute(null));
    }

    [Fact]
    public void Pids_of_a_screen_are_picked_replaced_removed_and_keep_their_display_options()
    {
        dialog.Script.Answers[nameof(IDialogService.DisplayPidSelectorAsync)] = _ => new LoggableItemSelectionNewResult([new LoggableItem { Parameter = StandardPIDs.Get(0x11) }]);
        var first = CarScreen.Screens[0];
        CarScreenConfigurationViewModel viewModel = null!;
        var screen = Open(s =>
        {
            viewModel = ActivatorUtilities.CreateInstance<CarScreenConfigurationViewModel>(s, dialog.Service, new LoggableItemSupportService(dialog.Service));
            viewModel.Configure(first);
            return new CarScreenConfigurationPage(viewModel);
        });
        Assert.Contains("Engine speed", screen);

        Assert.Contains("Throttle position", app.Send("tap Add PID"));
        app.Send("tap Add PID");
        Assert.False(viewModel.AddCommand.CanExecute(null));
        Assert.Equal(CarScreenLoggableItemConfiguration.MaxItemCount, Stored.ItemConfigurations[0].LoggableItems.Count);

        app.Send("tap No data as ...");
        Assert.True(AppSettings.GetDisplayNoDataAsDots(first.Id, 0));
        Assert.False(AppSettings.GetDisplayNoDataAsDashes(first.Id, 0));
        Assert.Equal("...", AppSettings.GetNoDataText(first.Id, 0));

        app.Send("tap Replace");
        Assert.Equal("Throttle position", Stored.ItemConfigurations[0].LoggableItems.Last().DisplayName);
        Assert.DoesNotContain("Engine speed", app.Send("tap Remove"));
        Assert.Equal(CarScreenLoggableItemConfiguration.MaxItemCount - 1, Stored.ItemConfigurations[0].LoggableItems.Count);
    }

    [Fact]
    public void Home_shows_the_connection_and_stores_the_actions_and_trouble_code_settings()
    {
        var screen = Open(s => new CarScreenPage(ActivatorUtilities.CreateInstance<CarScreenViewModel>(s, navigation.Service), s.GetRequiredService<IErrorService>()));
        Assert.Contains("CarPlay", screen);
        Assert.Contains("Connected: False", screen);

        Assert.Contains("Start/stop drive recording: on", app.Send("tap Start/stop drive recording"));
        Assert.Contains("Show pending codes: off", app.Send("tap Show pending codes"));
        Assert.True(Stored.HasAction(UserInitiatedAction.DriveRecord));
        Assert.False(Stored.TroubleCodeConfiguration.ShowPendingCodes);

        screen = app.Send("tap Simulated car screen");
        Assert.Contains("Connected: True", screen);
        Assert.Contains("[Record Drive]", app.Send("car Actions"));

        app.Send("tap Screens");
        Assert.Contains(navigation.Script.Calls, c => c.Method == nameof(INavigationService.NavigateToPage) && c.Args[0] is NavigationParameters { Count: 1 });
    }
}
