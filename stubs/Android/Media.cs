// Stand-in for Android.Media.MediaPlayer on the stand-in device. It reads the media (a file, or a
// url fetched with the given headers), takes its length from the MPEG audio (Layer III) frame
// header, and plays without sound: the position advances with the clock while playing, and
// playback completes at the media's length. Listeners run on the main thread, as on Android.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using Android.StandIn;

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        public interface IOnPreparedListener { void OnPrepared(MediaPlayer mp); }

        public interface IOnCompletionListener { void OnCompletion(MediaPlayer mp); }

        static readonly int[] Mpeg1Kbps = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
        static readonly int[] Mpeg2Kbps = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };

        Android.Net.Uri uri;
        IDictionary<string, string> headers;
        IOnPreparedListener prepared;
        IOnCompletionListener completion;
        int duration, position;
        DateTime? playingSince;
        int run; // each start, seek or stop begins a new run; a finished run's completion does nothing

        public Task SetDataSourceAsync(Context context, Android.Net.Uri uri, IDictionary<string, string> headers)
        {
            this.uri = uri;
            this.headers = headers;
            return Task.CompletedTask;
        }

        public void SetOnPreparedListener(IOnPreparedListener listener) => prepared = listener;

        public void SetOnCompletionListener(IOnCompletionListener listener) => completion = listener;

        public void PrepareAsync() => Task.Run(async () =>
        {
            try
            {
                duration = Length(await Read());
                StandInDevice.Post(() => prepared?.OnPrepared(this));
            }
            catch (Exception e)
            {
                StandInDevice.Show($"media player can't play {uri}: {e.Message}");
            }
        });

        /// <summary>Milliseconds from the start.</summary>
        public int CurrentPosition => playingSince == null
            ? position
            : Math.Min(duration, position + (int)(DateTime.UtcNow - playingSince.Value).TotalMilliseconds);

        public void SeekTo(int msec)
        {
            bool playing = playingSince != null;
            playingSince = null;
            position = Math.Max(0, Math.Min(msec, duration));
            if (playing)
                Start();
        }

        public void Start()
        {
            position = CurrentPosition;
            playingSince = DateTime.UtcNow;
            int thisRun = ++run;
            StandInDevice.Show($"media player plays {uri} from {position} ms of {duration} ms");
            Task.Delay(duration - position).ContinueWith(_ => StandInDevice.Post(() =>
            {
                if (thisRun != run)
                    return;
                position = duration;
                playingSince = null;
                completion?.OnCompletion(this);
            }));
        }

        public void Stop()
        {
            position = CurrentPosition;
            playingSince = null;
            run++;
            StandInDevice.Show($"media player stops {uri} at {position} ms");
        }

        public override void Dispose()
        {
            playingSince = null;
            run++;
        }

        async Task<byte[]> Read()
        {
            string scheme = uri.Scheme, text = uri.ToString();
            if (scheme == null || scheme == "file")
                return File.ReadAllBytes(scheme == null ? text : new System.Uri(text).LocalPath);
            using (var client = new HttpClient())
            using (var request = new HttpRequestMessage(HttpMethod.Get, text))
            {
                foreach (var header in headers ?? new Dictionary<string, string>())
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                var response = await client.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsByteArrayAsync();
            }
        }

        /// <summary>Milliseconds of constant-bit-rate MPEG audio: its bits over the bit rate in the first frame's header.</summary>
        static int Length(byte[] data)
        {
            int i = 0;
            if (data.Length > 10 && data[0] == 'I' && data[1] == 'D' && data[2] == '3')
                i = 10 + (data[6] << 21 | data[7] << 14 | data[8] << 7 | data[9]); // skip the ID3v2 tag
            if (i + 2 >= data.Length || data[i] != 0xFF || (data[i + 1] & 0xE6) != 0xE2)
                throw new NotSupportedException("not MPEG audio Layer III");
            bool mpeg1 = (data[i + 1] & 0x18) == 0x18;
            int kbps = (mpeg1 ? Mpeg1Kbps : Mpeg2Kbps)[data[i + 2] >> 4];
            return (int)((data.Length - i) * 8L / kbps);
        }
    }
}
