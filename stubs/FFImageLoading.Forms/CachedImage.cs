// Stand-in for FFImageLoading.Forms (no registry serves it): an Image that reports when its
// source has been taken, and FFImageLoading's ImageService for the preload the blog calls.
using System;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public event EventHandler<CachedImageEvents.FinishEventArgs> Finish;

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == SourceProperty.PropertyName && Source != null)
                Finish?.Invoke(this, new CachedImageEvents.FinishEventArgs(Source));
        }
    }

    public static class CachedImageEvents
    {
        public class FinishEventArgs : EventArgs
        {
            public FinishEventArgs(ImageSource source) { Source = source; }
            public ImageSource Source { get; }
        }
    }
}

namespace FFImageLoading
{
    using System.Collections.Generic;

    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();

        /// <summary>Files preloaded so far, by name.</summary>
        public HashSet<string> Preloaded { get; } = new HashSet<string>();

        public TaskParameter LoadFile(string path) => new TaskParameter(this, path);
    }

    public class TaskParameter
    {
        private readonly ImageService service;
        private readonly string path;

        public TaskParameter(ImageService service, string path) { this.service = service; this.path = path; }

        public void Preload() => service.Preloaded.Add(path);
    }
}
