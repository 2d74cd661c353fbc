// Stand-in for the Android host: the Java.Lang types the app touches (Object as the base of adapter items,
// Tag values and service objects; Class/String/Reflect.Method for Common.GetHostname).
using System;

namespace Java.Lang
{
    public interface ICharSequence
    {
    }

    public class Object
    {
        // Boxed value for objects made from a string or an int (Java's String/Integer).
        internal object value;

        public static implicit operator Object(string value) => value == null ? null : new Object { value = value };
        public static implicit operator Object(int value) => new Object { value = value };
        public static explicit operator int(Object value) => (int)value.value;

        public override string ToString() => value != null ? value.ToString() : base.ToString();
    }

    public sealed class String : Object, ICharSequence
    {
    }

    public sealed class Class : Object
    {
        internal string name;

        public static Class ForName(string className) => new Class { name = className };

        public static Class FromType(Type type) => new Class { name = type.FullName };

        public Reflect.Method GetDeclaredMethod(string name, params Class[] parameterTypes) => new Reflect.Method { declaringClass = this, name = name };
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Method : Java.Lang.Object
    {
        internal Java.Lang.Class declaringClass;
        internal string name;

        public bool Accessible { get; set; }

        // android.os.Build.getString(property) reads a system property and answers "unknown" when it is not set.
        public Java.Lang.Object Invoke(Java.Lang.Object receiver, params Java.Lang.Object[] args)
        {
            if (declaringClass.name == "android.os.Build" && name == "getString" && args.Length == 1)
                return args[0]?.ToString() == "net.hostname" ? System.Net.Dns.GetHostName() : "unknown";
            throw new MissingMethodException(declaringClass.name, name);
        }
    }
}
