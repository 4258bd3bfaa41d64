/*
 * Reports the current network type from Android's ConnectivityManager, which is fetched once in
 * the constructor. ConnectionType maps a connected active network to WiFi or Mobile and every
 * other case to None. A shared Instance exists alongside any instances the dependency service
 * creates.
 */
[assembly: Xamarin.Forms.Dependency(typeof(AlneDor.Droid.Services.ConnectivityService))]
namespace AlneDor.Droid.Services
{
    // Import namespaces
    using Android.App;
    using Android.Net;
    using AlneDor.Services;

    public class ConnectivityService : IConnectivity
    {
        //Added Singleton implimentation
        public static IConnectivity Instance { get; } = new ConnectivityService();
        
        #region Constructors

        // Instantiate new instance of ConnectivityService
        public ConnectivityService()
        {
            this.m_Manager = (ConnectivityManager)Application.Context.GetSystemService(Application.ConnectivityService);
        }
        #endregion

        #region Properties
        public Connection? ConnectionType
        {
            get
            {
                var network = this.m_Manager.ActiveNetworkInfo;

                // A missing or disconnected network skips the switch, and other connected types
                // such as Ethernet fall through, so the nullable result is never null.
                if (network?.IsConnected == true)
                {
                    switch (network.Type)
                    {
                        case ConnectivityType.Wifi:
                            return Connection.WiFi;
                        case ConnectivityType.Mobile:
                            return Connection.Mobile;
                    } 
                }

                return Connection.None;
            }
        }
        #endregion

        #region Private Fields
        private readonly ConnectivityManager m_Manager;
        #endregion
    }
    
}
