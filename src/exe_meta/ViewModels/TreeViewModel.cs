/*
 * Drives a lazily filled tree of ParamModel nodes. A node marked with a dummy child gets its
 * children from the model when it is expanded or refreshed. Selecting a node publishes
 * InitWorkSpaceViewEvent with edit data chosen by the node's value, and stores the path that the
 * context menu acts on. Delete and add commands change the model, then rebuild the affected node's
 * children and select the result. InitTreeViewEvent and RefreshTreeViewEvent are handled on the UI
 * thread.
 */
using dll_wpf.controls;
using exe_meta.Models;
using Prism.Commands;
using Prism.Events;
using System;
using System.Windows;

namespace exe_meta.ViewModels
{
  /// <summary>
  /// フォルダツリー画面のビューモデル
  /// </summary>
  internal class TreeViewModel : VirtualizingTreeViewBase
  {
    #region inner

    #region Message
    /// <summary>
    /// Text of the Yes/No confirmation shown before a delete.
    /// </summary>
    public const string MSG_CODE_I_UI_NODE_REMOVE = "Do you really delete the selected parameter?";  // 選択した設定を削除してもいいですか
    #endregion

    #endregion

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
    /// Null until a node is selected. An empty path resolves to the root in GetTreeNode, and Delete
    /// refuses it.
    /// </summary>
    string _SelectedNodePath = null;
    /// <summary>
    /// ノード選択中のパス
    /// </summary>
    private string SelectedNodePath
    {
      get
      {
        return _SelectedNodePath;
      }
      set
      {
        // Command availability depends on this path, so the view is told to re-query only when the
        // path actually changes.
        if (SetProperty(ref _SelectedNodePath, value))
        {
          //ノードパス変更時にビュー向けに通知
          ContextMenuCommand.RaiseCanExecuteChanged();
        }
      }
    }
    #endregion

    #region 通常メソッド
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public TreeViewModel(ParamModel param, ShellStatus shellStatus, IEventAggregator ea)
    {
      Param = param;
      ShellStatus = shellStatus;
      Event = ea;
      // Handlers run on the UI thread because they change bound tree nodes.
      Event.GetEvent<InitTreeViewEvent>().Subscribe(Init, ThreadOption.UIThread);
      Event.GetEvent<RefreshTreeViewEvent>().Subscribe(Refresh, ThreadOption.UIThread);
      // The command parameter is expected to be a TreeViewContextMenuType; Execute and CanExecute
      // ignore anything else.
      ContextMenuCommand = new DelegateCommand<object>(ContextMenuExecute, ContextMenuCanExecute);
    }

    /// <summary>
    /// ツリービューの初期化
    /// </summary>
    private void Init()
    {
      // The tree is rebuilt with a single root. Model id 0 is asked for the root's child count,
      // which decides whether the root gets an expand marker.
      Clear();
      var num = Param.GetNumNodes(0);
      var root = AddRootNodes(Param.RootNodeName(), num > 0);
      root.IsExpanded = true;
      root.IsSelected = true;
    }

    /// <summary>
    /// ツリービューの再描画
    /// </summary>
    private void Refresh(RefreshTreeViewArg arg)
    {
      //==========
      // 引数の妥当性チェック
      //==========
      if (arg == null ||
          arg.NodePath == null)
      {
        // An empty NodePath means the root; a null NodePath is ignored.
        return;
      }
      //==========
      // ルートノードの妥当性チェック
      //==========
      if (RootNodes.Count == 0)
      {
        return;
      }

      //==========
      // ルートノードの取得
      //==========
      TreeNode node = RootNodes[0];

      //==========
      // ルートノードの取得
      //==========
      if (node != null)
      {
        // The root is rebuilt when it is the target, passing the selection, or when it was never
        // built, passing no selection; otherwise it is only walked through.
        if (arg.NodePath.Length == 0 || node.HasDummyChild)
        {
          //ルートまたはハンドルがダミーの場合
          RefreshTreeNode(node, arg.NodePath.Length == 0 ? arg.SelectedNodeName : null);
          node.HasDummyChild = false;
        }
        node.IsExpanded = true;
      }
      //==========
      // ターゲットノードの取得
      //==========
      if (arg.NodePath.Length > 0)
      {
        char[] split = new char[] { '/' };
        // The path is walked by name: "/a/b" becomes ["a","b"]. If a segment is not found, the
        // walk stops quietly.
        string[] paths = arg.NodePath.TrimStart(split).Split(split);
        int index = 0;
        foreach (var path in paths)
        {
          TreeNode child = null;
          foreach (var target in node.Childs)
          {
            if (target.Name == path)
            {
              child = target;
              break;
            }
          }
          if (child == null)
          {
            return;
          }
          node = child;
          // The last segment is always rebuilt. An earlier segment is rebuilt only if it was never
          // built. Each rebuild is given the requested selection name.
          if (++index == paths.Length || node.HasDummyChild)
          {
            RefreshTreeNode(node, arg.SelectedNodeName);
            node.HasDummyChild = false;
          }
          node.IsExpanded = true;
        }
      }
    }

