// Stand-in of Android.Views, Android.Widget, Android.Graphics, Android.Animation and Java.Lang: views
// built from the layout XML with the text, hint or image the device prints, clicks, toasts, colours.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Views
{
    public class View
    {
        public Context Context { get; internal set; }
        public int Id { get; set; }
        public object Tag { get; set; }
        public bool Selected { get; set; }
        public event EventHandler Click;
        public bool PerformClick() { Click?.Invoke(this, EventArgs.Empty); return Click != null; }
        public T FindViewById<T>(int id) where T : View => (T)Host.Tree(this).FirstOrDefault(v => v.Id == id);
        /// <summary>The text, hint or image the device prints.</summary>
        internal virtual string Describe() => null;
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();
        public void AddView(View child) => Children.Add(child);
        public void RemoveAllViews() => Children.Clear();
    }

    public class LayoutInflater
    {
        readonly Context context;
        internal LayoutInflater(Context context) => this.context = context;
        /// <summary>
        /// This stub ignores root and attachToRoot, unlike Android, which adds the inflated view to
        /// root when attachToRoot is true.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => Host.Inflate(context, resource);
    }

    [Flags]
    public enum WindowManagerFlags { LayoutNoLimits = 0x200 }

    public class Window
    {
        public int StatusBarColor { get; private set; } = unchecked((int)0xFF000000);
        public WindowManagerFlags Flags { get; private set; }
        public void SetStatusBarColor(Color color) => StatusBarColor = color.ToArgb();
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
    }
}

namespace Android.Widget
{
    public class TextView : View
    {
        public string Text { get; set; } = "";
        public string Hint { get; set; }
        public int CurrentTextColor { get; private set; }
        public void SetTextColor(Color color) => CurrentTextColor = color.ToArgb();
        internal override string Describe() => Text != "" ? Text : Hint == null ? null : "hint: " + Hint;
    }

    public class Button : TextView { }
    public class EditText : TextView { }
    public class RelativeLayout : ViewGroup { }
    public class LinearLayout : ViewGroup { }

    public class ImageView : View
    {
        string image;
        public enum ScaleType { CenterCrop }
        /// <summary>
        /// The scale type is ignored in this stub, unlike Android, where it changes how the image
        /// is scaled into the view.
        /// </summary>
        public void SetScaleType(ScaleType scaleType) { }
        public void SetImageResource(int resId) => image = Host.Name("Drawable", resId);
        internal override string Describe() => image;
    }

    public class ImageButton : ImageView { }

    public enum ToastLength { Short, Long }

    public class Toast
    {
        string text;
        /// <summary>
        /// This stub ignores context and duration, and Show writes the text to Host.Out instead of
        /// putting a toast on screen.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };
        public void Show() => Host.Out.WriteLine("toast: " + text);
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        Color(int argb) => this.argb = argb;
        public static Color White => new Color(-1);
        public static Color Transparent => new Color(0);
        public int ToArgb() => argb;
    }
}

namespace Android.Animation
{
    public class Animator
    {
        public interface IAnimatorListener
        {
            void OnAnimationCancel(Animator animation);
            void OnAnimationEnd(Animator animation);
            void OnAnimationRepeat(Animator animation);
            void OnAnimationStart(Animator animation);
        }
    }
}

namespace Java.Lang
{
    public interface ICharSequence { }

    public class String : ICharSequence
    {
        readonly string value;
        public String(string value) => this.value = value;
        public override string ToString() => value;
    }
}
