using exe_meta.Models;
using Prism.Events;
using Prism.Mvvm;

namespace exe_meta.ViewModels
{
  /// <summary>
  /// スタートページのビューモデル
  /// </summary>
  internal class StartPageViewModel : BindableBase, IEditViewModel
  {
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
    /// コンストラクタ
    /// </summary>
    public StartPageViewModel(ParamModel param, ShellStatus shellStatus, IEventAggregator ea)
    {
      Param = param;
      ShellStatus = shellStatus;
      Event = ea;
    }

    #region IEditViewModelメソッド
    /// <summary>関連ビュー遷移等を行う初期化処理
    /// 
    /// 自ビューが遷移可能かを事前に判定し、問題がある場合はfalseを返却する。
    /// </summary>
    /// <param name="data">編集情報
    /// </param>
    /// <returns>
    /// 遷移成功の場合はtrue、遷移失敗の場合はfalse
    /// </returns>
    public bool Init(IEditData data)
    {
      // Only the type of the data is checked. There is nothing to load, so any StartPageData
      // succeeds. Returning false for other data would make the workspace throw.
      var pagedata = data as StartPageData;
      if (pagedata == null)
      {
        return false;
      }
      return true;
    }

    /// <summary>関連ビュー遷移等を行うフォーカス処理
    /// 
    /// 主になし
    /// </summary>
    public void Focus()
    {
    }
    #endregion
  }
}
