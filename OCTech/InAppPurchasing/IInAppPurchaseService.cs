using Plugin.InAppBilling;

namespace OCTech.InAppPurchasing.Services;

/// <summary>Buys and restores the app's extras through the platform's store.</summary>
public interface IInAppPurchaseService
{
    Task<bool> IsPurchasedAsync(string productId);

    Task PurchaseAsync(string productId);
}

/// <summary>Buys through the App Store.</summary>
public sealed class InAppPurchaseService : IInAppPurchaseService
{
    public async Task<bool> IsPurchasedAsync(string productId) => (await InAppBilling.Current.GetPurchasesAsync()).Contains(productId);

    public Task PurchaseAsync(string productId) => InAppBilling.Current.PurchaseAsync(productId);
}
