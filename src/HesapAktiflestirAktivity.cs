/*
 * Requires a non-empty identifier for the social media entry held in the static
 * SecilenSosyalMedia, sells a consumable Google Play in-app product, and once a purchase is
 * consumed records an AKTIF_MEDYALAR row through DataBase. OnCreate fills the views from that
 * static selection, and the start button calls StartPayGoogle, which awaits PurchaseItem and then
 * writes the row and shows a snackbar whose OK finishes the activity. OnStart runs a background
 * thread that fetches a remote JSON control object, may show a one-time review dialog, and then
 * calls GetProducts. GetProducts caches the product info and consumes an earlier purchase it finds
 * in the Purchased state. PurchaseItem and GetProducts each connect and disconnect the billing
 * plugin themselves, and both pass Verify for signature checks.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Google.Android.Material.Snackbar;
using Google.Android.Material.TextField;
using Newtonsoft.Json;
using Plugin.CurrentActivity;
using Plugin.InAppBilling;
using SocialDedectiveApp.DataBasee;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace SocialDedectiveApp
{
    [Activity(Label = "Social Detective")]
    public class HesapAktiflestirAktivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        /// <summary>
        /// Nothing in this class assigns these properties; OnCreate and the purchase paths only
        /// read them, so they must be set before the activity starts, otherwise Isim is null and
        /// GorselID is 0.
        /// </summary>
        public static class SecilenSosyalMedia
        {
            public static int Index { get; set; }
            public static string Isim { get; set; }
            public static int GorselID { get; set; }
            /// <summary>
            /// Chooses which hint resource OnCreate puts on LinkEdit.
            /// </summary>
            public static Tipi Tipi { get; set; }
            public static int NotiCount { get; set; }
        }

        /// <summary>
        /// Static handles that outlive a single call: GetProducts stores the first product info
        /// returned, and OnCreate stores the current instance, which lets code holding that
        /// reference call KarOdemeBasariliAktifEt.
        /// </summary>
        public static class UrunDetay_Helper
        {
            public static InAppBillingProduct InAppBillingProduct { get; set; }
            public static HesapAktiflestirAktivity HesapAktiflestirAktivity { get; set; }
        }

        /// <summary>
        /// Link has no branch of its own in OnCreate and falls to the final else, so it gets
        /// BaslatEditHint3.
        /// </summary>
        public enum Tipi
        {
            Link,
            Numara,
            KullaniciAdi
        }

        ImageButton GeriButton;
        TextView SosyalMediaIsmi, SosyalMediaIsmi2;
        Button BaslatButton;

        TextInputEditText LinkEdit;
        RelativeLayout rootView;
        
        ImageView Gorsel;

        /// <summary>
        /// Starts as a default object, but the OnStart thread may replace it with the deserialized
        /// response, which can be null when the body is the JSON literal null.
        /// </summary>
        CheckRemoteControl RemoteControl = new CheckRemoteControl();

        DinamikAdresSec DinamikActionSheet;
        List<Buttons_Image_DataModels> Butonlar = new List<Buttons_Image_DataModels>();


        /// <summary>
        /// Views are bound before anything reads them, and the plugin setup runs before any
        /// purchase can start from the buttons.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.HesapAktifestir);


            GeriButton = FindViewById<ImageButton>(Resource.Id.btnBackk);
            SosyalMediaIsmi = FindViewById<TextView>(Resource.Id.SosyalMediaIsmii);
            SosyalMediaIsmi2 = FindViewById<TextView>(Resource.Id.SosyalMediaIsmii2);
            BaslatButton = FindViewById<Button>(Resource.Id.btnSendSugges2);
            LinkEdit = FindViewById<TextInputEditText>(Resource.Id.LinkEditText);
            rootView = FindViewById<RelativeLayout>(Resource.Id.adViewLayoutt);
            Gorsel = FindViewById<ImageView>(Resource.Id.PLATFORM);

            GeriButton.Click += GeriButton_Click;
            BaslatButton.Click += BaslatButton_Click;

            SosyalMediaIsmi.Text = SecilenSosyalMedia.Isim;
            SosyalMediaIsmi2.Text = SecilenSosyalMedia.Isim;
            Gorsel.SetImageResource(SecilenSosyalMedia.GorselID);

            // Registers this activity with Xamarin.Essentials and CurrentActivity; the billing
            // plugin uses the current activity to show the Play purchase screen.
            Platform.Init(this, savedInstanceState);
            CrossCurrentActivity.Current.Activity = this;
            CrossCurrentActivity.Current.Init(this, savedInstanceState);

            RemoteControl.FreeMembership = false;

            // Example: Tipi.Numara shows BaslatEditHint2 and Tipi.KullaniciAdi shows
            // BaslatEditHint.
            if (SecilenSosyalMedia.Tipi == Tipi.KullaniciAdi)
            {
                LinkEdit.Hint = Resources.GetText(Resource.String.BaslatEditHint);
            }
            else if (SecilenSosyalMedia.Tipi == Tipi.Numara)
            {
                LinkEdit.Hint = Resources.GetText(Resource.String.BaslatEditHint2);
            }
            else
            {
                LinkEdit.Hint = Resources.GetText(Resource.String.BaslatEditHint3);
            }
            // Stored last, after rootView is bound, so a call to KarOdemeBasariliAktifEt through
            // the helper finds its snackbar anchor.
            UrunDetay_Helper.HesapAktiflestirAktivity = this;
        }

        /// <summary>
        /// Trimming makes an entry of only spaces count as empty, so "   " shows the NobossNotice
        /// snackbar instead of starting a purchase. The text itself is not passed on; it only gates
        /// the purchase.
        /// </summary>
        private void BaslatButton_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(LinkEdit.Text.Trim()))
            {
                StartPayGoogle();
            }
            else
            {
                // The OK action has an empty body, but tapping a Snackbar action dismisses the
                // bar, so the indefinite message can still be closed.
                var snackbar = Snackbar.Make(rootView, Resources.GetText(Resource.String.NobossNotice), Snackbar.LengthIndefinite)
                  .SetAction("OK", (view) =>
                  {
                  });

                snackbar.Show();
            }
        }

        /// <summary>
        /// The tag is cast straight to int, so a button whose Tag is not an int throws here. Tags 0
        /// and 1 both start the same purchase, and any tag ends by dismissing the sheet.
        /// </summary>
        void Buton_Click(object sender, EventArgs e)
        {
            int Tag = (int)((Button)sender).Tag;
            if (Tag == 0)
            {
                StartPayGoogle();
            }
            else if (Tag == 1)
            {
                StartPayGoogle();
            }
            DinamikActionSheet.Dismiss();
        }


        /// <summary>
        /// async void, so callers cannot await it. Only a true result, meaning purchased and
        /// consumed, adds the row; on false the screen stays as it is, and PurchaseItem has already
        /// shown any message.
        /// </summary>
        async void StartPayGoogle()
        {
            var Kredi = await PurchaseItem("xyz.android.sosyal.detective.73.kredi");
            if (Kredi)
            {
                // The newly activated index starts with NotiCount 0.
                DataBase.AKTIF_MEDYALAR_EKLE(new AKTIF_MEDYALAR()
                {
                    mediaIndex = SecilenSosyalMedia.Index,
                    NotiCount = 0
                });

                // The bar is indefinite, so the activity stays open until OK is tapped, and that
                // tap calls Finish.
                var snackbar = Snackbar.Make(rootView, Resources.GetText(Resource.String.HesapBasariliBasladiText), Snackbar.LengthIndefinite)
                  .SetAction("OK", (view) =>
                  {
                      Finish();
                  });

                snackbar.Show();
            }
        }

        /// <summary>
        /// Runs the same record-and-notify steps as the success branch of StartPayGoogle, without
        /// any billing. It touches views, so it has to run on the UI thread.
        /// </summary>
        public void KarOdemeBasariliAktifEt()
        {
            DataBase.AKTIF_MEDYALAR_EKLE(new AKTIF_MEDYALAR()
            {
                mediaIndex = SecilenSosyalMedia.Index,
                NotiCount = 0
            });

            var snackbar = Snackbar.Make(rootView, Resources.GetText(Resource.String.HesapBasariliBasladiText), Snackbar.LengthIndefinite)
              .SetAction("OK", (view) =>
              {
                  Finish();
              });

            snackbar.Show();
        }

        /// <summary>
        /// Returns true only when the plugin connects, the purchase comes back as Purchased, and
        /// consuming it succeeds. Example: a user who cancels makes PurchaseAsync throw
        /// InAppBillingPurchaseException with UserCancelled; the error is mapped in the catch and
        /// the method returns false.
        /// </summary>
        public async Task<bool> PurchaseItem(string productId)
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                //You must connect
                var connected = await billing.ConnectAsync();
                if (!connected)
                {
                    //Couldn't connect 
                    return false;
                }

                //try to purchase item
                var purchase = await billing.PurchaseAsync(productId, ItemType.InAppPurchase, new Verify());
                if (purchase == null)
                {
                    //Not purchased, alert the user
                    Android.Widget.Toast.MakeText(this, "Payment Error!", Android.Widget.ToastLength.Long).Show();
                    return false;
                }
                else
                {
                    // Any state other than Purchased or PaymentPending falls through to the final
                    // return false without a message.
                    if (purchase.State == PurchaseState.Purchased)
                    {
                        // Consuming lets the product be bought again. If consuming fails the
                        // purchase stays owned, and a later GetProducts run that finds it
                        // Purchased consumes it and adds the row then.
                        var Odemetespit = await CrossInAppBilling.Current.ConsumePurchaseAsync(purchase.ProductId, purchase.PurchaseToken);
                        if (Odemetespit)
                        {
                            return true;
                        }
                        else
                        {
                            Android.Widget.Toast.MakeText(this, Resources.GetText(Resource.String.PayError2), Android.Widget.ToastLength.Long).Show();
                            return false;
                        }
                    }
                    else if (purchase.State == PurchaseState.PaymentPending)
                    {
                        // A pending payment shows PayError2 and returns false, so nothing is
                        // recorded now; the row can only be added later by GetProducts once the
                        // purchase reports Purchased.
                        var snackbar = Snackbar.Make(rootView, Resources.GetText(Resource.String.PayError2), Snackbar.LengthIndefinite)
                            .SetAction("OK", (view) =>
                            {
                                return;
                            });

                        snackbar.Show();
                        return false;
                    }
                    return false;
                }
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                //Platform Specific Error Handling
                Console.WriteLine("Error: " + purchaseEx);

                string message = string.Empty;
                // Each listed PurchaseError is mapped to its name; any other value leaves message
                // as the empty string.
                switch (purchaseEx.PurchaseError)
                {
                    case PurchaseError.BillingUnavailable:
                        message = "BillingUnavailable";
                        break;
                    case PurchaseError.DeveloperError:
                        message = "DeveloperError";
                        break;
                    case PurchaseError.ItemUnavailable:
                        message = "ItemUnavailable";
                        break;
                    case PurchaseError.GeneralError:
                        message = "GeneralError";
                        break;
                    case PurchaseError.UserCancelled:
                        message = "UserCancelled.";
                        break;
                    case PurchaseError.AppStoreUnavailable:
                        message = "AppStoreUnavailable.";
                        break;
                    case PurchaseError.PaymentNotAllowed:
                        message = "PaymentNotAllowed.";
                        break;
                    case PurchaseError.PaymentInvalid:
                        message = "PaymentInvalid";
                        break;
                    case PurchaseError.InvalidProduct:
                        message = "InvalidProduct";
                        break;
                    case PurchaseError.ProductRequestFailed:
                        message = "ProductRequestFailed";
                        break;
                    case PurchaseError.RestoreFailed:
                        message = "RestoreFailed";
                        break;
                    case PurchaseError.ServiceUnavailable:
                        message = "ServiceUnavailable";
                        break;
                    default:
                        break;
                }

                // All plugin errors end as false, so callers cannot tell a cancel from a store
                // failure.
                return false;
            }
            catch (Exception ex)
            {
                //Something else has gone wrong, log it
                Console.WriteLine("Issue connecting: " + ex);
                return false;
            }
            finally
            {
                // Runs after every return above, including the early not-connected return, so each
                // ConnectAsync is paired with DisconnectAsync.
                await billing.DisconnectAsync();
            }
        }

        /// <summary>
        /// Signature checker handed to PurchaseAsync and GetPurchasesAsync. It passes each of the
        /// four constant parts through the plugin's TransformString with indexes 1 to 4, joins them
        /// in order as the key, and returns the plugin's VerifyPurchase result for the signed data
        /// and signature through Task.FromResult, so nothing runs asynchronously.
        /// </summary>
        public class Verify : IInAppBillingVerifyPurchase
        {
            private const string key1 = "YOUR_LICENSE_KEY_PART_1";
            private const string key2 = "YOUR_LICENSE_KEY_PART_2";
            private const string key3 = "YOUR_LICENSE_KEY_PART_3";
            private const string key4 = "YOUR_LICENSE_KEY_PART_4";

            public Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null)
            {
                string _key1 = Plugin.InAppBilling.InAppBillingImplementation.InAppBillingSecurity.TransformString(key1, 1);
                string _key2 = Plugin.InAppBilling.InAppBillingImplementation.InAppBillingSecurity.TransformString(key2, 2);
                string _key3 = Plugin.InAppBilling.InAppBillingImplementation.InAppBillingSecurity.TransformString(key3, 3);
                string _key4 = Plugin.InAppBilling.InAppBillingImplementation.InAppBillingSecurity.TransformString(key4, 4);
                return Task.FromResult(Plugin.InAppBilling.InAppBillingImplementation.InAppBillingSecurity.VerifyPurchase(_key1 + _key2 + _key3 + _key4, signedData, signature));
            }
        }


        /// <summary>
        /// OnStart runs each time the activity becomes visible again, so the fetch and GetProducts
        /// repeat after returning from the background. The blocking WebRequest runs on a new
        /// thread, and UI work is posted back with RunOnUiThread. The address comes from
        /// REMOTE_CONFIG_URL when that variable is set, and from a fixed default otherwise.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            new Thread(new ThreadStart(delegate
            {
                string response = GetRemoteControls(System.Environment.GetEnvironmentVariable("REMOTE_CONFIG_URL") ?? "https://remote-config.example/api/control3.json");
                if (!string.IsNullOrEmpty(response))
                {
                    // The whole object is replaced, so the FreeMembership value set in OnCreate
                    // only holds until a JSON response arrives. Any other body, such as a portal
                    // page, counts as a failed fetch.
                    try
                    {
                        RemoteControl = JsonConvert.DeserializeObject<CheckRemoteControl>(response);
                    }
                    catch (JsonException)
                    {
                    }

                    // If parsing threw, the earlier object is still in place and is checked here.
                    // A response that parsed to null skips the review logic.
                    if (RemoteControl != null)
                    {
                        if (RemoteControl.AskReview)
                        {
                            // The "Ask" preferences file acts as a once-only flag: an empty "Ask1"
                            // means the dialog was never shown. Writing "NO" before showing it
                            // limits it to once per install, and Cancelable false keeps the dialog
                            // from being closed with back or an outside tap.
                            var preferences = Android.App.Application.Context.GetSharedPreferences("Ask", FileCreationMode.Private);
                            string asked = preferences.GetString("Ask1", string.Empty);
                            if (string.IsNullOrEmpty(asked))
                            {
                                var prefEdit = preferences.Edit();
                                prefEdit.PutString("Ask1", "NO");
                                prefEdit.Apply();

                                RunOnUiThread(() =>
                                {
                                    var YeniFrag = new AskReviewDialog
                                    {
                                        Cancelable = false
                                    };
                                    YeniFrag.Show(SupportFragmentManager, "SelectPlanDialog1");
                                });
                            }
                        }
                    }
                }
                // Called whether the fetch succeeded or not; being async void, it returns at its
                // first await and the thread ends.
                GetProducts();
            })).Start();
        }

        /// <summary>
        /// Connects, lists owned purchases, fetches product info and caches the first product. If
        /// the last listed purchase of the product id is Purchased, it consumes it and adds the row
        /// for SecilenSosyalMedia.Index. Example: two listed Purchased entries, A then B, lead to
        /// only B being consumed on this run. Any exception finishes the activity.
        /// </summary>
        private async void GetProducts()
        {
            var billing = CrossInAppBilling.Current;

            try
            {
                //You must connect
                var connected = await billing.ConnectAsync();
                if (connected)
                {
                    var purchases = await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.InAppPurchase, new Verify());

                    var productIds = new string[] { "xyz.android.sosyal.detective.73.kredi" };

                    var itemInfo = await CrossInAppBilling.Current.GetProductInfoAsync(ItemType.InAppPurchase, productIds);

                    var products = itemInfo.ToList();
                    // An empty product list leaves any previously cached product in place.
                    if (products.Count > 0)
                    {
                        UrunDetay_Helper.InAppBillingProduct = products[0];
                    }
                    List<InAppBillingPurchase> FilteredList = purchases.ToList().FindAll(item => item.ProductId == "xyz.android.sosyal.detective.73.kredi");

                    if (FilteredList.Count > 0)
                    {
                        if (FilteredList[FilteredList.Count - 1].State == PurchaseState.Purchased)
                        {
                            var Odemetespit = await CrossInAppBilling.Current.ConsumePurchaseAsync(FilteredList[FilteredList.Count - 1].ProductId, FilteredList[FilteredList.Count - 1].PurchaseToken);
                            if (Odemetespit)
                            {
                                DataBase.AKTIF_MEDYALAR_EKLE(new AKTIF_MEDYALAR()
                                {
                                    mediaIndex = SecilenSosyalMedia.Index,
                                    NotiCount = 0
                                });
                            }
                        }
                    }
                }
            }
            catch (InAppBillingPurchaseException)
            {
                //Platform Specific Error Handling
                Finish();
            }
            catch (Exception)
            {
                Finish();
            }
            finally
            {
                await billing.DisconnectAsync();
            }
        }


        private void GeriButton_Click(object sender, EventArgs e)
        {
            Finish();
        }


        /// <summary>
        /// Blocking GET that returns the whole body, or null on any exception. WebRequest throws
        /// WebException for error HTTP statuses, so those also give null, and the caller's
        /// IsNullOrEmpty check covers both failure and an empty body.
        /// </summary>
        public string GetRemoteControls(string url)
        {
            var request = WebRequest.Create(url);
            request.ContentType = "*/*";
            request.Method = "GET";

            try
            {
                using (var response = request.GetResponse())
                {
                    using (var stream = response.GetResponseStream())
                    {
                        var streamReader = new System.IO.StreamReader(stream);
                        return streamReader.ReadToEnd();
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Deserialization target for the remote response. Json.NET matches property names to JSON
        /// keys case-insensitively by default, and keys that are missing keep the defaults false, 0
        /// and null. OnStart acts on AskReview.
        /// </summary>
        public class CheckRemoteControl
        {
            public int VersionCode { get; set; }
            public string VersionName { get; set; }
            public bool FreeMembership { get; set; }
            public bool AskReview { get; set; }
        }
    }
}
