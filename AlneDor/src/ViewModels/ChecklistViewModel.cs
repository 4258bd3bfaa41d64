/*
 * Shows a checklist of sections and their items stored in the local SQLite file, in an accordion
 * view added to the page's LayoutCheckList layout. Sections load on the main thread into Items,
 * which the accordion binds to, and into Checklist as heading groups. A tick arrives as a
 * CheckItem message, goes through SelectedItem to MakeSelected, and flips, saves and re-icons that
 * item. SaveSection messages save a section, and Reset unchecks every item in Checklist.
 */
using AlneDor.Controls;
using AlneDor.Data.Repositories;
using AlneDor.Helpers;
using AlneDor.Model;
using AlneDor.Services;
using System;
using System.Linq;
using Xamarin.Forms;

namespace AlneDor.ViewModels
{
  public class ChecklistViewModel : BaseViewModel
  {
    private CustomObservableCollection<Grouping<ChecklistHeading, ChecklistItems>> checklist = new CustomObservableCollection<Grouping<ChecklistHeading, ChecklistItems>>();

    /// <summary>
    /// Neither this setter nor the Items setter raises a change, so a replaced collection must be
    /// announced by hand, as the load does for Items.
    /// </summary>
    public CustomObservableCollection<Grouping<ChecklistHeading, ChecklistItems>> Checklist { get => checklist; set => checklist = value; }

    private ChecklistItems _selectedItem;
    private ChecklistItemsRepository _checklistItemsRepository;
    private CkeckListSectionsRepository _ckeckListSectionsRepository;
    private CustomObservableCollection<ChecklistSections> items = new CustomObservableCollection<ChecklistSections>();

    public ChecklistItems SelectedItem
    {
      get
      {
        return _selectedItem;
      }
      set
      {
        // The field is set first because MakeSelected reads it. MakeSelected runs up to its first
        // await before returning, and the Update argument is taken by then, so clearing the field
        // on the next line does not affect the save.
        _selectedItem = value;
        if (value != null)
          MakeSelected();
        _selectedItem = null;
        OnPropertyChanged("SelectedItem");
      }
    }
    public Command ResetCommand { get; set; }
    public CustomObservableCollection<ChecklistSections> Items { get => items; set => items = value; }

    public ChecklistViewModel(Page current) : base(current)
    {
      Title = "Checklist";
      Icon = "TabHome";
      ResetCommand = new Command(() =>
      {

        Reset();
      });
      var dbPath = DependencyService.Get<AlneDor.Services.IFileHelper>().GetLocalFilePath("TipsSQLite.db3");
      _ckeckListSectionsRepository = new CkeckListSectionsRepository(dbPath);
      _checklistItemsRepository = new ChecklistItemsRepository(dbPath);
      // Queued to the main thread, so it runs after the constructor and after BuildList has bound
      // the accordion to the first, empty Items.
      Device.BeginInvokeOnMainThread(async () =>
      {
        var sections = await _ckeckListSectionsRepository.GetSections();
        Items = new CustomObservableCollection<ChecklistSections>(sections);
        // This notification is what makes the accordion pick up the new collection.
        OnPropertyChanged("Items");
        sections.ForEach(x =>
        {
          var group = new Grouping<ChecklistHeading, ChecklistItems>(new ChecklistHeading() { Heading = x.title, ImageSource = x.iconSource }, x.items);
          Checklist.Add(group);
          this.Checklist.ReportItemChange(group);
        });

      });
      // The page must contain a StackLayout with this name before BuildList runs.
      elementList = (StackLayout)current.FindByName("LayoutCheckList");
      MessagingCenter.Subscribe<object>(this, "CheckItem", (args) =>
      {
        SelectedItem = (ChecklistItems)args;

      });
      MessagingCenter.Subscribe<ChecklistSections>(this, "SaveSection", async (args) =>
      {

        await _ckeckListSectionsRepository.Update(args);
      });
      BuildList();
      // Only the CheckItem subscription is removed when the page disappears, and it is made again
      // when the page appears. SaveSection stays subscribed.
      _current.Disappearing += _current_Disappearing;
      _current.Appearing += _current_Appearing;

    }

    private void _current_Disappearing(object sender, EventArgs e)
    {
      MessagingCenter.Unsubscribe<object>(this, "CheckItem");
    }

    private void _current_Appearing(object sender, EventArgs e)
    {
      // The one made in the constructor is replaced, so a tick still toggles once.
      MessagingCenter.Unsubscribe<object>(this, "CheckItem");
      MessagingCenter.Subscribe<object>(this, "CheckItem", (args) => SelectedItem = (ChecklistItems)args);
    }

    private void BuildList()
    {
      // Clearing first means a repeat call swaps the accordion rather than adding a second one.
      elementList.Children.Clear();
      var dataTemplate = new DataTemplate(typeof(DefaultTemplate));
      view = new AccordionView(dataTemplate);
      view.SetBinding(AccordionView.ItemsSourceProperty, "Items", BindingMode.TwoWay);
      // The section template binds to the section's title, iconSource and items members by these
      // exact names.
      view.Template.SetBinding(AccordionSectionView.TitleProperty, "title");
      view.Template.SetBinding(AccordionSectionView.ImageIconProperty, "iconSource");
      view.Template.SetBinding(AccordionSectionView.ItemsSourceProperty, "items");
      view.BindingContext = this;
      elementList.Children.Add(view);
    }
    AccordionView view;

    private StackLayout elementList;

    private void Reset()
    {
      Checklist.ForEach(x =>
      {
        // Each item is unchecked, its save is started, and its icon is told to refresh.
        x.ForEach(async c =>
        {
          c.isChecked = false;
          await _checklistItemsRepository.Update(c);
          MessagingCenter.Send<ChecklistItems>(c, "SetIconSource");
        });
        this.Checklist.ReportItemChange(x);
      });
    }

    private async void MakeSelected()
    {
      if (_selectedItem == null)
        return;
      // The flip happens even when no loaded section holds the item; the icon message and save do
      // not.
      _selectedItem.isChecked = !_selectedItem.isChecked;
      // Matching is by reference, so only item instances from the loaded sections count.
      var sectionFound = Items.FirstOrDefault(c => c.items.FirstOrDefault(x => x == _selectedItem) != null);
      if (sectionFound != null)
      {
        MessagingCenter.Send<ChecklistItems>(this._selectedItem, "SetIconSource");
        await _checklistItemsRepository.Update(_selectedItem);
      }
    }
    /// <summary>
    /// Empties both tables in the store but leaves Items and Checklist in memory as they are.
    /// </summary>
    public async void DeleteCheckList()
    {
      await _ckeckListSectionsRepository.DeleteAll();
      await _checklistItemsRepository.DeleteAll();
    }
  }
}
