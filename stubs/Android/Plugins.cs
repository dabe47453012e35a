// Stand-in of Xamarin.Essentials, Plugin.CurrentActivity and Plugin.InAppBilling. Billing answers unpaid:
// the store holds no purchase and no product unless a test's own call puts purchases in, and a purchase
// reaches the app only when the verifier the app passes accepts it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(Activity activity, Bundle bundle) { }
    }
}

namespace Plugin.CurrentActivity
{
    public class CrossCurrentActivity
    {
        public static CrossCurrentActivity Current { get; } = new CrossCurrentActivity();
        public Activity Activity { get; set; }
        public void Init(Activity activity, Bundle bundle) => Activity = activity;
    }
}

namespace Plugin.InAppBilling
{
    public enum ItemType { InAppPurchase }
    public enum PurchaseState { Purchased, PaymentPending }

    public enum PurchaseError
    {
        BillingUnavailable, DeveloperError, ItemUnavailable, GeneralError, UserCancelled, AppStoreUnavailable,
        PaymentNotAllowed, PaymentInvalid, InvalidProduct, ProductRequestFailed, RestoreFailed, ServiceUnavailable
    }

    public class InAppBillingPurchaseException : Exception
    {
        public PurchaseError PurchaseError { get; }
    }

    public class InAppBillingProduct { }

    public class InAppBillingPurchase
    {
        public string Id { get; set; }
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
        public PurchaseState State { get; set; }
        public string OriginalJson { get; set; }
        public string Signature { get; set; }
    }

    public interface IInAppBillingVerifyPurchase
    {
        Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null);
    }

    public static class CrossInAppBilling
    {
        public static InAppBillingImplementation Current { get; } = new InAppBillingImplementation();
    }

    public class InAppBillingImplementation
    {
        /// <summary>What the store holds for this user: nothing, unless a test puts purchases in.</summary>
        public List<InAppBillingPurchase> Purchases { get; } = new List<InAppBillingPurchase>();

        public Task<bool> ConnectAsync() => Task.FromResult(true);
        public Task DisconnectAsync() => Task.CompletedTask;

        public async Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, IInAppBillingVerifyPurchase verifyPurchase) =>
            (await GetPurchasesAsync(itemType, verifyPurchase)).LastOrDefault(p => p.ProductId == productId);

        public async Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType, IInAppBillingVerifyPurchase verifyPurchase)
        {
            var verified = new List<InAppBillingPurchase>();
            foreach (var p in Purchases.ToList())
                if (await verifyPurchase.VerifyPurchase(p.OriginalJson, p.Signature, p.ProductId, p.Id)) verified.Add(p);
            return verified;
        }

        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds) =>
            Task.FromResult(Enumerable.Empty<InAppBillingProduct>());

        /// <summary>True only for a held purchase's token, which it then no longer holds.</summary>
        public Task<bool> ConsumePurchaseAsync(string productId, string transactionIdentifier) =>
            Task.FromResult(Purchases.RemoveAll(p => p.ProductId == productId && p.PurchaseToken == transactionIdentifier) > 0);

        public static class InAppBillingSecurity
        {
            /// <summary>Decodes nothing: gives back its input.</summary>
            public static string TransformString(string key, int i) => key;

            /// <summary>SHA1withRSA check of the signed data against a base64 X.509 public key; any failure refuses.</summary>
            public static bool VerifyPurchase(string publicKey, string signedData, string signature)
            {
                try
                {
                    using var rsa = RSA.Create();
                    rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(publicKey), out _);
                    return rsa.VerifyData(Encoding.UTF8.GetBytes(signedData), Convert.FromBase64String(signature), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }
}
