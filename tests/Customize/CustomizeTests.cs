/*
 * Opens the Customize screen of a session and taps features by name: a free one toggles at once, a
 * paid one is refused with a message while the store stub reports no purchase. After the product
 * is marked purchased the paid one toggles too, its new value survives leaving and reopening, and
 * History lists each change under its module.
 */
using OCTech.Mvvm.ViewModels.Customize;
using Plugin.InAppBilling;

namespace OBDFusion.Tests;

public sealed class CustomizeTests
{
    [Fact]
    public void Customize_changes_free_features_paid_ones_once_purchased_keeps_the_values_and_lists_the_history_by_module()
    {
        using var car = new CarSession();
        car.Send("tap Customize");
        Assert.Contains("Horn chirp on lock: On -> Off", car.Send("tap Horn chirp"));
        var screen = car.Send("tap Seat belt");
        Assert.Contains("Seat belt chime needs the Customize extra.", screen);
        Assert.Contains("Seat belt chime: On (extra)", screen);

        // The stub's purchase set is static and never cleared, so this purchase also holds for
        // later tests in the same process.
        InAppBilling.SetPurchasedForTest(CustomizeViewModel.CustomizeProductId);
        Assert.Contains("Seat belt chime: On -> Off", car.Send("tap Seat belt"));
        Assert.Contains("Seat belt chime: Off", car.Send("back", "tap Customize"));
        // Body Control Module must come before Instrument Cluster, each change preceded by two
        // whitespace-free tokens.
        Assert.Matches(@"Body Control Module\s+\*\s+\S+ \S+ Horn chirp on lock: On -> Off\s+\*\s+Instrument Cluster\s+\*\s+\S+ \S+ Seat belt chime: On -> Off", car.Send("tap History"));
    }
}
