/*
 * Adds nothing to BaseViewModel; its parameterless constructor sets no title, icon or page.
 */
namespace AlneDor.ViewModels
{
  public class AssaultMapViewModel:BaseViewModel
  {
    public AssaultMapViewModel()
    {
    }
  }
}
