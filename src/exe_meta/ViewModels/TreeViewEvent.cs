namespace exe_meta.ViewModels
{
  /// <summary>
  /// フォルダツリービュー初期化イベント
  /// </summary>
  public class InitTreeViewEvent : Prism.Events.PubSubEvent
  {
  }

  /// <summary>
  /// フォルダツリービュー更新情報
  /// </summary>
  public class RefreshTreeViewArg
  {
    /// <summary>
    /// 更新するノードのパス
    /// </summary>
    public string NodePath
    {
      get; set;
    }

    /// <summary>
    /// 更新完了後に選択するノードのパス
    /// </summary>
    public string SelectedNodeName
    {
      // Despite the wording "path", ParamEditViewModel passes only the bare key name here, not a
      // full path.
      get; set;
    }
  }

  /// <summary>
  /// フォルダツリービュー更新イベント
  /// </summary>
  public class RefreshTreeViewEvent : Prism.Events.PubSubEvent<exe_meta.ViewModels.RefreshTreeViewArg>
  {
  }
}
