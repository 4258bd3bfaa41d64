// Stand-in for Android.App on the stand-in device: the application and its activities (their life
// is driven by StandInDevice), dialogs as they appear on the device's screen, and the app-ops
// manager that answers from the device's notification setting.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.StandIn;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Application : Context
    {
        private static Application context;

        /// <summary>The application's context (one per process).</summary>
        public static Context Context => context ?? (context = new Application());
    }

    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }

        internal void Create()
        {
            OnCreate(null);
            OnStart();
            OnResume();
        }

        internal void Leave()
        {
            OnPause();
            OnStop();
        }

        internal void Return()
        {
            OnRestart();
            OnStart();
            OnResume();
        }

        internal void Destroy() => OnDestroy();
    }

    public class Dialog : Java.Lang.Object
    {
        ShownDialog shown;
        protected string title;

        public Dialog(Context context) { }

        public bool IsShowing => shown != null;

        public void SetTitle(string title) => this.title = title;

        // The stand-in's screen has no back key and no outside to touch: a dialog closes only
        // through its own buttons or Dismiss, whatever these say.
        public void SetCancelable(bool flag) { }
        public void SetCanceledOnTouchOutside(bool cancel) { }

        public void Show()
        {
            if (shown != null)
                return;
            shown = Describe();
            StandInDevice.Open(shown);
        }

        public void Dismiss()
        {
            if (shown == null)
                return;
            StandInDevice.Close(shown);
            shown = null;
        }

        internal virtual ShownDialog Describe() => new ShownDialog(title, null, new string[0], null);
    }

    public class AlertDialog : Dialog
    {
        string message;
        View view;
        string negativeText;
        EventHandler<DialogClickEventArgs> negativeHandler;

        protected AlertDialog(Context context) : base(context) { }

        public void SetMessage(string message) => this.message = message;

        /// <summary>On the screen: its title, its message or the texts of its view, the items of a list in the view and its button.</summary>
        internal override ShownDialog Describe()
        {
            var views = view?.Tree.ToList() ?? new List<View>();
            var list = views.OfType<ListView>().FirstOrDefault();
            var items = list == null ? new List<string>() : Enumerable.Range(0, list.Adapter.Count).Select(i => list.Adapter.ItemView(i).Text).ToList();
            var texts = views.OfType<TextView>().Select(t => t.Text).Where(t => !string.IsNullOrEmpty(t));
            var buttons = negativeText == null ? items : items.Append(negativeText);
            return new ShownDialog(title, message ?? string.Join("\n", texts), buttons, button =>
            {
                if (items.Contains(button))
                    list.Click(items.IndexOf(button));
                else
                {
                    negativeHandler?.Invoke(this, new DialogClickEventArgs(-2));
                    Dismiss();
                }
            });
        }

        public class Builder
        {
            readonly AlertDialog dialog;

            public Builder(Context context) { dialog = new AlertDialog(context); }

            public Builder SetView(View view) { dialog.view = view; return this; }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.negativeText = text;
                dialog.negativeHandler = handler;
                return this;
            }

            public Builder SetCancelable(bool cancelable) { dialog.SetCancelable(cancelable); return this; }

            public AlertDialog Create() => dialog;
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
    }

    public class AppOpsManager : Java.Lang.Object
    {
        // Hidden in Android's SDK; apps reach these by reflection.
        internal const int OP_POST_NOTIFICATION = 11;
        const int ModeAllowed = 0, ModeIgnored = 1;

        internal int CheckOpNoThrow(int op, int uid, string packageName) =>
            op == OP_POST_NOTIFICATION && !StandInDevice.NotificationsAllowed ? ModeIgnored : ModeAllowed;
    }
}