    /// <summary>
    /// 指定ノードパスに存在するノードを返却
    /// </summary>
    /// <param name="node_path">ノードのパス
    /// </param>
    /// <returns>ノードオブジェクト
    /// 取得できなかった場合はnull
    /// </returns>
    private TreeNode GetTreeNode(string node_path)
    {
      //==========
      // ルートノードの妥当性チェック
      //==========
      if (RootNodes.Count == 0)
      {
        // The path resolves from the root: null or "" gives the root, "/a/b" gives root, then a,
        // then b, and a missing segment gives null.
        return null;
      }

      //==========
      // ルートノードの取得
      //==========
      TreeNode node = RootNodes[0];

      //==========
      // ターゲットノードの取得
      //==========
      if (node_path != null && node_path.Length > 0)
      {
        char[] split = new char[] { '/' };
        node_path = node_path.TrimStart(split);
        string[] paths = node_path.Split(split);
        foreach (var path in paths)
        {
          TreeNode child = null;
          foreach (var target in node.Childs)
          {
            if (target.Name == path)
            {
              child = target;
              break;
            }
          }
          if (child == null)
          {
            return null;
          }
          node = child;
        }
      }
      return node;
    }

    /// <summary>
    /// ノード情報を現在のモデル情報で更新する
    /// </summary>
    /// <param name="node">更新するノード
    /// </param>
    /// <param name="selected_node_name">更新後に選択する子ノード名
    /// </param>
    private void RefreshTreeNode(TreeNode node, string selected_node_name)
    {
      // Children are replaced only when the model has an id for the node's path; a negative id
      // leaves the node untouched.
      if (node == null)
      {
        return;
      }
      //パラメータの描画
      var type_id = Param.GetNodeId(node.Path);
      if (type_id >= 0)
      {
        var parent_id = 0;
        //親ノードの親ノードの取得
        var object_no = Param.GetNodeNo(node.Path, ref parent_id);
        //親ノードの取得
        var val = Param.GetValue(parent_id, object_no);
        //親がarrayなら子ノード名は0から
        var isarray = (val != null && val.ValueType == EditValueTypes.aArray);

        //子ノードをいったん削除
        node.Childs.Clear();

        //Modelから値を取得
        var num_type = Param.GetNumNodes(type_id);
        // Children are named by index for arrays or by model name otherwise. Null names are
        // skipped, and a child gets an expand marker only when it has nodes of its own.
        for (var i = 0; i < num_type; i++)
        {
          var name = (isarray ? ArrayNodeNameConverter.NodeNoToNodeName(i) : Param.GetNodeName(type_id, i));
          if (name != null)
          {
            var num = 0;
            var value_id = Param.GetNodeId(type_id, i);
            if (value_id >= 0)
            {
              num = Param.GetNumNodes(value_id);
            }
            // The child whose name matches selected_node_name is created selected, which is how a
            // new or renamed node ends up selected.
            node.AddChild(name, num > 0, (selected_node_name != null && name == selected_node_name));
          }
        }
      }
    }

