/*
 * Carries the parent node id, node number and slash-separated path that pick one parameter for
 * editing.
 */
namespace exe_meta.ViewModels
{
  /// <summary>
  /// 編集画面情報
  /// </summary>
  class ParamEditData : IEditData
  {
    #region inner
    public int NodeNo
    {
      get; set;
    }
    public int ParentNodeId
    {
      get; set;
    }
    public string NodePath
    {
      get; set;
    }
    #endregion
  }
}
