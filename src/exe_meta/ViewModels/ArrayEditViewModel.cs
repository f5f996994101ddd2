/*
 * Drives the editor pane for an array node in the parameter model. Init checks that the node,
 * addressed by parent id and number, holds an array, shows its key name and fills ChildList with
 * its elements. Renaming the key, moving an element up or down, and opening an element by double
 * click or Return all work against ParamModel, then publish RefreshTreeViewEvent so the tree
 * follows. IsRedrawable links RefreshTreeNode to Init: a refresh published with redraw false makes
 * the next Init return early without rebuilding the pane.
 */
using exe_meta.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Windows;
using System.Windows.Input;

namespace exe_meta.ViewModels
{
      /// <summary>
      /// Identifies the array node to edit by its number NodeNo under the node ParentNodeId. It
      /// also carries the node's slash-separated path, which is used for tree refreshes and
      /// renames.
      /// </summary>
      class ArrayEditData : IEditData
      {
            public int  NodeNo       { get; set; }
            public int  ParentNodeId { get; set; }
            public string NodePath   { get; set; }
      }

      class ArrayEditViewModel : BindableBase, IEditViewModel
      {
            /// <summary>
            /// Raised after a successful move so the view selects the moved element at its new
            /// index.
            /// </summary>
            public Prism.Interactivity.InteractionRequest.InteractionRequest<Prism.Interactivity.InteractionRequest.INotification> SelectListViewItemRequest { get; } = new Prism.Interactivity.InteractionRequest.InteractionRequest<Prism.Interactivity.InteractionRequest.INotification>();

            /// <summary>
            /// RefreshTreeNode clears this when redraw is false. Init then skips its rebuild and
            /// sets it back to true once it is called for the same node.
            /// </summary>
            private bool IsRedrawable { get; set; } = true;

            public ArrayEditViewModel(ParamModel param, ShellStatus shellStatus, IEventAggregator ea)
            {
                  Param = param;
                  ShellStatus = shellStatus;
                  Event = ea;
                  // The list calls SelectionChangedEvent on every selection change, and that
                  // method re-evaluates whether the move commands can run.
                  ChildList = new ChildListView(param, SelectionChangedEvent);
                  MoveUpCommand   = new DelegateCommand(MoveUpExecute, MoveUpCanExecute);
                  MoveDownCommand = new DelegateCommand(MoveDownExecute, MoveDownCanExecute);
                  DoubleClickCommand = new DelegateCommand(DoubleClickExecute);
                  KeyDownCommand = new DelegateCommand<object>(KeyDownExecute);
            }

            private ParamModel Param { get; set; }

            public ShellStatus ShellStatus { get; set; }

            private IEventAggregator Event { get; set; }

            private ArrayEditData EditData { get; set; }

            public string KeyName
            {
                  get
                  {
                        // Returns null when the node has no name; Init hides the key field in that
                        // case.
                        return Param.GetNodeName(EditData.ParentNodeId, EditData.NodeNo);
                  }
                  set
                  {
                        // The node is renamed only if it already has a name and the new one
                        // differs. On success the number is looked up again under the new name and
                        // used if it is found, and the last path segment is replaced.
                        var current_name = Param.GetNodeName(EditData.ParentNodeId, EditData.NodeNo);
                        if ((current_name != null)&&(current_name != value)) {
                              if (Param.SetNodeName(EditData.ParentNodeId, EditData.NodeNo, value)) {
                                    var index = EditData.NodePath.LastIndexOf('/');
                                    // Example: "/a/b" gives index 2, so the parent is "/a" and
                                    // renaming to "c" gives "/a/c". For "/b" the index is 0, so
                                    // the parent is empty and the result is "/c".
                                    string parent_path = (index <= 0) ? string.Empty : EditData.NodePath.Substring(0, index);
                                    var param_index = Param.GetNodeNo(EditData.ParentNodeId, value);
                                    if (0 <= param_index) {
                                          EditData.NodeNo = param_index;
                                    }
                                    EditData.NodePath = parent_path +"/"+ value;
                                    // Passing redraw false makes the next Init return without
                                    // rebuilding the pane, so the key box being edited is kept.
                                    RefreshTreeNode(parent_path, value, false);
                              }
                        }
                  }
            }

            private bool _KeyNameIsFocus;
            public bool KeyNameIsFocus
            { 
                  get { return _KeyNameIsFocus; }
                  set
                  {
                        SetProperty(ref _KeyNameIsFocus, value);
                  }
            }

            private Visibility _KeyNameVisibility;
            public Visibility KeyNameVisibility
            {
                  get { return _KeyNameVisibility; }
                  set
                  {
                        SetProperty(ref _KeyNameVisibility, value);
                  }
            }

            public ChildListView ChildList { get; set; }

            /// <summary>
            /// Publishes a tree refresh below node_path, naming the child to select, and records
            /// whether the next Init should rebuild.
            /// </summary>
            private void RefreshTreeNode(string node_path, string selected_node_path = null, bool redraw = true)
            {
                  IsRedrawable = redraw;
                  Event.GetEvent<RefreshTreeViewEvent>().Publish(new RefreshTreeViewArg() { NodePath = node_path, SelectedNodeName = selected_node_path });
            }

            private void SelectionChangedEvent()
            {
                  MoveUpCommand.RaiseCanExecuteChanged();
                  MoveDownCommand.RaiseCanExecuteChanged();
            }

