/*
 * Loads one blog post's details over HTTP and exposes the post and its author as bindable
 * properties. The constructor stores the ID and login flag, then starts GetBlogDetails without
 * awaiting it. The properties therefore fill in after construction, and the page picks them up
 * through property-change notifications. GetBlogDetails adds the bearer token only when login is
 * required, appends the ID to the detail endpoint, deserializes the JSON and copies the author out
 * of the model.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using AlneDor.Model;
using AlneDor.Services;
using Newtonsoft.Json;
using AlneDor.View;
using Xamarin.Forms;
using System.Net.Http;

namespace AlneDor.ViewModel
{
    public class BlogDetailViewModel : BaseViewModel
    {
        public string BlogID;
        public bool LoginReq;
        BlogDetailModel _blogDetailModel;
        /// <summary>
        /// The setter raises change notification so that bound views refresh when the asynchronous
        /// load assigns the model.
        /// </summary>
        public BlogDetailModel blogDetailModel { get { return _blogDetailModel; } set { _blogDetailModel = value; OnPropertyChanged("blogDetailModel"); } }
        BlogAuthorEntity _blogAuthorEntity;
        public BlogAuthorEntity blogAuthorEntity { get { return _blogAuthorEntity; } set { _blogAuthorEntity = value; OnPropertyChanged("blogAuthorEntity"); } }
        public BlogDetailViewModel(string ID, bool Login, Page page) : base(page)
        {
            Title = "Blog Detail";
            BlogID = ID;
            LoginReq = Login;
            // The call is not awaited, so the constructor returns before any data arrives;
            // failures inside it surface as alerts rather than exceptions.
            GetBlogDetails();
        }


        public async Task GetBlogDetails()
        {
            try
            {
                var httpClient = new HttpClient();

                // The Authorization header is set only when LoginReq is true, so a post that needs
                // no login is fetched anonymously even if a Token exists.
                if (LoginReq == true)
                {
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                }
                // The URL is plain concatenation: an ID of "42" is appended directly after the
                // text of the endpoint constant.
                HttpResponseMessage httpresponse = await httpClient.GetAsync(
                            Helpers.Constants.GetBlogDetailAPI + BlogID);

                if (httpresponse.IsSuccessStatusCode)
                {
                    try
                    {
                        var content = await httpresponse.Content.ReadAsStringAsync();

                        blogDetailModel = JsonConvert.DeserializeObject<BlogDetailModel>(content);         

                        // Read after deserialization; if the body is null JSON, blogDetailModel is
                        // null, this throws, and the catch shows the error with the author unset.
                        blogAuthorEntity = blogDetailModel.blogAuthorEntity;

                      
                    }
                    catch (Exception ex)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
                    }
                }
                else
                {
                    // A non-success status alerts the user, as network and parse failures do.
                    await Application.Current.MainPage.DisplayAlert("Error", "something went wrong", "OK");
                }


            }
            catch (Exception ex)
            {
                // The outer catch covers failures before a response exists, such as GetAsync
                // throwing on a network error.
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }
        }
    }
}
