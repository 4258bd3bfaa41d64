/*
 * Names four content categories: events, podcasts, videos and documents.
 */
namespace AlneDor.Helpers
{
    public enum APIDataTypes
    {
        Events,
        Podcasts,
        Videos,
        Documents
    }
}
