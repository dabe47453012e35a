/*
 * Converts between density-independent pixels and physical pixels using the screen density factor,
 * truncating each result.
 */
using Android.Content;

namespace SocialDedectiveApp.GenericClass
{
    public static class DPX
    {
        public static int dpToPx(Context context, int dp)
        {
            // At density 2.75, 10 dp gives 27.5, which truncates to 27 px.
            return (int)(dp * context.Resources.DisplayMetrics.Density);
        }

        public static int pxToDp(Context context, int px)
        {
            // Converting back, 27 px / 2.75 = 9.8 truncates to 9 dp, so a round trip can lose one
            // unit.
            return (int)(px / context.Resources.DisplayMetrics.Density);
        }
    }
}
