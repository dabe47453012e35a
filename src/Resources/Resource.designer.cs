namespace SocialDedectiveApp
{
    /// <summary>
    /// Resource ids, kept by hand in step with Resources/layout, Resources/values/strings.xml and
    /// Resources/drawable.
    /// </summary>
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int facebook = 0x7f080000;
            public const int instagram = 0x7f080001;
            public const int whatsapp = 0x7f080002;
        }

        public partial class Id
        {
            public const int adViewLayoutt = 0x7f090000;
            public const int AppName = 0x7f090001;
            public const int btnAktiflestir = 0x7f090002;
            public const int btnBackk = 0x7f090003;
            public const int btnDegerlendir = 0x7f090004;
            public const int btnDevam = 0x7f090005;
            public const int btnKapat = 0x7f090006;
            public const int btnSendSugges2 = 0x7f090007;
            public const int LinkEditText = 0x7f090008;
            public const int LottieView = 0x7f090009;
            public const int MediaDurum = 0x7f09000a;
            public const int MediaGorsel = 0x7f09000b;
            public const int MediaIsim = 0x7f09000c;
            public const int PLATFORM = 0x7f09000d;
            public const int SosyalMediaIsmii = 0x7f09000e;
            public const int SosyalMediaIsmii2 = 0x7f09000f;
            public const int tabLayout = 0x7f090010;
            public const int viewPager = 0x7f090011;
        }

        public partial class Layout
        {
            public const int AnaMain = 0x7f0b0000;
            public const int AnaSayfa = 0x7f0b0001;
            public const int AskReview = 0x7f0b0002;
            public const int Bilgilendirme = 0x7f0b0003;
            public const int HesapAktifestir = 0x7f0b0004;
            public const int SosyalMediaSayfa = 0x7f0b0005;
        }

        public partial class String
        {
            public const int AktiflestirText = 0x7f0f0000;
            public const int AktifText = 0x7f0f0001;
            public const int app_name = 0x7f0f0002;
            public const int AskReviewText = 0x7f0f0003;
            public const int BaslatEditHint = 0x7f0f0004;
            public const int BaslatEditHint2 = 0x7f0f0005;
            public const int BaslatEditHint3 = 0x7f0f0006;
            public const int BaslatText = 0x7f0f0007;
            public const int BilgilendirmeText = 0x7f0f0008;
            public const int DegerlendirText = 0x7f0f0009;
            public const int DevamText = 0x7f0f000a;
            public const int HesapBasariliBasladiText = 0x7f0f000b;
            public const int KapatText = 0x7f0f000c;
            public const int NobossNotice = 0x7f0f000d;
            public const int PasifText = 0x7f0f000e;
            public const int PayError2 = 0x7f0f000f;
        }
    }
}
