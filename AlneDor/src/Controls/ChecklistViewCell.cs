/*
 * Declares an empty ViewCell subtype that adds no members.
 */
using Xamarin.Forms;

namespace AlneDor.Controls
{
	public class ChecklistViewCell : ViewCell
	{
		
	}
}
