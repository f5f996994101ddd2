/*
 * Drives the editor pane for an object node, or for the root when the edit data asks for it. Init
 * checks the node, shows or hides its key name and fills ChildList with the object's members.
 * Renaming the key updates ParamModel, and opening a member by double click or Return publishes
 * RefreshTreeViewEvent so the tree follows. As in the array editor, a refresh published with
 * redraw false sets IsRedrawable false, so the next Init returns without rebuilding.
 */
using dll_wpf.controls;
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
  /// オブジェクト編集画面のビューモデル
  /// </summary>
  class ObjectEditViewModel : BindableBase, IEditViewModel
  {
    #region プロパティ
    /// <summary>
    /// 親モデルオブジェクト
    /// </summary>
    #region ModelData
    /// <summary>
    /// 親モデルオブジェクト
    /// </summary>
    ParamModel Param
    {
      get;
      set;
    }
    #endregion

    /// <summary>
    /// 共有情報
    /// </summary>
    public ShellStatus ShellStatus
    {
      get;
      set;
    }

    /// <summary>
    /// Eventハンドル
    /// </summary>
    IEventAggregator Event
    {
      get;
      set;
    }

    /// <summary>
    /// オブジェクト編集情報
    /// </summary>
    ObjectEditData EditData
    {
      get;
      set;
    }

    /// <summary>
    /// 親か否か
    /// </summary>
    public bool IsRoot
    {
      get;
      set;
    }

    /// <summary>
    /// キー名
    /// </summary>
    public string KeyName
    {
      get
      {
        return Param.GetNodeName(EditData.ParentNodeId, EditData.NodeNo);
      }
      set
      {
        // The node is renamed only if it already has a name and the new one differs. The number is
        // then looked up again under the new name and the last path segment replaced; for example,
        // "/a/b" renamed to "c" becomes "/a/c".
        var check = Param.GetNodeName(EditData.ParentNodeId, EditData.NodeNo);
        if (check != null &&
            check != value &&
            Param.SetNodeName(EditData.ParentNodeId, EditData.NodeNo, value))
        {
          var index = EditData.NodePath.LastIndexOf('/');
          var parent_path = (index > 0 ? EditData.NodePath.Substring(0, index) : string.Empty);
          var no = Param.GetNodeNo(EditData.ParentNodeId, value);
          if (no >= 0)
          {
            EditData.NodeNo = no;
          }
          EditData.NodePath = parent_path + "/" + value;
          // Passing redraw false makes the next Init keep the current pane, so the key box is not
          // rebuilt while it is being edited.
          RefreshTreeNode(parent_path, value, false);
        }
      }
    }
    bool _KeyNameIsFocus = false;
    public bool KeyNameIsFocus
    {
      get
      {
        return _KeyNameIsFocus;
      }
      set
      {
        SetProperty(ref _KeyNameIsFocus, value);
      }
    }

    Visibility _KeyNameVisibility = Visibility.Visible;
    public Visibility KeyNameVisibility
    {
      get
      {
        return _KeyNameVisibility;
      }
      set
      {
        SetProperty(ref _KeyNameVisibility, value);
      }
    }

    /// <summary>
    /// 展開済み判定
    /// </summary>
    bool IsRedrawable { get; set; } = true;
    #endregion

    #region 通常メソッド
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ObjectEditViewModel(ParamModel param, ShellStatus shellStatus, IEventAggregator ea)
    {
      Param = param;
      ShellStatus = shellStatus;
      Event = ea;
      // This editor has no move commands, so its selection callback has nothing to update.
      ChildList = new ChildListView(param, SelectionChangedEvent);
      DoubleClickCommand = new DelegateCommand(DoubleClickExecute);
      KeyDownCommand = new DelegateCommand<object>(KeyDownExecute);
    }

    private void RefreshTreeNode(string node_path, string selected_node_path = null, bool redraw = true)
    {
      IsRedrawable = redraw;
      Event.GetEvent<RefreshTreeViewEvent>().Publish(new RefreshTreeViewArg() { NodePath = node_path, SelectedNodeName = selected_node_path });
    }

    private void SelectionChangedEvent()
    {
    }
    #endregion

    #region 左ペインコントロール
    public ChildListView ChildList
    {
      get;
      set;
    }

    /// <summary>
    /// 展開処理
    /// </summary>
    private void OpenEditView()
    {
      //単一選択判定
      if (ChildList.SelectedIndices.Count != 1)
      {
        return;
      }
      //遷移先の編集情報
      var parent_id = (IsRoot ? 0 : Param.GetNodeId(EditData.ParentNodeId, EditData.NodeNo));
      // The root's members live under node id 0. For any other node, the object's own id is looked
      // up, and a missing id quietly aborts.
      if (parent_id < 0)
      {
        return;
      }
      var child_no = ChildList.SelectedIndices[0];
      //遷移先の名称の取得
      var child_name = Param.GetNodeName(parent_id, child_no);
      if (child_name == null)
      {
        // A member without a name is identified by a name derived from its position. The refresh
        // below uses the default redraw true, so the next Init rebuilds as usual.
        child_name = ArrayNodeNameConverter.NodeNoToNodeName(child_no);
      }

      //選択ノード＋子供の描画
      RefreshTreeNode(EditData.NodePath, child_name);
    }
    #endregion

    #region IEditViewModelメソッド
    /// <summary>関連ビュー遷移等を行う初期化処理
    /// 
    /// 自ビューが遷移可能かを事前に判定し、問題がある場合はfalseを返却する。
    /// scriptの値を編集できない場合は、以下の条件でfalseを返却する。
    ///  オブジェクトでない
    /// </summary>
    /// <param name="data">編集情報
    /// </param>
    /// <returns>
    /// 遷移成功の場合はtrue、遷移失敗の場合はfalse
    /// </returns>
    public bool Init(IEditData data)
    {
      ObjectEditData objdata = data as ObjectEditData;
      // Any other kind of edit data is rejected. Otherwise IsRoot is copied from the data before
      // the redraw check, so it is updated even when Init returns early.
      if (objdata == null)
      {
        return false;
      }
      //親情報の更新
      IsRoot = objdata.IsRoot;

      //==========================================================
      //再描画不要な場合
      //==========================================================
      if (EditData != null &&
          IsRedrawable == false)
      {
        // The one-time skip disarms only when the same node arrives; for any other node it stays
        // armed and Init still reports success.
        if (EditData.ParentNodeId == objdata.ParentNodeId &&
            EditData.NodeNo == objdata.NodeNo)
        {
          IsRedrawable = true;
        }
        return true;
      }
      IsRedrawable = true;

      //==========================================================
      //編集情報の入替え
      //==========================================================
      if (IsRoot == false)
      {
        //親がobjectか判定
        var val = Param.GetValue(objdata.ParentNodeId, objdata.NodeNo);
        // Only a non-root node must hold an object value; the root is accepted without this check.
        if (val == null ||
            val.ValueType != EditValueTypes.aObject)
        {
          return false;
        }
      }
      // EditData is replaced only after the check, so a rejected node leaves the previous one in
      // place.
      EditData = objdata;

      // The key box is hidden for the root and for nodes without a name.
      if (IsRoot == false && KeyName != null)
      {
        KeyNameVisibility = Visibility.Visible;
      }
      else
      {
        KeyNameVisibility = Visibility.Collapsed;
      }
      //key
      //Model向けに通知
      RaisePropertyChanged("KeyName");

      // Resetting to false lets the later true from Focus register as a change.
      KeyNameIsFocus = false;
      //==========================================================
      //子要素のノード変更
      //==========================================================
      var object_id = (IsRoot ? 0 : Param.GetNodeId(objdata.ParentNodeId, objdata.NodeNo));
      // A non-root object whose id cannot be found throws, because its value was just read
      // successfully.
      if (object_id < 0)
      {
        throw new InvalidOperationException();
      }
      ChildList.Init(object_id);
      return true;
    }

    /// <summary>関連ビュー遷移等を行うフォーカス処理
    /// 
    /// 主になし
    /// </summary>
    public void Focus()
    {
      KeyNameIsFocus = true;
    }
    #endregion

    #region DoubleClickCommand
    public DelegateCommand DoubleClickCommand
    {
      get;
    }
    private void DoubleClickExecute()
    {
      OpenEditView();
    }
    #endregion

    #region KeyDownCommand
    public DelegateCommand<object> KeyDownCommand
    {
      get;
    }
    private void KeyDownExecute(object parameter)
    {
      // Only the Return key opens the selected member; every other key is ignored.
      if ((parameter as KeyEventArgs).Key != Key.Return)
      {
        return;
      }
      OpenEditView();
    }
    #endregion
  }
}
