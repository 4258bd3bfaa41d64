/*
 * Fetches the blog list, marks which entries show a padlock, and navigates to the entry the user
 * picks. The constructor preloads an image and starts GetBlog without awaiting it, and
 * LoadItemsCommand runs the same fetch again. Setting SelectedBlog from the view triggers
 * SelectBlog. SelectBlog either opens BlogDetailView directly or asks for login first, depending
 * on the entry's fileRequiresLogin flag and whether Token is empty. A progress indicator from
 * DependencyService is shown around each navigation.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using AlneDor.Model;
using AlneDor.Services;
using Newtonsoft.Json;
using System.Net.Http;
using Xamarin.Forms;
using AlneDor.View;
using FFImageLoading;

namespace AlneDor.ViewModel
{
    public class BlogViewModel : BaseViewModel
    {
        List<BlogModel> _blogModel;
        public List<BlogModel> blogModel { get { return _blogModel; } set { _blogModel = value; OnPropertyChanged("blogModel"); } }

        Command loadItemsCommand;
        public Command LoadItemsCommand
        {
            get
            {
                // The command is created on first access and then reused, so every binding gets
                // the same instance.
                return loadItemsCommand ?? (loadItemsCommand = new Command(async () => await GetBlog()));
            }
        }

        private BlogModel _BlogModel;
        public BlogModel SelectedBlog
        {
            get { return _BlogModel; }
            set
            {
                _BlogModel = value;
                if (_BlogModel != null)
                {
                    if (!String.IsNullOrEmpty(_BlogModel.id.ToString()))
                    {
                        _BlogModel = value;
                        // SelectBlog is not awaited, so the setter raises its notification before
                        // navigation finishes.
                        SelectBlog();
                    }
                }
                // The notification is raised even when the value is null, so the view can clear
                // its selection.
                OnPropertyChanged("SelectedBlog");
            }
        }

        public bool ShowpadLock { get; set; }

        public BlogViewModel(Page page) : base(page)
        {
           ImageService.Instance.LoadFile("ImageLoading").Preload();
            Title = "Blog";
            GetBlog();

            
        }


        public async Task GetBlog()
        {

            try
            {
                var httpClient = new HttpClient();
                if (Token != "")
                {
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                }
                HttpResponseMessage httpresponse = await httpClient.GetAsync(
                          Helpers.Constants.GetBlogAPI);

                if (httpresponse.IsSuccessStatusCode)
                {
                    var content = await httpresponse.Content.ReadAsStringAsync();
                    // Assigning the whole list raises one change notification; the padlock flags
                    // are then set on the same items in place.
                    blogModel = JsonConvert.DeserializeObject<List<BlogModel>>(content);

                    foreach (var item in blogModel)
                    {
                        // For example, an entry with fileRequiresLogin true and a null or empty
                        // Token gets a padlock; the same entry with a token does not, and an entry
                        // needing no login never does.
                        item.ShowPadLock = item.fileRequiresLogin && string.IsNullOrEmpty(Token);
                    }

                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "something went wrong", "OK");
                }


            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }
        }

        public async Task SelectBlog()
        {
            // There are three outcomes: login required with a token opens the detail view, login
            // required without a token asks for login, and no login required opens the detail
            // view.
            if (_BlogModel.fileRequiresLogin == true)
            {
                if (Token != "")
                {
                    DependencyService.Get<IProgressInterface>().Show("", "Loading");
                    await Task.Delay(150);
                    await _current.Navigation.PushAsync(new BlogDetailView(_BlogModel.id.ToString(), _BlogModel.fileRequiresLogin));
                    DependencyService.Get<IProgressInterface>().Hide();
                }
                else
                {
                    DependencyService.Get<IProgressInterface>().Show("", "Loading");
                    await Task.Delay(150);

                    // Login is awaited first, then BlogPage is pushed instead of the detail view,
                    // so the selected entry's ID is not passed on.
                    await AskForLogin(true);
                    await _current.Navigation.PushAsync(new BlogPage());
                    DependencyService.Get<IProgressInterface>().Hide();
                }
            }
            else
            {
                DependencyService.Get<IProgressInterface>().Show("", "Loading");
                await Task.Delay(150);
                // This passes fileRequiresLogin as false, so BlogDetailViewModel sends its request
                // without a token.
                await _current.Navigation.PushAsync(new BlogDetailView(_BlogModel.id.ToString(), _BlogModel.fileRequiresLogin));
                DependencyService.Get<IProgressInterface>().Hide();
            }
        }
    }
}
