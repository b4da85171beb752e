namespace OCTech.AppCore.Services;

/// <summary>
/// The app store: which paid extras the user owns.
/// </summary>
public interface IInAppPurchaseService
{
    /// <summary>Gets whether the user owns the product.</summary>
    Task<bool> IsPurchasedAsync(string productId);
}
