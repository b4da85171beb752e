/*
 * Checks whether the purchase list returned by the billing plugin contains a product id, and
 * starts a purchase of a product through the same plugin.
 */
using Plugin.InAppBilling;

namespace OCTech.InAppPurchasing.Services;

public interface IInAppPurchaseService
{
    Task<bool> IsPurchasedAsync(string productId);

    Task PurchaseAsync(string productId);
}

public sealed class InAppPurchaseService : IInAppPurchaseService
{
    public async Task<bool> IsPurchasedAsync(string productId) => (await InAppBilling.Current.GetPurchasesAsync()).Contains(productId);

    public Task PurchaseAsync(string productId) => InAppBilling.Current.PurchaseAsync(productId);
}
