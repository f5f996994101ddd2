// Stand-in for dll_wpf.controls.SelectListViewItemNotification: asks a list view to select the row at Index.
using Prism.Interactivity.InteractionRequest;

namespace dll_wpf.controls
{
    public class SelectListViewItemNotification : Notification
    {
        public int Index { get; set; }
    }
}
