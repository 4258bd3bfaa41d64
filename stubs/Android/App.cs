// Stand-in for Android.App on the stand-in device: the application and its activities.
namespace Android.App
{
    public class Application : Android.Content.Context
    {
        private static Application context;

        /// <summary>The application's context (one per process).</summary>
        public static Android.Content.Context Context => context ?? (context = new Application());
    }

    public class Activity : Android.Content.Context
    {
    }
}
