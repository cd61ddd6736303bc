/*
 * Shows the controllers found by a network scan and lets the user pick one to connect to. Opening
 * the window starts a scan on a background worker. The shared static deviceItems list backs the
 * list view, so AddDevice and ClearList refresh the view after each change. Connect is enabled
 * only while exactly one row is selected. It succeeds only when the device shares the adapter's
 * first three address octets, meets the minimum firmware version and reports Mode "FW"; otherwise
 * a message or the warning text gives the reason.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Windows;
using System.Windows.Controls;

namespace Ec_Link
{

    /// <summary>
    /// Interaction logic for ConnectDeviceWin.xaml
    /// </summary>
    public partial class ConnectDeviceWin : Window
    {
        /// <summary>
        /// Static, so every window instance and any caller adding scan results share one list; a
        /// plain List raises no change events, hence the explicit Items.Refresh calls in AddDevice
        /// and ClearList.
        /// </summary>
        public static List<CntlrModel> deviceItems = new List<CntlrModel>();
        /// <summary>
        /// Set true on Loaded and false on Closed, so other code can tell whether the window is
        /// showing without holding a reference to it.
        /// </summary>
        public static bool IsOpen { get; private set; }


        public ConnectDeviceWin()
        {
            InitializeComponent();

            Loaded += Window_Loaded;
            Closed += Window_Closed;

            DeviceListView.ItemsSource = deviceItems;
            DeviceListView.SelectionChanged += DeviceListView_SelectionChanged;
            ConnectBtn.IsEnabled = false;

        }

        private void DeviceListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DeviceListView.SelectedItems.Count == 1)
                ConnectBtn.IsEnabled = true;
            else
                ConnectBtn.IsEnabled = false;
        }

        public void AddDevice(CntlrModel device)
        {
            deviceItems.Add(device);
            DeviceListView.Items.Refresh();
        }
        public void ClearList()
        {
            deviceItems.Clear();
            DeviceListView.Items.Refresh();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            IsOpen = false;
        }

        private void Window_Loaded(object sender, EventArgs e)
        {
            // Starts a scan at once so the list fills without the user pressing Scan; the handler
            // ignores its null arguments.
            ScanBtn_Click(null, null);
            IsOpen = true;
            WarningTxt.Text = "";
        }




        private void ScanBtn_Click(object sender, RoutedEventArgs e)
        {
            WarningTxt.Text = "";
            ClearList();
            // The list is cleared first so old results do not mix with new ones, and the scan then
            // runs on a BackgroundWorker thread so the UI thread is not blocked while it runs.
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += BackgroundWorker_DoWork;
            worker.RunWorkerAsync();

            Helpers.Misc.PlaySound("confirm");
        }

        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {

            ViewModel.EcComms.ScanNetworkDevices(250);
        }


        private void ConnectBtn_Click(object sender, RoutedEventArgs e)
        {

            if (DeviceListView.SelectedItem != null)
            {

                IPAddress.TryParse((DeviceListView.SelectedItem as CntlrModel).AdapterIP, out IPAddress a);
                IPAddress.TryParse((DeviceListView.SelectedItem as CntlrModel).DeviceIP, out IPAddress d);
                if (((a.Address) & 0x00FFFFFF) != ((d.Address) & 0x00FFFFFF))
                {
                    MessageBox.Show("Subnet of device does not match subnet of Ethernet Adapter. \nPlease either correct the device's IP in JALDANIXDeviceManager, or update the Adapter's IP in Windows Network Adapters.");
                }
                else if (Convert.ToDouble((DeviceListView.SelectedItem as CntlrModel).DeviceFW) < UDatabaseHandler.CurrentMinimumFirmwareVersion)
                {
                    Helpers.Misc.PlaySound("error");
                    WarningTxt.Text = string.Format("EC-Link version not compatible with FW:{0} Minimum FW:{1}\n Please update both EC-Link and FW to latest!",
                        (DeviceListView.SelectedItem as CntlrModel).DeviceFW, UDatabaseHandler.CurrentMinimumFirmwareVersion.ToString());
                }
                else if ((DeviceListView.SelectedItem as CntlrModel).Mode.Equals("FW", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Only a device in firmware mode is accepted; its address becomes
                    // SelectedControllerIP for later EcComms calls, and the main window is flagged
                    // as connected before this window closes.
                    ViewModel.EcComms.SelectedControllerIP = IPAddress.Parse((DeviceListView.SelectedItem as CntlrModel).DeviceIP);
                    ViewModel.MainWinVM.IsControllerConnected = true;
                    this.Close();
                    Helpers.Misc.PlaySound("success");
                }

                else
                {
                    Helpers.Misc.PlaySound("error");
                    WarningTxt.Text = "Device in Bootloader mode!\nPlease restart using JALDANIX device manager!";
                }
            }
        }
    }

    /// <summary>
    /// One row of the device list; every field is kept as text, and DeviceFW must parse as a number
    /// for the firmware check in ConnectBtn_Click.
    /// </summary>
    public class CntlrModel
    {
        public string DeviceIP { get; set; }
        public string DeviceFW { get; set; }
        public string DeviceSN { get; set; }
        public string DeviceFP { get; set; }
        public string DeviceBL { get; set; }
        public string DeviceHW { get; set; }
        public string AdapterIP { get; set; }
        public string Mode { get; set; }
    }


}
