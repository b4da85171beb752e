using Foundation;
using OCTech.AppCore.CarScreen;
using OCTech.OBD2.PIDs;

namespace OBDFusion.Tests;

public sealed class CarScreenRuleTests
{
    [Fact]
    public async Task Configuration_is_kept_per_vehicle_and_an_unreadable_file_gives_none()
    {
        var garage = Directory.CreateTempSubdirectory().FullName;
        string golf = Path.Combine(garage, "golf"), volt = Path.Combine(garage, "volt");
        try
        {
            Assert.Null(await CarScreenConfiguration.LoadFromJsonFileAsync(null!, golf));
            var configuration = new CarScreenConfiguration { VehiclePath = golf };
            await configuration.AddScreen("Track").AddCarScreenConfigurationItem(new PIDLoggableItem("Speed", StandardPIDs.Get(0x0D)!, new NSTimer()));
            configuration.AddAction(UserInitiatedAction.PauseResume);
            configuration.TroubleCodeConfiguration.ShowPermanentCodes = false;

            var loaded = (await CarScreenConfiguration.LoadFromJsonFileAsync(null!, golf))!;
            Assert.Equal(("Track", 0x0D), (loaded.LoggableItemConfiguration!.Name, loaded.RequiredPIDs.Single().Id));
            Assert.True(loaded.HasAction(UserInitiatedAction.PauseResume));
            Assert.False(loaded.TroubleCodeConfiguration.ShowPermanentCodes);
            Assert.Null(await CarScreenConfiguration.LoadFromJsonFileAsync(null!, volt));

            File.WriteAllText(Path.Combine(golf, "CarScreen.json"), "{ not json");
            Assert.Null(await CarScreenConfiguration.LoadFromJsonFileAsync(null!, golf));
        }
        finally
        {
            Directory.Delete(garage, true);
        }
    }
}
