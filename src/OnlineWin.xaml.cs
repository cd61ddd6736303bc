/*
 * Window for the online EtherCAT view: it binds to OnlineWinVM, lets the user request a master
 * state change and opens the SDO read/write window for a selected tree item. Each state request is
 * checked against a fixed table of permitted transitions, using the current master state from
 * MainWinVM, before SetEcState is called. The returned code is then shown as a message.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ec_Link
{

    /// <summary>
    /// Interaction logic for OnlineWin.xaml
    /// </summary>
    public partial class OnlineWin : Window
    {
        public  static bool IsOpen { get; private set; }
        public OnlineWin()
        {
            InitializeComponent();

            Loaded += Window_Loaded;
            Closed += Window_Closed;

            DataContext = ViewModel.OnlineWinVM;


            EcStateCombo.ItemsSource = MiscDefs.EcModeDictionary.Keys;
            EcStateCombo.SelectedIndex = 0;
            EcStateCombo.DropDownClosed += EcStateCombo_DropDownClosed;

        }

        private void EcStateCombo_DropDownClosed(object sender, EventArgs e)
        {

            // Runs whenever the drop-down closes, so choosing the entry that is already selected
            // still sends a request.
            MiscDefs.EcModeDictionary.TryGetValue(EcStateCombo.SelectedItem.ToString(), out byte requestedState);
            int currentState = ViewModel.MainWinVM.CurrentMasterState;


            // From/to text
            string txt = string.Format("{0} ---> {1}", MiscDefs.EcModeDictionary.FirstOrDefault(x => x.Value == currentState).Key,
                MiscDefs.EcModeDictionary.FirstOrDefault(x => x.Value == requestedState).Key);

            // Flag to allow state change
            bool allowed = false;
            // Permitted transitions are Init to Pre-Op or Boot, Pre-Op to Safe-Op or Init, Safe-Op
            // to Pre-Op or Operational, Operational to Safe-Op, Pre-Op or Init, and Boot to Init.
            // For example, Init to Operational is refused.
            if (currentState == MiscDefs.EcModeDictionary["Init"] && (requestedState == MiscDefs.EcModeDictionary["Pre-Op"] || requestedState == MiscDefs.EcModeDictionary["Boot"]))
            {
                allowed = true;
            }
            else if (currentState == MiscDefs.EcModeDictionary["Pre-Op"] && (requestedState == MiscDefs.EcModeDictionary["Safe-Op"] || requestedState == MiscDefs.EcModeDictionary["Init"]))
            {
                allowed = true;
            }
            else if (currentState == MiscDefs.EcModeDictionary["Safe-Op"] && (requestedState == MiscDefs.EcModeDictionary["Pre-Op"] || requestedState == MiscDefs.EcModeDictionary["Operational"]))
            {
                allowed = true;
            }
            else if (currentState == MiscDefs.EcModeDictionary["Operational"] && (requestedState == MiscDefs.EcModeDictionary["Safe-Op"] || requestedState == MiscDefs.EcModeDictionary["Pre-Op"] || requestedState == MiscDefs.EcModeDictionary["Init"]))
            {
                allowed = true;
            }
            else if (currentState == MiscDefs.EcModeDictionary["Boot"] && requestedState == MiscDefs.EcModeDictionary["Init"])
            {
                allowed = true;
            }

            // A current or requested value of 0 skips the table above and always sends the
            // request.
            if (currentState == 0 || requestedState == 0)
            {
                allowed = true;
            }

            if (allowed == true)
            {
                int res = ViewModel.EcComms.SetEcState(requestedState);
                // SetEcState returns 0 on success and -2 when the master gives no reply; any other
                // value is shown as an error code.
                if (res == 0)
                {
                    MessageBox.Show($"Success! {txt}");
                }
                else if (res == -2)
                {
                    MessageBox.Show($"Master did not reply! {res}");
                }
                else
                {
                    MessageBox.Show($"Error! {res}");
                }
            }
            else
            {
                // A refused request for the state the master is already in is reported as such,
                // not as a bad transition.
                if (currentState == requestedState)
                {
                    MessageBox.Show($"Already in state! {txt}");
                }
                else
                {
                    MessageBox.Show($"Error! Transition not allowed {txt}");
                }
            }
        }

        public void SetCurrentStateTxt(string str)
        {
            OnlineWinStateTxt.Text = str;
        }
        private void EcStateCombo_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {

            // Unlike the drop-down handler, this sends the selected state with no transition
            // check.
            MiscDefs.EcModeDictionary.TryGetValue(EcStateCombo.SelectedItem.ToString(), out byte requestedState);

            int res = ViewModel.EcComms.SetEcState(requestedState);
            if (res == 0)
            {
                MessageBox.Show("Success!");
            }
            else if (res == -2)
            {
                MessageBox.Show($"Master did not reply {res}");
            }
            else
            {
                MessageBox.Show($"Error {res}");
            }
        }

        public int SdoRWDeviceIndex = 0;
        /// <summary>
        /// Static, and created up front for device index 0, so ShowSdoConfigWin always has an
        /// instance to test; it is replaced by a new window whenever no SDO window is open.
        /// </summary>
        public static SdoRW_Win SdoConfigWin = new SdoRW_Win(0);

        private void Window_Closed(object sender, EventArgs e)
        {
            IsOpen = false;
        }

        private void Window_Loaded(object sender, EventArgs e)
        {
            IsOpen = true;
        }

        private void ScanBtn_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.OnlineWinVM.PopulateOnlineDevices();
            Helpers.Misc.PlaySound("confirm");
        }

        private void SlaveOpenSdoRW_Click(object sender, RoutedEventArgs e)
        {
            // IndexOf gives the selected item's position among the tree's top-level Items, or -1
            // when none of them is selected.
            ShowSdoConfigWin(OnlineTree.Items.IndexOf(OnlineTree.SelectedItem));
        }

        private void ShowSdoConfigWin(int selectedOnlineDeviceIn)
        {
            // Only one SDO window is shown at a time: an open one is brought to the front and
            // keeps its original device, even if a different tree item is now selected.
            if (SdoConfigWin != null)
            {
                if (SdoRW_Win.IsOpen == true)
                {
                    SdoConfigWin.Focus();
                    return;
                }
            }

            SdoConfigWin = new SdoRW_Win(selectedOnlineDeviceIn);
            SdoConfigWin.Show();
            SdoConfigWin.Focus();
        }

        /// <summary>
        /// Selects the item when the mouse is pressed, so handlers that read
        /// OnlineTree.SelectedItem see the clicked item.
        /// </summary>
        private void TreeViewItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            (sender as TreeViewItem).IsSelected = true;
        }
    }
}
