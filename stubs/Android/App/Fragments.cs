// Stand-in for the Android host: fragments as plain objects. DialogFragment.Show runs OnCreate and
// OnCreateView at once and shows the view in a dialog window; Dismiss closes it and calls OnDismiss once the
// main-thread work that dismissed it has ended, as Android does.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Fragment : Java.Lang.Object
    {
        public Bundle Arguments { get; set; }

        internal Activity Activity { get; set; }

        internal string Tag { get; set; }

        /// <summary>
        /// Throws NullReferenceException here before the fragment is shown; Android throws
        /// IllegalStateException for a fragment not attached to an activity.
        /// </summary>
        public Resources Resources => Activity.Resources;

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
    }

    public class DialogFragment : Fragment
    {
        bool dismissed;

        public Dialog Dialog { get; private set; }

        public bool Cancelable { get; set; } = true;

        public void Show(FragmentTransaction transaction, string tag)
        {
            var manager = transaction.manager;
            transaction.Commit();
            Activity = manager.activity;
            Tag = tag;
            manager.fragments.Add(this);

            OnCreate(null);
            Dialog = new Dialog(Activity) { fragment = this };
            Dialog.content = OnCreateView(LayoutInflater.From(Activity), null, null);
            Dialog.cancelable = Cancelable;
            Dialog.Show();
        }

        public void Dismiss()
        {
            if (Dialog != null && Dialog.IsShowing)
                Dialog.Dismiss();
            else
                DismissedByDialog();
        }

        internal void DismissedByDialog()
        {
            if (dismissed)
                return;
            dismissed = true;
            Activity?.FragmentManager.fragments.Remove(this);
            OnDismiss(Dialog);
        }

        public virtual void OnDismiss(IDialogInterface dialog)
        {
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly Activity activity;
        internal readonly List<Fragment> fragments = new List<Fragment>();

        internal FragmentManager(Activity activity)
        {
            this.activity = activity;
        }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentByTag(string tag) => fragments.LastOrDefault(f => f.Tag == tag);
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        internal readonly FragmentManager manager;
        readonly List<Fragment> removals = new List<Fragment>();

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        public FragmentTransaction Remove(Fragment fragment)
        {
            removals.Add(fragment);
            return this;
        }

        /// <summary>
        /// Ignores name and records nothing; Android puts the transaction on the back stack, so
        /// Back reverses it instead of finishing the activity.
        /// </summary>
        public FragmentTransaction AddToBackStack(string name) => this;

        internal void Commit()
        {
            foreach (var fragment in removals)
            {
                if (fragment is DialogFragment dialogFragment)
                    dialogFragment.Dismiss();
                manager.fragments.Remove(fragment);
            }
            removals.Clear();
        }
    }
}
