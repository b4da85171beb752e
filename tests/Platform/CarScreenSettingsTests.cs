using OBDFusion.Pages.Dashboards;
using OBDFusion.Pages.Settings.CarScreen;
using OCTech.AppCore.CarScreen;
using OCTech.AppCore.Services;
using OCTech.Utilities.Services;

namespace OBDFusion.Tests;

public sealed class CarScreenSettingsTests
{
    static CarScreenConfiguration Stored(CarSession car) =>
        CarScreenConfiguration.LoadFromJsonFileAsync(null!, car.Get<IFilePathService>().CreatePreferencesFilePath()).Result!;

    [Fact]
    public void Home_shows_the_connection_and_stores_the_actions_and_trouble_code_settings()
    {
        using var car = new CarSession();
        var screen = car.Push(() => car.Get<CarScreenPage>());
        Assert.Contains("CarPlay", screen);
        Assert.Contains("Connected: False", screen);
        Assert.Contains("Start/stop drive recording: on", car.Send("tap Start/stop drive recording"));
        Assert.Contains("Show pending codes: off", car.Send("tap Show pending codes"));
        Assert.True(Stored(car).HasAction(UserInitiatedAction.DriveRecord));
        Assert.False(Stored(car).TroubleCodeConfiguration.ShowPendingCodes);
        Assert.Contains("Connected: True", car.Send("tap Simulated car screen"));
        Assert.Contains("[Record Drive]", car.Send("car Actions"));
    }

    [Fact]
    public void Screens_are_added_by_name_renamed_deleted_and_stored()
    {
        using var car = new CarSession();
        var carScreen = car.Get<ICarScreenService>();
        Microsoft.Maui.Storage.Preferences.Default.Set(CarScreenViewModel.MockCarScreenKey, true);
        Assert.Contains("Screen 1", car.Push(() => car.Get<CarScreenScreensPage>()));
        car.Send("tap Add Screen", "type Answer Motorway");
        Assert.Contains("Motorway", car.Send("tap OK"));
        car.Send("tap Add Screen", "tap Cancel");
        Assert.Equal(2, carScreen.Screens.Count);
        car.Send("tap Rename", "type Answer Town");
        Assert.Contains("Town", car.Send("tap OK"));
        Assert.Contains("Car screen: Town", car.Send("tap Town"));
        Assert.DoesNotContain("*   Town", car.Send("tap Delete", "tap OK"));
        Assert.Equal(["Motorway"], Stored(car).ItemConfigurations.Select(s => s.Name));

        while (carScreen.Screens.Count < carScreen.MaxScreenCount)
            car.Send("tap Add Screen", "type Answer More", "tap OK");
        Assert.DoesNotContain("Answer:", car.Send("tap Add Screen"));
        car.Send("tap Delete All", "tap OK");
        Assert.Empty(Stored(car).ItemConfigurations);
    }

    [Fact]
    public void Pids_of_a_screen_are_picked_replaced_removed_and_keep_their_display_options()
    {
        using var car = new CarSession();
        var first = car.Get<ICarScreenService>().Screens[0];
        car.Ui(() => car.Get<INavigationService>().Settings.ShowCarScreenConfiguration(first));
        Assert.Contains("Engine speed", car.Send("show"));
        car.SendThenWaitFor("tap Add PID", "[Done]");
        Assert.Contains("Throttle position", car.Send("tap Throttle position", "tap Done"));
        car.SendThenWaitFor("tap Add PID", "[Done]");
        car.Send("tap Timing advance", "tap Done");
        Assert.Equal(CarScreenLoggableItemConfiguration.MaxItemCount, Stored(car).ItemConfigurations[0].LoggableItems.Count);
        Assert.DoesNotContain("[Done]", car.Send("tap Add PID"));

        car.Send("tap No data as ...");
        Assert.True(AppSettings.GetDisplayNoDataAsDots(first.Id, 0));
        Assert.False(AppSettings.GetDisplayNoDataAsDashes(first.Id, 0));
        Assert.Equal("...", AppSettings.GetNoDataText(first.Id, 0));

        car.SendThenWaitFor("tap Replace", "[Done]");
        car.Send("tap Mass air flow rate", "tap Done");
        Assert.Equal("Mass air flow rate", Stored(car).ItemConfigurations[0].LoggableItems.Last().DisplayName);
        Assert.DoesNotContain("Engine speed", car.Send("tap Remove"));
        Assert.Equal(CarScreenLoggableItemConfiguration.MaxItemCount - 1, Stored(car).ItemConfigurations[0].LoggableItems.Count);
    }
}
