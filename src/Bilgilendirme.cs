using Android.App;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;

namespace SocialDedectiveApp
{
    /// <summary>
    /// Introduction shown on the first launch; its button goes on to the main screen.
    /// </summary>
    [Activity(Label = "Social Detective")]
    public class Bilgilendirme : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Bilgilendirme);

            FindViewById<Button>(Resource.Id.btnDevam).Click += (sender, e) =>
            {
                StartActivity(typeof(AnaMain));
                Finish();
            };
        }
    }
}
