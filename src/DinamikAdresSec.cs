using AndroidX.Fragment.App;

namespace SocialDedectiveApp
{
    /// <summary>
    /// Action sheet with one button per purchase option. Nothing creates it yet.
    /// </summary>
    public class DinamikAdresSec : DialogFragment
    {
    }
}
