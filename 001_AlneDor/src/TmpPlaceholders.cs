// TEMPORARY compile placeholders: each is replaced by its real class (delete the line when you write yours).
namespace AlneDor.Controls { public class AccordionView : Xamarin.Forms.View { public AccordionView(Xamarin.Forms.DataTemplate t){} public static Xamarin.Forms.BindableProperty ItemsSourceProperty; public Xamarin.Forms.DataTemplate Template; } }
namespace AlneDor.Views { public class EventsPage : Xamarin.Forms.ContentPage {} }
namespace AlneDor.View { public class BlogPage : Xamarin.Forms.ContentPage {} }
namespace AlneDor.Views { public class AnnouncementsDetailPage : Xamarin.Forms.ContentPage { public AnnouncementsDetailPage(AlneDor.ViewModels.AnnouncementsViewModel vm) {} } }
namespace AlneDor.Views { public class ResourcesWatchPage : Xamarin.Forms.ContentPage {} }
namespace AlneDor.Views { public class ResourcesListenPage : Xamarin.Forms.ContentPage {} }
namespace AlneDor.Views { public class ResourcesReadPage : Xamarin.Forms.ContentPage {} }
namespace AlneDor.Views { public class ResourcesListenTranscriptPage : Xamarin.Forms.ContentPage { public ResourcesListenTranscriptPage(string s) {} } }
namespace AlneDor.Views { public class TipsDetailPage : Xamarin.Forms.ContentPage { public TipsDetailPage(AlneDor.Model.Tip t, bool b) {} } }
namespace AlneDor.ViewModels { public class InfoViewModel : BaseViewModel { public InfoViewModel(Xamarin.Forms.Page p) {} } }
