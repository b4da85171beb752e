/*
 * Supplies the store's categories and products after a connectivity check; both lists are fixed in
 * code.
 */
using Microsoft.Maui.Networking;
using OCTech.Utilities.Settings;

namespace OCTech.AppCore.Services;

public interface IExtrasRequestService
{
    ExtrasCategory[] Categories { get; }

    ExtrasProduct[] Products { get; }

    Task FetchStoreItemDefinitions(bool forceRefresh);
}

public sealed class ExtrasRequestService : IExtrasRequestService
{
    public ExtrasCategory[] Categories { get; private set; } = [];

    public ExtrasProduct[] Products { get; private set; } = [];

    public Task FetchStoreItemDefinitions(bool forceRefresh)
    {
        // Without Internet access, the failure is returned as a faulted task rather than thrown,
        // and the existing lists stay as they were.
        if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
            return Task.FromException(new HttpRequestException("The store cannot be reached: there is no Internet connection."));

        Categories = [new() { Caption = "Enhanced Diagnostics" }, new() { Caption = "Dashboards" }];
        // Each product's Category matches one of the captions set above, and the third product
        // sets no Price.
        Products =
        [
            new() { Id = "enhanced.ford", Name = "Ford Enhanced Diagnostics", Category = "Enhanced Diagnostics", Price = "$9.99", Description = "Ford modules' own parameters and codes.", Icon = "ford.png" },
            new() { Id = "enhanced.gm", Name = "GM Enhanced Diagnostics", Category = "Enhanced Diagnostics", Price = "$9.99", Description = "GM modules' own parameters and codes.", Icon = "gm.png" },
            new() { Id = "dashboards.classic", Name = "Classic Dashboards", Category = "Dashboards", Description = "Free classic gauge dashboards.", Icon = "classic.png" },
        ];
        return Task.CompletedTask;
    }
}
