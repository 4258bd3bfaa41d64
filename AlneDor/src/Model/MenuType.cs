/*
 * Lists eight menu destinations, from Dashboard through Menu, as enum values.
 */
namespace AlneDor.Model
{
    public enum MenuType
    {
        Dashboard, Events, Tips, Download, LeaderBoard, Profile, Media, Menu
    }
}