    /// <summary>
    /// ノード展開イベント
    /// </summary>
    /// <param name="node">カレントノード
    /// </param>
    protected override void ExpandedNodeEvent(TreeNode node)
    {
      // 未構築または強制的に再描画なら、下位ノードの情報を更新する
      if (node.HasDummyChild)
      {
        // The dummy flag is cleared after building, so each node is filled from the model once
        // unless a refresh rebuilds it.
        RefreshTreeNode(node, null);
        node.HasDummyChild = false;
      }
    }

    /// <summary>
    /// ノード選択イベント
    /// </summary>
    /// <param name="node">カレントノード
    /// </param>
    protected override void SelectedNodeEvent(TreeNode node)
    {
      // Only selection is handled; deselection is ignored.
      if (node.IsSelected)
      {
        if (!node.IsRoot)
        {
          //編集画面情報の取得
          var no = 0;
          var parent_id = 0;
          // A negative number means the path is not in the model, and nothing is published.
          no = Param.GetNodeNo(node.Path, ref parent_id);
          if (no >= 0)
          {
            IEditData editdata = null;
            //valueがobjectもしくはarrayの場合は表示先を変更する
            if (Param.GetNodeId(parent_id, no) >= 0)
            {
              var val = Param.GetValue(parent_id, no);
              if (val != null)
              {
                if (val.ValueType == EditValueTypes.aArray)
                {
                  editdata = new ArrayEditData()
                  {
                    NodeNo = no,
                    ParentNodeId = parent_id,
                    NodePath = node.Path
                  };
                }
                else if (val.ValueType == EditValueTypes.aObject)
                {
                  editdata = new ObjectEditData()
                  {
                    NodeNo = no,
                    ParentNodeId = parent_id,
                    NodePath = node.Path
                  };
                }
              }
            }
            else
            {
              editdata = new ParamEditData()
              {
                NodeNo = no,
                ParentNodeId = parent_id,
                NodePath = node.Path
              };
            }
            //画面の遷移
            Event.GetEvent<InitWorkSpaceViewEvent>().Publish(editdata);
          }
        }
        else
        {
          // The root opens the start page or the root object, as ShellStatus decides.
          if (ShellStatus.IsDispStartPage)
          {
            //スタートページに遷移
            Event.GetEvent<InitWorkSpaceViewEvent>().Publish(new StartPageData());
          }
          else
          {
            //ルートmetaに遷移
            Event.GetEvent<InitWorkSpaceViewEvent>().Publish(new ObjectEditData() { IsRoot = true });
          }
        }
        //現在の選択パスの保持
        SelectedNodePath = node.Path;
      }
    }
    #endregion

    #region ContextMenuCommand
    /// <summary>
    /// コンテキストメニューのコマンド
    /// </summary>
    public DelegateCommand<object> ContextMenuCommand
    {
      get;
    }

