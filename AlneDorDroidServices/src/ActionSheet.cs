using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Forms = Xamarin.Forms.Forms;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using AlneDor.Droid.Services;
using AlneDor.Services;

[assembly: Dependency(typeof(ActionSheet))]

namespace AlneDor.Droid.Services
{
	/// <summary>
	/// Each call replaces the previous TaskCompletionSource and dialog, so only the most recent
	/// sheet's task is completed by the click handlers.
	/// </summary>
	public class ActionSheet : IActionSheet
	{
		//the result from this is a string, so TaskCompetitionSourse of type string
		TaskCompletionSource<string> tcs;
		// container for cancel string
		string strCancel;
		// create an alert dialog object for later use
		private AlertDialog dlg;
		private Activity act;

		/// <summary>
		/// The returned task completes with the tapped item text or with the cancel string. If no
		/// activity is available or building the dialog throws, the task is never completed.
		/// </summary>
		public Task<string> UseActionSheet(Page p, string title, string cancel, params string[] buttons)
		{
			act = (Activity)Forms.Context;
			//clean up from previous runs
			if (tcs != null && tcs.Task.IsCompleted) tcs.Task.Dispose();
			if (dlg != null) dlg = null;
			//create new TaskCompletionSource of type string
			tcs = new TaskCompletionSource<string>();
			// set cancel contactiner for events
			strCancel = cancel;
			try
			{
				if (act != null)
				{
					CreateDialog(title, cancel, buttons);
					// Dismissing happens in the click handlers, not here; until then the task
					// stays pending.
					if (dlg != null) dlg.Show();
				}

			}
			catch (Exception e)
			{
				// The exception is reported on the page, but the task stays pending, so an
				// awaiting caller keeps waiting.
				p.DisplayAlert("Error", e.Message, "OK");
			}
			//return the task, which the platform independant code will wait for
			return tcs.Task;
		}

		//create the native Android action sheet
		private void CreateDialog(string title, string cancel, params string[] buttons)
		{
			AlertDialog.Builder alert = new AlertDialog.Builder(act);
			//create a new view using our custom layout
			LayoutInflater li = LayoutInflater.FromContext(act);
			Android.Views.View dlgView = li.Inflate(Resource.Layout.listDlg, null);
			//The platform independant title cannot be used as it is set 
			//at the time CreateDialog is called. To work around this a 
			//textview is added to the top of our custom listview
			//populate the TextView with the title
			TextView t = dlgView.FindViewById<TextView>(Resource.Id.txt_dialog_title);
			if (t != null) t.Text = title;

			Android.Widget.ListView lv = dlgView.FindViewById<Android.Widget.ListView>(Resource.Id.mylistview);
			if (lv != null)
			{
				//create and populate an ArrayAdapter list
				var adapter = new ArrayAdapter(Forms.Context.ApplicationContext, Resource.Layout.list_item, buttons);
				lv.Adapter = adapter;
				lv.ItemClick += lv_ItemClick;
			}
			//add the customized view to the dialog
			alert.SetView(dlgView);
			// create an event handler if the cancel button is pressed
			alert.SetNegativeButton(cancel, OnCancelClick);
			// Cancel can not be done by pressing outside the dialog
			alert.SetCancelable(false);
			// With cancelling disabled, the only ways to close the sheet are tapping an item or
			// the negative button, so the task always gets a result once the sheet is shown.
			dlg = alert.Create();
		}

		//list view event (when a button is pressed)
		private void lv_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			//cast the sender to a listview
			Android.Widget.ListView lv = sender as Android.Widget.ListView;
			if (lv != null)
			{
				//get the value of the selected button
				string s = lv.GetItemAtPosition(e.Position).ToString();
				//check it is not empty then send back the result and close dialog
				if (!string.IsNullOrEmpty(s))
				{
					// TrySetResult is used so that a second tap after the result is set does not
					// throw.
					tcs.TrySetResult(s);
					dlg.Dismiss();
				}
			}
		}

		//android native actionsheet event (the cancel button, which is displayed at the bottom)
		private void OnCancelClick(object sender, DialogClickEventArgs e)
		{
			//pass back the cancel string and close the dialog
			tcs.TrySetResult(strCancel);
			dlg.Dismiss();
		}
	}
}
