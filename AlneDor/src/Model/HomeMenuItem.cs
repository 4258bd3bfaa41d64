/*
 * Menu entry that defaults to the Dashboard menu type. Its Title hides the base virtual Title, so
 * code holding it as BaseModel reads a different property.
 */
using System;

namespace AlneDor.Model
{
    public class HomeMenuItem : BaseModel
    {
        public HomeMenuItem()
        {
            MenuType = MenuType.Dashboard;
        }

        public string Icon { set; get; }

        public MenuType MenuType { set; get; }

        public Type Type { get; set; }

        new public string Title { get; set; }
    }
}
