/*
 * Workspace pane code-behind that only builds its XAML and binds the injected WorkSpaceViewModel
 * as DataContext.
 */
using System.Windows.Controls;
using exe_meta.ViewModels;

namespace exe_meta.Views
{
    internal partial class WorkSpaceView : UserControl
    {
        public WorkSpaceView(WorkSpaceViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
