/*
 * Describes one publication, video or podcast plus view state such as download, transcript and
 * padlock flags. Date builds a label from the parts of publishedDate, and ImageThumb supplies a
 * placeholder image name chosen by type until a real thumbnail is assigned.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace AlneDor.Model
{
    public class Document
    {
        public int id { get; set; }
        public string name { get; set; }
        public string subject { get; set; }

        public string description { get; set; }
        public string length { get; set; }
        public PublishedDate publishedDate { get; set; }
        public string type { get; set; }
        public bool fileRequiresLogin { get; set; }
        public List<File> file { get; set; }
        public List<Image> image { get; set; }
        public List<string> topic { get; set; }
        public List<object> author { get; set; }
        public List<string> keyword { get; set; }

        bool _showTranscriptButton;
        public bool ShowTranscriptButton
        {
            get => _showTranscriptButton;
            set => _showTranscriptButton = value;
        }



        public bool ShowDowload { get; set; }
        public bool DownLoading { get; set; }

        public bool TranscriptIsDownloading { get; set; }
        /// <summary>
        /// Derived from TranscriptIsDownloading, so the two flags cannot disagree.
        /// </summary>
        public bool TranscriptIsNotDownloading => !TranscriptIsDownloading;

        public bool IsLocal { get; set; }
        public string ImageDownload { get; set; }

        /// <summary>
        /// Picks the most specific label the fields allow, testing quarter first, then month, then
        /// day: a quarter above 0 wins even if month and day are set, e.g. quarter 3 gives "Q3" and
        /// the year. Month 0 gives the year alone, day 0 gives month name and year, and a full set
        /// gives month name, day, comma and year. A null publishedDate or year 0 gives an empty
        /// string. Month names follow the current culture, and a month or day outside the calendar
        /// makes the DateTime constructor throw.
        /// </summary>
        public string Date
        {
            get
            {
                if (publishedDate != null && publishedDate.year != 0)
                {
                    if (publishedDate.quarter > 0)
                        return $"Q{publishedDate.quarter} {publishedDate.year}";

                    if (publishedDate.month == 0)
                        return $"{publishedDate.year}";

                    if (publishedDate.day == 0)
                        return $"{new DateTime(publishedDate.year, publishedDate.month, 1).ToString("MMMM yyyy")}";

                    return $"{new DateTime(publishedDate.year, publishedDate.month, publishedDate.day).ToString("MMMM d, yyyy")}";
                }
                else
                    return string.Empty;
            }
        }

        object _imageTumb;
        
        

        public object ImageThumb
        {
            
            get
            {
               
                 // A placeholder name is chosen on the first read while nothing is set:
                 // Publication, Video and Podcast map to their placeholder names and any other
                 // type to an empty string. That empty string is cached too, so changing type
                 // later picks no new placeholder; setting null through the setter lets it be
                 // chosen again.
                 if (_imageTumb == null)
                    _imageTumb = type == "Publication" ? "AppDocumentThumbnailPlaceholder" : type == "Video" ? "AppVideoThumbnailPlaceholder" : type == "Podcast" ? "AppPodcastThumbnailPlaceholder" : "";
                return _imageTumb;
            }
            set
            {
                _imageTumb = value;
            }
        }

        public string localPreview { get; set; }

        public string PodcastPlay { get; set; } = "PodcastPlay";

        public object OpenDocument { get; set; }
        public object ShowTranscript { get; set; }
        public object DownLoadDocument { get; set; }

        public bool ShowPadLock { get; set; }
        /// <summary>
        /// Always the opposite of ShowPadLock.
        /// </summary>
        public bool CanPresent => !ShowPadLock;

        public object MemoryImage { get; set; }

        public string CurrentImage { get; set; }
        
    }

    /// <summary>
    /// Date treats 0 in quarter, month or day as that part being absent, and year 0 as no date at
    /// all.
    /// </summary>
    public class PublishedDate
    {
        public int year { get; set; }
        public int month { get; set; }
        public int day { get; set; }
        public int quarter { get; set; }
    }
}
