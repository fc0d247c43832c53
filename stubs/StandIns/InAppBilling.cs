// Stand-in for Plugin.InAppBilling: the app store's billing service is not rebuilt. It connects,
// holds no purchase, and a purchase never goes through. Only a test may add an owned purchase.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public enum ItemType
    {
        InAppPurchase,
        Subscription
    }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
    }

    public class InAppBilling
    {
        /// <summary>What the store says this user owns: nothing, unless a test adds to it.</summary>
        public List<InAppBillingPurchase> Owned { get; } = new List<InAppBillingPurchase>();

        public Task<bool> ConnectAsync() => Task.FromResult(true);

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType) =>
            Task.FromResult<IEnumerable<InAppBillingPurchase>>(Owned);

        /// <summary>Unpaid: the purchase does not go through.</summary>
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload) =>
            Task.FromResult<InAppBillingPurchase>(null);

        public Task DisconnectAsync() => Task.CompletedTask;
    }

    public static class CrossInAppBilling
    {
        public static InAppBilling Current { get; } = new InAppBilling();
    }
}
