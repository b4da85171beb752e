namespace OCTech.InAppPurchasing.Services;

/// <summary>
/// Buys and restores the app's extras through the platform's store.
/// </summary>
public interface IInAppPurchaseService
{
    /// <summary>Gets whether the user owns the product.</summary>
    Task<bool> IsPurchasedAsync(string productId);
}
