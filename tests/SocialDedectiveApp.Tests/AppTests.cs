/*
 * The tests launch the app through Host as the device would, send it text commands, and then check
 * Host.Screen's text dump of the top activity and the log collected from Host.Out. Each test gets
 * an empty documents folder and a remote config URL that cannot connect; ServeControl can point
 * that URL at a short-lived loopback server that answers with a chosen body. Host, the environment
 * variables and CrossInAppBilling.Current are shared static state, so parallel runs are turned off
 * and Dispose empties the purchase list. Launch and Until poll for the splash to hand over before
 * any command is sent.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Plugin.InAppBilling;
using SocialDedectiveApp.DataBasee;
using SocialDedectiveApp.GenericClass;
using SQLite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SocialDedectiveApp.Tests
{
    /// <summary>
    /// Drives the app through the host as the device does, each test on a new data folder.
    /// </summary>
    public class AppTests : IDisposable
    {
        /// <summary>
        /// Used as ProductId, inside the signed JSON and as the product argument to VerifyPurchase,
        /// so all three agree and only the key can fail the check.
        /// </summary>
        const string Kredi = "xyz.android.sosyal.detective.73.kredi";
        /// <summary>
        /// Holds everything printed during one test, toasts and opened links included; tests search
        /// the whole of it, not just the last step.
        /// </summary>
        readonly StringWriter output = new StringWriter();

        public AppTests()
        {
            // Every test gets a new empty folder, so its first Launch finds no stored preferences
            // or database and opens the introduction.
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Directory.CreateTempSubdirectory().FullName);
            // A closed local port: the control file cannot be read.
            Environment.SetEnvironmentVariable("REMOTE_CONFIG_URL", "http://127.0.0.1:9/api/control3.json");
            // Wrapped so that writes coming from several threads cannot interleave inside the
            // StringWriter.
            Host.Out = TextWriter.Synchronized(output);
        }

        /// <summary>
        /// Purchases lives on a static instance, so a purchase added by one test would otherwise
        /// still be owned in the next one.
        /// </summary>
        public void Dispose() => CrossInAppBilling.Current.Purchases.Clear();

        /// <summary>Launches as the device does and waits, at most 10 s, for the splash to hand over.</summary>
        static void Launch(string next)
        {
            Host.Launch(typeof(Splash).Assembly);
            // If next never appears, Until gives up silently and the following assertions are the
            // ones that fail.
            Until(() => TopName == next);
        }

        static void Until(Func<bool> done)
        {
            // Checks done at most 100 times with 100 ms sleeps in between, about 10 s in all, and
            // returns with no error on timeout.
            for (int i = 0; i < 100 && !done(); i++) Thread.Sleep(100);
        }

        static string Run(params string[] commands)
        {
            foreach (var command in commands) Host.Run(command);
            // Only the screen after the last command is returned.
            return Host.Screen();
        }

        /// <summary>First launch, past the introduction, to the activation screen of a platform.</summary>
        static string OpenActivation(string platform)
        {
            Launch("Bilgilendirme");
            // The trailing wait lets the work the activation screen starts in the background
            // settle before the screen is read.
            return Run("click btnDevam", "click " + platform, "click btnAktiflestir", "wait 0.5");
        }

        /// <summary>
        /// Null once the last activity has finished, which is how the tests check that the app has
        /// closed.
        /// </summary>
        static string TopName => Host.Top?.GetType().Name;

        [Fact]
        public void Launch_FirstOpensIntroductionAndStoresFirstOpen_LaterOpensMainScreen()
        {
            // Calls Host.Launch directly instead of Launch, so the splash screen can be read
            // before it hands over.
            Host.Launch(typeof(Splash).Assembly);
            Until(() => Host.Screen().Contains("bg1.json"));
            var splash = Host.Screen();
            Assert.Contains("AppName  TextView  Social Detective", splash);
            Assert.Contains("LottieView  LottieAnimationView  bg1.json", splash);
            // Transparent is ARGB 0 and White is -1, that is 0xFFFFFFFF.
            Assert.Equal(Color.Transparent.ToArgb(), Host.Top.Window.StatusBarColor);
            Assert.Equal(Color.White.ToArgb(), Host.Top.FindViewById<TextView>(Resource.Id.AppName).CurrentTextColor);

            Until(() => TopName != "Splash");
            Assert.Equal("Bilgilendirme", TopName);
            Assert.Equal("NO", Application.Context.GetSharedPreferences("UserInfo", FileCreationMode.Private).GetString("FirstOpen", null));
            using (var db = new SQLiteConnection(Path.Combine(DataBase.documentsFolder(), "SocialDedective.db")))
            {
                Assert.NotEmpty(db.GetTableInfo("AKTIF_MEDYALAR"));
                Assert.NotEmpty(db.GetTableInfo("ABONELIK_DURUM"));
            }

            // A second launch in the same folder finds FirstOpen set to "NO", so the splash goes
            // straight to AnaMain.
            Launch("AnaMain");
            Assert.Equal("AnaMain", TopName);
            Host.Run("back");
            Assert.Null(Host.Top);
        }

        [Fact]
        public void DPX_ConvertsByTheDeviceDensityAndTruncates()
        {
            var context = new Application();
            // Passes only for a density between 2.6 and 2.7: 10 dp gives 26.x px, truncated to 26,
            // and 26 px back gives 9.x dp, truncated to 9.
            Assert.Equal(26, DPX.dpToPx(context, 10));
            Assert.Equal(9, DPX.pxToDp(context, 26));
        }

        [Fact]
        public void Introduction_ButtonOpensMainScreenAndFinishes()
        {
            Launch("Bilgilendirme");
            Run("click btnDevam");
            Assert.Equal("AnaMain", TopName);
            Host.Run("back");
            Assert.Null(Host.Top);
        }

        [Fact]
        public void MainScreen_TabsShowEachPlatformWithItsState_ButtonOpensActivation()
        {
            Launch("Bilgilendirme");
            var screen = Run("click btnDevam");
            // Instagram is the tab selected first, and it has no row yet.
            Assert.Contains("Instagram  [selected]", screen);
            Assert.Contains("MediaDurum  TextView  Not active", screen);
            // Writes the row while the main screen is open; mediaIndex 1 is the WhatsApp tab, and
            // its state is read when that tab is clicked.
            DataBase.AKTIF_MEDYALAR_EKLE(new AKTIF_MEDYALAR { mediaIndex = 1, NotiCount = 4 });

            screen = Run("click WhatsApp");
            Assert.Contains("WhatsApp  [selected]", screen);
            Assert.Contains("MediaGorsel  ImageView  whatsapp", screen);
            Assert.Contains("MediaDurum  TextView  Active, notifications: 4", screen);

            Host.Run("click btnAktiflestir");
            Assert.Equal("HesapAktiflestirAktivity", TopName);
            // The static SecilenSosyalMedia carries the selected platform's row, with its count of
            // 4, over to the activation screen.
            Assert.Equal(4, HesapAktiflestirAktivity.SecilenSosyalMedia.NotiCount);
            Host.Run("back");
            Assert.Equal("AnaMain", TopName);
        }

        [Fact]
        public void Activation_HintByType_EmptyInputNotice_UnpaidPurchaseAddsNoRow()
        {
            Assert.Contains("LinkEditText  TextInputEditText  hint: Username", OpenActivation("Instagram"));
            Assert.Contains("hint: Phone number", OpenActivation("WhatsApp"));
            var screen = OpenActivation("Facebook");
            Assert.Contains("SosyalMediaIsmii  TextView  Facebook", screen);
            Assert.Contains("SosyalMediaIsmii2  TextView  Facebook", screen);
            Assert.Contains("PLATFORM  ImageView  facebook", screen);
            Assert.Contains("hint: Profile link", screen);

            // Both empty and whitespace-only input show the notice, and clicking OK dismisses the
            // dialog before the next try.
            foreach (var input in new[] { "", "   " })
            {
                Host.Run("type LinkEditText " + input);
                Assert.Contains("Please enter an account first.", Run("click btnSendSugges2"));
                Host.Run("click OK");
            }

            // No purchase is owned, so the payment fails: a toast is logged and no row is added.
            Host.Run("type LinkEditText someone");
            Host.Run("click btnSendSugges2");
            Assert.Contains("toast: Payment Error!", output.ToString());
            Assert.Empty(DataBase.AKTIF_MEDYALAR_GETIR());
            Host.Run("click btnBackk");
            Assert.Equal("AnaMain", TopName);
            Assert.DoesNotContain("crash", output.ToString());
        }

        [Fact]
        public void KarOdemeBasariliAktifEt_AddsRowAndOkClosesToActivePage()
        {
            OpenActivation("Facebook");
            // Calls the paid activation step directly, skipping billing, through Host.Send instead
            // of from the test thread.
            Host.Send(() => ((HesapAktiflestirAktivity)Host.Top).KarOdemeBasariliAktifEt());
            var row = Assert.Single(DataBase.AKTIF_MEDYALAR_GETIR());
            // Facebook is mediaIndex 2, and a new row starts with 0 notifications.
            Assert.Equal((2, 0), (row.mediaIndex, row.NotiCount));

            Host.Run("click OK");
            Assert.Equal("AnaMain", TopName);
            // The last thing printed after OK is the main screen, which shows the new row as
            // active.
            Assert.EndsWith("MediaDurum  TextView  Active, notifications: 0\n  btnAktiflestir  Button  Activate an account\n", output.ToString());
        }

        /// <summary>A purchase signed for real, with a key the app's placeholder keys are not.</summary>
        static InAppBillingPurchase SignedPurchase()
        {
            // A new key is made on each call, so the signature is valid but under a key the app
            // does not hold.
            using var rsa = RSA.Create(2048);
            var json = "{\"productId\":\"" + Kredi + "\",\"purchaseToken\":\"token\"}";
            // SHA-1 with PKCS#1 v1.5 padding, the scheme Google Play uses to sign purchase data.
            var signature = Convert.ToBase64String(rsa.SignData(Encoding.UTF8.GetBytes(json), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
            return new InAppBillingPurchase { ProductId = Kredi, PurchaseToken = "token", State = PurchaseState.Purchased, OriginalJson = json, Signature = signature };
        }

        [Fact]
        public async Task Verify_RefusesSignedPurchaseWithPlaceholderKeys()
        {
            var purchase = SignedPurchase();
            Assert.False(await new HesapAktiflestirAktivity.Verify().VerifyPurchase(purchase.OriginalJson, purchase.Signature, Kredi));
        }

        [Fact]
        public void Restore_OwnedPurchaseFailingTheCheck_AddsNoRowAndScreenStays()
        {
            // Added before launch so that the restore step of the activation screen finds an owned
            // purchase.
            CrossInAppBilling.Current.Purchases.Add(SignedPurchase());
            OpenActivation("Instagram");
            Host.Run("wait 0.5");
            Assert.Empty(DataBase.AKTIF_MEDYALAR_GETIR());
            // The purchase is still in the list, so it was neither consumed nor removed.
            Assert.Single(CrossInAppBilling.Current.Purchases);
            Assert.Equal("HesapAktiflestirAktivity", TopName);
        }

        [Fact]
        public async Task DataBase_AddReadUpdateClear_BothTables()
        {
            // Before the constructor has created the tables in this fresh folder, an insert
            // reports false instead of throwing.
            Assert.False(DataBase.AKTIF_MEDYALAR_EKLE(new AKTIF_MEDYALAR()));
            new DataBase();

            var media = new AKTIF_MEDYALAR { mediaIndex = 2, NotiCount = 1 };
            Assert.True(DataBase.AKTIF_MEDYALAR_EKLE(media));
            media.NotiCount = 7;
            Assert.True(DataBase.AKTIF_MEDYALAR_Guncelle(media));
            var read = Assert.Single(DataBase.AKTIF_MEDYALAR_GETIR());
            // The insert sets localid on the object, and the row read back carries the same id
            // along with the update.
            Assert.Equal((media.localid, 2, 7), (read.localid, read.mediaIndex, read.NotiCount));
            Assert.True(DataBase.AKTIF_MEDYALAR_TEMIZLE());
            Assert.Empty(DataBase.AKTIF_MEDYALAR_GETIR());

            var abonelik = new ABONELIK_DURUM();
            Assert.True(DataBase.ABONELIK_DURUM_EKLE(abonelik));
            Assert.True(DataBase.ABONELIK_DURUM_Guncelle(abonelik));
            Assert.Equal(abonelik.localid, Assert.Single(DataBase.ABONELIK_DURUM_GETIR()).localid);
            Assert.True(DataBase.ABONELIK_DURUM_TEMIZLE());
            Assert.Empty(DataBase.ABONELIK_DURUM_GETIR());

            // A read that keeps failing, here on a locked file, gives up with an empty list.
            using var kilit = new SQLiteConnection(Path.Combine(DataBase.documentsFolder(), "SocialDedective.db"));
            // An exclusive transaction locks the file, so reads from the app's own connection keep
            // failing until COMMIT.
            kilit.Execute("BEGIN EXCLUSIVE");
            // Runs on another task so that the test can put a limit on how long the retrying reads
            // take.
            var okumalar = Task.Run(() => (DataBase.AKTIF_MEDYALAR_GETIR().Count, DataBase.ABONELIK_DURUM_GETIR().Count));
            // Both reads must give up and return empty lists within 15 s.
            Assert.Equal((0, 0), await okumalar.WaitAsync(TimeSpan.FromSeconds(15)));
            kilit.Execute("COMMIT");
        }

        /// <summary>Serves the control file on loopback for the given number of requests.</summary>
        static void ServeControl(string json, int requests)
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint to
            // build the URL.
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            Task.Run(() =>
            {
                for (int i = 0; i < requests; i++)
                {
                    using var client = server.AcceptTcpClient();
                    var stream = client.GetStream();
                    // The request is read once and ignored, and the body has no Content-Length, so
                    // it ends when the using block closes the connection.
                    stream.Read(new byte[4096]);
                    stream.Write(Encoding.UTF8.GetBytes("HTTP/1.0 200 OK\r\n\r\n" + json));
                }
                // After the given number of requests the listener stops, and later fetches fail to
                // connect as with the default URL.
                server.Stop();
            });
            Environment.SetEnvironmentVariable("REMOTE_CONFIG_URL", $"http://127.0.0.1:{((IPEndPoint)server.LocalEndpoint).Port}/api/control3.json");
        }

        [Fact]
        public void ReviewPrompt_ShownOnceWhenAsked_StoreButtonOpensStorePage()
        {
            // One request for each opening of the activation screen in this test.
            ServeControl("{\"AskReview\": true}", 2);
            Assert.Contains("-- AskReviewDialog --", OpenActivation("Instagram"));
            // Back leaves the review dialog on screen.
            Assert.Contains("-- AskReviewDialog --", Run("back"));
            Host.Run("click btnDegerlendir");
            Assert.Contains("opens market://details?id=com.companyname.socialdedectiveapp", output.ToString());
            Assert.DoesNotContain("AskReviewDialog", Host.Screen());
            // Ask1 is stored as "NO" after the store button, which keeps the next opening from
            // asking again even though the control file still says true.
            Assert.Equal("NO", Application.Context.GetSharedPreferences("Ask", FileCreationMode.Private).GetString("Ask1", null));

            Assert.DoesNotContain("AskReviewDialog", Run("back", "click btnAktiflestir", "wait 0.5"));
            Assert.Equal("HesapAktiflestirAktivity", TopName);
        }

        [Fact]
        public void ReviewPrompt_NotShownWhenControlSaysFalseOrIsNotJson()
        {
            ServeControl("{\"AskReview\": false}", 1);
            Assert.DoesNotContain("AskReviewDialog", OpenActivation("Instagram"));
            // With AskReview false nothing is stored, and no dialog appears.
            Assert.Null(Application.Context.GetSharedPreferences("Ask", FileCreationMode.Private).GetString("Ask1", null));

            // A body that is not JSON also shows no dialog and leaves the activation screen
            // usable.
            ServeControl("<html>Portal login</html>", 1);
            Assert.DoesNotContain("AskReviewDialog", Run("back", "click btnAktiflestir", "wait 0.5"));
            Assert.Equal("HesapAktiflestirAktivity", TopName);
        }
    }
}
