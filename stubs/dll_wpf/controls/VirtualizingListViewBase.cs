// Stand-in for dll_wpf.controls.VirtualizingListViewBase, the maker's list view-model base:
// items made by the derived class, and the selected indices, which follow each item's IsSelected.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Prism.Mvvm;

namespace dll_wpf.controls
{
    public class VirtualizingListItemBase : BindableBase
    {
        internal VirtualizingListViewBase List { get; set; }

        public int Index { get; set; }

        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (SetProperty(ref _IsSelected, value) && (List != null))
                {
                    List.ItemSelectionChanged(this);
                }
            }
        }
    }

    public abstract class VirtualizingListViewBase : BindableBase
    {
        public ObservableCollection<VirtualizingListItemBase> Items { get; } = new ObservableCollection<VirtualizingListItemBase>();

        public List<int> SelectedIndices { get; } = new List<int>();

        public void Refresh(int count)
        {
            SelectedIndices.Clear();
            Items.Clear();
            for (int index = 0; index < count; index++)
            {
                var item = GetItemEvent(index);
                item.List = this;
                Items.Add(item);
            }
            SelectionChangedEvent();
        }

        internal void ItemSelectionChanged(VirtualizingListItemBase item)
        {
            var index = GetIndexEvent(item);
            SelectedIndices.Remove(index);
            if (item.IsSelected)
            {
                SelectedIndices.Add(index);
            }
            SelectionChangedEvent();
        }

        protected abstract VirtualizingListItemBase GetItemEvent(int index);

        protected abstract int GetIndexEvent(VirtualizingListItemBase item);

        protected abstract void SelectionChangedEvent();
    }
}
