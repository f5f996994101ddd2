/*
 * Keeps one edit view model per edit data type. When InitWorkSpaceViewEvent arrives, it switches
 * SelectedEditViewModel to the matching one, and FocusWorkSpaceViewEvent is passed on to that
 * model's Focus.
 */
using exe_meta.Models;
using Prism.Events;
using Prism.Mvvm;
using System.Collections.Generic;

namespace exe_meta.ViewModels
{
  /// <summary>
  /// ワークスペース画面のビューモデル
  /// </summary>
  internal class WorkSpaceViewModel : BindableBase
  {
    #region プロパティ
    /// <summary>
    /// Keyed by the exact runtime type of the edit data; Init looks it up with GetType.
    /// </summary>
    Dictionary<System.Type, IEditViewModel> EditViewModels { get; } = new Dictionary<System.Type, IEditViewModel>();

    /// <summary>
    /// Eventハンドル
    /// </summary>
    IEventAggregator Event
    {
      get;
      set;
    }

    IEditViewModel _SelectedEditViewModel = null;
    public IEditViewModel SelectedEditViewModel
    {
      get
      {
        return _SelectedEditViewModel;
      }
      private set
      {
        SetProperty(ref _SelectedEditViewModel, value);
      }
    }
    #endregion

    #region 通常メソッド
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public WorkSpaceViewModel(ParamModel param, ShellStatus shellStatus, IEventAggregator ea)
    {
      Event = ea;
      Event.GetEvent<InitWorkSpaceViewEvent>().Subscribe(Init, ThreadOption.UIThread);
      Event.GetEvent<FocusWorkSpaceViewEvent>().Subscribe(Focus, ThreadOption.UIThread);

      //各編集画面のモデルオブジェクトを作成
      EditViewModels.Add(typeof(StartPageData), new StartPageViewModel(param, shellStatus, ea));
      // Each registered model shares the same ParamModel, ShellStatus and event aggregator.
      EditViewModels.Add(typeof(PageEditData), new PageEditViewModel(param, shellStatus, ea));
      EditViewModels.Add(typeof(ParamEditData), new ParamEditViewModel(param, shellStatus, ea));
      EditViewModels.Add(typeof(ArrayEditData), new ArrayEditViewModel(param, shellStatus, ea));
      EditViewModels.Add(typeof(ObjectEditData), new ObjectEditViewModel(param, shellStatus, ea));
    }

    ~WorkSpaceViewModel()
    {
      EditViewModels.Clear();
    }
    #endregion

    #region 編集画面共通機能
    /// <summary>
    /// 編集画面初期化
    /// </summary>
    /// <param name="data">編集画面情報
    /// </param>
    private void Init(IEditData data)
    {
      //null判定
      if (data == null)
      {
        // TreeViewModel publishes null when a selected container is neither array nor object, and
        // this empties the workspace.
        SelectedEditViewModel = null;
        return;
      }
      //対応画面の存在判定
      var model = EditViewModels[data.GetType()];
      // The lookup uses the exact runtime type, so a type that is not registered makes the indexer
      // throw KeyNotFoundException before this check.
      if (model == null)
      {
        throw new System.InvalidOperationException();
      }
      //画面初期化実行
      if (model.Init(data) == false)
      {
        // When Init fails, SelectedEditViewModel keeps the previous model.
        throw new System.InvalidOperationException();
      }
      SelectedEditViewModel = model;
    }

    /// <summary>
    /// 編集画面にフォーカス
    /// </summary>
    public void Focus()
    {
      // Nothing happens while no edit view is selected.
      if (SelectedEditViewModel != null)
      {
        SelectedEditViewModel.Focus();
      }
    }
    #endregion
  }
}
