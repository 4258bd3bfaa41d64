/*
 * Selects among three dialog styles: default, custom or default confirmation.
 */
namespace AlneDor.Model
{
    public enum AlertType
    {
        Default,
        Custom,
        DefaultConfirmation
    }
}
