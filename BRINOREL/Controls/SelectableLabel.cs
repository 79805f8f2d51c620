using Xamarin.Forms;

namespace BRINOREL.Controls
{
    /// <summary>
    /// A label whose text the user can select and copy; on the phone a renderer makes it
    /// selectable.
    /// </summary>
    public class SelectableLabel : Label
    {
    }
}
