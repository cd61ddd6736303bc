/*
 * MainWinVM backs the main window. It mirrors rows of the working project database
 * (UDatabaseHandler) into observable collections. Device data comes from imported vendor databases
 * (DatabaseHandler), each picked by matching its parsed name to a manufacturer number. Slaves hang
 * under one master and are keyed by SoemID, their 1-based position. Adding, deleting or moving a
 * slave rewrites SoemIDs in every per-slave table through RenumberSlaveRows and keeps the tree
 * nodes in step. Selecting a slave runs PopulateValues, which loads its PDO maps and objects into
 * working lists; the PDO editor methods change only those lists until SaveValues writes them back.
 * The controller region builds transfer structures from the saved project and sends them as an
 * ordered series of steps, stopping at the first nonzero result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using Ec_Link.Helpers;
using Ec_Link_DB;

namespace Ec_Link
{
    /// <summary>
    /// The main window's view model: the project's device tree, the selected slave's
    /// configuration, and the jobs run on the connected controller
    /// </summary>
    public class MainWinVM : BaseVM
    {
        #region Project and tree
        /// <summary>
        /// The setter raises a change notification, so a bound window title follows any new value.
        /// </summary>
        private string _mainWindowTitle = "GarvoVia Ec-Link";
        public string MainWindowTitle
        {
            get { return _mainWindowTitle; }
            set
            {
                _mainWindowTitle = value;
                RaisePropertyChanged(nameof(MainWindowTitle));
            }
        }

        /// <summary>
        /// Top-level tree nodes. Each master's SubItems holds its slave nodes ordered by SoemID.
        /// AddSlave, DeleteNode and SwapSlaves all read element 0, so they need a master node to be
        /// present.
        /// </summary>
        public ObservableCollection<EcMasterModel> EcMasterDeviceCollection { get; } = new ObservableCollection<EcMasterModel>();

        /// <summary>
        /// SoemID of the selected slave, 0 while none is selected
        /// </summary>
        public int SelectedTreeOrder { get; private set; }

        /// <summary>
        /// The tree node last selected. ResetPdoToXml reads its Eep_man and XmlDbID to find the ESI
        /// rows; SetSelectedMaster sets it back to null.
        /// </summary>
        EcSlaveModel selectedSlave;

        /// <summary>
        /// Vendor database of the device list AddSlaveWin shows
        /// </summary>
        string selectedVendorDb;

        /// <summary>
        /// Makes an existing project file the working project
        /// </summary>
        public void OpenProject(string path)
        {
            // The handler is pointed at the file first, because the version check reads the
            // metadata table of whatever project the handler now holds.
            UDatabaseHandler.CreateDatabase(path);
            CheckDatabaseVersion();
        }

        /// <summary>
        /// Tells the user when the loaded project is older than this program opens, or needs a
        /// newer program, and then falls back to no project. True when the project can be used.
        /// </summary>
        public bool CheckDatabaseVersion()
        {
            // A project with no metadata row is accepted as it is, with no version check.
            EclMetadataModel info = UDatabaseHandler.GetTableList<EclMetadataModel>().FirstOrDefault();
            if (info == null)
            {
                return true;
            }
            // Example: with CurrentDbVersion 3 and CurrentMinimumCompatibilityVersion 2, a project
            // at DatabaseVersion 1 with MinimumCompatibilityVersion 1 gives tooOld true and tooNew
            // false.
            bool tooOld = info.DatabaseVersion < UDatabaseHandler.CurrentMinimumCompatibilityVersion;
            bool tooNew = info.MinimumCompatibilityVersion > UDatabaseHandler.CurrentDbVersion;
            // && binds tighter than ||. The upgrade therefore runs only for a project that is too
            // old but not too new, and the project is accepted when the upgrade returns true. A
            // too-new project is never upgraded.
            if (!tooOld && !tooNew || tooOld && !tooNew && DatabaseVersionUpgrade.Version_0_1_To_2())
            {
                return true;
            }
            Misc.ShowMessage(string.Format("The project's database version is {0} and it needs version {1} or newer; this EC-Link has version {2} and opens version {3} or newer.",
                info.DatabaseVersion, info.MinimumCompatibilityVersion, UDatabaseHandler.CurrentDbVersion, UDatabaseHandler.CurrentMinimumCompatibilityVersion), "Project Not Opened");
            // Clearing the path and reopening the handler with an empty path leaves no project
            // loaded, so PopulateTreeValues then returns false.
            ViewModel.WorkingProjectPath = string.Empty;
            UDatabaseHandler.CreateDatabase(string.Empty);
            return false;
        }

        /// <summary>
        /// Rebuilds the tree from the project; false when no project file is loaded
        /// </summary>
        public bool PopulateTreeValues()
        {
            // Clearing comes before the path check, so the tree is also empty when no project is
            // loaded.
            EcMasterDeviceCollection.Clear();
            if (ViewModel.WorkingProjectPath == string.Empty)
            {
                return false;
            }
            foreach (UMasterModel master in UDatabaseHandler.GetTableList<UMasterModel>())
            {
                EcMasterModel masterNode = new EcMasterModel { Name = master.Name };
                // Slaves are added in SoemID order, so each node's list index is its SoemID minus
                // one. SwapSlaves relies on this.
                foreach (USlaveModel slave in UDatabaseHandler.GetTableList<USlaveModel>().Where(o => o.MasterID == master.MasterPos).OrderBy(o => o.SoemID))
                {
                    // Finds the slave's ESI device in its manufacturer's vendor database by
                    // product code and revision. A missing RevisionNo counts as 0, the same way
                    // AddSlave stores it. When no row matches, XmlDbID becomes 0.
                    DeviceTable device = VendorRows<DeviceTable>(slave.Eep_man).FirstOrDefault(o =>
                        ECInfoConverter.ParseNum(o.ProductCode) == slave.Eep_id && ECInfoConverter.ParseNum(o.RevisionNo ?? "0") == slave.Eep_rev);
                    masterNode.SubItems.Add(ToSlaveNode(slave, device?.ID ?? 0));
                }
                EcMasterDeviceCollection.Add(masterNode);
            }
            return true;
        }

        /// <summary>
        /// Builds a tree node from a saved slave row. xmlDbId is the ID of the device row in the
        /// vendor database; later ESI lookups filter on it by DeviceID.
        /// </summary>
        static EcSlaveModel ToSlaveNode(USlaveModel slave, int xmlDbId)
        {
            return new EcSlaveModel
            {
                XmlDbID = xmlDbId,
                Icon = slave.Icon,
                Eep_man = slave.Eep_man,
                Eep_id = slave.Eep_id,
                Eep_rev = slave.Eep_rev,
                ProfileNo = slave.ProfileNo,
                SoemID = slave.SoemID,
                Name = slave.Name
            };
        }

        /// <summary>
        /// Deletes every saved row of the project and empties the tree
        /// </summary>
        public void ResetProject()
        {
            // The master row and the project library tables are deleted directly. Every per-slave
            // table is emptied next, through a mapping that returns null for each SoemID.
            UDatabaseHandler.DeleteAll<UMasterModel>();
            UDatabaseHandler.DeleteAll<URxPdoObjListModel>();
            UDatabaseHandler.DeleteAll<UTxPdoObjListModel>();
            UDatabaseHandler.DeleteAll<USdoObjListModel>();
            RenumberSlaveRows(soemId => null);
            EcMasterDeviceCollection.Clear();
            // Empties the selected-slave lists too, since no slave remains to show.
            ClearValues();
        }

        /// <summary>
        /// Adds the project's one master; a second is refused
        /// </summary>
        public void AddMaster(string name)
        {
            // When any master row exists, nothing is saved and no node is added.
            if (UDatabaseHandler.GetTableList<UMasterModel>().Count > 0)
            {
                return;
            }
            // MasterPos 0 is the value slaves carry as MasterID. AddSlave always uses 0, and
            // PopulateTreeValues matches on it.
            UDatabaseHandler.SaveItem(new UMasterModel { MasterPos = 0, Name = name });
            EcMasterDeviceCollection.Add(new EcMasterModel { Name = name });
        }

        /// <summary>
        /// Selects the vendor database whose devices AddSlave takes
        /// </summary>
        public void SelectVendorDB(int vendorId)
        {
            // Picks the vendor database whose name parses to vendorId. AddSlave later stores that
            // same parsed name as Eep_man, which is how VendorRows finds the database again. First
            // throws when no name matches.
            selectedVendorDb = DatabaseHandler.GetFilteredVendorList<ImportedDbModel>().First(o => ECInfoConverter.ParseNum(o.DatabaseName) == vendorId).DatabaseName;
        }

        /// <summary>
        /// Adds a device of the selected vendor as the next slave, with its SII config and its ESI
        /// PDOs
        /// </summary>
        public void AddSlave(DeviceTable device)
        {
            // The new SoemID is the count of master-0 slaves plus one. Deleting and moving keep
            // SoemIDs contiguous from 1, so this appends: with slaves 1, 2 and 3 the new one gets
            // 4.
            int soemId = UDatabaseHandler.GetTableList<USlaveModel>().Count(o => o.MasterID == 0) + 1;
            USlaveModel slave = new USlaveModel
            {
                MasterID = 0,
                Eep_man = ECInfoConverter.ParseNum(selectedVendorDb),
                Eep_id = ECInfoConverter.ParseNum(device.ProductCode),
                Eep_rev = ECInfoConverter.ParseNum(device.RevisionNo ?? "0"),
                ProfileNo = device.ProfileNo,
                SoemID = soemId,
                Name = device.Name_En
            };
            UDatabaseHandler.SaveItem(slave);

            // The vendor SII row for this device is copied into the project. Its ID is cleared and
            // its SoemID set, so the copy is keyed to this slave and does not carry the vendor
            // database's ID.
            SIIConfig config = DatabaseHandler.GetTableList<SIIConfig>(selectedVendorDb).FirstOrDefault(o => o.ID == device.ID);
            if (config != null)
            {
                config.ID = 0;
                config.SoemID = soemId;
                UDatabaseHandler.SaveItem(config);
            }

            // Entries of all Rx PDOs are read once, then filtered per PDO by RxPdoTypeID.
            List<RxPdo_Entry> rxEntries = DatabaseHandler.GetTableList<RxPdo_Entry>(selectedVendorDb);
            foreach (RxPdoType pdo in DatabaseHandler.GetTableList<RxPdoType>(selectedVendorDb).Where(o => o.DeviceID == device.ID))
            {
                int pdoId = ECInfoConverter.ParseNum(pdo.Index_Value);
                // PdoID is the parsed Index_Value. Mandatory PDOs start checked, and IsXml marks
                // the map as coming from the device's ESI data.
                UDatabaseHandler.SaveItem(new URxPdoMapModel { SoemID = soemId, PdoID = pdoId, Name = pdo.Name_En, IsFixed = pdo.Fixed, IsMandatory = pdo.Mandatory, IsXml = true, IsChecked = pdo.Mandatory });
                // Each ESI entry of this PDO becomes an object row under this slave's SoemID and
                // the PDO's index.
                UDatabaseHandler.InsertAll(rxEntries.Where(o => o.RxPdoTypeID == pdo.ID).Select(o => ToRxObject(o, soemId, pdoId)).ToList());
            }
            List<TxPdo_Entry> txEntries = DatabaseHandler.GetTableList<TxPdo_Entry>(selectedVendorDb);
            foreach (TxPdoType pdo in DatabaseHandler.GetTableList<TxPdoType>(selectedVendorDb).Where(o => o.DeviceID == device.ID))
            {
                int pdoId = ECInfoConverter.ParseNum(pdo.Index_Value);
                UDatabaseHandler.SaveItem(new UTxPdoMapModel { SoemID = soemId, PdoID = pdoId, Name = pdo.Name_En, IsFixed = pdo.Fixed, IsMandatory = pdo.Mandatory, IsXml = true, IsChecked = pdo.Mandatory });
                UDatabaseHandler.InsertAll(txEntries.Where(o => o.TxPdoTypeID == pdo.ID).Select(o => ToTxObject(o, soemId, pdoId)).ToList());
            }

            // A settings row with default values is saved for the slave, so PopulateValues finds
            // one for it.
            UDatabaseHandler.SaveItem(new JALDANIXSettings { SoemID = soemId });
            // The node takes device.ID as XmlDbID directly, without the product-code lookup
            // PopulateTreeValues does. It is appended at the position its SoemID implies.
            EcMasterDeviceCollection[0].SubItems.Add(ToSlaveNode(slave, device.ID));
        }

        /// <summary>
        /// Deletes the selected master with all slaves, or one slave; the slaves after it move up
        /// </summary>
        public void DeleteNode(object item)
        {
            // Deleting the master removes its row, every row of every per-slave table and the
            // whole tree.
            if (item is EcMasterModel)
            {
                UDatabaseHandler.DeleteAll<UMasterModel>();
                RenumberSlaveRows(soemId => null);
                EcMasterDeviceCollection.Clear();
            }
            else if (item is EcSlaveModel slave)
            {
                int deleted = slave.SoemID;
                // Example, deleting 2 of slaves 1 to 4: 1 stays 1, rows of 2 are deleted, 3
                // becomes 2 and 4 becomes 3.
                RenumberSlaveRows(soemId => soemId == deleted ? (int?)null : soemId > deleted ? soemId - 1 : soemId);
                ObservableCollection<EcSlaveModel> slaves = EcMasterDeviceCollection[0].SubItems;
                slaves.Remove(slave);
                // Node SoemIDs are lowered the same way as the rows, so they again equal list
                // position plus one.
                foreach (EcSlaveModel node in slaves.Where(o => o.SoemID > deleted))
                {
                    node.SoemID--;
                }
            }
            // The details lists are cleared because the selected slave may be the one removed.
            ClearValues();
        }

        /// <summary>
        /// Swaps the slave with the one whose SoemID is one lower.
        /// </summary>
        public void ShiftNodeUp(int soemId)
        {
            SwapSlaves(soemId, soemId - 1);
        }

        /// <summary>
        /// Swaps the slave with the one whose SoemID is one higher.
        /// </summary>
        public void ShiftNodeDown(int soemId)
        {
            SwapSlaves(soemId, soemId + 1);
        }

        void SwapSlaves(int first, int second)
        {
            // Only the two SoemIDs trade places; with first 3 and second 2, rows of 3 become 2 and
            // rows of 2 become 3, and all others keep theirs.
            RenumberSlaveRows(soemId => soemId == first ? second : soemId == second ? first : soemId);
            ObservableCollection<EcSlaveModel> slaves = EcMasterDeviceCollection[0].SubItems;
            // Since node index is SoemID minus one, the nodes at first-1 and second-1 are the two
            // slaves. They take each other's SoemIDs, and Move then puts the list back into SoemID
            // order.
            slaves[first - 1].SoemID = second;
            slaves[second - 1].SoemID = first;
            slaves.Move(first - 1, second - 1);
        }

        /// <summary>
        /// Gives the rows of every SoemID-keyed table their new SoemID; null deletes the row
        /// </summary>
        static void RenumberSlaveRows(Func<int, int?> newSoemId)
        {
            // The eight SoemID-keyed tables. Master rows and the project library tables are not
            // keyed by SoemID, so they are left alone.
            RenumberSlaveRows<USlaveModel>(newSoemId);
            RenumberSlaveRows<URxPdoMapModel>(newSoemId);
            RenumberSlaveRows<UTxPdoMapModel>(newSoemId);
            RenumberSlaveRows<URxPdoObjModel>(newSoemId);
            RenumberSlaveRows<UTxPdoObjModel>(newSoemId);
            RenumberSlaveRows<USdoObjModel>(newSoemId);
            RenumberSlaveRows<SIIConfig>(newSoemId);
            RenumberSlaveRows<JALDANIXSettings>(newSoemId);
        }

        static void RenumberSlaveRows<T>(Func<int, int?> newSoemId) where T : BaseItem, ISlaveModel, new()
        {
            // Each table's reads, deletes and updates run inside one RunInTransaction call.
            UDatabaseHandler.RunInTransaction(() =>
            {
                foreach (T row in UDatabaseHandler.GetTableList<T>())
                {
                    // Every row is mapped from the SoemID it had when read, and each row is
                    // visited once. A swap of 2 and 3 therefore cannot move a row twice.
                    int? soemId = newSoemId(row.SoemID);
                    // null deletes the row, a new value saves it, and an unchanged value causes no
                    // write.
                    if (soemId == null)
                    {
                        UDatabaseHandler.DeleteItem<T>(row.ID);
                    }
                    else if (soemId != row.SoemID)
                    {
                        row.SoemID = soemId.Value;
                        UDatabaseHandler.SaveItem(row);
                    }
                }
            });
        }

        public void SetSelectedMaster(EcMasterModel master)
        {
            // SelectedTreeOrder 0 stands for no slave selected; the master parameter is not
            // stored.
            selectedSlave = null;
            SelectedTreeOrder = 0;
        }

        public void SetSelectedSlave(EcSlaveModel slave)
        {
            selectedSlave = slave;
            // Later edits read SelectedTreeOrder as the SoemID of new object and SDO rows.
            SelectedTreeOrder = slave.SoemID;
        }
        #endregion

        #region Selected slave
        /// <summary>
        /// PDO maps of the selected slave. PopulateValues fills them, the PDO editor changes them,
        /// and SaveValues writes them back.
        /// </summary>
        public ObservableCollection<RxPdoMapUIModel> RxPdoIdCollection { get; } = new ObservableCollection<RxPdoMapUIModel>();
        public ObservableCollection<TxPdoMapUIModel> TxPdoIdCollection { get; } = new ObservableCollection<TxPdoMapUIModel>();
        /// <summary>
        /// Objects of the selected PDO
        /// </summary>
        public ObservableCollection<RxPdo_Entry> RxPdoObjCollection { get; } = new ObservableCollection<RxPdo_Entry>();
        public ObservableCollection<TxPdo_Entry> TxPdoObjCollection { get; } = new ObservableCollection<TxPdo_Entry>();
        /// <summary>
        /// The PDO editor's configured objects
        /// </summary>
        public ObservableCollection<RxPdo_Entry> RxPdoObjUIColl { get; } = new ObservableCollection<RxPdo_Entry>();
        public ObservableCollection<TxPdo_Entry> TxPdoObjUIColl { get; } = new ObservableCollection<TxPdo_Entry>();
        /// <summary>
        /// The device's ESI PDO entries
        /// </summary>
        public ObservableCollection<RxPdo_Entry> RxPdoXmlObjColl { get; } = new ObservableCollection<RxPdo_Entry>();
        public ObservableCollection<TxPdo_Entry> TxPdoXmlObjColl { get; } = new ObservableCollection<TxPdo_Entry>();
        /// <summary>
        /// The project's PDO object library
        /// </summary>
        public ObservableCollection<RxPdo_Entry> RxPdoUserObjColl { get; } = new ObservableCollection<RxPdo_Entry>();
        public ObservableCollection<TxPdo_Entry> TxPdoUserObjColl { get; } = new ObservableCollection<TxPdo_Entry>();
        /// <summary>
        /// One entry per PDO object of the slave. Each entry's ID is the object row ID, which
        /// UpdateIoTypeValue uses to find the object.
        /// </summary>
        public ObservableCollection<RxIoTypeModelUI> RxIoTypeCollection { get; } = new ObservableCollection<RxIoTypeModelUI>();
        public ObservableCollection<TxIoTypeModelUI> TxIoTypeCollection { get; } = new ObservableCollection<TxIoTypeModelUI>();
        /// <summary>
        /// The device's object dictionary
        /// </summary>
        public ObservableCollection<SdoObjects> SdoXmlCollection { get; } = new ObservableCollection<SdoObjects>();
        /// <summary>
        /// The slave's SDOs
        /// </summary>
        public ObservableCollection<SdoObjUIModel> SdoUserCollection { get; } = new ObservableCollection<SdoObjUIModel>();
        /// <summary>
        /// Filled by PopulateSdoSubItems with the sub-items of the chosen dictionary object's data
        /// type.
        /// </summary>
        public ObservableCollection<SdoSubItems> SdoSubItemsCollSelected { get; } = new ObservableCollection<SdoSubItems>();
        /// <summary>
        /// The project's SDO library
        /// </summary>
        public ObservableCollection<USdoObjListModel> SdoUserObjColl { get; } = new ObservableCollection<USdoObjListModel>();

        public RxPdoMapUIModel URxPdoIdSelected { get; set; }
        public TxPdoMapUIModel UTxPdoIdSelected { get; set; }

        private JALDANIXSettings _selectedSlaveSettings;
        /// <summary>
        /// The setter is private and raises a change notification. The value is null after
        /// ClearValues.
        /// </summary>
        public JALDANIXSettings SelectedSlaveSettings
        {
            get { return _selectedSlaveSettings; }
            private set
            {
                _selectedSlaveSettings = value;
                RaisePropertyChanged(nameof(SelectedSlaveSettings));
            }
        }

        /// <summary>
        /// Raised when the PDO lists are refilled, so the window clears their selections
        /// </summary>
        public event Action DeselectPdoIdLvEvent;

        /// <summary>
        /// The objects of the selected slave's PDOs, saved by SaveValues
        /// </summary>
        List<URxPdoObjModel> rxPdoObjects = new List<URxPdoObjModel>();
        /// <summary>
        /// These lists are row models, not UI entries, so saved objects keep their row IDs through
        /// editing.
        /// </summary>
        List<UTxPdoObjModel> txPdoObjects = new List<UTxPdoObjModel>();

        /// <summary>
        /// Loads a slave's saved configuration
        /// </summary>
        public void PopulateValues(EcSlaveModel slave, int soemId)
        {
            // Clearing first means nothing from the previously selected slave remains.
            ClearValues();
            selectedSlave = slave;
            SelectedTreeOrder = soemId;

            foreach (URxPdoMapModel pdo in UDatabaseHandler.GetTableList<URxPdoMapModel>().Where(o => o.SoemID == soemId))
            {
                // The row ID is kept on the entry, so SaveValues can match the row and
                // SaveSlaveRows does not delete it as missing.
                RxPdoIdCollection.Add(new RxPdoMapUIModel { ID = pdo.ID, PdoID = IndexText(pdo.PdoID), Name = pdo.Name, IsFixed = pdo.IsFixed, IsMandatory = pdo.IsMandatory, IsXml = pdo.IsXml, IsChecked = pdo.IsChecked, IsCustom = pdo.IsCustom });
            }
            foreach (UTxPdoMapModel pdo in UDatabaseHandler.GetTableList<UTxPdoMapModel>().Where(o => o.SoemID == soemId))
            {
                TxPdoIdCollection.Add(new TxPdoMapUIModel { ID = pdo.ID, PdoID = IndexText(pdo.PdoID), Name = pdo.Name, IsFixed = pdo.IsFixed, IsMandatory = pdo.IsMandatory, IsXml = pdo.IsXml, IsChecked = pdo.IsChecked, IsCustom = pdo.IsCustom });
            }
            // These lists are the working copy of the slave's objects. The editor filters them by
            // PdoID, and SaveValues writes them.
            rxPdoObjects = UDatabaseHandler.GetTableList<URxPdoObjModel>().Where(o => o.SoemID == soemId).ToList();
            txPdoObjects = UDatabaseHandler.GetTableList<UTxPdoObjModel>().Where(o => o.SoemID == soemId).ToList();
            foreach (URxPdoObjModel obj in rxPdoObjects)
            {
                RxIoTypeCollection.Add(new RxIoTypeModelUI { ID = obj.ID, Index = IndexText(obj.ObjectID), SubIndex = obj.SubIndex.ToString(), BitLen = obj.LengthBits, Name_En = obj.Name, IoType = obj.IoType });
            }
            foreach (UTxPdoObjModel obj in txPdoObjects)
            {
                TxIoTypeCollection.Add(new TxIoTypeModelUI { ID = obj.ID, Index = IndexText(obj.ObjectID), SubIndex = obj.SubIndex.ToString(), BitLen = obj.LengthBits, Name_En = obj.Name, IoType = obj.IoType });
            }

            // The device's ESI dictionary, found by XmlDbID in the manufacturer's vendor database.
            // It is empty when that database is not imported.
            AddAll(SdoXmlCollection, VendorRows<SdoObjects>(slave.Eep_man).Where(o => o.DeviceID == slave.XmlDbID));
            RefreshSdoUserCollection();
            AddAll(RxPdoXmlObjColl, VendorRows<RxPdo_Entry>(slave.Eep_man).Where(o => o.DeviceID == slave.XmlDbID));
            AddAll(TxPdoXmlObjColl, VendorRows<TxPdo_Entry>(slave.Eep_man).Where(o => o.DeviceID == slave.XmlDbID));
            // When the slave has no settings row, an unsaved one is made for its SoemID;
            // SaveValues then saves it.
            SelectedSlaveSettings = UDatabaseHandler.GetTableList<JALDANIXSettings>().FirstOrDefault(o => o.SoemID == soemId) ?? new JALDANIXSettings { SoemID = soemId };
            // Raised last, after every list is refilled.
            DeselectPdoIdLvEvent?.Invoke();
        }

        /// <summary>
        /// Empties the selected slave's lists
        /// </summary>
        public void ClearValues()
        {
            RxPdoIdCollection.Clear();
            TxPdoIdCollection.Clear();
            ClearObjLv(true);
            ClearObjLv(false);
            RxIoTypeCollection.Clear();
            TxIoTypeCollection.Clear();
            SdoXmlCollection.Clear();
            SdoUserCollection.Clear();
            RxPdoXmlObjColl.Clear();
            TxPdoXmlObjColl.Clear();
            rxPdoObjects.Clear();
            txPdoObjects.Clear();
            // With null settings, SaveValues skips the settings write.
            SelectedSlaveSettings = null;
        }

        /// <summary>
        /// Empties the object lists of the Rx or Tx PDO selection
        /// </summary>
        public void ClearObjLv(bool isRx)
        {
            if (isRx)
            {
                RxPdoObjCollection.Clear();
                RxPdoObjUIColl.Clear();
            }
            else
            {
                TxPdoObjCollection.Clear();
                TxPdoObjUIColl.Clear();
            }
        }

        /// <summary>
        /// Shows the objects of the Rx PDO at index, in the main list and in the PDO editor
        /// </summary>
        public void PopulateRxPdoObjects(int index)
        {
            ClearObjLv(true);
            // An index out of range, such as -1 when nothing is selected, leaves both object lists
            // empty.
            if (index < 0 || index >= RxPdoIdCollection.Count)
            {
                return;
            }
            // The shown text, such as "0x1600", is parsed back with ParseNum to match the objects'
            // numeric PdoID.
            int pdoId = ECInfoConverter.ParseNum(RxPdoIdCollection[index].PdoID);
            foreach (URxPdoObjModel obj in rxPdoObjects.Where(o => o.PdoID == pdoId))
            {
                // The same instance goes into both lists. RemoveConfigPdoObj later finds it in
                // RxPdoObjUIColl by reference.
                RxPdo_Entry entry = new RxPdo_Entry { ID = obj.ID, Index = IndexText(obj.ObjectID), SubIndex = obj.SubIndex.ToString(), BitLen = obj.LengthBits, Name_En = obj.Name };
                RxPdoObjCollection.Add(entry);
                RxPdoObjUIColl.Add(entry);
            }
        }

        /// <summary>
        /// Tx counterpart of PopulateRxPdoObjects, with the same range check and shared entries.
        /// </summary>
        public void PopulateTxPdoObjects(int index)
        {
            ClearObjLv(false);
            if (index < 0 || index >= TxPdoIdCollection.Count)
            {
                return;
            }
            int pdoId = ECInfoConverter.ParseNum(TxPdoIdCollection[index].PdoID);
            foreach (UTxPdoObjModel obj in txPdoObjects.Where(o => o.PdoID == pdoId))
            {
                TxPdo_Entry entry = new TxPdo_Entry { ID = obj.ID, Index = IndexText(obj.ObjectID), SubIndex = obj.SubIndex.ToString(), BitLen = obj.LengthBits, Name_En = obj.Name };
                TxPdoObjCollection.Add(entry);
                TxPdoObjUIColl.Add(entry);
            }
        }

        /// <summary>
        /// Writes the selected slave's PDOs, their objects, its SDOs and its settings to the
        /// project
        /// </summary>
        public void SaveValues(int soemId, EcSlaveModel slave)
        {
            // Map rows are rebuilt from the list entries and keep their IDs. Entries added by
            // AddNewPdoMap carry no ID here.
            List<URxPdoMapModel> rxMaps = RxPdoIdCollection.Select(o => new URxPdoMapModel { ID = o.ID, PdoID = ECInfoConverter.ParseNum(o.PdoID), Name = o.Name, IsFixed = o.IsFixed, IsMandatory = o.IsMandatory, IsXml = o.IsXml, IsChecked = o.IsChecked, IsCustom = o.IsCustom }).ToList();
            List<UTxPdoMapModel> txMaps = TxPdoIdCollection.Select(o => new UTxPdoMapModel { ID = o.ID, PdoID = ECInfoConverter.ParseNum(o.PdoID), Name = o.Name, IsFixed = o.IsFixed, IsMandatory = o.IsMandatory, IsXml = o.IsXml, IsChecked = o.IsChecked, IsCustom = o.IsCustom }).ToList();
            SaveSlaveRows(soemId, rxMaps);
            SaveSlaveRows(soemId, txMaps);
            // Each saved row's ID is copied back to the list entry at the same position, so the
            // entries carry the IDs the save left on the rows.
            for (int i = 0; i < rxMaps.Count; i++)
            {
                RxPdoIdCollection[i].ID = rxMaps[i].ID;
            }
            for (int i = 0; i < txMaps.Count; i++)
            {
                TxPdoIdCollection[i].ID = txMaps[i].ID;
            }
            // Object rows of this slave that are absent from the working list, such as those
            // removed in the editor, are deleted. The rest are saved.
            SaveSlaveRows(soemId, rxPdoObjects);
            SaveSlaveRows(soemId, txPdoObjects);
            // Keeps the project SDO rows whose IDs are still in SdoUserCollection. This slave's
            // SDOs dropped by RemoveSdoFromUI are therefore deleted.
            SaveSlaveRows(soemId, UDatabaseHandler.GetTableList<USdoObjModel>().Where(o => SdoUserCollection.Any(sdo => sdo.ID == o.ID)).ToList());
            if (SelectedSlaveSettings != null)
            {
                SelectedSlaveSettings.SoemID = soemId;
                UDatabaseHandler.SaveItem(SelectedSlaveSettings);
            }
        }

        /// <summary>
        /// Makes the slave's rows of T the given rows
        /// </summary>
        static void SaveSlaveRows<T>(int soemId, List<T> rows) where T : BaseItem, ISlaveModel, new()
        {
            // Example: saved rows 5, 6 and 7 with rows holding 5, 7 and a new row give delete 6,
            // update 5 and 7, save the new one. Each row also takes soemId before it is saved.
            UDatabaseHandler.DeleteAllItems<T>(UDatabaseHandler.GetTableList<T>().Where(o => o.SoemID == soemId && !rows.Any(row => row.ID == o.ID)).Select(o => o.ID).ToList());
            foreach (T row in rows)
            {
                row.SoemID = soemId;
                UDatabaseHandler.SaveItem(row);
            }
        }
        #endregion

        #region PDO editor
        /// <summary>
        /// Appends ESI or library entries to the edited PDO
        /// </summary>
        public void AddEditedPdoObjects(IList selectedItems, bool isRx, bool isNew, int pdoIndex)
        {
            // Entries are copied rather than shared, so changes to the edited PDO leave the ESI
            // and library lists as they were.
            foreach (object item in selectedItems)
            {
                if (isRx)
                {
                    RxPdo_Entry source = (RxPdo_Entry)item;
                    RxPdo_Entry entry = new RxPdo_Entry { Index = source.Index, SubIndex = source.SubIndex, BitLen = source.BitLen, Name_En = source.Name_En, DataType = source.DataType };
                    RxPdoObjUIColl.Add(entry);
                    // For a new PDO, entries go only into the configured list, and AddNewPdoMap
                    // turns them into objects later. Otherwise they are appended as objects of the
                    // PDO at pdoIndex, under SelectedTreeOrder.
                    if (!isNew)
                    {
                        rxPdoObjects.Add(ToRxObject(entry, SelectedTreeOrder, ECInfoConverter.ParseNum(RxPdoIdCollection[pdoIndex].PdoID)));
                    }
                }
                else
                {
                    TxPdo_Entry source = (TxPdo_Entry)item;
                    TxPdo_Entry entry = new TxPdo_Entry { Index = source.Index, SubIndex = source.SubIndex, BitLen = source.BitLen, Name_En = source.Name_En, DataType = source.DataType };
                    TxPdoObjUIColl.Add(entry);
                    if (!isNew)
                    {
                        txPdoObjects.Add(ToTxObject(entry, SelectedTreeOrder, ECInfoConverter.ParseNum(TxPdoIdCollection[pdoIndex].PdoID)));
                    }
                }
            }
        }

        /// <summary>
        /// Removes an object from the edited PDO; the configured list holds the PDO's objects in
        /// order, so the item's position is the object's position in the PDO
        /// </summary>
        public void RemoveConfigPdoObj(object item, int pdoIndex)
        {
            if (item is RxPdo_Entry rxEntry)
            {
                // The position is read before removal. Example: PDO 0x1600 holds A, B and C;
                // removing B gives position 1, so the second 0x1600 object in rxPdoObjects is
                // removed. This holds because both lists add objects in the same order.
                int position = RxPdoObjUIColl.IndexOf(rxEntry);
                RxPdoObjUIColl.Remove(rxEntry);
                // When pdoIndex is at or past the end of the list, only the configured list
                // changes.
                if (pdoIndex < RxPdoIdCollection.Count)
                {
                    int pdoId = ECInfoConverter.ParseNum(RxPdoIdCollection[pdoIndex].PdoID);
                    rxPdoObjects.Remove(rxPdoObjects.Where(o => o.PdoID == pdoId).ElementAt(position));
                }
            }
            else if (item is TxPdo_Entry txEntry)
            {
                // Tx counterpart: position in the configured list picks the matching object of
                // that PDO.
                int position = TxPdoObjUIColl.IndexOf(txEntry);
                TxPdoObjUIColl.Remove(txEntry);
                if (pdoIndex < TxPdoIdCollection.Count)
                {
                    int pdoId = ECInfoConverter.ParseNum(TxPdoIdCollection[pdoIndex].PdoID);
                    txPdoObjects.Remove(txPdoObjects.Where(o => o.PdoID == pdoId).ElementAt(position));
                }
            }
        }

        /// <summary>
        /// Adds a custom PDO with the configured objects; an index the slave uses is refused
        /// </summary>
        public bool AddNewPdoMap(string name, int index, bool isRx)
        {
            // The index is checked against both the Rx and the Tx lists; with Tx 0x1A00 present,
            // an Rx 0x1A00 is refused.
            if (IsPdoIndexUsed(index))
            {
                Misc.ShowMessage(string.Format("PDO index 0x{0:X4} is already used by this slave", index));
                return false;
            }
            if (isRx)
            {
                RxPdoIdCollection.Add(new RxPdoMapUIModel { PdoID = IndexText(index), Name = name, IsCustom = true, IsXml = false, IsChecked = true });
                // The configured objects become object rows under the new index. The new map entry
                // has no ID until SaveValues.
                rxPdoObjects.AddRange(RxPdoObjUIColl.Select(o => ToRxObject(o, SelectedTreeOrder, index)));
            }
            else
            {
                TxPdoIdCollection.Add(new TxPdoMapUIModel { PdoID = IndexText(index), Name = name, IsCustom = true, IsXml = false, IsChecked = true });
                txPdoObjects.AddRange(TxPdoObjUIColl.Select(o => ToTxObject(o, SelectedTreeOrder, index)));
            }
            return true;
        }

        /// <summary>
        /// Renames or re-indexes a custom PDO; a bad or used index is refused
        /// </summary>
        public bool EditPdoMap(string name, string indexText, bool isRx, int pdoIndex)
        {
            // Read as bare hex digits, so "1601" gives 0x1601. A "0x" prefix fails this parse and
            // the edit is refused.
            if (!int.TryParse(indexText, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int index))
            {
                Misc.ShowMessage("Must enter a valid PDO Index");
                return false;
            }
            int oldIndex = ECInfoConverter.ParseNum(isRx ? RxPdoIdCollection[pdoIndex].PdoID : TxPdoIdCollection[pdoIndex].PdoID);
            // The used-index check is skipped when the index stays the same; otherwise the PDO
            // would collide with itself.
            if (index != oldIndex && IsPdoIndexUsed(index))
            {
                Misc.ShowMessage(string.Format("PDO index 0x{0:X4} is already used by this slave", index));
                return false;
            }
            if (isRx)
            {
                RxPdoIdCollection[pdoIndex].Name = name;
                RxPdoIdCollection[pdoIndex].PdoID = IndexText(index);
                // The PDO's objects move to the new index so they stay with it. ToList is needed
                // because List.ForEach is not a LINQ method.
                rxPdoObjects.Where(o => o.PdoID == oldIndex).ToList().ForEach(o => o.PdoID = index);
            }
            else
            {
                TxPdoIdCollection[pdoIndex].Name = name;
                TxPdoIdCollection[pdoIndex].PdoID = IndexText(index);
                txPdoObjects.Where(o => o.PdoID == oldIndex).ToList().ForEach(o => o.PdoID = index);
            }
            return true;
        }

        bool IsPdoIndexUsed(int index)
        {
            // Rx and Tx PDO indexes share one range within a slave.
            return RxPdoIdCollection.Any(o => ECInfoConverter.ParseNum(o.PdoID) == index) || TxPdoIdCollection.Any(o => ECInfoConverter.ParseNum(o.PdoID) == index);
        }

        /// <summary>
        /// Removes a PDO and its objects
        /// </summary>
        public void DeletePdoFromUI(object item, int index)
        {
            if (item is RxPdoMapUIModel rxPdo)
            {
                // The index is read before the entry is removed, so the PDO's objects can still be
                // found. The object lists are cleared because they may show the deleted PDO.
                int pdoId = ECInfoConverter.ParseNum(rxPdo.PdoID);
                RxPdoIdCollection.RemoveAt(index);
                rxPdoObjects.RemoveAll(o => o.PdoID == pdoId);
                ClearObjLv(true);
            }
            else if (item is TxPdoMapUIModel txPdo)
            {
                int pdoId = ECInfoConverter.ParseNum(txPdo.PdoID);
                TxPdoIdCollection.RemoveAt(index);
                txPdoObjects.RemoveAll(o => o.PdoID == pdoId);
                ClearObjLv(false);
            }
        }

        /// <summary>
        /// Puts an ESI PDO's objects back to its ESI entries; false when they are not found
        /// </summary>
        public bool ResetPdoToXml(object item, int index)
        {
            if (item is RxPdoMapUIModel rxPdo)
            {
                int pdoId = ECInfoConverter.ParseNum(rxPdo.PdoID);
                // The ESI PDO of the slave's device with this index. Custom PDOs or an unknown
                // device return false with nothing changed.
                RxPdoType pdoType = VendorRows<RxPdoType>(selectedSlave.Eep_man).FirstOrDefault(o => o.DeviceID == selectedSlave.XmlDbID && ECInfoConverter.ParseNum(o.Index_Value) == pdoId);
                if (pdoType == null)
                {
                    return false;
                }
                // The current objects are replaced by the ESI entries, and the list at index is
                // shown again.
                rxPdoObjects.RemoveAll(o => o.PdoID == pdoId);
                rxPdoObjects.AddRange(VendorRows<RxPdo_Entry>(selectedSlave.Eep_man).Where(o => o.RxPdoTypeID == pdoType.ID).Select(o => ToRxObject(o, SelectedTreeOrder, pdoId)));
                PopulateRxPdoObjects(index);
                return true;
            }
            if (item is TxPdoMapUIModel txPdo)
            {
                int pdoId = ECInfoConverter.ParseNum(txPdo.PdoID);
                TxPdoType pdoType = VendorRows<TxPdoType>(selectedSlave.Eep_man).FirstOrDefault(o => o.DeviceID == selectedSlave.XmlDbID && ECInfoConverter.ParseNum(o.Index_Value) == pdoId);
                if (pdoType == null)
                {
                    return false;
                }
                txPdoObjects.RemoveAll(o => o.PdoID == pdoId);
                txPdoObjects.AddRange(VendorRows<TxPdo_Entry>(selectedSlave.Eep_man).Where(o => o.TxPdoTypeID == pdoType.ID).Select(o => ToTxObject(o, SelectedTreeOrder, pdoId)));
                PopulateTxPdoObjects(index);
                return true;
            }
            return false;
        }
        #endregion

        #region PDO object library
        public void PopulateRxUserPdoObjects()
        {
            RxPdoUserObjColl.Clear();
            // Entries take the library row ID, which DeleteUserPdoObjFromProject deletes by.
            AddAll(RxPdoUserObjColl, UDatabaseHandler.GetTableList<URxPdoObjListModel>().Select(o => new RxPdo_Entry { ID = o.ID, Index = IndexText(o.ObjectID), SubIndex = o.SubIndex.ToString(), BitLen = o.LengthBits, Name_En = o.Name }));
        }

        public void PopulateTxUserPdoObjects()
        {
            TxPdoUserObjColl.Clear();
            AddAll(TxPdoUserObjColl, UDatabaseHandler.GetTableList<UTxPdoObjListModel>().Select(o => new TxPdo_Entry { ID = o.ID, Index = IndexText(o.ObjectID), SubIndex = o.SubIndex.ToString(), BitLen = o.LengthBits, Name_En = o.Name }));
        }

        /// <summary>
        /// Inserts or updates a URxPdoObjListModel or UTxPdoObjListModel
        /// </summary>
        public void SaveUserPdoObj(object obj)
        {
            // Objects of other types are ignored. Each save reloads its library list from the
            // project.
            if (obj is URxPdoObjListModel rxObj)
            {
                UDatabaseHandler.SaveItem(rxObj);
                PopulateRxUserPdoObjects();
            }
            else if (obj is UTxPdoObjListModel txObj)
            {
                UDatabaseHandler.SaveItem(txObj);
                PopulateTxUserPdoObjects();
            }
        }

        public void DeleteUserPdoObjFromProject(object item)
        {
            if (item is RxPdo_Entry rxEntry)
            {
                UDatabaseHandler.DeleteItem<URxPdoObjListModel>(rxEntry.ID);
                PopulateRxUserPdoObjects();
            }
            else if (item is TxPdo_Entry txEntry)
            {
                UDatabaseHandler.DeleteItem<UTxPdoObjListModel>(txEntry.ID);
                PopulateTxUserPdoObjects();
            }
        }
        #endregion

        #region SDOs
        /// <summary>
        /// Shows the sub-items of the selected dictionary object's data type
        /// </summary>
        public void PopulateSdoSubItems(EcSlaveModel slave, SdoObjects selectedObject, bool isEdit)
        {
            // Cleared first, so a null slave or object leaves the list empty.
            SdoSubItemsCollSelected.Clear();
            if (slave == null || selectedObject == null)
            {
                return;
            }
            // Sub-items whose DataTypeName equals the chosen object's Type, within the slave's
            // device.
            AddAll(SdoSubItemsCollSelected, VendorRows<SdoSubItems>(slave.Eep_man).Where(o => o.DeviceID == slave.XmlDbID && o.DataTypeName == selectedObject.Type));
        }

        public void AddSdoObjects(SdoObjUIModel sdo)
        {
            // The SDO is saved at once as a new row of the selected slave, and the list is then
            // reloaded from the project.
            UDatabaseHandler.SaveItem(ToSdoRow(sdo, new USdoObjModel { SoemID = SelectedTreeOrder }));
            RefreshSdoUserCollection();
        }

        /// <summary>
        /// Replaces the slave's SDO at index in SdoUserCollection
        /// </summary>
        public void EditSdoObject(SdoObjUIModel sdo, int index)
        {
            // The entry's ID makes the save overwrite that SDO's row rather than add another.
            UDatabaseHandler.SaveItem(ToSdoRow(sdo, new USdoObjModel { ID = SdoUserCollection[index].ID, SoemID = SelectedTreeOrder }));
            RefreshSdoUserCollection();
        }

        static USdoObjModel ToSdoRow(SdoObjUIModel sdo, USdoObjModel row)
        {
            row.Name = sdo.Name;
            // Convert.ToInt32 with base 16 accepts an optional "0x" prefix, so "6060" and "0x6060"
            // both give 24672.
            row.Index = Convert.ToInt32(sdo.IndexValue, 16);
            row.ParamSize = sdo.BitSize;
            row.ParamType = DataTypeNumber(sdo.Type);
            row.Param = sdo.Value;
            // Ca is true only when FlagSdoAccess is exactly "CompleteAccess".
            row.Ca = sdo.FlagSdoAccess == "CompleteAccess";
            row.FlagAccess = sdo.FlagAccess;
            row.FlagSdoAccess = sdo.FlagSdoAccess;
            row.FlagPdoMapping = sdo.FlagPdoMapping;
            row.SubName = sdo.SubName;
            row.SubIndex = sdo.SubIndex;
            row.SubParamSize = sdo.SubBitSize;
            row.SubParamType = DataTypeNumber(sdo.SubType);
            return row;
        }

        static int DataTypeNumber(string typeName)
        {
            // Looks the type name up in the VendorDefs data-type table; a null or unknown name
            // gives 0.
            return typeName != null && VendorDefs.OmronDataTypes.TryGetValue(typeName, out int type) ? type : 0;
        }

        void RefreshSdoUserCollection()
        {
            SdoUserCollection.Clear();
            // Reloads the selected slave's SDOs through UDatabaseHelper, using SelectedTreeOrder
            // as the SoemID.
            AddAll(SdoUserCollection, UDatabaseHelper.SdoUdatabaseToUI(SelectedTreeOrder));
        }

        /// <summary>
        /// Removes the SDO at index from the list; SaveValues deletes it from the project
        /// </summary>
        public void RemoveSdoFromUI(int index)
        {
            // An index out of range is ignored. The project keeps the SDO until SaveValues.
            if (index >= 0 && index < SdoUserCollection.Count)
            {
                SdoUserCollection.RemoveAt(index);
            }
        }

        public void PopulateUserSdoObjects()
        {
            SdoUserObjColl.Clear();
            AddAll(SdoUserObjColl, UDatabaseHandler.GetTableList<USdoObjListModel>());
        }

        public void SaveUserSdoObj(USdoObjListModel obj)
        {
            UDatabaseHandler.SaveItem(obj);
            PopulateUserSdoObjects();
        }

        public void DeleteUserSdoObjFromProject(USdoObjListModel obj)
        {
            // A null item is ignored.
            if (obj != null)
            {
                UDatabaseHandler.DeleteItem<USdoObjListModel>(obj.ID);
                PopulateUserSdoObjects();
            }
        }
        #endregion

        #region I/O types
        /// <summary>
        /// Stores the I/O type of one of the selected slave's PDO objects
        /// </summary>
        public void UpdateIoTypeValue(bool isRx, int id, int value)
        {
            if (isRx)
            {
                // The object is found in the working list by row ID and saved at once, unlike
                // other editor changes. An unknown ID changes nothing.
                URxPdoObjModel obj = rxPdoObjects.FirstOrDefault(o => o.ID == id);
                if (obj != null)
                {
                    obj.IoType = value;
                    UDatabaseHandler.SaveItem(obj);
                }
            }
            else
            {
                UTxPdoObjModel obj = txPdoObjects.FirstOrDefault(o => o.ID == id);
                if (obj != null)
                {
                    obj.IoType = value;
                    UDatabaseHandler.SaveItem(obj);
                }
            }
        }

        /// <summary>
        /// Sets the I/O type of the selected slave's known objects
        /// </summary>
        public void AutoSelectIoType()
        {
            // Reads the slave's saved objects from the project. Each one found by (ObjectID,
            // SubIndex) in MiscDefs.HardcodedObjectDictionary gets that I/O type and is saved;
            // unmatched objects keep theirs.
            foreach (URxPdoObjModel obj in UDatabaseHandler.GetTableList<URxPdoObjModel>().Where(o => o.SoemID == SelectedTreeOrder))
            {
                if (MiscDefs.HardcodedObjectDictionary.TryGetValue(Tuple.Create(obj.ObjectID, obj.SubIndex), out int ioType))
                {
                    obj.IoType = ioType;
                    UDatabaseHandler.SaveItem(obj);
                }
            }
            foreach (UTxPdoObjModel obj in UDatabaseHandler.GetTableList<UTxPdoObjModel>().Where(o => o.SoemID == SelectedTreeOrder))
            {
                if (MiscDefs.HardcodedObjectDictionary.TryGetValue(Tuple.Create(obj.ObjectID, obj.SubIndex), out int ioType))
                {
                    obj.IoType = ioType;
                    UDatabaseHandler.SaveItem(obj);
                }
            }
        }
        #endregion

        #region Controller
        private bool _isControllerConnected;
        /// <summary>
        /// DownloadConfigToController and UploadProject refuse to run while this is false.
        /// </summary>
        public bool IsControllerConnected
        {
            get { return _isControllerConnected; }
            set
            {
                _isControllerConnected = value;
                RaisePropertyChanged(nameof(IsControllerConnected));
            }
        }

        /// <summary>
        /// Times how long the controller has not answered the status poll
        /// </summary>
        public Stopwatch CntrlDisconElapsedWatch { get; } = new Stopwatch();
        public bool IsCntrlDisconElapsedWatchStarted { get; set; }

        /// <summary>
        /// The bus state the status poll last read
        /// </summary>
        public int CurrentMasterState { get; set; }

        /// <summary>
        /// Sends the project's configuration, then the project itself, to the connected
        /// controller's flash
        /// </summary>
        public void DownloadConfigToController()
        {
            if (!IsControllerConnected)
            {
                Misc.ShowMessage("Connect to a controller in the Device Manager first.");
                return;
            }
            EcComms comms = ViewModel.EcComms;
            IPAddress ip = comms.SelectedControllerIP;
            // The count of master-0 slaves sizes every structure built below.
            int slaveCount = UDatabaseHandler.GetTableList<USlaveModel>().Count(o => o.MasterID == 0);

            // A nonzero result returns without a message.
            EcComms.ECxPDOMap_t[] rxMaps = EcCommsMaker.CreateRxPDONetObj(slaveCount, out int rxResult);
            if (rxResult != 0)
            {
                return;
            }
            EcComms.ECxPDOMap_t[] txMaps = EcCommsMaker.CreateTxPDONetObj(slaveCount, out int txResult);
            if (txResult != 0)
            {
                return;
            }
            // sdoCount is returned by the maker and passed to CacheSDO.
            EcComms.SDOdata_t[] sdos = EcCommsMaker.CreateSdoDataNetObj(slaveCount, out int sdoCount);
            EcComms.SlaveChecklist_t[] checklist = EcCommsMaker.CreateChecklistNetObj(slaveCount);
            // On failure the message lists the slaves CreateExCfgObj named.
            if (!EcCommsMaker.CreateExCfgObj(out EcComms.EC_SlaveExCfg_t exCfg, out List<string> errorSlaves))
            {
                Misc.ShowMessage("ERROR: Configuration not downloaded. " + string.Join(" ", errorSlaves));
                return;
            }

            // Steps run in list order: checklist, Rx PDOs (direction 1), Tx PDOs (0), SDOs and
            // slave settings are cached; the flash is then saved and the project sent last.
            var steps = new List<Tuple<string, Func<int>>>
            {
                Tuple.Create<string, Func<int>>("slave checklist", () => comms.CacheSlaveChecklist(ip, checklist, slaveCount)),
                Tuple.Create<string, Func<int>>("Rx PDOs", () => comms.CachePDO(ip, rxMaps, 1, slaveCount)),
                Tuple.Create<string, Func<int>>("Tx PDOs", () => comms.CachePDO(ip, txMaps, 0, slaveCount)),
                Tuple.Create<string, Func<int>>("SDOs", () => comms.CacheSDO(ip, sdos, slaveCount, sdoCount)),
                Tuple.Create<string, Func<int>>("slave settings", () => comms.CacheExCfg(ip, exCfg, slaveCount)),
                Tuple.Create<string, Func<int>>("saving to flash", () => comms.SaveECFlashCFG(ip)),
                Tuple.Create<string, Func<int>>("project", () => comms.DownloadProjectZip(ip))
            };
            foreach (Tuple<string, Func<int>> step in steps)
            {
                int result = step.Item2();
                // The first nonzero result stops the download, names its step and code, and runs
                // no later step.
                if (result != 0)
                {
                    Misc.ShowMessage(string.Format("ERROR: Download failed at the {0} ({1}).", step.Item1, result));
                    return;
                }
            }
            Misc.ShowMessage("SUCCESS: Configuration and project downloaded to the controller.");
        }

        /// <summary>
        /// Uploads the project stored in the connected controller
        /// </summary>
        public void UploadProject()
        {
            if (!IsControllerConnected)
            {
                Misc.ShowMessage("Connect to a controller in the Device Manager first.");
                return;
            }
            // Uses the controller IP selected in EcComms; the result is not checked here.
            ViewModel.EcComms.UploadProjectZip(ViewModel.EcComms.SelectedControllerIP);
        }

        /// <summary>
        /// Opens the diagnostics console
        /// </summary>
        public void TestMethod()
        {
            // When a console is already open it is focused instead of opening a second.
            if (DebugConsole.IsOpen)
            {
                MainWin.DebugWin.Focus();
                return;
            }
            MainWin.DebugWin = new DebugConsole();
            MainWin.DebugWin.Show();
        }
        #endregion

        #region Helpers
        /// <summary>
        /// The rows of T in the vendor database of a manufacturer; none when it is not imported
        /// </summary>
        static List<T> VendorRows<T>(int eepMan) where T : new()
        {
            // The vendor database whose name parses to the manufacturer number. With none, an
            // empty list makes every ESI lookup find nothing.
            ImportedDbModel vendor = DatabaseHandler.GetFilteredVendorList<ImportedDbModel>().FirstOrDefault(o => ECInfoConverter.ParseNum(o.DatabaseName) == eepMan);
            return vendor == null ? new List<T>() : DatabaseHandler.GetTableList<T>(vendor.DatabaseName);
        }

        static URxPdoObjModel ToRxObject(RxPdo_Entry entry, int soemId, int pdoId)
        {
            // SubIndex is parsed as decimal, matching the ToString the lists write. Index text
            // like "0x6040" is parsed with ParseNum, as elsewhere.
            return new URxPdoObjModel { SoemID = soemId, PdoID = pdoId, ObjectID = ECInfoConverter.ParseNum(entry.Index), SubIndex = int.Parse(entry.SubIndex), LengthBits = entry.BitLen, Name = entry.Name_En };
        }

        static UTxPdoObjModel ToTxObject(TxPdo_Entry entry, int soemId, int pdoId)
        {
            return new UTxPdoObjModel { SoemID = soemId, PdoID = pdoId, ObjectID = ECInfoConverter.ParseNum(entry.Index), SubIndex = int.Parse(entry.SubIndex), LengthBits = entry.BitLen, Name = entry.Name_En };
        }

        /// <summary>
        /// A PDO or object index as the lists show it, e.g. "0x1600"
        /// </summary>
        static string IndexText(int index)
        {
            // X4 pads to at least four hex digits: 0x1A00 gives "0x1A00", 5 gives "0x0005", and
            // larger values keep all their digits.
            return "0x" + index.ToString("X4");
        }

        /// <summary>
        /// ObservableCollection has no AddRange, so items are added one at a time, each raising its
        /// own change notification.
        /// </summary>
        static void AddAll<T>(ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                collection.Add(item);
            }
        }
        #endregion
    }
}
