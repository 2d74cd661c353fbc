// Stand-in for the Android host: activities and the application as plain objects. The device (Host) creates
// an activity for StartActivity, calls OnCreate and OnResume, and finishes it on Finish / base.OnBackPressed.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    public class Application : Context
    {
        public static Android.Content.Context Context => Host.App;
    }

    public class Activity : Context
    {
        internal View content;
        internal string title;
        internal IActionBarView actionBar;
        internal Menu optionsMenu;
        internal bool menuCreated;
        internal bool finished;
        internal readonly List<Dialog> windows = new List<Dialog>();
        FragmentManager fragmentManager;

        public Intent Intent { get; internal set; }

        public Application Application => Host.App;

        public MenuInflater MenuInflater => new MenuInflater();

        public FragmentManager FragmentManager => fragmentManager ??= new FragmentManager(this);

        public string Title
        {
            get
            {
                if (title != null)
                    return title;
                var attribute = (ActivityAttribute)Attribute.GetCustomAttribute(GetType(), typeof(ActivityAttribute));
                return attribute?.Label ?? GetType().Name;
            }
            set { title = value; }
        }

        public void SetTitle(int titleId)
        {
            Title = Resources.GetString(titleId);
        }

        public void SetContentView(int layoutResID)
        {
            content = LayoutInflater.From(this).Inflate(layoutResID, null);
        }

        public T FindViewById<T>(int id) where T : View => (T)content?.FindViewById(id);

        public void SetActionBar(Android.Widget.Toolbar toolbar)
        {
            actionBar = toolbar;
            InvalidateOptionsMenu();
        }

        internal void InvalidateOptionsMenu()
        {
            // Only clears menuCreated in this stub; Android also has OnCreateOptionsMenu called
            // again to rebuild the menu.
            menuCreated = false;
        }

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public void StartActivity(Intent intent) => Host.StartActivity(intent);

        public void Finish() => Host.Finish(this);

        /// <summary>
        /// Empty in this stub, so no check is made; Android throws SuperNotCalledException when an
        /// override does not call the base OnCreate.
        /// </summary>
        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected internal virtual void OnResume()
        {
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }
    }
}
