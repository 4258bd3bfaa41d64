/*
 * Keeps a list of announcements in step with a local SQLite store and a remote API, and drives the
 * announcements list and detail pages. The constructor starts by showing the stored, non-deleted
 * rows. LoadItemsCommand then rebuilds the list from the store and merges in the API results,
 * adding new ones and refreshing known ones without losing their local Read and Deleted flags.
 * Opening, push handling and deleting all go through AnnouncementsSelected and the shared list,
 * and push the detail page with this same view model as its context. Deletion is a flag saved in
 * the store, never a removed row.
 */
using FFImageLoading.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using AlneDor.Model;
using AlneDor.Helpers;
using AlneDor.Data.Repositories;
using Plugin.DeviceOrientation;
using Plugin.DeviceOrientation.Abstractions;
using AlneDor.Views;
using AlneDor.Controls;

namespace AlneDor.ViewModels
{
  public class AnnouncementsViewModel : BaseViewModel
  { 
    private CustomObservableCollection<Announcements> _announcementsList;
    private AnnouncementsRepository _announcementsRepository;
    public APIService AnnounceService;
    private Announcements _listViewSelectedItem;

    private Announcements _announcementsSelected;

    /// <summary>
    /// This is computed from the list, so it is raised only by the explicit OnPropertyChanged calls
    /// after the list is replaced or changed.
    /// </summary>
    public bool ShowNoAnnouncementsMessage
    {
      get
      {
        return !AnnouncementsList.Any();
      }
    }

    public Announcements AnnouncementsSelected
    {
      get
      {
        return _announcementsSelected;
      }
      set
      {
        _announcementsSelected = value;
        OnPropertyChanged("AnnouncementsSelected");
      }
    }

    public Announcements ListViewSelectedItem
    {
      get
      {
        return _listViewSelectedItem;
      }
      set
      {
        // A non-null value opens that announcement through OpenSelectedCommand, which reads
        // AnnouncementsSelected, so the field must be set first.
        if (value != null)
        {
          _announcementsSelected = value;
          OpenSelectedCommand.Execute(null);

        }
        // The stored value is always null, and the notification pushes that back to the bound
        // list.
        _listViewSelectedItem = null;
        OnPropertyChanged("ListViewSelectedItem");
      }
    }


    private Command loadItemsCommand;
    public CustomObservableCollection<Announcements> AnnouncementsList
    {
      get
      {
        return _announcementsList;
      }
      set
      {
        _announcementsList = value;
        OnPropertyChanged("AnnouncementsList");
        OnPropertyChanged("ShowNoAnnouncementsMessage");
      }
    }

    public Command LoadItemsCommand
    {
      get
      {
        return loadItemsCommand ?? (loadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand()));
      }
    }

    private Command openSelectedCommand;
    public Command OpenSelectedCommand
    {
      get
      {
        return openSelectedCommand ?? (openSelectedCommand
            = new Command(async () =>
            {
              // The match is by MessageId, so the list's own instance is updated even when
              // AnnouncementsSelected is a different object.
              var itemUpdated = AnnouncementsList.FirstOrDefault(c => c.MessageId == AnnouncementsSelected.MessageId);
              itemUpdated.Read = true;
              AnnouncementsSelected.Read = true;
              itemUpdated.Read = true;
              await _announcementsRepository.Update(itemUpdated);
              // Tells the bound view that this row changed, since setting Read on it alone may not
              // redraw it.
              AnnouncementsList.ReportItemChange(itemUpdated);
              await _current.Navigation.PushAsync(new AnnouncementsDetailPage(this));
            }));
      }
    }

    private Command deleteCommand;

    public Command DeleteCommand
    {
      get
      {
        return deleteCommand ?? (deleteCommand = new Command(async (object item) =>
        {
          // Nothing is changed unless the user picks Delete.
          bool answer = await Application.Current.MainPage.DisplayAlert("Delete Announcement", "Are you sure you want to delete this announcement?", "Delete", "Cancel");
          if (answer)
          {
            var itemSelected = (Announcements)item;
            try
            {
              // A missing match leaves this null; the resulting exception is shown in the catch
              // below, and nothing is deleted.
              var itemToBeDelted = AnnouncementsList.FirstOrDefault(c => c.MessageId == itemSelected.MessageId);
              itemToBeDelted.Deleted = true;
              await _announcementsRepository.Update(itemToBeDelted);
              // The current page is popped before the reload, so the user lands back on the
              // refreshed list.
              await Navigation.PopAsync();
              await ExecuteLoadItemsCommand();
            }
            catch (Exception ex)
            {
              await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }
          }


        }));
      }
    }
    public AnnouncementsViewModel(Page page) : base(page)
    {
      Title = "Announcements";
      Icon = "TabHome";
      AnnounceService = new APIService();
      AnnouncementsList = new CustomObservableCollection<Announcements>();
      // Shares the same database file as the checklist view model.
      _announcementsRepository = new AnnouncementsRepository(DependencyService.Get<AlneDor.Services.IFileHelper>().GetLocalFilePath("TipsSQLite.db3"));
      // Stored rows load in the background, and LoadLocalItems moves the list work onto the main
      // thread.
      Task.Run(async () =>
      {
        await LoadLocalItems();
      });
    }

