// Stand-in for the app store (StoreKit, through Plugin.InAppBilling): nothing is purchased, and a purchase fails as the store does when it cannot take payments; only a test may mark a product purchased.
namespace Plugin.InAppBilling
{
    public sealed class InAppBillingPurchaseException(string message) : Exception(message);

    public sealed record InAppBillingPurchase(string ProductId);

    public sealed class InAppBilling
    {
        static readonly HashSet<string> Purchased = new();

        public static InAppBilling Current { get; } = new();

        /// <summary>Marks a product purchased, as a test's own purchase would; the app never calls this.</summary>
        public static void SetPurchasedForTest(string productId)
        {
            lock (Purchased)
                Purchased.Add(productId);
        }

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync()
        {
            lock (Purchased)
                return Task.FromResult<IEnumerable<InAppBillingPurchase>>(Purchased.Select(p => new InAppBillingPurchase(p)).ToList());
        }

        public Task<InAppBillingPurchase> PurchaseAsync(string productId) =>
            Task.FromException<InAppBillingPurchase>(new InAppBillingPurchaseException("Cannot connect to the App Store. Payments are not allowed on this device."));
    }
}
