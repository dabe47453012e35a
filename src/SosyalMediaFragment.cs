using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using SocialDedectiveApp.DataBasee;
using System.Linq;

namespace SocialDedectiveApp
{
    /// <summary>
    /// A page of the main screen: a platform's image, name and whether it is active, and a button
    /// that opens HesapAktiflestirAktivity for it.
    /// </summary>
    public class SosyalMediaFragment : Fragment
    {
        public int Index { get; set; }
        public string Isim { get; set; }
        public int GorselID { get; set; }
        public HesapAktiflestirAktivity.Tipi Tipi { get; set; }

        TextView DurumText;
        int NotiCount;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.SosyalMediaSayfa, container, false);
            view.FindViewById<ImageView>(Resource.Id.MediaGorsel).SetImageResource(GorselID);
            view.FindViewById<TextView>(Resource.Id.MediaIsim).Text = Isim;
            DurumText = view.FindViewById<TextView>(Resource.Id.MediaDurum);

            view.FindViewById<Button>(Resource.Id.btnAktiflestir).Click += (sender, e) =>
            {
                HesapAktiflestirAktivity.SecilenSosyalMedia.Index = Index;
                HesapAktiflestirAktivity.SecilenSosyalMedia.Isim = Isim;
                HesapAktiflestirAktivity.SecilenSosyalMedia.GorselID = GorselID;
                HesapAktiflestirAktivity.SecilenSosyalMedia.Tipi = Tipi;
                HesapAktiflestirAktivity.SecilenSosyalMedia.NotiCount = NotiCount;
                Activity.StartActivity(typeof(HesapAktiflestirAktivity));
            };
            return view;
        }

        /// <summary>
        /// Reads the state again each time the page comes back to the front. The platform is active
        /// when a row of AKTIF_MEDYALAR has its index.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            var Kayit = DataBase.AKTIF_MEDYALAR_GETIR().FirstOrDefault(x => x.mediaIndex == Index);
            if (Kayit != null)
            {
                NotiCount = Kayit.NotiCount;
                DurumText.Text = Activity.Resources.GetText(Resource.String.AktifText) + " " + NotiCount;
            }
            else
            {
                NotiCount = 0;
                DurumText.Text = Activity.Resources.GetText(Resource.String.PasifText);
            }
        }
    }
}
