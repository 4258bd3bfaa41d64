/*
 * Media playback contract whose play/pause toggle and stop calls each return a boolean.
 */
namespace AlneDor.Services
{
    public interface IMediaService
    {
        bool Play_Pause(string url);
        bool Stop(bool val);
    }
}
