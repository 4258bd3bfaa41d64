// The app's Android resource ids, as aapt makes them for Resources/layout: its layouts and the
// view ids they declare.
[assembly: Android.Runtime.ResourceDesigner("AlneDor.Droid.Resource", IsApplication = true)]

namespace AlneDor.Droid
{
    public partial class Resource
    {
        public partial class Id
        {
            public const int mylistview = 0x7f080000;
            public const int txt_dialog_title = 0x7f080001;
        }

        public partial class Layout
        {
            public const int listDlg = 0x7f0b0000;
            public const int list_item = 0x7f0b0001;
        }
    }
}
