// Stand-in for the app store (Plugin.InAppBilling over StoreKit): nothing is purchased, and a purchase fails as the store does when it cannot take payments; only a test may mark a product purchased.
namespace Plugin.InAppBilling;

public sealed class InAppBillingPurchaseException(string message) : Exception(message);

public sealed class InAppBilling
{
    static readonly HashSet<string> Purchased = new();

    public static InAppBilling Current { get; } = new();

    public static void SetPurchasedForTest(string productId)
    {
        lock (Purchased)
            Purchased.Add(productId);
    }

    public Task<string[]> GetPurchasesAsync()
    {
        lock (Purchased)
            return Task.FromResult(Purchased.ToArray());
    }

    public Task PurchaseAsync(string productId) =>
        Task.FromException(new InAppBillingPurchaseException("Cannot connect to the App Store. Payments are not allowed on this device."));
}
