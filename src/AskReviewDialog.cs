using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace SocialDedectiveApp
{
    /// <summary>
    /// Asks the user to rate the app: one button opens the app's store page, the other only closes.
    /// </summary>
    public class AskReviewDialog : DialogFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.AskReview, container, false);

            view.FindViewById<Button>(Resource.Id.btnDegerlendir).Click += (sender, e) =>
            {
                Activity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + Activity.PackageName)));
                Dismiss();
            };
            view.FindViewById<Button>(Resource.Id.btnKapat).Click += (sender, e) =>
            {
                Dismiss();
            };
            return view;
        }
    }
}
