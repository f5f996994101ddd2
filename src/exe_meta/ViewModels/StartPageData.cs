namespace exe_meta.ViewModels
{
  /// <summary>
  /// スタートページ情報
  /// </summary>
  class StartPageData : IEditData
  {
  }
}
