/*
 * Carries the values a video player needs in one object. Only Url is fixed at construction; the
 * optional parameters default to empty strings, false or null and can still be set afterwards.
 */
using System;

namespace AlneDor.ViewModels
{
    public class ShowVideoPlayerArguments
    {
        public string Url { get; private set; }
        public bool IsLocal { get; set; }

        public string Srt { get; set; }

        public string Token { get; set; }

        public object artwork{ get; set; }
        public string Type { get; set; }

        public ShowVideoPlayerArguments(string url, bool local = false, string srt = "", string token = "",object artwork = null,string type = "")
        {
            Url = url;
            IsLocal = local;
            Srt = srt;
            Token = token;
            this.artwork = artwork;
            Type = type;
        }
    }
}
