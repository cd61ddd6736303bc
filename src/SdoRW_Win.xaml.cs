/*
 * Window for reading or writing one SDO on an online slave. The constructor fills the type combo
 * from VendorDefs.OmronDataTypes and the device combo from the first online entry's SubItems. Each
 * button handler builds a USdoObjModel from the text boxes and logs the request to the console
 * box. It then calls ViewModel.EcComms against the selected controller IP and appends the outcome.
 * IsOpen tracks whether an instance is loaded and not yet closed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ec_Link.Helpers;

namespace Ec_Link
{
    /// <summary>
    /// Interaction logic for SdoRW_Win.xaml
    /// </summary>
    public partial class SdoRW_Win : Window
    {
        /// <summary>
        /// Static, so it is shared by all instances; it becomes true on Loaded and false on Closed.
        /// </summary>
        public static bool IsOpen { get; private set; }

        public SdoRW_Win(int selectedDeviceIndex)
        {
            InitializeComponent();

            SdoTypeCombo.ItemsSource = VendorDefs.OmronDataTypes.Keys;
            // EcOnlineCollection must have an entry at index 0, or construction throws.
            OnlineDeviceCombo.ItemsSource = ViewModel.OnlineWinVM.EcOnlineCollection[0].SubItems;
            OnlineDeviceCombo.SelectedIndex = selectedDeviceIndex;
            SdoConsoleTxt.Text = string.Format("\t\t*************** SDO Viewer ***************\n");

            Loaded += Window_Loaded;
            Closed += Window_Closed;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            IsOpen = false;
        }

        private void Window_Loaded(object sender, EventArgs e)
        {
            IsOpen = true;
        }

        /// <summary>
        /// To Execute the data request
        /// </summary>
        private void ReadSdoBtn_Click(object sender, RoutedEventArgs e)
        {
            USdoObjModel sdoObj = new USdoObjModel();

            try
            {
                // The index is parsed as hex, so "6040" becomes 24640. Subindex and size are
                // decimal. Any parse failure is caught below, and nothing is sent.
                sdoObj.Index = Convert.ToInt32(SdoIndexTxt.Text, 16);
                sdoObj.SubIndex = Convert.ToInt32(SdoSubInTxt.Text);
                sdoObj.ParamSize = Convert.ToInt32(SdoBitSizeTxt.Text);

                sdoObj.Ca = CaCheckBox.IsChecked.GetValueOrDefault();
                // A type name that is not found gives type code 0x00.
                sdoObj.ParamType = VendorDefs.OmronDataTypes.TryGetValue((string)(SdoTypeCombo.SelectedItem), out int value) ? value : 0x00;
                // SoemID is one more than the combo position, so the first device (index 0)
                // becomes SoemID 1.
                sdoObj.SoemID = OnlineDeviceCombo.SelectedIndex + 1;
            }
            catch (Exception)
            {
                MessageBox.Show("ERROR: One of the values are incorrect", "ValUes Incorrect");
                return;
            }

            SdoConsoleTxt.Text += string.Format("READ Soem:{0}, Index: 0x{1:x}, SubIndex: {2}, ParamSize: {3}, ParamType: {4}, CA: {5}\n",
                        sdoObj.SoemID, sdoObj.Index, sdoObj.SubIndex, sdoObj.ParamSize, sdoObj.ParamType, sdoObj.Ca);

            // A result of 0 means success, and the value read is printed in hex. Any other result
            // is shown as an error code.
            int result = ViewModel.EcComms.ReadSdo(ViewModel.EcComms.SelectedControllerIP, sdoObj, out ulong readValue);
            if (result == 0)
            {
                SdoConsoleTxt.Text += " Read Success!\n" +
                                      "Value: 0x" + readValue.ToString("X") + "\n";

            }
            else
            {
                SdoConsoleTxt.Text += string.Format("Read Failed! ErrorCode:{0}\n", result);
            }
            // The sound plays after both success and failure.
            Misc.PlaySound("confirm");
        }

        /// <summary>
        /// Write SDO
        /// </summary>
        private void WriteSdoBtn_Click(object sender, RoutedEventArgs e)
        {
            USdoObjModel sdoObj = new USdoObjModel();
            try
            {

                sdoObj.Index = Convert.ToInt32(SdoIndexTxt.Text, 16);
                sdoObj.SubIndex = Convert.ToInt32(SdoSubInTxt.Text);
                sdoObj.ParamSize = Convert.ToInt32(SdoBitSizeTxt.Text);

                sdoObj.Ca = CaCheckBox.IsChecked.GetValueOrDefault();
                sdoObj.ParamType = VendorDefs.OmronDataTypes.TryGetValue((string)(SdoTypeCombo.SelectedItem), out int value) ? value : 0x00;
                sdoObj.SoemID = OnlineDeviceCombo.SelectedIndex + 1;
                // The value must be a decimal integer, so "1.5" fails and shows the error box. The
                // integer is stored in the double Param property.
                sdoObj.Param = Convert.ToInt32(SdoValueTxt.Text);
            }
            catch (Exception)
            {
                MessageBox.Show("ERROR: One of the values are incorrect", "ValUes Incorrect");
                return;
            }
            SdoConsoleTxt.Text += string.Format("WRITE Soem: {0}, Index: 0x{1:x}, SubIndex: {2}, ParamSize: {3}, ParamType: {4}, CA: {5}\n",
                        sdoObj.SoemID, sdoObj.Index, sdoObj.SubIndex, sdoObj.ParamSize, sdoObj.ParamType, sdoObj.Ca);

            int result = ViewModel.EcComms.WriteSdo(ViewModel.EcComms.SelectedControllerIP, sdoObj);

            if (result == 0)
            {
                SdoConsoleTxt.Text += string.Format("Value: {0} Write Success!\n", sdoObj.Param);
            }
            else
            {
                SdoConsoleTxt.Text += string.Format("Write Failed! ErrorCode:{0}\n", result);
            }
            Misc.PlaySound("confirm");
        }

        private void LoadSubIndexBtn_Click(object sender, RoutedEventArgs e)
        {

        }

        private void LoadUserSdoBtn_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
