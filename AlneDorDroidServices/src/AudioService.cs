/*
 * Streams audio from a URL with a bearer token and remembers how far each URL was listened to, in
 * a repository opened on a local database file. Play looks up any saved record, stops a playing
 * track through Pause, then builds a new MediaPlayer. The player's prepared listener seeks to the
 * saved position and starts playback, and its completion listener resets that position. Pause
 * records the current position and releases the player. Both listeners write back into the shared
 * AudioService through its public player, IsPlaying and CurrentPodcastUrl members.
 */
using System;
using Android.Media;
using Java.Lang;
using AlneDor.Data.Repositories;
using AlneDor.Droid.Services;
using AlneDor.Model;
using AlneDor.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(AudioService))]

namespace AlneDor.Droid.Services
{
    /// <summary>
    /// Runs when playback reaches the end. The player no longer counts as playing (so a later Pause
    /// doesn't save the end as the position), the saved position goes back to zero so the next play
    /// starts from the beginning, then "Stop" is broadcast.
    /// </summary>
    public class CompletionListener : Java.Lang.Object, MediaPlayer.IOnCompletionListener
    {
        private AudioService _audioService;
        private Audio currentItem;
        public void OnCompletion(MediaPlayer mp)
        {
            _audioService.IsPlaying = false;
            if (currentItem != null)
            {
                _audioService.SaveListeningItem(_audioService.CurrentPodcastUrl,0);
            }
            MessagingCenter.Send("", "Stop");
        }
        public CompletionListener(AudioService audioService,Audio item)
        {
            currentItem = item;
            _audioService = audioService;
        }
    }
    /// <summary>
    /// Called by MediaPlayer once PrepareAsync finishes. A URL with no stored record has a null
    /// item, so playback starts from zero.
    /// </summary>
    public class Onprepared : Java.Lang.Object, MediaPlayer.IOnPreparedListener
    {
        AudioService _audioService;
        Audio currentItem;
        public Onprepared(AudioService audioService, Audio audio)
        {
            _audioService = audioService;
            currentItem = audio;
        }
        public void OnPrepared(MediaPlayer mp)
        {
            if (currentItem != null)
            {
                // TimeListening holds what Pause saved from CurrentPosition in milliseconds, so a
                // stored 90000 resumes 90 seconds in.
                _audioService._player.SeekTo((int)(currentItem.TimeListening));
            }
            _audioService._player.Start();
            _audioService.IsPlaying = true;
        }
    }
    public class AudioService : IAudioService
    {
        public MediaPlayer _player;
        public bool IsPlaying { get; set; }
        public string CurrentPodcastUrl { get; set; }
        System.Collections.Generic.Dictionary<string, string> headers;
        AudioRepository audioRepostory;
        public void Pause()
        {
            if (_player == null)
                return;
            // The position is read before Stop and Dispose, since the player can't be queried
            // after it is released.
            int current = _player.CurrentPosition;
            _player.Stop();
            _player.Dispose();
            IsPlaying = false;
            SaveListeningItem(CurrentPodcastUrl, current);
        }

        public async void Play(string url,string token)
        {
            // The repository is created on the first Play and then reused; SaveListeningItem
            // depends on it, so Play must run before any save.
            audioRepostory = audioRepostory??new AudioRepository(DependencyService.Get<IFileHelper>().GetLocalFilePath("TipsSQLite.db3"));
            // Null for a URL never saved, which makes both listeners skip their seek or reset.
            var currentItem = await audioRepostory.GetByUrl(url);
            var uri = Android.Net.Uri.Parse(url);
            var headers = new System.Collections.Generic.Dictionary<string, string>();
            // Sent with the stream request so the server receives the bearer token.
            headers.Add("Authorization", "Bearer " + token);
            // A track still playing is stopped and released first, keeping its position.
            if (IsPlaying)
                Pause();
            _player = new MediaPlayer();
            await _player.SetDataSourceAsync(global::Xamarin.Forms.Forms.Context, uri, headers);
            _player.SetOnPreparedListener(new Onprepared(this, currentItem));
            _player.SetOnCompletionListener(new CompletionListener(this,currentItem));
            // Preparation runs in the background; playback begins only in Onprepared, not here.
            _player.PrepareAsync();
            // Pause and CompletionListener save positions under this URL.
            CurrentPodcastUrl = url;
        }

        /// <summary>
        /// Adds a new Audio record for an unknown URL, otherwise updates the stored one. This is
        /// async void, so callers can't await the write.
        /// </summary>
        public async void SaveListeningItem(string url,double timeListen)
        {
            var item = await audioRepostory.GetByUrl(url);
            if (item == null)
            {
                var audio = new Audio {Url=url,TimeListening=timeListen };
               
                await audioRepostory.Add(audio);
            }
            else
	        {
                item.TimeListening = timeListen;
                await audioRepostory.Update(item);
            }

        }
    }
}
