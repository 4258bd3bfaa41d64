/*
 * Audio playback contract: play from a URL with a token, pause, and settable playing state.
 */
namespace AlneDor.Services
{
    public interface IAudioService
    {
        void Play(string url, string token);
        void Pause();
        bool IsPlaying { get; set; }
        string CurrentPodcastUrl { get; set; }
        
    }
}