            private void OpenEditView()
            {
                  // Opening works only with exactly one selected element. The array's own node id
                  // is looked up first because the child's name is stored under it.
                  if (ChildList.SelectedIndices.Count != 1) {
                        return;
                  }

                  var child_node_id = Param.GetNodeId(EditData.ParentNodeId, EditData.NodeNo);
                  if (child_node_id < 0) {
                        return;
                  }
                  var child_index = ChildList.SelectedIndices[0];
                  var child_node_name = Param.GetNodeName(child_node_id, child_index);
                  if (child_node_name == null) {
                        // An element without a name is identified to the tree by a name derived
                        // from its position.
                        child_node_name = ArrayNodeNameConverter.NodeNoToNodeName(child_index);
                  }
                  RefreshTreeNode(EditData.NodePath, child_node_name, true);
            }

            public bool Init(IEditData data)
            {
                  // Returns false for edit data of another kind, and below for a node that does
                  // not hold an array value.
                  var edit_data = data as ArrayEditData;
                  if (edit_data == null) {
                        return false;
                  }

                  // While the skip is armed, Init reports success without touching the pane. It
                  // disarms only when the same node arrives; any other node leaves it armed for
                  // the following call.
                  if (EditData != null) {
                        if (IsRedrawable == false) {
                              if ((EditData.ParentNodeId == edit_data.ParentNodeId)
                              && (EditData.NodeNo == edit_data.NodeNo)) {
                                    IsRedrawable = true;
                              }
                              return true;
                        }
                  }
                  // This line is also reached on the first call, when EditData is still null.
                  IsRedrawable = true;

                  var node_value = Param.GetValue(edit_data.ParentNodeId, edit_data.NodeNo);
                  if ((node_value == null)
                  || (node_value.ValueType != EditValueTypes.aArray)) {
                        return false;
                  }
                  // EditData is replaced only after the type check, so a rejected node leaves the
                  // previous one displayed.
                  EditData = edit_data;
                  if (KeyName != null) {
                        KeyNameVisibility = Visibility.Visible;
                  }
                  else {
                        KeyNameVisibility = Visibility.Collapsed;
                  }
                  // KeyName is computed from EditData and has no backing field, so its change must
                  // be raised explicitly.
                  RaisePropertyChanged(nameof(KeyName));
                  // Resetting to false lets the later true from Focus register as a change.
                  KeyNameIsFocus = false;

                  var array_node_id = Param.GetNodeId(edit_data.ParentNodeId, edit_data.NodeNo);
                  if (array_node_id < 0) {
                        // The node was just read as an array, so a missing id is thrown as an
                        // error instead of returning false.
                        throw new InvalidOperationException();
                  }
                  ChildList.Init(array_node_id);

                  return true;
            }

            public void Focus()
            {
                  KeyNameIsFocus = true;
            }

            public DelegateCommand MoveUpCommand { get; }
            private void MoveUpExecute()
            {
                  // Requires exactly one selected element that is not the first. Example: selected
                  // index 3 is renumbered to 2.
                  if (ChildList.SelectedIndices.Count != 1 || 0 == ChildList.SelectedIndices[0]) {
                        return;
                  }
                  var index = ChildList.SelectedIndices[0] - 1;

                  if (Param.RenumberNode(ChildList.NodeId, ChildList.SelectedIndices[0], index)) {
                        // After a successful renumber, the list is reinitialized from the model so
                        // its rows show the new order.
                        var array_node_id = Param.GetNodeId(EditData.ParentNodeId, EditData.NodeNo);
                        if (array_node_id < 0) {
                              throw new InvalidOperationException();
                        }
                        ChildList.Init(array_node_id);
                        
                        // The moved element is reselected at its new index, so repeated moves keep
                        // acting on it.
                        SelectListViewItemRequest.Raise(new dll_wpf.controls.SelectListViewItemNotification { Index = index });
                        RefreshTreeNode(EditData.NodePath);
                  }
            }

            private bool MoveUpCanExecute()
            {
                  // Uses the same condition as MoveUpExecute, so the command is disabled exactly
                  // when executing it would do nothing.
                  if (ChildList.SelectedIndices.Count != 1 || 0 == ChildList.SelectedIndices[0]) {
                        return false;
                  }
                  else {
                        return true;
                  }
            }

            public DelegateCommand MoveDownCommand { get; }
            private void MoveDownExecute()
            {
                  // Example: with 5 items and index 4 selected, 4 + 1 equals the count, so nothing
                  // moves. With index 2 selected, it is renumbered to 3.
                  if (ChildList.SelectedIndices.Count != 1 || ChildList.Items.Count == ChildList.SelectedIndices[0]+1) {
                        return;
                  }
                  var index = ChildList.SelectedIndices[0] + 1;

                  if (Param.RenumberNode(ChildList.NodeId, ChildList.SelectedIndices[0], index)) {
                        var array_node_id = Param.GetNodeId(EditData.ParentNodeId, EditData.NodeNo);
                        if (array_node_id < 0) {
                              throw new InvalidOperationException();
                        }
                        ChildList.Init(array_node_id);
                        
                        SelectListViewItemRequest.Raise(new dll_wpf.controls.SelectListViewItemNotification { Index = index });
                        RefreshTreeNode(EditData.NodePath);
                  }
            }

            private bool MoveDownCanExecute()
            {
                  if (ChildList.SelectedIndices.Count != 1 || ChildList.Items.Count == ChildList.SelectedIndices[0] + 1) {
                        return false;
                  }
                  else {
                        return true;
                  }
            }

            public DelegateCommand DoubleClickCommand { get; }
            private void DoubleClickExecute()
            {
                  OpenEditView();
            }

            public DelegateCommand<object> KeyDownCommand { get; }
            private void KeyDownExecute(object parameter)
            {
                  var e = parameter as KeyEventArgs;
                  // Only the Return key opens the selected element; every other key is ignored.
                  if (e.Key != Key.Return) {
                        return;
                  }
                  OpenEditView();
            }
      }
}
