/*
 * Checks that car screen configuration is kept in a separate file for each vehicle folder. Loading
 * from a folder that holds no file gives null, and so does a file whose text is not JSON; neither
 * case throws.
 */
using OCTech.AppCore.CarScreen;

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
            // AddAction alone writes the file, as the load right after shows; no separate save
            // call is made. The action then reads back only from this vehicle's path, not from the
            // other vehicle.
            new CarScreenConfiguration { VehiclePath = golf }.AddAction(UserInitiatedAction.PauseResume);
            Assert.True((await CarScreenConfiguration.LoadFromJsonFileAsync(null!, golf))!.HasAction(UserInitiatedAction.PauseResume));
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
