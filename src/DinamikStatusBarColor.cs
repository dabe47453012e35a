using Android.App;
using Android.Graphics;
using Android.Views;

namespace SocialDedectiveApp
{
    /// <summary>
    /// Colours the status bar of an activity.
    /// </summary>
    public class DinamikStatusBarColor
    {
        /// <summary>
        /// Makes the status bar transparent.
        /// </summary>
        /// <param name="activity">Activity whose status bar changes.</param>
        /// <param name="TamEkran">When true the layout also draws under the status bar.</param>
        public void Trans(Activity activity, bool TamEkran)
        {
            activity.Window.SetStatusBarColor(Color.Transparent);
            if (TamEkran)
            {
                activity.Window.AddFlags(WindowManagerFlags.LayoutNoLimits);
            }
        }
    }
}
