/*
 * Contract for showing an action sheet on a page, returning a string asynchronously.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlneDor.Services
{
    public interface IActionSheet
    {
        Task<string> UseActionSheet(Page p, string title, string cancel, params string[] buttons);
    }
}
