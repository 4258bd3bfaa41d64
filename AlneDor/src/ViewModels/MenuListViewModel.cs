/*
 * Builds a fixed five-entry side menu and, on selection, replaces the master-detail page's detail
 * with a new page of the chosen entry's type. The Selected setter strips the "Blue" suffix from
 * the previous entry's icon and SetDetailPage adds it to the new one, each change reported through
 * ReportItemChange so that row redraws.
 */
using System;
using System.Collections.Generic;
using AlneDor.Helpers;
using AlneDor.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Skeleton;

namespace AlneDor.ViewModels
{
	public class MenuListViewModel : BaseViewModel
	{
		HomeMenuItem _selected;
		HomeMenuItem _lastSelected;


		public CustomObservableCollection<HomeMenuItem> MenuList { get; set; }

		public HomeMenuItem Selected
		{
			get { return _selected; }
			set
			{
				// Only a non-null selection restores the old icon; assigning null keeps the
				// previous entry and its highlighted icon.
				if (_lastSelected is HomeMenuItem && value != null)
				{
					_lastSelected.Icon = _lastSelected.Icon.Replace("Blue", "");
					MenuList.ReportItemChange(_lastSelected);
				}

				_lastSelected = value == null ? _lastSelected : value;
				_selected = value;
				SetDetailPage();
				// SetDetailPage reads Selected, which returns _selected, so it must run before
				// this reset; afterwards the getter returns null and the change notice carries
				// null.
				_selected = null;
				OnPropertyChanged("Selected");
			}
		}

		public MenuListViewModel(MasterDetailPage page) : base(page)
		{

			List<HomeMenuItem> menuItems =
			new List<HomeMenuItem>
			{
				new HomeMenuItem {
					MenuType = MenuType.Dashboard,
					Title = "HOME",
					Icon = "TabHome",
					Type = typeof(Views.AlneDorMainAndroidPage),
					Id = 1
				},
				new HomeMenuItem {
					MenuType = MenuType.Media,
					Title = "RESOURCES",
					Icon = "TabResources",
					Type =  typeof(Views.ResourcesPage),
					Id = 2
				},
				new HomeMenuItem {
					MenuType = MenuType.Tips,
					Title = "TIPS",
					Icon = "TabTips",
					Type =  typeof(Views.TipsPage),
					Id = 5
				},
				new HomeMenuItem {
					MenuType = MenuType.Events,
					Title = "EVENTS",
					Icon = "TabEvents",
					Type =  typeof(Views.EventsPage),
					Id = 3
				},
				new HomeMenuItem {
					MenuType = MenuType.Profile,
					Title = "INFO",
					Icon = "TabInfo",
					Type =  typeof(Views.InfoPage),
					Id = 4
				}
			 };

			MenuList = new CustomObservableCollection<HomeMenuItem>(menuItems);
		}

		void SetDetailPage()
		{

			if (_selected == null)
				return;

			var main = _current as MasterDetailPage;
			// Every selection builds a fresh page through Activator, so each Type listed above
			// needs a public parameterless constructor.
			main.Detail = new NavigationPage((Page)Activator.CreateInstance(Selected.Type))
			{
				BarBackgroundColor = Color.FromHex("#113644")
			};

			main.IsPresented = false;

			// For example "TabTips" becomes "TabTipsBlue", which the next selection turns back
			// into "TabTips" with Replace.
			Selected.Icon = _selected.Icon + "Blue";
			MenuList.ReportItemChange(Selected);
		}
	}
}
