/*
 * Dialog for editing one PDO mapping of a slave, either receive (Rx) or transmit (Tx) depending on
 * isRx. The constructor stores its arguments, has the main view model refill both user object
 * lists, binds the three lists to the matching Rx or Tx collections and fills the name, index and
 * fixed fields. The add and remove buttons change the configured object list through the view
 * model, and Save checks the input and commits through SaveValues. However the window closes, the
 * Closed handler repopulates the main window's values for the slave.
 */
using Ec_Link.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ec_Link
{
  /// <summary>
  /// Interaction logic for EditPdoWin.xaml
  /// </summary>
  public partial class EditPdoWin : System.Windows.Window
  {
    public EditPdoWin(bool isRx, bool isNew, bool isXml, object pdoItem, int selectedSlaveID, EcSlaveModel selectedSlave, int selectedPdoIndex )
    {
      InitializeComponent();
      Loaded += Window_Loaded;
      Closed += Window_Closed;

      // A slave ID of 0 returns before any field, binding or DataContext is set, so the lists stay
      // empty; the Closed handler still runs later with the default slave values.
      if (selectedSlaveID == 0)
        return;

      // For an existing XML-sourced PDO the name, index and fixed flag are read-only, so only its
      // object list can change.
      if (!isNew & isXml)
      {
        PdoNameTxt.IsEnabled = false;
        PdoIdTxt.IsEnabled = false;
        FixedChk.IsEnabled = false;
      }

      _isRx = isRx;
      _isXml = isXml;
      _isNew = isNew;
      _selectedSlaveID = selectedSlaveID;
      _selectedSlave = selectedSlave;
      _selectedPdoIndex = selectedPdoIndex;

      // Both user object lists are refreshed whichever direction is shown.
      ViewModel.MainWinVM.PopulateRxUserPdoObjects();
      ViewModel.MainWinVM.PopulateTxUserPdoObjects();

      if (isRx)
      {
        // The Rx and Tx branches differ only in which collections are bound and which model type
        // pdoItem is cast to; pdoItem must be of the matching type or the cast throws
        // InvalidCastException.
        EsiObjLv.SetBinding(ItemsControl.ItemsSourceProperty, new Binding() { Source = ViewModel.MainWinVM.RxPdoXmlObjColl });
        UserObjLv.SetBinding(ItemsControl.ItemsSourceProperty, new Binding() { Source = ViewModel.MainWinVM.RxPdoUserObjColl });
        ConfigPdoObjLv.SetBinding(ItemsControl.ItemsSourceProperty, new Binding() { Source = ViewModel.MainWinVM.RxPdoObjUIColl });
        // Remove(0, 2) drops the first two characters, so the box holds only the digits that Save
        // parses as hex; for example "0x1600" becomes "1600". A non-null ID shorter than two
        // characters throws ArgumentOutOfRangeException.
        PdoIdTxt.Text = ((RxPdoMapUIModel)pdoItem).PdoID?.Remove(0, 2);
        PdoNameTxt.Text = ((RxPdoMapUIModel)pdoItem).Name;
        FixedChk.IsChecked = ((RxPdoMapUIModel)pdoItem).IsFixed;
        // selectedSlave must not be null here, since ToString is called on it.
        DeviceIdTxt.Text = selectedSlave.ToString();
      }
      else
      {
        EsiObjLv.SetBinding(ItemsControl.ItemsSourceProperty, new Binding() { Source = ViewModel.MainWinVM.TxPdoXmlObjColl });
        UserObjLv.SetBinding(ItemsControl.ItemsSourceProperty, new Binding() { Source = ViewModel.MainWinVM.TxPdoUserObjColl });
        ConfigPdoObjLv.SetBinding(ItemsControl.ItemsSourceProperty, new Binding() { Source = ViewModel.MainWinVM.TxPdoObjUIColl });
        PdoIdTxt.Text = ((TxPdoMapUIModel)pdoItem).PdoID?.Remove(0, 2);
        PdoNameTxt.Text = ((TxPdoMapUIModel)pdoItem).Name;
        FixedChk.IsChecked = ((TxPdoMapUIModel)pdoItem).IsFixed;
        DeviceIdTxt.Text = selectedSlave.ToString();
      }

      DataContext = ViewModel.MainWinVM;
    }

    // Properties
    bool _isRx = true;
    /// <summary>
    /// Copies of the constructor arguments that the button handlers read to choose the save path
    /// and to target the right slave and PDO.
    /// </summary>
    bool _isNew = true;
    bool _isXml = false;
    int _selectedSlaveID = 0;
    EcSlaveModel _selectedSlave;
    int _selectedPdoIndex;
    /// <summary>
    /// Set by Loaded and Closed so other code can check whether an instance is showing.
    /// </summary>
    public static bool IsOpen { get; private set; }

    // Handlers
    private void AddEsiBtn_Click(object sender, RoutedEventArgs e)
    {
      // All selected objects are passed at once, then the selection is cleared so the next click
      // starts with nothing selected.
      ViewModel.MainWinVM.AddEditedPdoObjects(EsiObjLv.SelectedItems, _isRx, _isNew, _selectedPdoIndex);
      EsiObjLv.UnselectAll();
      Misc.PlaySound("load");
    }
    private void AddUserObjBtn_Click(object sender, RoutedEventArgs e)
    {
      ViewModel.MainWinVM.AddEditedPdoObjects(UserObjLv.SelectedItems, _isRx, _isNew, _selectedPdoIndex);
      UserObjLv.UnselectAll();
      Misc.PlaySound("load");
    }
    private void NewObjBtn_Click(object sender, RoutedEventArgs e)
    {
      ShowCreateObjWin(_isRx, false, null);
    }
    private void Window_Closed(object sender, EventArgs e)
    {
      IsOpen = false;
      ViewModel.MainWinVM.PopulateValues(_selectedSlave, _selectedSlaveID);
    }
    private void Window_Loaded(object sender, EventArgs e)
    {
      IsOpen = true;
    }
    private void SavePdoBtn_Click(object sender, RoutedEventArgs e)
    {
      // Save takes one of three paths from the new and XML flags. An existing XML PDO only saves
      // its object changes. A new user PDO must first pass hex parsing of its index and then
      // AddNewPdoMap. An existing user PDO must pass EditPdoMap. The window closes only when the
      // save step is reached.
      if (!_isNew && _isXml)
      {
        ViewModel.MainWinVM.SaveValues(_selectedSlaveID, _selectedSlave);
        Misc.PlaySound("success");
        Close();

      } else if (_isNew && !_isXml)
      {
      
        // The index text is read as hexadecimal without a prefix, so "1A00" gives 6656; text that
        // fails to parse shows a message and keeps the window open.
        if (!int.TryParse(PdoIdTxt.Text,NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int IndexAsInteger))
        {
          MessageBox.Show("Must enter a valid PDO Index");
        }
        else
        {

          // When AddNewPdoMap returns false, nothing is saved and the window stays open.
          if (ViewModel.MainWinVM.AddNewPdoMap(PdoNameTxt.Text, IndexAsInteger, _isRx))
          {
            ViewModel.MainWinVM.SaveValues(_selectedSlaveID, _selectedSlave);
            Misc.PlaySound("success");
            Close();
          }
          
        }
      //This is a User PDO
      }
      else if (!_isNew && !_isXml)
      {
        // The index is passed here as raw text, not parsed, and EditPdoMap decides whether to
        // accept it.
        if (ViewModel.MainWinVM.EditPdoMap(PdoNameTxt.Text, PdoIdTxt.Text, _isRx, _selectedPdoIndex))
        {
          ViewModel.MainWinVM.SaveValues(_selectedSlaveID, _selectedSlave);
          Misc.PlaySound("success");
          Close();
        }
      }

    }
    private void DiscardBtn_Click(object sender, RoutedEventArgs e)
    {
      // Close also raises Closed, whose handler repeats these two steps.
      IsOpen = false;
      ViewModel.MainWinVM.PopulateValues(_selectedSlave, _selectedSlaveID);
      Misc.PlaySound("confirm");
      Close();
    }
    private void RemoveConfig_Click(object sender, RoutedEventArgs e)
    {
      ViewModel.MainWinVM.RemoveConfigPdoObj(ConfigPdoObjLv.SelectedItem, _selectedPdoIndex);
      Misc.PlaySound("confirm");
    }

    //SubMenu UsrObj
    private void EditUser_Click(object sender, RoutedEventArgs e)
    {
      // The menu item's DataContext is the user object row the context menu was opened on, which
      // may differ from the list's current selection.
      ShowCreateObjWin(_isRx, true, ((MenuItem)sender).DataContext);
    }
    private void DeleteUser_Click(object sender, RoutedEventArgs e)
    {
      // This deletes the list's selected item, not the menu's data context; with nothing selected,
      // null is passed on.
      ViewModel.MainWinVM.DeleteUserPdoObjFromProject(UserObjLv.SelectedItem);
      Misc.PlaySound("confirm");
    }

    // Sub Methods
    private void ShowCreateObjWin(bool isRx , bool isEdit, object selItem)
    {
      // If the shared dialog exists and reports itself open, it is focused instead of opening a
      // second one; otherwise a new instance replaces the field.
      if (CreateObjWin != null)
      {
        if (UserPdoObjWin.IsOpen)
        {
          CreateObjWin.Focus();
          return;
        }
      }
      CreateObjWin = new UserPdoObjWin(isRx, isEdit, _selectedSlaveID, selItem);
      // ShowDialog is modal and returns only after the user object window closes.
      CreateObjWin.ShowDialog();
      CreateObjWin.Focus();
    }

    /// <summary>
    /// One instance is shared by all EditPdoWin windows and is created when the class is first
    /// used, so the null check above finds an instance from the start.
    /// </summary>
    public static UserPdoObjWin CreateObjWin = new UserPdoObjWin(true, false, 0, null);
  }
}
