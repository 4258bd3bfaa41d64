// Stand-in for Android.Views and Android.Widget on the stand-in device: views inflated from the
// app's own layout XML (found through its Resource class, carried in its package), text views,
// list views fed by an array adapter, toasts, and the window's display rotation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Runtime;
using Android.StandIn;
using Android.Widget;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public int Id { get; set; }

        public T FindViewById<T>(int id) where T : View => (T)Tree.FirstOrDefault(v => v.Id == id);

        /// <summary>This view and every view inside it.</summary>
        internal virtual IEnumerable<View> Tree { get { yield return this; } }
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();

        internal override IEnumerable<View> Tree => base.Tree.Concat(Children.SelectMany(c => c.Tree));
    }

    public class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        public static LayoutInflater FromContext(Context context) => new LayoutInflater();

        public View Inflate(int resource, ViewGroup root)
        {
            var view = Build(AppPackage.Layout(resource).Root);
            if (root == null)
                return view;
            root.Children.Add(view);
            return root;
        }

        static View Build(XElement element)
        {
            View view;
            switch (element.Name.LocalName)
            {
                // The android:text value is kept as written, so @string/name stays literal here,
                // while Android would resolve it to the string resource.
                case "TextView": view = new TextView { Text = (string)element.Attribute(AndroidNs + "text") }; break;
                case "ListView": view = new ListView(); break;
                // Other elements, Button included, become plain ViewGroups here, while Android
                // creates the named class, so a Button is a TextView there.
                default: view = new ViewGroup(); break;
            }
            // A view without android:id gets 0 here, while Android leaves it at View.NO_ID, which
            // is -1.
            view.Id = AppPackage.Id((string)element.Attribute(AndroidNs + "id"));
            if (view is ViewGroup group)
                group.Children.AddRange(element.Elements().Select(Build));
            return view;
        }
    }

    /// <summary>The installed app: the assembly whose Resource class aapt made; its layouts ride in it as Resources/layout/NAME.xml.</summary>
    static class AppPackage
    {
        static Assembly Assembly => AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetCustomAttribute<ResourceDesignerAttribute>()?.IsApplication == true);

        static Type Resources(string kind) =>
            Assembly.GetType(Assembly.GetCustomAttribute<ResourceDesignerAttribute>().FullName, true).GetNestedType(kind);

        internal static XDocument Layout(int id)
        {
            var name = Resources("Layout").GetFields().First(f => (int)f.GetValue(null) == id).Name;
            using (var stream = Assembly.GetManifestResourceStream("Resources/layout/" + name + ".xml"))
                return XDocument.Load(stream);
        }

        /// <summary>"@+id/name" or "@id/name": the id aapt gave that name.</summary>
        internal static int Id(string reference) =>
            reference == null ? 0 : (int)Resources("Id").GetField(reference.Substring(reference.IndexOf('/') + 1)).GetValue(null);
    }

    public enum SurfaceOrientation { Rotation0, Rotation90, Rotation180, Rotation270 }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    public class Display : Java.Lang.Object
    {
        public SurfaceOrientation Rotation => (SurfaceOrientation)(StandInDevice.Rotation % 4);
    }

    class WindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay => new Display();
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        public string Text { get; set; }
    }

    public class AdapterView : ViewGroup
    {
        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(int position) { Position = position; }

            public int Position { get; }
        }
    }

    public class ListView : AdapterView
    {
        public ArrayAdapter Adapter { get; set; }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        /// <summary>
        /// This throws when no adapter is set, while Android's AdapterView returns null then.
        /// </summary>
        public object GetItemAtPosition(int position) => Adapter.GetItem(position);

        /// <summary>The person taps the item at this position.</summary>
        internal void Click(int position) => ItemClick?.Invoke(this, new ItemClickEventArgs(position));
    }

    /// <summary>Shows each object's text in a view inflated from the given layout, whose root is a TextView.</summary>
    public class ArrayAdapter : Java.Lang.Object
    {
        readonly Context context;
        readonly int resource;
        readonly IList objects;

        public ArrayAdapter(Context context, int resource, IList objects)
        {
            this.context = context;
            this.resource = resource;
            this.objects = objects;
        }

        public int Count => objects.Count;

        public object GetItem(int position) => objects[position];

        internal TextView ItemView(int position)
        {
            var view = (TextView)LayoutInflater.FromContext(context).Inflate(resource, null);
            view.Text = objects[position]?.ToString();
            return view;
        }
    }

    public enum ToastLength { Short, Long }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text) { this.text = text; }

        /// <summary>
        /// The duration is ignored here, unlike Android, where a Long toast stays on screen longer
        /// than a Short one.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => StandInDevice.Show("toast " + text);
    }
}
