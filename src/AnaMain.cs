/*
 * Sets up the main screen: each platform page becomes one pager page with its name as the matching
 * tab title, and the TabLayout is tied to the pager so tabs and pages follow each other.
 */
using Android.App;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using Java.Lang;
using System.Linq;

namespace SocialDedectiveApp
{
    /// <summary>
    /// Main screen: one tab per social media platform, each page a SosyalMediaFragment.
    /// </summary>
    [Activity(Label = "Social Detective")]
    public class AnaMain : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // This must come before the FindViewById calls below, which search this layout.
            SetContentView(Resource.Layout.AnaSayfa);

            // A platform's Index is its position, and mediaIndex in AKTIF_MEDYALAR refers to it.
            SosyalMediaFragment[] Sayfalar =
            {
                new SosyalMediaFragment { Index = 0, Isim = "Instagram", GorselID = Resource.Drawable.instagram, Tipi = HesapAktiflestirAktivity.Tipi.KullaniciAdi },
                new SosyalMediaFragment { Index = 1, Isim = "WhatsApp", GorselID = Resource.Drawable.whatsapp, Tipi = HesapAktiflestirAktivity.Tipi.Numara },
                new SosyalMediaFragment { Index = 2, Isim = "Facebook", GorselID = Resource.Drawable.facebook, Tipi = HesapAktiflestirAktivity.Tipi.Link }
            };
            // Java.Lang.String wraps each name as an ICharSequence; the order follows Sayfalar, so
            // title i names page i.
            ICharSequence[] Basliklar = Sayfalar.Select(x => (ICharSequence)new String(x.Isim)).ToArray();

            var viewPager = FindViewById<ViewPager>(Resource.Id.viewPager);
            viewPager.Adapter = new TabPagerAdaptor(SupportFragmentManager, Sayfalar, Basliklar);
            // The tabs read their count and titles from the adapter assigned just above.
            FindViewById<TabLayout>(Resource.Id.tabLayout).SetupWithViewPager(viewPager);
        }
    }
}
