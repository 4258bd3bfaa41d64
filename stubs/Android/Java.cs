// Stand-in for Mono.Android's Java side on the stand-in device: Java.Lang.Object (the base of the
// Android objects), Java reflection over the stand-in's own classes ("android.app.AppOpsManager"
// names Android.App.AppOpsManager, its method "checkOpNoThrow" CheckOpNoThrow), Java.IO.File,
// and Android.Runtime's JavaCast and resource designer attribute.
using System;
using System.Linq;
using System.Reflection;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public Class Class => new Class(GetType());

        public virtual void Dispose() { }
    }

    public sealed class String : Object { }

    public sealed class Integer : Object
    {
        public static Class Type { get; } = new Class(typeof(int));
    }

    public sealed class Class : Object
    {
        const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        readonly System.Type type;

        internal Class(System.Type type) { this.type = type; }

        public static Class ForName(string className) =>
            new Class(typeof(Class).Assembly.GetType(string.Join(".", className.Split('.').Select(Capitalized)), true));

        /// <summary>
        /// Matches by name and parameter count only, and includes non-public methods; Java's
        /// getMethod matches the exact parameter types, finds only public methods and throws
        /// NoSuchMethodException when none fits.
        /// </summary>
        public Reflect.Method GetMethod(string name, params Class[] parameterTypes) =>
            new Reflect.Method(type.GetMethods(Members).Single(m => m.Name == Capitalized(name) && m.GetParameters().Length == parameterTypes.Length));

        /// <summary>
        /// A missing field gives a Field wrapping null here, where Java throws
        /// NoSuchFieldException.
        /// </summary>
        public Reflect.Field GetDeclaredField(string name) => new Reflect.Field(type.GetField(name, Members | BindingFlags.DeclaredOnly));

        static string Capitalized(string name) => char.ToUpperInvariant(name[0]) + name.Substring(1);
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Method : Object
    {
        readonly MethodInfo method;

        internal Method(MethodInfo method) { this.method = method; }

        public object Invoke(object receiver, params object[] args) => method.Invoke(receiver, args);
    }

    public sealed class Field : Object
    {
        readonly FieldInfo field;

        internal Field(FieldInfo field) { this.field = field; }

        public int GetInt(object obj) => Convert.ToInt32(field.GetValue(field.IsStatic ? null : obj));
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = System.IO.Path.GetFullPath(path); }

        public string AbsolutePath { get; }
    }
}

namespace Android.Runtime
{
    public static class Extensions
    {
        public static T JavaCast<T>(this Java.Lang.Object instance) where T : class => (T)(object)instance;
    }

    /// <summary>Names the app's Resource class (the ids aapt gives its resources); its package carries its layouts.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }

        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}
