// Stand-in of Android.App, Android.Content, Android.Content.Res, Android.OS and Android.Net: activities on
// the host's stack, contexts, resources, shared preferences (a small file per name in the data folder),
// intents and addresses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using Google.Android.Material.Snackbar;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; internal set; }
    }

    public class Activity : Context
    {
        internal View Content;
        internal Snackbar Snack;
        internal DialogFragment Dialog;

        public Window Window { get; } = new Window();
        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnStart() { }
        protected internal virtual void OnResume() { }
        public virtual void OnBackPressed() => Finish();
        public void SetContentView(int layoutResID) => Content = Host.Inflate(this, layoutResID);
        public T FindViewById<T>(int id) where T : View => Content.FindViewById<T>(id);
        public void RunOnUiThread(Action action) => Host.RunOnUi(action);
        public void Finish() => Host.Finish(this);
    }
}

namespace Android.Content
{
    public enum FileCreationMode { Private }

    public class Context
    {
        public string PackageName => Host.PackageName;
        public Resources Resources { get; } = new Resources();
        /// <summary>
        /// The mode is ignored and every call reads a fresh copy from the file, whereas Android
        /// hands out one shared instance per name.
        /// </summary>
        public SharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => new SharedPreferences(name);
        public void StartActivity(Type type) => Host.StartActivity(type);
        /// <summary>Another app would open the address: the device prints it.</summary>
        public void StartActivity(Intent intent) => Host.Out.WriteLine("opens " + intent.Data);
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public Intent(string action, Net.Uri uri) => Data = uri;
        public Net.Uri Data { get; }
    }

    /// <summary>One "key=value" line a value; Edit() changes this copy and Apply() writes it.</summary>
    public class SharedPreferences
    {
        readonly string file;
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        internal SharedPreferences(string name)
        {
            file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), name + ".prefs");
            if (File.Exists(file)) values = File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
        }

        public string GetString(string key, string defValue) => values.TryGetValue(key, out var v) ? v : defValue;
        public SharedPreferences Edit() => this;
        /// <summary>
        /// The value is visible to GetString at once, while Android's editor holds changes until
        /// Apply or Commit.
        /// </summary>
        public SharedPreferences PutString(string key, string value) { values[key] = value; return this; }
        public void Apply() => File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
        public string GetText(int id) => Host.GetText(id);
    }

    /// <summary>The device's screen: 420 dpi.</summary>
    public class DisplayMetrics
    {
        /// <summary>
        /// This is fixed for every run: 420 dpi over the 160 dpi baseline gives 2.625.
        /// </summary>
        public float Density => 2.625f;
    }
}

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Net
{
    public class Uri
    {
        string text;
        public static Uri Parse(string uriString) => new Uri { text = uriString };
        public override string ToString() => text;
    }
}
