/*
 * Code-behind for a window where the user picks a vendor, narrows that vendor's device list with a
 * text filter and adds the selected device as a slave through the main view model. The constructor
 * loads the vendor list. A vendor change reloads the devices and attaches the filter again.
 * Closing the window resets the device list and clears IsOpen.
 */
using System;
using Ec_Link.Helpers;
using Ec_Link_DB;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ec_Link
{
    /// <summary>
    /// Interaction logic for AddSlaveWin.xaml
    /// </summary>
    public partial class AddSlaveWin : Window
    {
        /// <summary>
        /// Set to true on Loaded and to false on Closed; it is static, so every instance shares it.
        /// </summary>
        public static bool IsOpen { get; private set; }

        public AddSlaveWin()
        {
            InitializeComponent();
            this.DataContext = ViewModel.AddSlaveWinVM; 
            VendorDrop.SelectionChanged += VendorDrop_SelectionChanged;
            this.Loaded += Window_Loaded;
            Closed += Window_Closed;
            ViewModel.AddSlaveWinVM.PopulateVendorList();
        }

        private void VendorDrop_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.AddSlaveWinVM.ExecuteVendorSelect(this.VendorDrop.SelectedItem as VendorUIModel);
            txtFilter.Clear();
            InitFilterOnce();
        }
        void InitFilterOnce()
        {
            // The filter belongs to the default view of the collection that ItemsSource holds
            // right now, so it is set again after a vendor change.
            CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(DeviceListView.ItemsSource);
            view.Filter = UserFilter;
        }
        private bool UserFilter(object item)
        {
            // Keeps a device when Name_En contains the typed text in any letter case, e.g. "dr"
            // keeps "Servo Drive"; an empty box shows every device.
            if (String.IsNullOrEmpty(txtFilter.Text))
                return true;
            else
                return ((item as DeviceTable).Name_En.IndexOf(txtFilter.Text, StringComparison.OrdinalIgnoreCase) >= 0);
        }
        private void txtFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            CollectionViewSource.GetDefaultView(DeviceListView.ItemsSource).Refresh();
            watermark.Visibility = Visibility.Hidden;
        }

        void Window_Closed(object sender, EventArgs e)
        {
            IsOpen = false;
            ViewModel.AddSlaveWinVM.ResetDeviceList();            
        }
        void Window_Loaded(object sender, EventArgs e)
        {
            IsOpen = true;
            InitFilterOnce();
        }
        /// <summary>
        /// Add selected slaves to the slave collection for display in main view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddSlaveBtn_Click(object sender, RoutedEventArgs e)
        {
            if (DeviceListView.SelectedItem == null) return;
            //cast component object to DeviceTable
            DeviceTable obj = (DeviceTable)this.DeviceListView.SelectedItem;   
            
            // Rows whose ID is -1 are never added as slaves.
            if (obj.ID == -1)
            {
                return; 
            }
            ViewModel.MainWinVM.AddSlave(obj);
            Misc.PlaySound("success");
        }
    }
}
