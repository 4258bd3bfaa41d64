// Stand-in for Xamarin.Forms.Platform.Android on the stand-in device. Forms.Init installs the
// Xamarin.Forms platform services (RuntimePlatform "Android", the device's one main thread,
// timers, a ticker, open-URI as an ACTION_VIEW intent, the app's assemblies for DependencyService
// and the renderers that [assembly: ExportRenderer] registers). FormsAppCompatActivity shows the
// application's pages as they come on screen (IsPlatformEnabled, SendAppearing, renderers for
// their elements), its alerts and action sheets as dialogs on the device, and forwards start,
// sleep and resume. WebViewRenderer draws a Forms WebView with an Android one.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.StandIn;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.WebView), typeof(WebViewRenderer))]

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new PlatformServices(activity);
            Device.Info = new ScreenInfo();
            // The idiom is fixed at Phone in this stub; Xamarin.Forms on Android sets it from the
            // screen, picking Tablet when the narrower side is at least 600 dp.
            Device.SetIdiom(TargetIdiom.Phone);
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// This stub derives from the plain Activity, whereas Xamarin.Forms' FormsAppCompatActivity
    /// derives from AppCompatActivity. It inflates no native views: pages only get their platform
    /// flag, their appearing and disappearing calls and, where registered, a renderer object.
    /// </summary>
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        static readonly object alerts = new object();
        static bool listening;
        // Each page on screen, with the pages it shows in turn (a flyout's two, a navigation page's top).
        readonly Dictionary<Page, Page[]> shown = new Dictionary<Page, Page[]>();
        Application application;
        Page root;
        bool started;

        protected void LoadApplication(Application application)
        {
            this.application = application;
            ListenForAlerts();
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName != nameof(Application.MainPage))
                    return;
                Hide(root);
                Show(root = application.MainPage);
            };
            application.ModalPushed += (s, e) =>
            {
                var stack = application.NavigationProxy.ModalStack;
                Hide(stack.Count > 1 ? stack[stack.Count - 2] : root);
                Show(e.Modal);
            };
            application.ModalPopped += (s, e) =>
            {
                Hide(e.Modal);
                Show(application.NavigationProxy.ModalStack.LastOrDefault() ?? root);
            };
            Show(root = application.MainPage);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!started)
                application?.SendStart();
            started = true;
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            application?.SendResume();
        }

        protected override void OnStop()
        {
            base.OnStop();
            application?.SendSleep();
        }

        // A destroyed activity takes its pages off the screen.
        protected override void OnDestroy()
        {
            Hide(root);
            base.OnDestroy();
        }

        static Page[] Visible(Page page) =>
            page is FlyoutPage flyout ? new[] { flyout.Flyout, flyout.Detail }.Where(p => p != null).ToArray()
            : page is IPageContainer<Page> container && container.CurrentPage != null ? new[] { container.CurrentPage }
            : new Page[0];

        // A page comes on screen with the pages it shows; all of them are on the platform before any appears.
        void Show(Page page)
        {
            if (Attach(page))
                Appear(page);
        }

        bool Attach(Page page)
        {
            if (page == null || shown.ContainsKey(page))
                return false;
            StandInDevice.Show("page " + page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : $" \"{page.Title}\""));
            page.IsPlatformEnabled = true;
            foreach (var child in ((IElementController)page).LogicalChildren)
                Enable(child);
            page.DescendantAdded -= OnDescendantAdded;
            page.DescendantAdded += OnDescendantAdded;
            page.PropertyChanged -= OnPageChanged;
            page.PropertyChanged += OnPageChanged;
            shown[page] = Visible(page);
            foreach (var child in shown[page])
                Attach(child);
            return true;
        }

        void Appear(Page page)
        {
            page.SendAppearing();
            if (shown.TryGetValue(page, out var children))
                foreach (var child in children)
                    Appear(child);
        }

        void Hide(Page page)
        {
            if (page == null || !shown.TryGetValue(page, out var children))
                return;
            shown.Remove(page);
            foreach (var child in children)
                Hide(child);
            page.SendDisappearing();
        }

        void OnPageChanged(object sender, PropertyChangedEventArgs e)
        {
            var page = (Page)sender;
            if (!new[] { "Detail", "Flyout", "Master", "CurrentPage" }.Contains(e.PropertyName) || !shown.TryGetValue(page, out var before))
                return;
            var now = Visible(page);
            shown[page] = now;
            foreach (var gone in before.Except(now))
                Hide(gone);
            foreach (var child in now)
                Show(child);
        }

        void OnDescendantAdded(object sender, ElementEventArgs e) => Enable(e.Element);

        // The elements of a page on screen get their platform (and their renderer); pages get theirs as they are shown.
        static void Enable(Element element)
        {
            if (element is Page)
                return;
            if (element is VisualElement visual && !visual.IsPlatformEnabled)
            {
                visual.IsPlatformEnabled = true;
                Platform.Render(visual);
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                Enable(child);
        }

        static void ListenForAlerts()
        {
            if (listening)
                return;
            listening = true;
            MessagingCenter.Subscribe<Page, AlertArguments>(alerts, Page.AlertSignalName, (page, alert) =>
                Open(alert.Title, alert.Message, new[] { alert.Accept, alert.Cancel }, button => alert.SetResult(button == alert.Accept)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(alerts, Page.ActionSheetSignalName, (page, sheet) =>
                Open(sheet.Title, null, new[] { sheet.Destruction }.Concat(sheet.Buttons).Append(sheet.Cancel), sheet.SetResult));
        }

        static void Open(string title, string message, IEnumerable<string> buttons, Action<string> answer)
        {
            ShownDialog dialog = null;
            dialog = new ShownDialog(title, message, buttons.Where(b => b != null), button =>
            {
                StandInDevice.Close(dialog);
                answer(button);
            });
            StandInDevice.Open(dialog);
        }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }

        void SetElement(VisualElement element);
    }

    public static class Platform
    {
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

        public static IVisualElementRenderer GetRenderer(VisualElement element) => renderers.TryGetValue(element, out var renderer) ? renderer : null;

        /// <summary>Creates the renderer registered for the element's type, when the device has one.</summary>
        internal static void Render(VisualElement element)
        {
            var type = Registrar.Registered.GetHandlerType(element.GetType());
            if (type == null || !typeof(IVisualElementRenderer).IsAssignableFrom(type) || GetRenderer(element) != null)
                return;
            var renderer = (IVisualElementRenderer)Activator.CreateInstance(type);
            renderers.Add(element, renderer);
            renderer.SetElement(element);
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class WebViewRenderer : IVisualElementRenderer
    {
        public WebView Element { get; private set; }

        public global::Android.Webkit.WebView Control { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            Element = (WebView)element;
            OnElementChanged(new ElementChangedEventArgs<WebView>(old, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            if (e.NewElement == null)
                return;
            // This stub makes a bare Android WebView with none of the web clients or settings,
            // such as enabled JavaScript, that the Xamarin.Forms renderer gives it. Load handles
            // only URL and HTML sources, so any other source leaves the control as it was.
            Control = Control ?? new global::Android.Webkit.WebView(Forms.Context);
            e.NewElement.PropertyChanged += (s, a) =>
            {
                if (a.PropertyName == WebView.SourceProperty.PropertyName && s == Element)
                    Load();
            };
            Load();
        }

        void Load()
        {
            if (Element.Source is UrlWebViewSource url)
                Control.LoadUrl(url.Url);
            else if (Element.Source is HtmlWebViewSource html)
                Control.LoadDataWithBaseURL(html.BaseUrl ?? "file:///android_asset/", html.Html, "text/html", "UTF-8", null);
        }
    }

    class PlatformServices : IPlatformServices
    {
        readonly Context context;

        public PlatformServices(Context context) { this.context = context; }

        public bool IsInvokeRequired => !StandInDevice.IsMainThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// This stub always answers Light, whatever the device; Xamarin.Forms on Android reads the
        /// night-mode bits of the current configuration and can answer Dark.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => StandInDevice.Post(action);

        public Ticker CreateTicker() => new MainThreadTicker();

        /// <summary>The loaded assemblies, the app's own among them (its package and what it references).</summary>
        public Assembly[] GetAssemblies()
        {
            foreach (var name in context.GetType().Assembly.GetReferencedAssemblies())
                Assembly.Load(name);
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        // Android's text appearances: small 14, medium 18, large 22 (sp).
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Default:
                    return typeof(Button).IsAssignableFrom(targetElementType) || typeof(Label).IsAssignableFrom(targetElementType) ? 14 : 18;
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 18;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: throw new ArgumentOutOfRangeException(nameof(size));
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await new HttpClient().GetAsync(uri, cancellationToken);
            return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync() : null;
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStore();

        /// <summary>The app's own storage (image cache and the like), a folder in its data folder.</summary>
        class AppStore : IIsolatedStorageFile
        {
            static string At(string path) => Path.Combine(StandInDevice.DataFolder, "isolated", path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(At(path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(At(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(At(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(At(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(new FileStream(At(path), mode, access, share));
        }

        public void OpenUriAction(Uri uri) =>
            context.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.ToString())).SetFlags(ActivityFlags.NewTask));

        public void StartTimer(TimeSpan interval, Func<bool> callback) =>
            Task.Delay(interval).ContinueWith(_ => StandInDevice.Post(() =>
            {
                if (callback())
                    StartTimer(interval, callback);
            }));

        // As on Android, an app doesn't quit itself.
        public void QuitApplication() { }

        // The stand-in draws no native views: they take no room.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
    }

    class MainThreadTicker : Ticker
    {
        Timer timer;

        /// <summary>
        /// Here a thread-pool timer posts a tick to the main thread every 16 ms, starting at once,
        /// whereas Xamarin.Forms on Android ticks with the display's frames through a
        /// ValueAnimator. A tick that is slow to run can let several queue up behind it.
        /// </summary>
        protected override void EnableTimer() => timer = new Timer(_ => StandInDevice.Post(() => SendSignals()), null, 0, 16);

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    class ScreenInfo : DeviceInfo
    {
        /// <summary>
        /// The pixel size is fixed at 1080 by 1920 in this stub, and swapped when Rotation is odd
        /// (a quarter or three-quarter turn); Xamarin.Forms on Android takes it from the display's
        /// real metrics. At the default Density of 2, the scaled size is 540 by 960 upright.
        /// </summary>
        public override Size PixelScreenSize => StandInDevice.Rotation % 2 == 0 ? new Size(1080, 1920) : new Size(1920, 1080);

        public override Size ScaledScreenSize => new Size(PixelScreenSize.Width / ScalingFactor, PixelScreenSize.Height / ScalingFactor);

        public override double ScalingFactor => StandInDevice.Density;
    }

    /// <summary>The device's text styles (Device.Styles), sized as Android's.</summary>
    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            var sizes = new Dictionary<string, double>
            {
                [Device.Styles.TitleStyleKey] = 24, [Device.Styles.SubtitleStyleKey] = 16, [Device.Styles.BodyStyleKey] = 16,
                [Device.Styles.CaptionStyleKey] = 12, [Device.Styles.ListItemTextStyleKey] = 16, [Device.Styles.ListItemDetailTextStyleKey] = 14,
            };
            foreach (var size in sizes)
                resources[size.Key] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = size.Value } } };
            return resources;
        }
    }
}
