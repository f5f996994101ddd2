/*
 * Supplies the rows of a virtualizing list showing the children of one ParamModel node. Init
 * stores the node id and refreshes the list with the number of children. GetItemEvent then builds
 * the row for a given index from that child's name and value. Each row carries a format-type name
 * and display text, and selection changes are passed to the owner's callback.
 */
using exe_meta.Models;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace exe_meta.ViewModels
{
    /// <summary>
    /// A single row. FormatType holds the name of a ChildListView.FormatType member and Content
    /// holds the display text; Index and IsSelected come from the base item.
    /// </summary>
    public class ChildListItem : dll_wpf.controls.VirtualizingListItemBase
    {
        private string _FormatType;
        public string FormatType
        {
            get { return _FormatType; }
            set
            {
                SetProperty(ref _FormatType, value);
            }
        }

        private string _Content;
        public string Content
        {
            get { return _Content; }
            set
            {
                SetProperty(ref _Content, value);
            }
        }
    }

    class ChildListView : dll_wpf.controls.VirtualizingListViewBase
    {
        public enum FormatType
        {
            @string = 0,
            uint32,
            integer,
            @true,
            @false,
            @null,
            array,
            @object,
            unknown,
        }

        public ChildListView(ParamModel param, Action selection_changed)
        {
            Param = param;
            SelectionChanged = selection_changed;
        }

        private ParamModel Param { get; set; }

        public int NodeId { get; private set; }

        protected Action SelectionChanged { get; set; }

        protected override dll_wpf.controls.VirtualizingListItemBase GetItemEvent(int index)
        {
            // Stays unknown for a child with no value or with a value type not handled below.
            FormatType type = ChildListView.FormatType.unknown;
            string content = null;

            var name = Param.GetNodeName(NodeId, index);
            if (name != null) {
                // Example: a child named "port" with uint32 value 80 gives "Parameter Name: port,
                // Parameter Value: 80". An unnamed element holding "abc" gives just "Parameter
                // Value: abc".
                content = string.Format("Parameter Name: {0}", name);
            }
            else {
                content = string.Empty;
            }

            var value = Param.GetValue(NodeId, index);
            if (value != null) {
                if (value.ValueType == EditValueTypes.aString) {
                    type = ChildListView.FormatType.@string;
                    if (0 < content.Length) {
                        content += ", ";
                    }
                    content += string.Format("Parameter Value: {0}", ((ValueStr)value).Value);
                }
                else if (value.ValueType == EditValueTypes.aUint32) {
                    type = ChildListView.FormatType.uint32;
                    if (0 < content.Length) {
                        content += ", ";
                    }
                    content += string.Format("Parameter Value: {0}", ((ValueUi32)value).Value);
                }
                else if (value.ValueType == EditValueTypes.aInteger) {
                    type = ChildListView.FormatType.integer;
                    if (0 < content.Length) {
                        content += ", ";
                    }
                    content += string.Format("Parameter Value: {0}", ((ValueSi64)value).Value);
                }
                else if (value.ValueType == EditValueTypes.aBoolean) {
                    // Booleans, null, arrays and objects add no value text; only the type tells
                    // them apart, and true and false count as separate types.
                    if (((ValueBool)value).Value) {
                        type = ChildListView.FormatType.@true;
                    }
                    else {
                        type = ChildListView.FormatType.@false;
                    }
                }
                else if (value.ValueType == EditValueTypes.aNull) {
                    type = ChildListView.FormatType.@null;
                }
                else if (value.ValueType == EditValueTypes.aArray) {
                    type = ChildListView.FormatType.array;
                }
                else if (value.ValueType == EditValueTypes.aObject) {
                    type = ChildListView.FormatType.@object;
                }
            }

            // IsSelected is taken from SelectedIndices, so a freshly built row shows the current
            // selection.
            return new ChildListItem
            {
                Index = index,
                IsSelected = SelectedIndices.Contains(index),
                FormatType = type.ToString(),
                Content = content
            };
        }

        protected override int GetIndexEvent(dll_wpf.controls.VirtualizingListItemBase item)
        {
            // Maps a row back to its index for the base list.
            return ((ChildListItem)item).Index;
        }

        protected override void SelectionChangedEvent()
        {
            if (SelectionChanged != null) {
                SelectionChanged();
            }
        }

        /// <summary>
        /// A negative node id, or a negative count from GetNumNodes, gives an empty list. The id is
        /// stored either way and is used by GetItemEvent.
        /// </summary>
        public void Init(int node_id)
        {
            int children = 0;

            NodeId = node_id;
            if (0 <= NodeId) {
                children = Param.GetNumNodes(NodeId);
            }
            Refresh((0 <= children) ? children : 0);
        }
    }
}