    private async Task ExecuteLoadItemsCommand()
    {
      // A second call while one is running returns at once without loading.
      if (IsBusy)
        return;

      IsBusy = true;
      try
      {

        AnnounceService.GetAnnouncementsAll();
        AnnouncementsList.Clear();
        var dbResultAnnouncementsList = await _announcementsRepository.GetDbAnnouncements();
        // With an empty store the list stays as the one cleared above. Otherwise assigning a new
        // collection raises both AnnouncementsList and ShowNoAnnouncementsMessage.
        if (dbResultAnnouncementsList.Count() > 0)
          AnnouncementsList = new CustomObservableCollection<Announcements>(dbResultAnnouncementsList.Where(x => !x.Deleted)
            .OrderByDescending(x => x.SentDateUTC)
            .ThenByDescending(x => x.MessageId));
        var apiResult = await AnnounceService.GetAnnouncementsAll();
        foreach (var item in apiResult)
        {
          var storedAnnouncement = dbResultAnnouncementsList.FirstOrDefault(x => x.MessageId == item.MessageId);
          if (storedAnnouncement == null)
          {
            // A new announcement takes its MessageId as its local Id and gets the current time if
            // it has no send date.
            item.Id = item.MessageId;
            if (!item.SentDateUTC.HasValue)
              item.SentDateUTC = DateTime.UtcNow;
            await _announcementsRepository.Add(item);

          }
          else
          {
            // A known announcement keeps its local Id, Read and Deleted values, so a re-sent
            // message is not shown as unread or brought back after deletion.
            item.Deleted = storedAnnouncement.Deleted;
            item.Id = storedAnnouncement.Id;
            item.Read = storedAnnouncement.Read;
            await _announcementsRepository.Update(item);
          }

          // An item is appended if it was never stored, or if it was stored, not deleted and not
          // already listed. For example, stored and deleted gives false, so it stays hidden.
          // Appended items go at the end, after the sorted stored rows.
          if ((!AnnouncementsList.Any(c => c.MessageId == item.MessageId) && (storedAnnouncement != null && !storedAnnouncement.Deleted)) || (storedAnnouncement == null))
            AnnouncementsList.Add(item);
        }
      }
      catch (Exception ex)
      {
        await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
      }
      // This runs after an error too, so the guard above is cleared either way.
      IsBusy = false;
      OnPropertyChanged("ShowNoAnnouncementsMessage");
    }

    public async Task CheckForPushAsync()
    {
      if (!string.IsNullOrEmpty(App.idPush))
      {
        // App.idPush is compared with the MessageId as text.
        Announcements selectedAnnouncementsPush = AnnouncementsList.FirstOrDefault(c => c.MessageId.ToString() == App.idPush);
        if (selectedAnnouncementsPush == null)
          return;

        AnnouncementsSelected = selectedAnnouncementsPush;
        Device.BeginInvokeOnMainThread(async () => { await _current.Navigation.PushAsync(new AnnouncementsDetailPage(this)); });
        // Cleared so the same push opens the detail page only once.
        App.idPush = null;

      }
    }

    private async Task LoadLocalItems()
    {
      Device.BeginInvokeOnMainThread(async () =>
      {
        // Deleted rows stay out, and so do rows a load that finished first has already listed; the
        // rest come newest first, as the full load orders them.
        foreach (var item in (await _announcementsRepository.GetDbAnnouncements()).Where(x => !x.Deleted && !AnnouncementsList.Any(c => c.MessageId == x.MessageId))
          .OrderByDescending(x => x.SentDateUTC).ThenByDescending(x => x.MessageId))
        {
          AnnouncementsList.Add(item);
        }
        OnPropertyChanged("ShowNoAnnouncementsMessage");
        OnPropertyChanged("AnnouncementsList");
      });
    }

    public async Task DeleteMessage(Announcements announcementItem)
    {
      // A soft delete: the row stays in the store with its flag set, and the full load keeps it
      // hidden.
      announcementItem.Deleted = true;
      await _announcementsRepository.Update(announcementItem);
      AnnouncementsList.Remove(announcementItem);
      OnPropertyChanged("ShowNoAnnouncementsMessage");
    }

    public async Task ChangeReadStatus(Announcements announcementItem)
    {
      // Flips Read either way, so the same call marks an item read or unread.
      announcementItem.Read = !announcementItem.Read;
      await _announcementsRepository.Update(announcementItem);
      AnnouncementsList.ReportItemChange(announcementItem);
      var itemUpdated = (await _announcementsRepository.GetItems()).Where(x => x.MessageId == announcementItem.MessageId).FirstOrDefault();
    }
  }
}
