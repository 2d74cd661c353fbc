// Stand-in for the Android host: inflates the app's layout XML (Resources/layout/<name>.xml) into view
// objects by tag name, with ids from "@+id/name" resolved through the app's Resource.Id.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Widget;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        // Java class names in layouts that are not plain android.widget / android.view names.
        static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>
        {
            ["androidx.appcompat.widget.Toolbar"] = typeof(AndroidX.AppCompat.Widget.Toolbar),
            ["com.daimajia.swipe.SwipeLayout"] = typeof(AndroidSwipeLayout.SwipeLayout),
        };

        LayoutInflater()
        {
        }

        public static LayoutInflater From(Context context) => new LayoutInflater();

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = resource switch
            {
                Android.Resource.Layout.SimpleListItem2 => new TwoLineListItem(),
                Android.Resource.Layout.SimpleDropDownItem1Line => new TextView { idName = "text1" },
                _ => Build(ResourceTable.Xml("layout", "Layout", resource)),
            };
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        View Build(XElement element)
        {
            var name = element.Name.LocalName;
            // Other tags (LinearLayout, ImageView) are a plain group, or a plain view when empty.
            if (!classes.TryGetValue(name, out var type))
                type = typeof(View).Assembly.GetType("Android.Widget." + name) ?? typeof(View).Assembly.GetType("Android.Views." + name)
                    ?? (element.HasElements ? typeof(ViewGroup) : typeof(View));
            // A tag that names no known class becomes a plain ViewGroup or View here, whereas
            // Android throws an InflateException for it.
            var view = (View)Activator.CreateInstance(type);

            var (id, idName) = ResourceTable.ViewId(Attr(element, "id"));
            view.id = id;
            view.idName = idName;
            // Only gone is recognized, so an android:visibility of invisible is read as visible,
            // whereas Android hides such a view and keeps its space.
            view.Visibility = Attr(element, "visibility") == "gone" ? ViewStates.Gone : ViewStates.Visible;
            if (view is TextView textView)
            {
                textView.Text = ResourceTable.Text(Attr(element, "text")) ?? string.Empty;
                textView.hint = ResourceTable.Text(Attr(element, "hint"));
            }
            if (view is ViewGroup group)
                foreach (var child in element.Elements())
                    group.AddView(Build(child));
            return view;
        }

        static string Attr(XElement element, string name) => (string)element.Attribute(ResourceTable.AndroidNs + name);
    }
}
