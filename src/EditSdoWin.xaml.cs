/*
 * Defines plain UI models for SDO objects, vendors and Rx and Tx PDO mappings, a small type-name
 * table, and the dialog that adds or edits one SDO entry. The dialog keeps the entry being edited
 * in the static SdoObj, which the constructor sets and Loaded copies into the text boxes. The user
 * can overwrite fields from a selected sub item or from a stored user SDO object. SdoAdd then
 * rebuilds an SdoObjUIModel from the text boxes and hands it to the main view model, which either
 * adds it or replaces the entry at the given index. User SDO objects are created or edited in a
 * separate shared modal window.
 */
using Ec_Link.Helpers;
using Ec_Link_DB;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Ec_Link
{
  public class SdoObjUIModel
  {
    public int DeviceID { get; set; }
    public int ProfileID { get; set; }
    public int BitSize { get; set; }
    public string IndexValue { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
    public string FlagAccess { get; set; }
    public string FlagSdoAccess { get; set; }
    public string FlagPdoMapping { get; set; }
    public int ID { get; set; }
    public int SubIndex { get; set; }
    public string SubName { get; set; }
    public int SubBitSize { get; set; }
    public string SubType { get; set; }
    public double Value { get; set; }
  }

  public static class VendorDefs
  {
    /// <summary>
    /// Maps data type names to numeric codes; LoadUserSdoBtn_Click searches it by value to turn
    /// stored codes back into names.
    /// </summary>
    public static ReadOnlyDictionary<string, int> OmronDataTypes = new ReadOnlyDictionary<string, int>(new Dictionary<string, int>()
    {
      { "BOOL", 1 },
      { "SINT", 2 },
      { "INT", 3 },
      { "DINT", 4 },
      { "USINT", 5 },
      { "UINT", 6 },
      { "UDINT", 7 },
    });
  }

  public class VendorUIModel
  {
    public string Name { get; set; }
    public string VendorDbName { get; set; }
    public string Icon { get; set; }
  }

  /// <summary>
  /// RxPdoMapUIModel and TxPdoMapUIModel have identical members, and EditPdoWin casts its item to
  /// one or the other depending on direction.
  /// </summary>
  public class RxPdoMapUIModel
  {
    public int ID { get; set; }
    public string PdoID { get; set; }
    public string Name { get; set; }
    public bool IsFixed { get; set; }
    public bool IsMandatory { get; set; }
    public bool IsXml { get; set; }
    public bool IsChecked { get; set; }
    public bool IsCustom { get; set; }
  }

  public class TxPdoMapUIModel
  {
    public int ID { get; set; }
    public string PdoID { get; set; }
    public string Name { get; set; }
    public bool IsFixed { get; set; }
    public bool IsMandatory { get; set; }
    public bool IsXml { get; set; }
    public bool IsChecked { get; set; }
    public bool IsCustom { get; set; }
  }

  /// <summary>
  /// Interaction logic for EditSdoWin.xaml
  /// </summary>
  public partial class EditSdoWin : System.Windows.Window
  {
    /// <summary>
    /// IsEdit chooses between EditSdoObject and AddSdoObjects on save and decides whether the sub
    /// fields are filled on load; _editItemIndex is the position passed to EditSdoObject.
    /// </summary>
    bool IsEdit = false;
    int _editItemIndex;

    public EditSdoWin(SdoObjUIModel sdoObj, bool isEdit, int editItemIndex )
    {
      InitializeComponent();

      Loaded += new RoutedEventHandler(Window_Loaded);
      Closed += new EventHandler(Window_Closed);

      SdoObj = sdoObj;
      IsEdit = isEdit;
      _editItemIndex = editItemIndex;

      SdoSubItemLv.SetBinding(ItemsControl.ItemsSourceProperty, new Binding() { Source = ViewModel.MainWinVM.SdoSubItemsCollSelected });
      UserSdoObjLv.SetBinding(ItemsControl.ItemsSourceProperty, new Binding() { Source = ViewModel.MainWinVM.SdoUserObjColl });

      // The device text is bound to the view model's SelectedTreeOrder.
      DeviceIdTxt.SetBinding(TextBlock.TextProperty, new Binding() { Source = ViewModel.MainWinVM.SelectedTreeOrder  });

      ViewModel.MainWinVM.PopulateUserSdoObjects();

    }

    // Win props
    public static bool IsOpen { get; private set; }
    /// <summary>
    /// Because this is static, it holds the object from the most recently constructed dialog, and
    /// Window_Loaded reads that shared value rather than a per-instance copy.
    /// </summary>
    public static SdoObjUIModel SdoObj { get; private set; }
    /// <summary>
    /// Created when the class is first used; ShowNewSDOWin replaces it with a fresh window each
    /// time it does not refocus an open one.
    /// </summary>
    public static UserSdoObjWin UserSdoObjWin = new UserSdoObjWin( new USdoObjListModel());

    // Win events
    private void Window_Closed(object sender, EventArgs e)
    {
      IsOpen = false;
    }
    private void Window_Loaded(object sender, EventArgs e)
    {
      IsOpen = true;

      // Null text values fall back to "" for the name and to "0" for the index and type; BitSize
      // is an int, so it always has a value.
      SdoNameTxt.Text = SdoObj.Name ?? "";
      SdoIndexTxt.Text = SdoObj.IndexValue ?? "0";
      SdoTypeTxt.Text = SdoObj.Type ?? "0";
      SdoBitSizeTxt.Text = SdoObj.BitSize.ToString();
      // The sub item fields are filled only when editing; for a new entry they are not set here.
      if (IsEdit)
      {
        SdoSubNameTxt.Text = SdoObj.SubName ?? "";
        SdoSubInTxt.Text = SdoObj.SubIndex.ToString();
        SdoSubTypeTxt.Text = SdoObj.SubType ?? "";
        SdoSubBitSizeTxt.Text = SdoObj.SubBitSize.ToString();
      }


    }
    // SDO UI events 
    private void SdoAdd_Click(object sender, RoutedEventArgs e)
    {
      // The entry is rebuilt from the text boxes, so any field the user changed wins over the
      // original SdoObj. BitSize uses int.Parse, which throws FormatException on empty or
      // non-numeric text before anything is saved, while SubIndex and Value fall back to 0.
      // SubBitSize is parsed only when the sub type text is longer than one character: with a sub
      // type of "0" or empty it is 0, but with "UINT" the sub bit size box must hold a number.
      var SdoAdd = new SdoObjUIModel
      {
        Name = SdoNameTxt.Text,
        IndexValue = SdoIndexTxt.Text,
        Type = SdoTypeTxt.Text,
        BitSize = int.Parse(SdoBitSizeTxt.Text),
        SubIndex = int.TryParse(SdoSubInTxt.Text, out int subIndex) ? subIndex : 0,
        SubBitSize = SdoSubTypeTxt.Text.Length > 1 ? int.Parse(SdoSubBitSizeTxt.Text) : 0,
        SubType = SdoSubTypeTxt.Text,
        SubName = SdoSubNameTxt.Text,
        Value = double.TryParse(SdoValueTxt.Text, out double result) ? result : 0.00,
      };

      // When editing, the entry at _editItemIndex is replaced; otherwise the entry goes to
      // AddSdoObjects.
      if (IsEdit)
      {
        ViewModel.MainWinVM.EditSdoObject(SdoAdd, _editItemIndex);
      }
      else
      {
        ViewModel.MainWinVM.AddSdoObjects(SdoAdd);
      }

      Misc.PlaySound("success");
      Close();
    }

    // Load methods
    private void LoadSdoSubItem_Click(object sender, RoutedEventArgs e)
    {
      // Acts only when something is selected; a null name falls back to "" and a null sub index or
      // type falls back to "0".
      if (SdoSubItemLv.SelectedItems.Count > 0)
      {
        SdoSubNameTxt.Text = ((SdoSubItems)SdoSubItemLv.SelectedItem).Name ?? "";
        SdoSubInTxt.Text = ((SdoSubItems)SdoSubItemLv.SelectedItem).SubIndex ?? "0";
        SdoSubTypeTxt.Text = ((SdoSubItems)SdoSubItemLv.SelectedItem).Type ?? "0";
        SdoSubBitSizeTxt.Text = ((SdoSubItems)SdoSubItemLv.SelectedItem).BitSize.ToString() ?? "0";
        Misc.PlaySound("load");
      }
    }
    private void DiscardBtn_Click(object sender, RoutedEventArgs e)
    {
      Misc.PlaySound("confirm");
      Close();
    }
    private void LoadUserSdoBtn_Click(object sender, RoutedEventArgs e)
    {
      if (UserSdoObjLv.SelectedItems.Count == 1)
      {
        // Runs only when exactly one item is selected, and that item must be a USdoObjListModel
        // for the cast to succeed.
        USdoObjListModel SelectedObject = (USdoObjListModel)UserSdoObjLv.SelectedItem;

        SdoNameTxt.Text = SelectedObject.Name ?? "";
        // The index is written as lowercase hexadecimal without a prefix, so 8192 becomes "2000".
        SdoIndexTxt.Text = Convert.ToString(SelectedObject.Index, 16);
        // Reverse lookup by code: when no code matches, FirstOrDefault returns a default pair
        // whose Key is null, so the box gets "0". For example, code 6 gives "UINT" and code 9
        // gives "0".
        SdoTypeTxt.Text = VendorDefs.OmronDataTypes.FirstOrDefault(o => o.Value == SelectedObject.ParamType).Key ?? "0";
        SdoBitSizeTxt.Text = SelectedObject.ParamSize.ToString();
        SdoSubNameTxt.Text = SelectedObject.SubName ?? "";
        SdoSubInTxt.Text = SelectedObject.SubIndex.ToString() ?? "0";
        SdoSubTypeTxt.Text = VendorDefs.OmronDataTypes.FirstOrDefault(o => o.Value == SelectedObject.SubParamType).Key ?? "0";
        SdoSubBitSizeTxt.Text = SelectedObject.SubParamSize.ToString() ?? "0";

        Misc.PlaySound("load");
      }
    }
    /// <summary>
    /// If the shared window exists and the type's static IsOpen is true, the open window is focused
    /// and no new one is made.
    /// </summary>
    private void ShowNewSDOWin(USdoObjListModel SelectedObj)
    {
      if (UserSdoObjWin != null)
      {
        // The type name is qualified with the namespace so that it reaches UserSdoObjWin's static
        // IsOpen rather than this class's field of the same name.
        if (Ec_Link.UserSdoObjWin.IsOpen)
        {
          UserSdoObjWin.Focus();
          return;
        }
      }
      UserSdoObjWin = new UserSdoObjWin(SelectedObj);
      // Modal, so the Focus call after it runs only once the user closes the window.
      UserSdoObjWin.ShowDialog();
      UserSdoObjWin.Focus();
    }
    private void EditUser_Click(object sender, RoutedEventArgs e)
    {
      // With no selection the cast yields null, which is passed on to the new window.
      ShowNewSDOWin((USdoObjListModel)UserSdoObjLv.SelectedItem);
    }
    private void DeleteUser_Click(object sender, RoutedEventArgs e)
    {
      ViewModel.MainWinVM.DeleteUserSdoObjFromProject((USdoObjListModel)UserSdoObjLv.SelectedItem);
      Misc.PlaySound("confirm");
    }
    private void NewUserBtn_Click(object sender, RoutedEventArgs e)
    {
      // An empty model is passed so the window opens blank for creating a new object.
      ShowNewSDOWin(new USdoObjListModel());
    }


  }
}
