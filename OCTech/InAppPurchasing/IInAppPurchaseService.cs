namespace OCTech.InAppPurchasing.Services;

/// <summary>
/// Buys and restores the app's extras through the platform's store.
/// </summary>
public interface IInAppPurchaseService
{
}
