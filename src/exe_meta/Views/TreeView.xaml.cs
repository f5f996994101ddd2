/*
 * Tree pane code-behind that only builds its XAML and binds the injected TreeViewModel.
 */
using System.Windows.Controls;
using exe_meta.ViewModels;

namespace exe_meta.Views
{
    internal partial class TreeView : UserControl
    {
        public TreeView(TreeViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
