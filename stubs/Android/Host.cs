// Stand-in of the Android host: one UI thread with a queue, the activity stack, views built from the
// app's layout XML, and the screen the device prints. The device and the tests drive the app through it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace Android.App
{
    public static class Host
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static Thread ui;
        static Dictionary<string, Dictionary<string, int>> ids;
        static Dictionary<string, string> strings;
        static readonly List<Activity> stack = new List<Activity>();

        /// <summary>Where the screen, toasts, opened addresses and crashes are written.</summary>
        public static TextWriter Out = Console.Out;
        public static string PackageName { get; private set; }
        /// <summary>The front activity, read on the UI thread like everything the host shows.</summary>
        public static Activity Top
        {
            get
            {
                Activity a = null;
                Send(() => a = stack.LastOrDefault());
                return a;
            }
        }

        /// <summary>
        /// Reads the app's resources and manifest, then starts its MainLauncher activity on an empty stack.
        /// </summary>
        public static void Launch(Assembly app)
        {
            // The data folder reads as "" until it exists.
            Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
            ids = app.GetTypes().First(t => t.Name == "Resource").GetNestedTypes()
                .ToDictionary(t => t.Name, t => t.GetFields().ToDictionary(f => f.Name, f => (int)f.GetValue(null)));
            strings = XDocument.Load(File("Resources/values/strings.xml")).Root.Elements("string")
                .ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
            PackageName = (string)XDocument.Load(File("Properties/AndroidManifest.xml")).Root.Attribute("package");
            if (ui == null)
            {
                ui = new Thread(() =>
                {
                    SynchronizationContext.SetSynchronizationContext(new UiContext());
                    foreach (var action in queue.GetConsumingEnumerable())
                    {
                        // The exception is printed and the queue goes on, whereas on Android an
                        // uncaught exception on the main thread ends the app's process.
                        try { action(); }
                        catch (Exception e) { Out.WriteLine("! crash: " + e); }
                    }
                }) { IsBackground = true };
                ui.Start();
            }
            Send(() =>
            {
                stack.Clear();
                Application.Context = new Application();
                StartActivity(app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
            });
        }

        /// <summary>Runs one device command, then prints the screen.</summary>
        public static void Run(string line)
        {
            var words = line.Split(' ', 3);
            var rest = words.Length > 1 ? line.Substring(words[0].Length + 1) : "";
            switch (words[0])
            {
                case "wait": Thread.Sleep(TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture))); break;
                case "click": Send(() => Find(rest)?.PerformClick()); break;
                case "type": Send(() => { if (Find(words[1]) is TextView v) v.Text = words.Length > 2 ? words[2] : ""; }); break;
                case "back": Send(Back); break;
                case "screen": break;
                default: Out.WriteLine("commands: click <id or text>, type <id> <text>, back, wait <seconds>, screen, quit"); return;
            }
            Send(Print);
        }

        public static string Screen()
        {
            string screen = null;
            Send(() => screen = Draw());
            return screen;
        }

        static string Draw()
        {
            var a = Top;
            if (a == null) return "(the app is closed)\n";
            var sb = new StringBuilder($"== {a.GetType().Name} ==\n");
            Lines(sb, a.Content);
            if (a.Snack != null) Lines(sb.Append("-- Snackbar --\n"), a.Snack.View);
            if (a.Dialog != null) Lines(sb.Append($"-- {a.Dialog.GetType().Name} --\n"), a.Dialog.View);
            return sb.ToString();
        }

        static void Lines(StringBuilder sb, View root)
        {
            foreach (var v in Tree(root).Where(v => v.Id != 0 || v.Describe() != null))
                sb.AppendLine($"  {Name("Id", v.Id) ?? "-"}  {v.GetType().Name}  {v.Describe()}{(v.Selected ? "  [selected]" : "")}");
        }

        /// <summary>The first view whose id or text is the key: in an open dialog only, else in the snackbar, then the screen.</summary>
        static View Find(string key)
        {
            var a = Top;
            var roots = a?.Dialog != null ? new[] { a.Dialog.View } : new[] { a?.Snack?.View, a?.Content };
            var view = roots.SelectMany(Tree).FirstOrDefault(v => Name("Id", v.Id) == key || v.Describe() == key);
            if (view == null) Out.WriteLine("no view: " + key);
            return view;
        }

        static void Back()
        {
            var a = Top;
            if (a?.Dialog == null) a?.OnBackPressed();
            else if (a.Dialog.Cancelable) a.Dialog.Dismiss();
        }

        internal static IEnumerable<View> Tree(View v) =>
            v == null ? Enumerable.Empty<View>() : new[] { v }.Concat((v as ViewGroup)?.Children.SelectMany(Tree) ?? Enumerable.Empty<View>());

        internal static void Print() => Out.Write(Screen());

        internal static void Post(Action action) => queue.Add(action);

        internal static void RunOnUi(Action action)
        {
            if (Thread.CurrentThread == ui) action();
            else Post(action);
        }

        /// <summary>Runs an action on the UI thread and waits for it.</summary>
        public static void Send(Action action)
        {
            if (Thread.CurrentThread == ui) { action(); return; }
            using var done = new ManualResetEventSlim();
            Post(() => { try { action(); } finally { done.Set(); } });
            done.Wait();
        }

        internal static void StartActivity(Type type) => RunOnUi(() =>
        {
            // When called on the UI thread, this creates and resumes the new activity before the
            // caller's next line runs, while Android starts it only after the caller's handler
            // returns.
            var a = (Activity)Activator.CreateInstance(type);
            stack.Add(a);
            a.OnCreate(null);
            Resume(a);
        });

        /// <summary>Removes the activity; the one below it comes back when it was in front.</summary>
        internal static void Finish(Activity a) => RunOnUi(() =>
        {
            var front = a == Top;
            if (stack.Remove(a) && front && Top != null) Resume(Top);
        });

        /// <summary>
        /// Only OnStart and OnResume run here: unlike Android, the covered activity gets no OnPause
        /// or OnStop, a finished one no OnDestroy, and one coming back no OnRestart.
        /// </summary>
        static void Resume(Activity a)
        {
            a.OnStart();
            a.OnResume();
            if (a is FragmentActivity f) f.SupportFragmentManager.Fragments.ToList().ForEach(x => x.OnResume());
            Print();
        }

        internal static string File(string path) => Path.Combine(AppContext.BaseDirectory, path);

        internal static string Name(string kind, int value) => ids[kind].FirstOrDefault(p => p.Value == value).Key;

        internal static string GetText(int id) => strings[Name("String", id)];

        internal static View Inflate(Context context, int layout) =>
            Build(context, XDocument.Load(File($"Resources/layout/{Name("Layout", layout)}.xml")).Root);

        /// <summary>Element name to view class, @+id/X to Resource.Id.X, @string/X to its text, @drawable/X to the image.</summary>
        static View Build(Context context, XElement e)
        {
            var name = e.Name.LocalName.Split('.').Last();
            var v = (View)Activator.CreateInstance(typeof(View).Assembly.GetTypes().First(t => t.Name == name && typeof(View).IsAssignableFrom(t)));
            v.Context = context;
            foreach (var a in e.Attributes())
            {
                var value = a.Value.StartsWith("@string/") ? strings[a.Value.Substring(8)] : a.Value;
                // Only id, text, hint and src are read; sizes, visibility and all other attributes
                // are dropped, unlike Android's LayoutInflater.
                switch (a.Name.LocalName)
                {
                    case "id": v.Id = ids["Id"][a.Value.Substring(5)]; break;
                    case "text": ((TextView)v).Text = value; break;
                    case "hint": ((TextView)v).Hint = value; break;
                    case "src": ((ImageView)v).SetImageResource(ids["Drawable"][a.Value.Substring(10)]); break;
                }
            }
            foreach (var c in e.Elements()) ((ViewGroup)v).AddView(Build(context, c));
            return v;
        }

        class UiContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Host.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Host.Send(() => d(state));
        }
    }
}
