namespace exe_meta.ViewModels
{
  /// <summary>
  /// ワークスペース画面初期化イベント
  /// </summary>
  public class InitWorkSpaceViewEvent : Prism.Events.PubSubEvent<IEditData>
  {
  }

  /// <summary>
  /// ワークスペース画面フォーカスイベント
  /// </summary>
  public class FocusWorkSpaceViewEvent : Prism.Events.PubSubEvent
  {
  }
}
