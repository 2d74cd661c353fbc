// Stand-in for the Android host: SharedPreferences kept in memory for the life of the device.
using System;
using System.Collections.Generic;

namespace Android.Content
{
    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor Remove(string key);
        void Apply();
    }

    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> files = new Dictionary<string, SharedPreferences>();
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal static SharedPreferences Get(string name)
        {
            lock (files)
            {
                if (!files.TryGetValue(name, out var prefs))
                    files[name] = prefs = new SharedPreferences();
                return prefs;
            }
        }

        internal static void Reset()
        {
            lock (files)
                files.Clear();
        }

        public string GetString(string key, string defValue) => Read(key, defValue);

        public bool GetBoolean(string key, bool defValue) => Read(key, defValue);

        // Like Android, a value stored with another type throws.
        T Read<T>(string key, T defValue)
        {
            lock (values)
            {
                if (!values.TryGetValue(key, out var value))
                    return defValue;
                if (value is T typed)
                    return typed;
                // This stub throws System.InvalidCastException, whereas Xamarin.Android surfaces
                // Java.Lang.ClassCastException, so a catch of the Java type does not see it here.
                throw new InvalidCastException($"java.lang.ClassCastException: {value.GetType().Name} cannot be cast to {typeof(T).Name} (preference \"{key}\")");
            }
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly List<(string key, object value, bool remove)> changes = new List<(string, object, bool)>();

            internal Editor(SharedPreferences prefs)
            {
                this.prefs = prefs;
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                changes.Add((key, value, value == null));
                return this;
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value)
            {
                changes.Add((key, value, false));
                return this;
            }

            public ISharedPreferencesEditor Remove(string key)
            {
                changes.Add((key, null, true));
                return this;
            }

            public void Apply()
            {
                lock (prefs.values)
                {
                    foreach (var (key, value, remove) in changes)
                    {
                        if (remove)
                            prefs.values.Remove(key);
                        else
                            prefs.values[key] = value;
                    }
                }
                changes.Clear();
            }
        }
    }
}
