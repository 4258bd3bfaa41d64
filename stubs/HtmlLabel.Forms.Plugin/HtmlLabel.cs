// Stand-in for HtmlLabel.Forms.Plugin (no registry serves it): a Label whose text is HTML.
using Xamarin.Forms;

namespace LabelHtml.Forms.Plugin.Abstractions
{
    public class HtmlLabel : Label
    {
    }
}