    /// <summary>
    /// コンテキストメニューのコマンド処理
    /// </summary>
    /// <param name="type">情報種別
    /// </param>
    private void ContextMenuExecute(object type)
    {
      TreeViewContextMenuType target;
      if (type is TreeViewContextMenuType)
      {
        target = (TreeViewContextMenuType)type;
      }
      else
      {
        return;
      }
      // There is nothing to act on until a node has been selected.
      if (SelectedNodePath == null)
      {
        return;
      }
      switch (target)
      {
        case TreeViewContextMenuType.Delete:
          {
            //ノードの削除
            if (MessageBox.Show(MSG_CODE_I_UI_NODE_REMOVE,
                                ShellStatus.AppName,
                                MessageBoxButton.YesNo,
                                MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
              return;
            }
            var parent_id = 0;
            var object_no = Param.GetNodeNo(SelectedNodePath, ref parent_id);
            // The node is removed from the model first. If the model refuses, the tree is left
            // unchanged.
            if (Param.RemoveNode(parent_id, object_no) == false)
            {
              return;
            }
            //削除できた場合は親ノードを更新する。
            var parent_path = string.Empty;
            // The parent path is derived: "/a/b" gives "/a", and "/a" gives index 0 and the root.
            var index = SelectedNodePath.LastIndexOf("/");
            if (index > 0)
            {
              parent_path = SelectedNodePath.Substring(0, index);
            };
            var node = GetTreeNode(parent_path);
            if (node != null)
            {
              // The parent's children are rebuilt so the deleted node disappears.
              RefreshTreeNode(node, null);
              node.HasDummyChild = false;
              node.IsExpanded = true;
            }
          }
          break;
        case TreeViewContextMenuType.AddArray:
        case TreeViewContextMenuType.AddObject:
        case TreeViewContextMenuType.AddOtherParam:
        default:
          {
            //ノードの追加
            var type_id = Param.GetNodeId(SelectedNodePath);
            if (type_id >= 0)
            {
              var num = Param.GetNumNodes(type_id);
              var parent_id = 0;
              //親ノードの親ノードの取得
              var object_no = Param.GetNodeNo(SelectedNodePath, ref parent_id);
              //親ノードの取得
              var val = Param.GetValue(parent_id, object_no);
              //親がarrayなら子ノード名は0から
              var isarray = (val != null && val.ValueType == EditValueTypes.aArray);

              //追加するIEditValueのデータ種別を決定
              string newname = null;
              IValue newvalue = null;
              switch (target)
              {
                case TreeViewContextMenuType.AddArray:
                  newname = "newArray";
                  newvalue = new ValueArray();
                  break;
                case TreeViewContextMenuType.AddObject:
                  newname = "newObject";
                  newvalue = new ValueObject();
                  break;
                case TreeViewContextMenuType.AddOtherParam:
                  newname = "newParam";
                  newvalue = new ValueStr() { Value = "" };
                  break;
              }

              int i;
              string chknewname = null;
              // Object children try "newParam", then "newParam1", "newParam2" and so on, until
              // AddNode accepts one. Array children pass a null name to AddNode. Their display
              // name is the index equal to the current child count, so with 3 elements the new one
              // is named by index 3.
              for (i = 0; i < int.MaxValue; i++)
              {
                //配列の場合は親ノードの子ノード数で名称を決定する
                chknewname = (isarray ? ArrayNodeNameConverter.NodeNoToNodeName(num >= 0 ? num : 0) : (i == 0 ? newname : $"{newname}{i}"));
                //ノードの追加
                if (Param.AddNode(type_id, (isarray ? null : chknewname), newvalue))
                {
                  break;
                }
                //配列の場合は子ノード名が変わらないため再試行しない
                if (isarray)
                {
                  // An array element's name does not change between tries, so a refused add is not
                  // retried.
                  throw new InvalidOperationException();
                }
              }
              // The loop exhausts its range only if no name was accepted.
              if (i == int.MaxValue)
              {
                throw new InvalidOperationException();
              }

              //追加できた場合は親ノードを更新する。
              var node = GetTreeNode(SelectedNodePath);
              if (node != null)
              {
                // chknewname uses the same index naming as RefreshTreeNode, so the new child is
                // found and selected.
                RefreshTreeNode(node, chknewname);
                node.HasDummyChild = false;
                node.IsExpanded = true;
                //編集画面にフォーカスする
                Event.GetEvent<FocusWorkSpaceViewEvent>().Publish();
              }
            }
          }
          break;
      }
    }

    /// <summary>
    /// コンテキストメニューのコマンドの実行確認
    /// </summary>
    /// <param name="type">情報種別
    /// </param>
    /// <returns>実行可否
    /// </returns>
    private bool ContextMenuCanExecute(object type)
    {
      // Delete is not offered at the root. Adding is offered only when the model has an id for the
      // selected node.
      TreeViewContextMenuType target;
      if (type is TreeViewContextMenuType)
      {
        target = (TreeViewContextMenuType)type;
      }
      else
      {
        return false;
      }

      //ノード選択時
      if (SelectedNodePath == null)
      {
        return false;
      }
      switch (target)
      {
        case TreeViewContextMenuType.Delete:
          if (SelectedNodePath.Length == 0)
          {
            return false;
          }
          break;
        case TreeViewContextMenuType.AddArray:
        case TreeViewContextMenuType.AddObject:
        case TreeViewContextMenuType.AddOtherParam:
        default:
          //追加先がtypeでないノードの場合
          if (Param.GetNodeId(SelectedNodePath) < 0)
          {
            return false;
          }
          break;
      }
      return true;
    }
    #endregion
  }
}
