using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using System.Threading.Tasks;
using Android.Widget;
using System;
using SocialDedectiveApp.DataBasee;
using Com.Airbnb.Lottie;
using Android.Graphics;
using Android.Animation;
using Android.Views;

namespace SocialDedectiveApp
{
    /// <summary>
    /// Implementation for Splash Screen to display when application is launching using lottie json files .
    /// </summary>
    [Activity(Label = "Social Detective", MainLauncher = true)]
    public class Splash : AppCompatActivity, Animator.IAnimatorListener
    {
        /// <summary>
        /// Gets or sets Animation view where we put our json file for splash screen
        /// </summary>
        private LottieAnimationView animationView;
        private TextView Baslik;
        /// <summary>
        /// Gets or sets a value indicating whether activity timer has started or not
        /// </summary>
        private bool Actinmi = false;

        /// <summary>
        /// Start function, Or you can say introduction method of this Activity.
        /// </summary>
        /// <param name="savedInstanceState">Bundle: Instance data .</param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Forces light mode for the whole app, whatever the device's dark theme setting is.
            AppCompatDelegate.DefaultNightMode = AppCompatDelegate.ModeNightNo;
            SetContentView(Resource.Layout.AnaMain);
             
            DinamikStatusBarColor statusBarColor = new DinamikStatusBarColor();
            statusBarColor.Trans(this,true);
            animationView = FindViewById<LottieAnimationView>(Resource.Id.LottieView);
            Baslik = FindViewById<TextView>(Resource.Id.AppName);
            Baslik.SetTextColor(Color.White);
            animationView.SetScaleType(ImageView.ScaleType.CenterCrop);
            
            // The constructor creates both tables, so the store exists before the next screen
            // reads it. The instance itself is not kept.
            new DataBase();
        }

        /// <summary>
        /// Start function to run while running , i.e. on running a process each time.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            // OnStart runs again each time the activity returns to the foreground. The flag makes
            // sure the animation is scheduled only once per activity instance.
            if (!Actinmi)
            {
                Task Zamanlayici = new Task(async () =>
                {
                    await this.SimulateStartupAsync();
                });
                Zamanlayici.Start();
                Actinmi = true;
            }
        }



        /// <summary>
        /// Run concurrently when application starts
        /// </summary>
        /// <returns>A task, i.e. generate asynchronous task .</returns>
        private async Task SimulateStartupAsync()
        {
            // This runs off the UI thread, so the view calls below must go through RunOnUiThread.
            await Task.Delay(1000);
            RunOnUiThread(() =>
           {
               animationView.SetAnimation("bg1.json");
               // Registering this activity as the listener makes OnAnimationEnd the step that
               // leaves the splash screen.
               animationView.AddAnimatorListener(this);
               animationView.PlayAnimation();
           });
        }

        /// <summary>
        /// Animation cancerllation 
        /// </summary>
        /// <param name="animation"> Animation value from splash start animation </param>
        public void OnAnimationCancel(Animator animation)
        {

        }

        /// <summary>
        /// Animation end
        /// </summary>
        /// <param name="animation">Animation value from splash start animation </param>
        public void OnAnimationEnd(Animator animation)
        {
            RunOnUiThread(async () =>
            {
                await Task.Delay(1000);
                // A missing or empty "FirstOpen" value means the app has never been launched
                // before.
                var prefs = Application.Context.GetSharedPreferences("UserInfo", FileCreationMode.Private);
                var VeriAL = prefs.GetString("FirstOpen", string.Empty);
                if (string.IsNullOrEmpty(VeriAL))
                {
                    var prefEdit = prefs.Edit();
                    // The flag is stored before the introduction opens, so every later launch goes
                    // straight to AnaMain.
                    prefEdit.PutString("FirstOpen", "NO");
                    prefEdit.Apply();
                    StartActivity(typeof(Bilgilendirme));
                }
                else
                {
                    StartActivity(typeof(AnaMain));
                }
                // Finishing removes the splash from the back stack, so Back does not return to it.
                Finish();
            });
        }

        /// <summary>
        /// Animation repeat
        /// </summary>
        /// <param name="animation">Animation value from splash start animation </param>
        public void OnAnimationRepeat(Animator animation)
        {
           
        }

        /// <summary>
        /// Animation start
        /// </summary>
        /// <param name="animation">Animation value from splash start animation </param>
        public void OnAnimationStart(Animator animation)
        {

        }
    }
}
