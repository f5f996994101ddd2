/*
 * Edits one scalar parameter of ParamModel: a string, uint32, integer, true, false or null value.
 * Init loads the node named by a ParamEditData, and GetValue reads its type and text; array,
 * object and unknown values are refused. The KeyName, FormatType and Value setters write straight
 * into the model, through Param.SetNodeName and SetValue. A bound field changes and notifies only
 * when the model accepts the write. A rename publishes RefreshTreeViewEvent so the tree rebuilds
 * the parent and selects the new name. Every accessor reads EditData, which is set by Init, so
 * Init must run first.
 */
using exe_meta.Models;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Windows;

namespace exe_meta.ViewModels
{
  /// <summary>
  /// パラメータ編集画面のビューモデル
  /// </summary>
  internal class ParamEditViewModel : BindableBase, IEditViewModel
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
    /// パラメータ編集情報
    /// </summary>
    ParamEditData EditData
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
        // Init reads a null result here as "this node has no key" and collapses the key field.
        return Param.GetNodeName(EditData.ParentNodeId, EditData.NodeNo);
      }
      set
      {
        // The rename goes ahead only when the node has a name, the name differs, and the model
        // accepts the new one; otherwise nothing changes and no PropertyChanged is raised.
        var check = Param.GetNodeName(EditData.ParentNodeId, EditData.NodeNo);
        if (check != null &&
            check != value &&
            Param.SetNodeName(EditData.ParentNodeId, EditData.NodeNo, value))
        {
          var index = EditData.NodePath.LastIndexOf('/');
          // The parent path is derived from the stored path: "/a/b" gives index 2 and "/a"; "/b"
          // gives index 0 and an empty parent, so the new path is "/" + value.
          var parent_path = (index > 0 ? EditData.NodePath.Substring(0, index) : string.Empty);
          // The node number is looked up again by the new name; a negative result keeps the
          // previous number.
          var no = Param.GetNodeNo(EditData.ParentNodeId, value);
          if (no >= 0)
          {
            EditData.NodeNo = no;
          }
          EditData.NodePath = parent_path + "/" + value;
          // The parent path is refreshed with the new name as the node to select; redraw keeps its
          // default of true.
          RefreshTreeNode(parent_path, value);
        }
      }
    }

    /// <summary>
    /// Init resets this to false and Focus sets it to true, so each Focus after an Init raises a
    /// change the view can react to.
    /// </summary>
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

    /// <summary>
    /// Init sets this to Collapsed when the model returns no key name for the node.
    /// </summary>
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
    /// データ型
    /// </summary>
    ParamEditFormatType _FormatType = ParamEditFormatType.unknown;
    /// <summary>
    /// The setter parses case-insensitively, so "Integer" becomes integer; unparseable text becomes
    /// unknown, which SetValue refuses, so the type stays as it was.
    /// </summary>
    public string FormatType
    {
      get
      {
        return _FormatType.ToString();
      }
      set
      {
        ParamEditFormatType newtype = ParamEditFormatType.unknown;
        try
        {
          // Enum.Parse throws on null or unmatched text; the catch turns that into unknown.
          newtype = (ParamEditFormatType)Enum.Parse(typeof(ParamEditFormatType), value, true);
        }
        catch (Exception)
        {
          newtype = ParamEditFormatType.unknown;
        }
        // The new type is first written to the model with empty text. For uint32 or integer this
        // stores 0, because TryParse fails on "".
        if (_FormatType != newtype &&
            SetValue(newtype, string.Empty))
        {
          SetProperty(ref _FormatType, newtype);
          // This passes through the Value setter using the new _FormatType; if _Value is already
          // empty, the setter does nothing.
          Value = string.Empty;
          if (newtype == ParamEditFormatType.@true ||
              newtype == ParamEditFormatType.@false ||
              newtype == ParamEditFormatType.@null)
          {
            // true, false and null have no editable text, so the value field is disabled.
            ValueIsEnabled = false;
          }
          else
          {
            ValueIsEnabled = true;
          }
        }
      }
    }

    string _Value = null;
    /// <summary>
    /// The text must pass three checks in order: it differs, CheckValue accepts it, and the model
    /// accepts it. If any check fails, the old text stays and nothing is notified. For integer, "-"
    /// passes, stores 0, and still shows "-".
    /// </summary>
    public string Value
    {
      get
      {
        return _Value;
      }
      set
      {
        if (_Value != value &&
            CheckValue(value) &&
            SetValue(_FormatType, value))
        {
          SetProperty(ref _Value, value);
        }
      }
    }

    bool _ValueIsEnabled = true;
    public bool ValueIsEnabled
    {
      get
      {
        return _ValueIsEnabled;
      }
      set
      {
        // Also set by Init and by the FormatType setter, by the same rule on true, false and null.
        SetProperty(ref _ValueIsEnabled, value);
      }
    }

    /// <summary>
    /// 描画可否判定
    /// </summary>
    bool IsRedrawable { get; set; } = true;

    #endregion

    #region 通常メソッド
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ParamEditViewModel(ParamModel param, ShellStatus shellStatus, IEventAggregator ea)
    {
      // EditData stays null until Init succeeds.
      Param = param;
      ShellStatus = shellStatus;
      Event = ea;
    }

    private void RefreshTreeNode(string node_path, string selected_node_path = null, bool redraw = true)
    {
      // IsRedrawable is recorded before publishing, because Init reads it to decide whether to
      // reload.
      IsRedrawable = redraw;
      Event.GetEvent<RefreshTreeViewEvent>().Publish(new RefreshTreeViewArg() { NodePath = node_path, SelectedNodeName = selected_node_path });
    }

    /// <summary>
    /// ModelからViewに値を送る
    /// </summary>
    /// <param name="type">データ型
    /// </param>
    /// <returns>値
    /// </returns>
    private string GetValue(out ParamEditFormatType type)
    {
      type = ParamEditFormatType.unknown;
      string value = string.Empty;
      // The model value's type decides both the format type and the text. Booleans, null, array
      // and object give empty text, and any other type leaves unknown.
      var val = Param.GetValue(EditData.ParentNodeId, EditData.NodeNo);
      if (val.ValueType == EditValueTypes.aString)
      {
        type = ParamEditFormatType.@string;
        value = ((ValueStr)val).Value;
      }
      else if (val.ValueType == EditValueTypes.aUint32)
      {
        type = ParamEditFormatType.uint32;
        value = ((ValueUi32)val).Value.ToString();
      }
      else if (val.ValueType == EditValueTypes.aInteger)
      {
        type = ParamEditFormatType.integer;
        value = ((ValueSi64)val).Value.ToString();
      }
      else if (val.ValueType == EditValueTypes.aBoolean)
      {
        // The value's type is aBoolean, so one of the two branches sets true or false.
        if (((ValueBool)val).Value == true)
        {
          type = ParamEditFormatType.@true;
        }
        else if (((ValueBool)val).Value == false)
        {
          type = ParamEditFormatType.@false;
        }
      }
      else if (val.ValueType == EditValueTypes.aNull)
      {
        type = ParamEditFormatType.@null;
      }
      else if (val.ValueType == EditValueTypes.aArray)
      {
        type = ParamEditFormatType.array;
      }
      else if (val.ValueType == EditValueTypes.aObject)
      {
        type = ParamEditFormatType.@object;
      }
      return value;
    }

    /// <summary>
    /// ViewからModelに値を送る
    /// </summary>
    /// <param name="type">データ型</param>
    /// <param name="value">値</param>
    /// <returns>送信成否
    /// </returns>
    private bool SetValue(ParamEditFormatType type, string value)
    {
      // Array, object and unknown build no value, so this returns false without touching the
      // model. Numeric text that fails to parse is stored as 0: "" or "-" for integer, or
      // "4294967296" for uint32.
      IValue val = null;
      if (type == ParamEditFormatType.@string)
      {
        val = new ValueStr() { Value = value };
      }
      else if (type == ParamEditFormatType.uint32)
      {
        uint vv;
        if (uint.TryParse(value, out vv) == false)
        {
          vv = 0;
        }
        val = new ValueUi32() { Value = vv };
      }
      else if (type == ParamEditFormatType.integer)
      {
        long vv;
        if (long.TryParse(value, out vv) == false)
        {
          vv = 0;
        }
        val = new ValueSi64() { Value = vv };
      }
      else if (type == ParamEditFormatType.@true)
      {
        val = new ValueBool() { Value = true };
      }
      else if (type == ParamEditFormatType.@false)
      {
        val = new ValueBool() { Value = false };
      }
      else if (type == ParamEditFormatType.@null)
      {
        val = new ValueNull();
      }
      if (val == null)
      {
        return false;
      }
      // The model's own result decides whether the caller updates its field.
      return Param.SetValue(EditData.ParentNodeId, EditData.NodeNo, val);
    }

    /// <summary>
    /// Viewで入力された値の確認
    /// </summary>
    /// <param name="value">値
    /// </param>
    /// <returns>
    /// true:入力成功 false入力失敗
    /// </returns>
    private bool CheckValue(string value)
    {
      // Only non-empty text that fails to parse for the current numeric type is refused. "abc" and
      // "4294967296" fail for uint32; "-5" passes for integer. Other types accept any text.
      uint intdata;
      if (_FormatType == ParamEditFormatType.uint32 &&
          uint.TryParse(value, out intdata) == false &&
          string.IsNullOrEmpty(value) == false)
      {
        return false;
      }
      long signeddata;
      if (_FormatType == ParamEditFormatType.integer &&
          long.TryParse(value, out signeddata) == false &&
          string.IsNullOrEmpty(value) == false &&
          value != "-")
      {
        return false;
      }
      return true;
    }
    #endregion

    #region IEditViewModelメソッド
    /// <summary>関連ビュー遷移等を行う初期化処理
    /// 
    /// 自ビューが遷移可能かを事前に判定し、問題がある場合はfalseを返却する。
    /// scriptの値を編集できない場合は、以下の条件でfalseを返却する。
    ///  文字列/真偽値/数値/null
    /// </summary>
    /// <param name="data">編集情報
    /// </param>
    /// <returns>
    /// 遷移成功の場合はtrue、遷移失敗の場合はfalse
    /// </returns>
    public bool Init(IEditData data)
    {
      ParamEditData paramdata = data as ParamEditData;
      if (paramdata == null)
      {
        // Only ParamEditData is handled; WorkSpaceViewModel throws when Init returns false.
        return false;
      }
      //==========================================================
      //再描画不要な場合
      //==========================================================
      if (EditData != null &&
          IsRedrawable == false)
      {
        // When redraw is off, Init returns true without reloading. The flag is reset only when the
        // same node is requested again.
        if (EditData.ParentNodeId == paramdata.ParentNodeId &&
            EditData.NodeNo == paramdata.NodeNo)
        {
          IsRedrawable = true;
        }
        return true;
      }
      IsRedrawable = true;

      //==========================================================
      //編集情報の入替え
      //==========================================================
      EditData = paramdata;
      //値の取得
      ParamEditFormatType type;
      // EditData has already been replaced, so GetValue reads the newly selected node.
      string value = GetValue(out type);
      //未対応値の排除
      if (type == ParamEditFormatType.array ||
          type == ParamEditFormatType.@object ||
          type == ParamEditFormatType.unknown)
      {
        // Containers and unknown values are not shown here; TreeViewModel sends arrays and objects
        // to their own edit data types.
        return false;
      }
      if (KeyName != null)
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

      // Reset so that a later Focus raises a change.
      KeyNameIsFocus = false;
      //値
      _FormatType = type;
      //型
      //Model向けに通知
      RaisePropertyChanged("FormatType");
      //変更の可否
      //★文字列を変更可の予定だったが、
      //  初めから変更可である必要がない判定になったのでtrue/false/nullを変更不可としておく
      if (_FormatType == ParamEditFormatType.@true ||
          _FormatType == ParamEditFormatType.@false ||
          _FormatType == ParamEditFormatType.@null)
      {
        ValueIsEnabled = false;
      }
      else
      {
        ValueIsEnabled = true;
      }
      // The backing fields are written directly and notified by hand, so loading the node bypasses
      // the setters and never writes back to the model.
      _Value = value;
      RaisePropertyChanged("Value");
      return true;
    }

    /// <summary>関連ビュー遷移等を行うフォーカス処理
    /// 
    /// 主になし
    /// </summary>
    public void Focus()
    {
      // Called through FocusWorkSpaceViewEvent after TreeViewModel adds a node.
      KeyNameIsFocus = true;
    }
    #endregion
  }
}
