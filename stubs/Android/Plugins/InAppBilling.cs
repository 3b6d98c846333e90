// Stand-in for Plugin.InAppBilling and Plugin.InAppBilling.Abstractions (InAppBillingPlugin 2.x), written for the myDepartures app on the stand-in phone; not the real library.
// The phone's store: nothing is owned and a purchase fails; only a test may set OwnedPurchases.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Plugin.InAppBilling.Abstractions;

namespace Plugin.InAppBilling.Abstractions
{
    public enum ItemType
    {
        InAppPurchase = 0,
        Subscription = 1
    }

    public enum PurchaseState
    {
        Purchased = 0,
        Canceled = 1,
        Refunded = 2,
        Purchasing = 3,
        Failed = 4,
        Restored = 5,
        Deferred = 6,
        FreeTrial = 7,
        PaymentPending = 8,
        Unknown = 9
    }

    public enum PurchaseError
    {
        BillingUnavailable,
        DeveloperError,
        ItemUnavailable,
        GeneralError,
        UserCancelled
    }

    public partial class InAppBillingPurchase
    {
        public string Id { get; set; }

        public string ProductId { get; set; }

        public string PurchaseToken { get; set; }

        public PurchaseState State { get; set; }
    }

    public partial class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error)
            : this(error, "Unable to process purchase.")
        {
        }

        public InAppBillingPurchaseException(PurchaseError error, string message)
            : base(message)
        {
            PurchaseError = error;
        }

        public PurchaseError PurchaseError { get; }
    }

    public partial interface IInAppBilling
    {
        Task<bool> ConnectAsync(ItemType itemType = ItemType.InAppPurchase);

        Task DisconnectAsync();

        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);

        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload);
    }
}

namespace Plugin.InAppBilling
{
    public static partial class CrossInAppBilling
    {
        public static IInAppBilling Current { get; set; } = new InAppBillingImplementation();
    }

    public partial class InAppBillingImplementation : IInAppBilling
    {
        // Whether the store can be reached.
        public static bool StoreAvailable { get; set; } = true;

        // What the user owns; empty by default.
        public static List<InAppBillingPurchase> OwnedPurchases { get; } = new List<InAppBillingPurchase>();

        public bool IsConnected { get; private set; }

        /// <summary>
        /// This stub does nothing here, whereas the real plugin uses this call to finish the Google
        /// Play purchase flow that PurchaseAsync starts.
        /// </summary>
        public static void HandleActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public Task<bool> ConnectAsync(ItemType itemType = ItemType.InAppPurchase)
        {
            // This only copies StoreAvailable and ignores itemType, where the real plugin binds to
            // the Google Play billing service.
            IsConnected = StoreAvailable;
            return Task.FromResult(IsConnected);
        }

        public Task DisconnectAsync()
        {
            IsConnected = false;
            return Task.CompletedTask;
        }

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            if (!IsConnected)
            {
                return Task.FromException<IEnumerable<InAppBillingPurchase>>(NotConnected());
            }
            lock (OwnedPurchases)
            {
                return Task.FromResult<IEnumerable<InAppBillingPurchase>>(OwnedPurchases.ToList());
            }
        }

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload)
        {
            if (!IsConnected)
            {
                return Task.FromException<InAppBillingPurchase>(NotConnected());
            }
            // Once connected, this always fails with ItemUnavailable, whatever productId, itemType
            // or payload is given, where the real plugin opens the Google Play purchase screen.
            return Task.FromException<InAppBillingPurchase>(new InAppBillingPurchaseException(PurchaseError.ItemUnavailable));
        }

        static Exception NotConnected() =>
            new InAppBillingPurchaseException(PurchaseError.BillingUnavailable, "You are not connected to the Google Play App store.");
    }
}
