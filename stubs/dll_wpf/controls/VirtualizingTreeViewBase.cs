// Stand-in for dll_wpf.controls.VirtualizingTreeViewBase, the maker's tree view-model base:
// root nodes with their children, and events when a node is expanded or selected.
using System.Collections.ObjectModel;
using Prism.Mvvm;

namespace dll_wpf.controls
{
    public class VirtualizingTreeViewBase : BindableBase
    {
        public ObservableCollection<TreeNode> RootNodes { get; } = new ObservableCollection<TreeNode>();

        public void Clear()
        {
            RootNodes.Clear();
        }

        public TreeNode AddRootNodes(string name, bool has_child)
        {
            var node = new TreeNode(this, null, name, has_child);
            RootNodes.Add(node);
            return node;
        }

        protected virtual void ExpandedNodeEvent(TreeNode node)
        {
        }

        protected virtual void SelectedNodeEvent(TreeNode node)
        {
        }

        public class TreeNode : BindableBase
        {
            readonly VirtualizingTreeViewBase Tree;

            internal TreeNode(VirtualizingTreeViewBase tree, TreeNode parent, string name, bool has_child)
            {
                Tree = tree;
                Name = name;
                IsRoot = (parent == null);
                Path = IsRoot ? string.Empty : parent.Path + "/" + name;
                HasDummyChild = has_child;
                if (has_child)
                {
                    // a placeholder, so that the view shows the node as expandable
                    Childs.Add(new TreeNode(tree, this, null, false));
                }
            }

            public string Name { get; }

            public string Path { get; }

            public bool IsRoot { get; }

            public bool HasDummyChild { get; set; }

            public ObservableCollection<TreeNode> Childs { get; } = new ObservableCollection<TreeNode>();

            private bool _IsExpanded;
            public bool IsExpanded
            {
                get { return _IsExpanded; }
                set
                {
                    if (SetProperty(ref _IsExpanded, value))
                    {
                        Tree.ExpandedNodeEvent(this);
                    }
                }
            }

            private bool _IsSelected;
            public bool IsSelected
            {
                get { return _IsSelected; }
                set
                {
                    if (SetProperty(ref _IsSelected, value))
                    {
                        Tree.SelectedNodeEvent(this);
                    }
                }
            }

            public TreeNode AddChild(string name, bool has_child, bool is_selected)
            {
                var node = new TreeNode(Tree, this, name, has_child);
                Childs.Add(node);
                node.IsSelected = is_selected;
                return node;
            }
        }
    }
}
