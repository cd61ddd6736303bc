/*
 * Dialog for adding or editing one user PDO object in either the receive or the transmit list. In
 * edit mode the constructor copies the selected UI entry into the text boxes and keeps its
 * database ID. On save, the inputs are parsed and wrapped in a receive or transmit list model,
 * then handed to MainWinVM.SaveUserPdoObj. The window closes only if the input was valid.
 */
using Ec_Link.Helpers;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Ec_Link
{
    /// <summary>
    /// Interaction logic for UserPdoObjWin.xaml
    /// </summary>
    public partial class UserPdoObjWin : Window
    {
        public static bool IsOpen { get; private set; }
        public bool IsRx { get; private set; }
        public int SoemID { get; private set; }

        /// <summary>
        /// Stays 0 unless an entry is being edited; when editing, its ID is copied onto the saved
        /// object.
        /// </summary>
        private int _dbID = 0;
        private bool _isEdit = false;

        public UserPdoObjWin(bool isRx, bool isEdit, int soemId, object selItem)
        {
            InitializeComponent();

            IsRx = isRx;
            SoemID = soemId;
            _isEdit = isEdit;

            Loaded += Window_Loaded;
            Closed += Window_Closed;
            DataContext = this;

            // With no selected item, the fields stay empty even in edit mode.
            if (selItem == null)
                return;
            if (isEdit)
            {
                if (isRx)
                {
                    // When isRx is true, selItem must be an RxPdo_Entry; otherwise this cast
                    // throws.
                    Ec_Link_DB.RxPdo_Entry Obj = (Ec_Link_DB.RxPdo_Entry)selItem;
                    NameTxt.Text = Obj.Name_En;
                    // Drops the "0x" that RxUdatabaseToUI puts in front. NumberStyles.HexNumber in
                    // SavePdoUObj rejects that prefix, so "0x1A00" is shown as "1A00" and parses
                    // to 6656.
                    IndexTxt.Text = Obj.Index.Remove(0, 2);
                    SubIndexTxt.Text = Obj.SubIndex;
                    BitLenTxt.Text = Obj.BitLen.ToString();
                    _dbID = Obj.ID;
                }
                else
                {
                    Ec_Link_DB.TxPdo_Entry Obj = (Ec_Link_DB.TxPdo_Entry)selItem;
                    NameTxt.Text = Obj.Name_En;
                    IndexTxt.Text = Obj.Index.Remove(0, 2);
                    SubIndexTxt.Text = Obj.SubIndex;
                    BitLenTxt.Text = Obj.BitLen.ToString();
                    _dbID = Obj.ID;
                }
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            IsOpen = false;
        }

        private void Window_Loaded(object sender, EventArgs e)
        {
            IsOpen = true;
        }

        private void SaveToProjectBtn_Click(object sender, RoutedEventArgs e)
        {
            // A false result leaves the window open so the user can correct the input.
            if (SavePdoUObj())
            {
                Close();
            }
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private bool SavePdoUObj()
        {
            object newPdoObj;
            // The &= chain runs all three parses and fails if any one fails. The index is hex,
            // while bit length and subindex are decimal.
            var isValid = int.TryParse(BitLenTxt.Text, out int bitLen);
            isValid &= int.TryParse(IndexTxt.Text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int index);
            isValid &= int.TryParse(SubIndexTxt.Text, out int subIndex);

            if (isValid == false)
            {
                MessageBox.Show("Invalid Values Entered");
                return false;
            }
            else
            {
                if (IsRx == true)
                {
                    newPdoObj = new URxPdoObjListModel
                    {
                        LengthBits = bitLen,
                        Name = NameTxt.Text,
                        ObjectID = index,
                        SubIndex = subIndex
                    };
                    // Only edit mode keeps the original database ID.
                    if (_isEdit)
                    {
                        ((URxPdoObjListModel)newPdoObj).ID = _dbID;
                    }
                }
                else
                {
                    newPdoObj = new UTxPdoObjListModel
                    {
                        LengthBits = bitLen,
                        Name = NameTxt.Text,
                        ObjectID = index,
                        SubIndex = subIndex
                    };
                    if (_isEdit)
                    {
                        ((UTxPdoObjListModel)newPdoObj).ID = _dbID;
                    }
                }
            }
            ViewModel.MainWinVM.SaveUserPdoObj(newPdoObj);
            // Plays only after a valid save has been passed on.
            Misc.PlaySound("success");
            return true;
        }
    }
}
