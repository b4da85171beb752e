using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using OBDFusion.Pages.Customize;
using OCTech.InAppPurchasing.Services;
using OCTech.Mvvm.ViewModels.Customize;

namespace OBDFusion.Tests;

public sealed class CustomizeTests
{
    [Fact]
    public void Customize_changes_free_features_keeps_paid_ones_and_lists_the_history_by_module()
    {
        using var app = new AppSession();
        app.Screen.WaitFor("Caution");
        app.Send("tap OK");
        app.Send("tap Customize");
        Assert.Contains("Horn chirp on lock: On -> Off", app.Send("tap Horn chirp"));
        var screen = app.Send("tap Seat belt");
        Assert.Contains("Seat belt chime needs the Customize extra.", screen);
        Assert.Contains("Seat belt chime: On (extra)", screen);
        var history = app.Screen.Services.GetRequiredService<CustomizeHistoryViewModel>();
        Dispatcher.Main.Invoke(() => ((FlyoutPage)app.Screen.Window.Page!).Detail.Navigation.PushAsync(new CustomizeHistoryPage(history, null!)));
        Assert.Matches(@"Body Control Module\s+\*\s+\S+ \S+ Horn chirp on lock: On -> Off$", app.Send("show"));
    }

    [Fact]
    public async Task Paid_feature_changes_once_the_extra_is_purchased_and_keeps_its_value()
    {
        var folder = Directory.CreateTempSubdirectory("obdfusion-").FullName;
        Environment.SetEnvironmentVariable("MAUI_APP_DATA_DIRECTORY", folder);
        var services = new ServiceCollection().BuildServiceProvider();
        var customize = new CustomizeViewModel(new CustomizeHistoryViewModel(), services, new Store());
        await customize.ChangeAsync(customize.Features.Single(f => f.Name == "Seat belt chime"));
        var reopened = new CustomizeViewModel(new CustomizeHistoryViewModel(), services);
        Assert.Equal("Off", reopened.Features.Single(f => f.Name == "Seat belt chime").Value);
        Assert.Equal(["Instrument Cluster"], new CustomizeHistoryViewModel().GroupedCustomizesByModuleCategory.Select(g => g.Module));
        Directory.Delete(folder, true);
    }

    sealed class Store : IInAppPurchaseService
    {
        public Task<bool> IsPurchasedAsync(string productId) => Task.FromResult(productId == CustomizeViewModel.CustomizeProductId);

        public Task PurchaseAsync(string productId) => Task.CompletedTask;
    }
}
