/*
 * Shows projects handed in at construction as two-line rows, with the name above the number.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using System.Linq;

namespace Stregkodescanner.Adapters
{
    class ProjectAdapter : BaseAdapter
    {
        private Context context;
        /// <summary>
        /// The list is held by reference, so changes the caller makes to it are seen by Count and
        /// GetView.
        /// </summary>
        private List<ProjectItem> projects;

        public ProjectAdapter(Context context, List<ProjectItem> projects)
        {
            this.context = context;
            this.projects = projects;
        }

        public override int Count
        {
            get { return projects.Count(); }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return projects[position];
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if(view == null)
            {
                LayoutInflater li = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                // Uses Android's SimpleListItem2 layout, whose root is a TwoLineListItem exposing
                // Text1 and Text2. A recycled row of any other kind would fail the casts below.
                view = (TwoLineListItem)li.Inflate(Android.Resource.Layout.SimpleListItem2, null);
            }

            var tv1 = ((TwoLineListItem)view).Text1;
            var tv2 = ((TwoLineListItem)view).Text2;

            tv1.Text = projects[position].Name;
            tv2.Text = projects[position].Number;
            return view;
        }
    }
}
