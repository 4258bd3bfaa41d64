using FFImageLoading.Forms;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlneDor.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DocumentItem : ContentView
	{
		public DocumentItem()
		{
			InitializeComponent();
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);

			var strOrientation = Plugin.DeviceOrientation.CrossDeviceOrientation.Current.CurrentOrientation.ToString();

			// Matches the orientation by its name, so any other value falls through to zero
			// margin.
			if (strOrientation == "LandscapeFlipped")
			{
				// en iPhone X es el espacio para system bar
				this.template.Margin = new Thickness(25, 0, 0, 0);
			}
			else if (strOrientation == "Landscape")
			{
				// en iPhone X es el espacio para system bar
				this.template.Margin = new Thickness(0, 0, 25, 0);
			}
			else
			{
				// Reset here, or the 25-unit landscape inset would stay after rotating back to
				// portrait.
				this.template.Margin = new Thickness(0, 0, 0, 0);
			}
		}
	}
}
