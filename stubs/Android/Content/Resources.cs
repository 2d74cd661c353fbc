// Stand-in for the Android host: the app's resources. Ids come from the app's Resource class
// (Resource.String/Layout/Id/Menu const ints); texts and XML come from its Resources folder
// (values/*.xml, layout/<name>.xml, menu/<name>.xml) copied beside the app's assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();

        public string GetString(int id) => ResourceTable.String(id);

        public string GetText(int id) => ResourceTable.String(id);

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }

    internal static class ResourceTable
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        static Assembly app;
        static Dictionary<int, (string kind, string name)> names;   // id -> Resource.<kind>.<name>
        static Dictionary<string, int> viewIds;                      // Resource.Id: name -> id
        static Dictionary<string, string> strings;

        // The app's assembly (the one holding its Resource class); the device registers it.
        internal static void Register(Assembly assembly)
        {
            lock (typeof(ResourceTable))
            {
                app = assembly;
                names = null;
            }
        }

        static void Load()
        {
            lock (typeof(ResourceTable))
            {
                if (names != null)
                    return;
                var resourceType = app.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("Layout") != null && t.GetNestedType("Id") != null);
                var reverse = new Dictionary<int, (string, string)>();
                var ids = new Dictionary<string, int>();
                foreach (var nested in resourceType.GetNestedTypes())
                    foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral && f.FieldType == typeof(int)))
                    {
                        var id = (int)field.GetRawConstantValue();
                        reverse[id] = (nested.Name, field.Name);
                        if (nested.Name == "Id")
                            ids[field.Name] = id;
                    }
                strings = LoadStrings();
                viewIds = ids;
                names = reverse;
            }
        }

        // A folder of the app (Resources, Assets), copied beside the app's assembly.
        internal static string Directory(string name) => Path.Combine(Path.GetDirectoryName(app.Location), name);

        internal static string String(int id)
        {
            Load();
            if (names.TryGetValue(id, out var entry) && entry.kind == "String" && strings.TryGetValue(entry.name, out var text))
                return text;
            throw new Resources.NotFoundException($"String resource ID #0x{id:x}");
        }

        internal static string String(string name)
        {
            Load();
            return strings.TryGetValue(name, out var text) ? text : throw new Resources.NotFoundException("String resource " + name);
        }

        // An attribute value: "@string/name" is looked up, anything else is taken as it stands.
        internal static string Text(string value)
        {
            if (value == null)
                return null;
            return value.StartsWith("@string/") ? String(value.Substring(8)) : value;
        }

        // "@+id/name" or "@id/name" -> the id from Resource.Id.
        internal static (int id, string name) ViewId(string value)
        {
            if (value == null)
                return (0, null);
            Load();
            var name = value.Substring(value.IndexOf('/') + 1);
            return (viewIds.TryGetValue(name, out var id) ? id : 0, name);
        }

        internal static XElement Xml(string folder, string kind, int id)
        {
            Load();
            if (!names.TryGetValue(id, out var entry) || entry.kind != kind)
                throw new Resources.NotFoundException($"{kind} resource ID #0x{id:x}");
            // Qualified folders such as layout-land or menu-v21 are never consulted here, whereas
            // Android would pick them by device configuration.
            return XDocument.Load(Path.Combine(Directory("Resources"), folder, entry.name + ".xml")).Root;
        }

        static Dictionary<string, string> LoadStrings()
        {
            var result = new Dictionary<string, string>();
            // Only the default values folder is read, so a locale folder such as values-fr is
            // never chosen, whereas Android picks the folder that matches the device language.
            var folder = Path.Combine(Directory("Resources"), "values");
            if (!System.IO.Directory.Exists(folder))
                return result;
            foreach (var file in System.IO.Directory.GetFiles(folder, "*.xml"))
                foreach (var element in XDocument.Load(file).Root.Elements("string"))
                    result[(string)element.Attribute("name")] = Unescape(element.Value);
            return result;
        }

        // Android's string rules: surrounding quotes keep spaces, otherwise runs of white space become one;
        // backslash escapes \n \t \' \" \\ \@ \?.
        static string Unescape(string raw)
        {
            string text = raw.Length >= 2 && raw[0] == '"' && raw[raw.Length - 1] == '"'
                ? raw.Substring(1, raw.Length - 2)
                : Regex.Replace(raw, @"\s+", " ").Trim();
            var sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\\' && i + 1 < text.Length)
                {
                    i++;
                    sb.Append(text[i] == 'n' ? '\n' : text[i] == 't' ? '\t' : text[i]);
                }
                else
                    sb.Append(text[i]);
            }
            return sb.ToString();
        }
    }
}
