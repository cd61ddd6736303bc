/*
 * Backs the add-slave dialog's vendor dropdown and device list. PopulateVendorList fills
 * DropDownItems from the imported ESI vendor databases. ExecuteVendorSelect then loads the chosen
 * vendor's device table into DeviceList and selects that vendor database in the main view model.
 * While no vendor is chosen, DeviceList holds one placeholder entry with ID -1; the constructor
 * and ResetDeviceList both set it. Every change raises a property-changed notification for the
 * bound list.
 */
using System.Collections.Generic;
using System.Linq;

using Ec_Link_DB;

namespace Ec_Link
{
    public class AddSlaveWinVM : BaseVM
    {
        #region ComboBox Dropdown
        private List<VendorUIModel> _dropDownItems = new List<VendorUIModel>();
        private List<Ec_Link_DB.DeviceTable> _deviceList = new List<Ec_Link_DB.DeviceTable>();
        #endregion

        public AddSlaveWinVM()
        {
            // Default Value
            _deviceList.Add(new Ec_Link_DB.DeviceTable
            {
                Name_En = "Please select a vendor from the dropdown!",
                ID = -1
            });
            RaisePropertyChanged(nameof(DeviceList));
        }
        /// <summary>
        /// Full Vendor List to Display in left panel
        /// </summary>
        public List<VendorUIModel> DropDownItems
        {
            get
            {
                return _dropDownItems;
            }

            set
            {
                _dropDownItems = value;
                RaisePropertyChanged(nameof(DropDownItems));
            }
        }
        /// <summary>
        /// Available Device list for SAB
        /// </summary>
        public List<Ec_Link_DB.DeviceTable> DeviceList
        {
            get
            {
                return _deviceList;
            }

            set
            {
                _deviceList = value;
                RaisePropertyChanged(nameof(DeviceList));
            }
        }

        /// <summary>
        /// Scans the filtered vendor list and returns the device table of the first entry whose
        /// DatabaseName equals VendorDbName. If no entry matches, it returns an empty sequence.
        /// </summary>
        public static IEnumerable<DeviceTable> GetDeviceListByVendor(string VendorDbName)
        {
            var itemList = DatabaseHandler.GetFilteredVendorList<ImportedDbModel>();
            foreach (var item in itemList)
            {
                if (item.DatabaseName == VendorDbName)
                {
                    return DatabaseHandler.GetTableList<Ec_Link_DB.DeviceTable>(item.DatabaseName);
                }

            }
            return Enumerable.Empty<DeviceTable>();
        }

        public static IEnumerable<Ec_Link_DB.SIIConfig> GetSIIConfigsByVendor(string VendorDbName)
        {
            var itemList = DatabaseHandler.GetFilteredVendorList<ImportedDbModel>();
            foreach (var item in itemList)
            {
                if (item.DatabaseName == VendorDbName)
                {
                    return DatabaseHandler.GetTableList<Ec_Link_DB.SIIConfig>(item.DatabaseName);
                }

            }
            return Enumerable.Empty<SIIConfig>();
        }

        /// <summary>
        /// Populates the dropdown list for filtered Devices
        /// </summary>
        public void PopulateVendorList()
        {
            // The list is cleared and refilled in place, so calling this again does not duplicate
            // vendors.
            _dropDownItems.Clear();

            var itemList = DatabaseHandler.GetFilteredVendorList<ImportedDbModel>();
            foreach (var item in itemList)
            {
                _dropDownItems.Add(new VendorUIModel
                {
                    Name = item.VendorName,
                    VendorDbName = item.DatabaseName
                });
            }

            RaisePropertyChanged(nameof(DropDownItems));
        }


        /// <summary>
        /// To Reset Device List
        /// </summary>
        public void ResetDeviceList()
        {
            _deviceList.Clear();
            // Default Value
            _deviceList.Add(new Ec_Link_DB.DeviceTable
            {
                Name_En = "Please select a vendor from the dropdown!",
                ID = -1
            });
            RaisePropertyChanged(nameof(DeviceList));
        }

        public void ExecuteVendorSelect(VendorUIModel vendorUI)
        {
            // The result is copied into a new List so that DeviceList can be cleared in the catch
            // block below.
            _deviceList = new List<Ec_Link_DB.DeviceTable>(GetDeviceListByVendor(vendorUI.VendorDbName));
            RaisePropertyChanged(nameof(DeviceList));
            try
            {
                // The database name goes through ECInfoConverter.ParseNum before selection; an
                // exception from either call lands in the catch.
                ViewModel.MainWinVM.SelectVendorDB(ECInfoConverter.ParseNum(vendorUI.VendorDbName));
            }
            catch
            {
                // This empties the device list that was loaded just above, so no devices of a
                // failed vendor stay selectable. It does not restore the placeholder entry.
                DeviceList.Clear();
                RaisePropertyChanged(nameof(DeviceList));
                System.Windows.MessageBox.Show("Selected ESI File found to be corrupt. Open the ESI window and delete and reimport the ESI file.");
            }
        }
    }
}
