// Stand-in for the Android host: options menus, inflated from the app's menu XML.
using System.Collections.Generic;
using System.Linq;
using Android.Content.Res;

namespace Android.Views
{
    public interface IMenuItem
    {
        int ItemId { get; }
        IMenuItem SetEnabled(bool enabled);
    }

    public interface IMenu
    {
        IMenuItem FindItem(int id);
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        internal string idName;
        internal string title;
        internal bool enabled = true;

        public int ItemId { get; internal set; }

        public IMenuItem SetEnabled(bool enabled)
        {
            this.enabled = enabled;
            return this;
        }
    }

    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> items = new List<MenuItem>();

        public IMenuItem FindItem(int id) => items.FirstOrDefault(i => i.ItemId == id);
    }

    // What an activity's options menu lives in when a toolbar is its action bar.
    internal interface IActionBarView
    {
        string Subtitle { get; }
        IMenu Menu { get; }
    }

    public class MenuInflater : Java.Lang.Object
    {
        internal MenuInflater()
        {
        }

        public void Inflate(int menuRes, IMenu menu)
        {
            var target = (Menu)menu;
            // Only direct item children are read, so items inside a group element or a submenu are
            // left out, unlike Android's MenuInflater.
            foreach (var element in ResourceTable.Xml("menu", "Menu", menuRes).Elements("item"))
            {
                var (id, name) = ResourceTable.ViewId((string)element.Attribute(ResourceTable.AndroidNs + "id"));
                target.items.Add(new MenuItem
                {
                    ItemId = id,
                    idName = name,
                    title = ResourceTable.Text((string)element.Attribute(ResourceTable.AndroidNs + "title")),
                    enabled = (string)element.Attribute(ResourceTable.AndroidNs + "enabled") != "false",
                });
            }
        }
    }
}
