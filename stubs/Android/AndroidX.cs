// Stand-in of the AndroidX (AppCompat, Fragment, ViewPager), Material (tabs, text field, snackbar) and
// Lottie packages: fragments on their activity, a pager showing one page, tabs that are clicked by their
// title, snackbars on the screen, and an animation that lasts as long as its JSON says.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Android.Animation;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Java.Lang;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : FragmentActivity { }

    public class AppCompatDelegate
    {
        public const int ModeNightNo = 1;
        /// <summary>
        /// This only stores the mode, while AppCompat also applies it to the app's activities.
        /// </summary>
        public static int DefaultNightMode { get; set; }
    }
}

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Activity
    {
        public FragmentActivity() => SupportFragmentManager = new FragmentManager(this);
        public FragmentManager SupportFragmentManager { get; }
    }

    public class FragmentManager
    {
        readonly FragmentActivity activity;
        internal readonly List<Fragment> Fragments = new List<Fragment>();
        internal FragmentManager(FragmentActivity activity) => this.activity = activity;

        internal View Add(Fragment f)
        {
            f.Activity = activity;
            Fragments.Add(f);
            return f.View = f.OnCreateView(new LayoutInflater(activity), null, null);
        }
    }

    public class Fragment
    {
        public FragmentActivity Activity { get; internal set; }
        public View View { get; internal set; }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnResume() { }
    }

    public class DialogFragment : Fragment
    {
        public bool Cancelable { get; set; } = true;

        public void Show(FragmentManager manager, string tag)
        {
            // The fragment's view is built at once here, while AndroidX commits the show later
            // through a fragment transaction.
            manager.Add(this);
            Activity.Dialog = this;
            Host.Print();
        }

        public void Dismiss()
        {
            Activity.SupportFragmentManager.Fragments.Remove(this);
            Activity.Dialog = null;
        }
    }

    public abstract class FragmentStatePagerAdapter
    {
        internal readonly FragmentManager Manager;
        protected FragmentStatePagerAdapter(FragmentManager fm) => Manager = fm;
        public abstract Fragment GetItem(int position);
        public abstract int Count { get; }
        public virtual ICharSequence GetPageTitleFormatted(int position) => null;
    }
}

namespace AndroidX.ViewPager.Widget
{
    /// <summary>Shows the current page's fragment alone.</summary>
    public class ViewPager : ViewGroup
    {
        FragmentStatePagerAdapter adapter;
        AndroidX.Fragment.App.Fragment page;
        int current;
        internal event Action PageChanged;

        public FragmentStatePagerAdapter Adapter
        {
            get => adapter;
            set { adapter = value; Show(0); }
        }

        /// <summary>A page switched to resumes at once; the first one resumes with its activity.</summary>
        public int CurrentItem
        {
            get => current;
            set { Show(value); page.OnResume(); }
        }

        /// <summary>
        /// Only the current page's fragment exists here, while a real ViewPager also keeps the
        /// neighbouring pages, one on each side by default.
        /// </summary>
        void Show(int position)
        {
            current = position;
            adapter.Manager.Fragments.Remove(page);
            page = adapter.GetItem(position);
            RemoveAllViews();
            AddView(adapter.Manager.Add(page));
            PageChanged?.Invoke();
        }
    }
}

namespace Google.Android.Material.Tabs
{
    /// <summary>One tab a page, titled by the adapter; clicking one shows its page.</summary>
    public class TabLayout : ViewGroup
    {
        public void SetupWithViewPager(ViewPager viewPager)
        {
            RemoveAllViews();
            for (int i = 0; i < viewPager.Adapter.Count; i++)
            {
                int index = i;
                // A null title throws here, while the real TabLayout shows an empty tab.
                var tab = new TextView { Context = Context, Text = viewPager.Adapter.GetPageTitleFormatted(i).ToString() };
                tab.Click += (s, e) => viewPager.CurrentItem = index;
                AddView(tab);
            }
            void Mark() => Children.ForEach(t => t.Selected = Children.IndexOf(t) == viewPager.CurrentItem);
            viewPager.PageChanged += Mark;
            Mark();
        }
    }
}

namespace Google.Android.Material.TextField
{
    public class TextInputEditText : EditText { }
}

namespace Google.Android.Material.Snackbar
{
    /// <summary>A message with an optional action button, shown on its activity's screen until dismissed.</summary>
    public class Snackbar
    {
        public const int LengthIndefinite = -2;
        readonly Activity activity;
        internal readonly LinearLayout View = new LinearLayout();

        Snackbar(Activity activity) => this.activity = activity;

        /// <summary>
        /// The duration is ignored, so the bar stays until its action is clicked, while a real
        /// Snackbar hides itself after a finite duration.
        /// </summary>
        public static Snackbar Make(View view, string text, int duration)
        {
            var bar = new Snackbar((Activity)view.Context);
            bar.View.AddView(new TextView { Text = text });
            return bar;
        }

        public Snackbar SetAction(string text, Action<View> clickHandler)
        {
            var button = new Button { Context = activity, Text = text };
            button.Click += (s, e) =>
            {
                activity.Snack = null;
                clickHandler(button);
            };
            View.AddView(button);
            return this;
        }

        public void Show()
        {
            activity.Snack = this;
            Host.Print();
        }
    }
}

namespace Com.Airbnb.Lottie
{
    public class LottieAnimationView : ImageView
    {
        readonly List<Animator.IAnimatorListener> listeners = new List<Animator.IAnimatorListener>();
        string asset;
        double seconds;

        /// <summary>Reads the asset's length from its in and out frames and frame rate; a missing asset fails.</summary>
        public void SetAnimation(string assetName)
        {
            var json = JsonDocument.Parse(File.ReadAllText(Host.File("Assets/" + assetName))).RootElement;
            seconds = (json.GetProperty("op").GetDouble() - json.GetProperty("ip").GetDouble()) / json.GetProperty("fr").GetDouble();
            asset = assetName;
        }

        public void AddAnimatorListener(Animator.IAnimatorListener listener) => listeners.Add(listener);

        public async void PlayAnimation()
        {
            var animator = new Animator();
            listeners.ForEach(l => l.OnAnimationStart(animator));
            await Task.Delay(TimeSpan.FromSeconds(seconds));
            listeners.ForEach(l => l.OnAnimationEnd(animator));
        }

        internal override string Describe() => asset;
    }
}
