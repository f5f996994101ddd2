/*
 * List editor code-behind shared by array and object editors: key presses and left double-clicks
 * go to whichever of the two view models is the DataContext, and an array view model can ask the
 * view to select a list row.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using dll_wpf.controls;
using exe_meta.ViewModels;
using Prism.Interactivity.InteractionRequest;

namespace exe_meta.Views
{
    internal partial class ChildListEditView : UserControl
    {
        public ChildListEditView()
        {
            InitializeComponent();
        }

        void View_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Detaching from the previous array view model stops it from moving this list's
            // selection after the DataContext changes.
            if (e.OldValue is ArrayEditViewModel old_array)
            {
                old_array.SelectListViewItemRequest.Raised -= SelectListViewItem;
            }
            if (e.NewValue is ArrayEditViewModel new_array)
            {
                new_array.SelectListViewItemRequest.Raised += SelectListViewItem;
            }
        }

        void SelectListViewItem(object sender, InteractionRequestedEventArgs e)
        {
            List.SelectedIndex = ((SelectListViewItemNotification)e.Context).Index;
            // Runs the requester's callback once the row is selected.
            e.Callback();
        }

        void List_KeyDown(object sender, KeyEventArgs e)
        {
            // Any other DataContext, including null, drops the key.
            if (DataContext is ArrayEditViewModel array)
            {
                array.KeyDownCommand.Execute(e);
            }
            else if (DataContext is ObjectEditViewModel obj)
            {
                obj.KeyDownCommand.Execute(e);
            }
        }

        void List_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicks with the right or middle button do nothing.
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }
            if (DataContext is ArrayEditViewModel array)
            {
                array.DoubleClickCommand.Execute();
            }
            else if (DataContext is ObjectEditViewModel obj)
            {
                obj.DoubleClickCommand.Execute();
            }
        }
    }
}
