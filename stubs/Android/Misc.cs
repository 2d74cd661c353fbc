// Stand-in for the Android host: small pieces the app names (framework resource ids, the camera permission,
// GeneratedEnum, ICU decimal symbols) and the namespaces it imports without using a type from them.
using System;
using System.Globalization;

namespace Android
{
    public sealed class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
        }
    }

    // Framework resources (android.R).
    public sealed class Resource
    {
        public static class Attribute
        {
            public const int AlertDialogIcon = 16843605;
        }

        public static class Layout
        {
            public const int SimpleListItem2 = 17367044;
            public const int SimpleDropDownItem1Line = 17367050;
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.Icu.Text
{
    public class DecimalFormatSymbols : Java.Lang.Object
    {
        public char DecimalSeparator => CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
    }
}

// Imported by the app, no type used.
namespace Android.Media { internal static class NamespaceOnly { } }
namespace Android.Graphics { internal static class NamespaceOnly { } }
namespace Android.Graphics.Drawables { internal static class NamespaceOnly { } }
namespace Android.Views.Animations { internal static class NamespaceOnly { } }
namespace Plugin.Permissions { internal static class NamespaceOnly { } }
