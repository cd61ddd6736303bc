/*
 * Drives one project slave, the catalogue's drive added as SoemID 1, through the view model calls
 * the editing windows make, then checks both the view model collections and the rows saved in the
 * project. xUnit builds a new instance for each test, so the constructor gives every test its own
 * project and a freshly selected slave. Most tests call SaveValues(1, slave) before reading the
 * database, while AddSdoObjects, the library calls and UpdateIoTypeValue are read back without it.
 * PDO maps are addressed by their position in RxPdoIdCollection: 0 for 0x1600, 1 for 0x1601 and 2
 * for a custom map added after them.
 */
using System.Linq;
using Ec_Link_DB;
using Xunit;
using static Ec_Link.Tests.TestEnvironment;

namespace Ec_Link.Tests
{
    /// <summary>
    /// The configuration of a slave added from Alpha's drive (Rx PDOs 0x1600 and 0x1601, Tx PDO
    /// 0x1A00), through MainWinVM as the windows call it
    /// </summary>
    public class SlaveConfigTests
    {
        /// <summary>
        /// The selected drive, passed back to SaveValues so that edits land on SoemID 1.
        /// </summary>
        readonly EcSlaveModel slave;

        public SlaveConfigTests()
        {
            ProjectWithSlaves("AD-24 servo drive");
            slave = SelectSlave(1);
        }

        /// <summary>
        /// Object IDs saved for one Rx map index; with a single slave in the project, no SoemID
        /// filter is needed.
        /// </summary>
        static int[] SavedRxObjects(int pdoId) => UDatabaseHandler.GetTableList<URxPdoObjModel>().Where(o => o.PdoID == pdoId).Select(o => o.ObjectID).ToArray();

        [Fact]
        public void PopulateValues_ShowsTheSlave()
        {
            int deselected = 0;
            // Counts how often DeselectPdoIdLvEvent is raised; PopulateValues must raise it
            // exactly once.
            VM.DeselectPdoIdLvEvent += () => deselected++;

            VM.PopulateValues(slave, 1);

            Assert.Equal(1, deselected);
            Assert.Equal(new[] { "0x1600", "0x1601" }, VM.RxPdoIdCollection.Select(o => o.PdoID));
            Assert.Equal("TxPDO 1", VM.TxPdoIdCollection.Single().Name);
            Assert.Equal(new[] { "0x6060", "0x1c12" }, VM.SdoXmlCollection.Select(o => o.IndexValue));
            // The three Rx IO types are the drive's objects across both Rx maps, and 0x1600 holds
            // the first two.
            Assert.Equal(new[] { "Controlword", "Target position", "Target velocity" }, VM.RxIoTypeCollection.Select(o => o.Name_En));
            // Tx IO types are the saved UTxPdoObjModel rows themselves, matched by ID.
            Assert.Equal(UDatabaseHandler.GetTableList<UTxPdoObjModel>().Select(o => o.ID), VM.TxIoTypeCollection.Select(o => o.ID));
            Assert.Equal(3, VM.RxPdoXmlObjColl.Count);
            Assert.Equal(new[] { "Statusword", "Position actual value" }, VM.TxPdoXmlObjColl.Select(o => o.Name_En));
            Assert.Equal(1, VM.SelectedSlaveSettings.SoemID);

            // Loading map 0 fills the edit list and the UI list with the same objects;
            // ClearObjLv(true) then empties both.
            VM.PopulateRxPdoObjects(0);
            Assert.Equal(new[] { "0x6040", "0x607A" }, VM.RxPdoObjCollection.Select(o => o.Index));
            Assert.Equal(VM.RxPdoObjCollection, VM.RxPdoObjUIColl);
            VM.ClearObjLv(true);
            Assert.Empty(VM.RxPdoObjCollection);
            Assert.Empty(VM.RxPdoObjUIColl);
        }

        [Fact]
        public void UsedPdo_IsSaved()
        {
            // Checking 0x1601 leaves 0x1600 unchecked, and the reload after saving shows exactly
            // that pair.
            VM.RxPdoIdCollection[1].IsChecked = true;

            VM.SaveValues(1, slave);

            Assert.True(UDatabaseHandler.GetTableList<URxPdoMapModel>().Single(o => o.PdoID == 0x1601).IsChecked);
            SelectSlave(1);
            Assert.Equal(new[] { false, true }, VM.RxPdoIdCollection.Select(o => o.IsChecked));
        }

        [Fact]
        public void NewAndCopiedPdos_AreSavedWithTheirObjects()
        {
            // New PDO with none selected: starts empty, takes an ESI entry
            VM.ClearObjLv(true);
            // RxPdoXmlObjColl[2] is 0x60FF, the drive's third ESI Rx object.
            VM.AddEditedPdoObjects(new[] { VM.RxPdoXmlObjColl[2] }, true, true, 2);
            Assert.True(VM.AddNewPdoMap("Custom", 0x1610, true));
            // Copy of the selected PDO 0x1600
            VM.PopulateRxPdoObjects(0);
            // 0x1611 takes the loaded objects, and the asserts below show that 0x1600 keeps its
            // own pair unchanged.
            Assert.True(VM.AddNewPdoMap("Copy", 0x1611, true));
            VM.SaveValues(1, slave);

            URxPdoMapModel custom = UDatabaseHandler.GetTableList<URxPdoMapModel>().Single(o => o.PdoID == 0x1610);
            // Maps added this way are custom rather than from the ESI file, and they are checked
            // as soon as they are added.
            Assert.Equal(("Custom", true, false, true), (custom.Name, custom.IsCustom, custom.IsXml, custom.IsChecked));
            Assert.Equal(new[] { 0x60FF }, SavedRxObjects(0x1610));
            Assert.Equal(new[] { 0x6040, 0x607A }, SavedRxObjects(0x1611));
            Assert.Equal(new[] { 0x6040, 0x607A }, SavedRxObjects(0x1600));
        }

        [Fact]
        public void EditedPdos_KeepTheirChanges()
        {
            VM.SaveUserPdoObj(new URxPdoObjListModel { ObjectID = 0x2000, SubIndex = 1, LengthBits = 8, Name = "Library object" });
            VM.PopulateRxUserPdoObjects();

            // ESI PDO 0x1600: one object removed, a library object added
            VM.PopulateRxPdoObjects(0);
            // Removes 0x6040, the first object of 0x1600, from the UI list.
            VM.RemoveConfigPdoObj(VM.RxPdoObjUIColl[0], 0);
            // Adds every library object, here only 0x2000, to map 0; the saved list keeps the
            // remaining ESI object first.
            VM.AddEditedPdoObjects(VM.RxPdoUserObjColl.ToList(), true, false, 0);
            VM.SaveValues(1, slave);
            Assert.Equal(new[] { 0x607A, 0x2000 }, SavedRxObjects(0x1600));

            // A custom PDO renamed and re-indexed
            VM.PopulateRxPdoObjects(1);
            // Map 1 is 0x1601, so the custom map copies its single object, 0x60FF.
            VM.AddNewPdoMap("Custom", 0x1610, true);
            // "1620" becomes index 0x1620, and after saving nothing remains under 0x1610.
            Assert.True(VM.EditPdoMap("Renamed", "1620", true, 2));
            VM.SaveValues(1, slave);
            Assert.Equal("Renamed", UDatabaseHandler.GetTableList<URxPdoMapModel>().Single(o => o.PdoID == 0x1620).Name);
            Assert.Equal(new[] { 0x60FF }, SavedRxObjects(0x1620));
            Assert.Empty(SavedRxObjects(0x1610));
        }

        [Fact]
        public void DeletedAndResetPdos()
        {
            VM.PopulateRxPdoObjects(0);
            VM.AddNewPdoMap("Custom", 0x1610, true);
            VM.RemoveConfigPdoObj(VM.RxPdoObjUIColl[0], 0);
            VM.SaveValues(1, slave);

            // Index 2 is the custom map, which has no ESI source to go back to, so the reset
            // fails; resetting 0x1600 brings back the 0x6040 removed above.
            Assert.False(VM.ResetPdoToXml(VM.RxPdoIdCollection[2], 2));
            Assert.True(VM.ResetPdoToXml(VM.RxPdoIdCollection[0], 0));
            // The custom map leaves the UI here and leaves the database, objects included, once
            // SaveValues runs.
            VM.DeletePdoFromUI(VM.RxPdoIdCollection[2], 2);
            VM.SaveValues(1, slave);

            Assert.Equal(new[] { 0x1600, 0x1601 }, UDatabaseHandler.GetTableList<URxPdoMapModel>().Select(o => o.PdoID));
            Assert.Equal(new[] { 0x6040, 0x607A }, SavedRxObjects(0x1600));
            Assert.Empty(SavedRxObjects(0x1610));
        }

        [Fact]
        public void PdoObjectLibrary_SavesUpdatesAndDeletes()
        {
            VM.SaveUserPdoObj(new UTxPdoObjListModel { ObjectID = 0x2001, SubIndex = 2, LengthBits = 16, Name = "Counter" });
            VM.PopulateTxUserPdoObjects();
            TxPdo_Entry entry = VM.TxPdoUserObjColl.Single();
            // The library entry is shown in catalogue form: a hex index string, a decimal
            // sub-index string and the bit length.
            Assert.Equal(("0x2001", "2", 16), (entry.Index, entry.SubIndex, entry.BitLen));

            // Saving with the existing ID updates that row; Single shows that no second row was
            // added.
            VM.SaveUserPdoObj(new UTxPdoObjListModel { ID = entry.ID, ObjectID = 0x2001, SubIndex = 2, LengthBits = 16, Name = "Renamed" });
            Assert.Equal("Renamed", UDatabaseHandler.GetTableList<UTxPdoObjListModel>().Single().Name);

            VM.DeleteUserPdoObjFromProject(VM.TxPdoUserObjColl.Single());
            Assert.Empty(UDatabaseHandler.GetTableList<UTxPdoObjListModel>());
            Assert.Empty(VM.TxPdoUserObjColl);
        }

        [Fact]
        public void SlaveSdos_AreAddedEditedAndRemoved()
        {
            SdoObjects assign = VM.SdoXmlCollection[1];
            // Object 1 is 0x1c12; its sub-items load into SdoSubItemsCollSelected, where entry 1
            // is sub-index 1.
            VM.PopulateSdoSubItems(slave, assign, false);
            SdoSubItems subItem = VM.SdoSubItemsCollSelected[1];
            Assert.Equal(("1", "UINT"), (subItem.SubIndex, subItem.Type));

            // Type names become codes, UDINT saved as ParamType 7 and UINT as SubParamType 6, and
            // AddSdoObjects writes the row at once, before any SaveValues.
            VM.AddSdoObjects(new SdoObjUIModel { Name = assign.Name, IndexValue = assign.IndexValue, Type = "UDINT", BitSize = 48, SubIndex = 1, SubName = subItem.Name, SubType = subItem.Type, SubBitSize = 16, Value = 0x1601 });
            USdoObjModel saved = UDatabaseHandler.GetTableList<USdoObjModel>().Single();
            Assert.Equal((1, 0x1C12, 7, 6, 1, 16, (double)0x1601), (saved.SoemID, saved.Index, saved.ParamType, saved.SubParamType, saved.SubIndex, saved.SubParamSize, saved.Param));
            // The user list shows the index in upper-case hex, "0x1C12", while the catalogue
            // stored "0x1c12".
            Assert.Equal("0x1C12", VM.SdoUserCollection.Single().IndexValue);

            // The editor shows library SDO indexes in hex without a prefix
            VM.EditSdoObject(new SdoObjUIModel { Name = "Mode", IndexValue = "6060", Type = "SINT", BitSize = 8, Value = 8 }, 0);
            saved = UDatabaseHandler.GetTableList<USdoObjModel>().Single();
            Assert.Equal((0x6060, 2, 0, 8d), (saved.Index, saved.ParamType, saved.SubParamType, saved.Param));

            VM.RemoveSdoFromUI(0);
            // The removal from the UI reaches the database once SaveValues runs.
            VM.SaveValues(1, slave);
            Assert.Empty(UDatabaseHandler.GetTableList<USdoObjModel>());
        }

        [Fact]
        public void SdoLibrary_SavesUpdatesAndDeletes()
        {
            VM.SaveUserSdoObj(new USdoObjListModel { Name = "Mode", Index = 0x6060, ParamType = 2, ParamSize = 8 });
            USdoObjListModel saved = VM.SdoUserObjColl.Single();

            saved.Name = "Modes of operation";
            // Saving the same edited object updates its row instead of adding a new one.
            VM.SaveUserSdoObj(saved);
            Assert.Equal("Modes of operation", UDatabaseHandler.GetTableList<USdoObjListModel>().Single().Name);

            VM.DeleteUserSdoObjFromProject(saved);
            Assert.Empty(UDatabaseHandler.GetTableList<USdoObjListModel>());
            Assert.Empty(VM.SdoUserObjColl);
        }

        [Fact]
        public void IoTypes_AreSetAndAutoSelected()
        {
            // UpdateIoTypeValue writes to the database directly; with true it updates the Rx
            // objects, and RxIoTypeCollection[2] is 0x60FF.
            VM.UpdateIoTypeValue(true, VM.RxIoTypeCollection[2].ID, (int)OutputType.AnalogOutput);
            Assert.Equal((int)OutputType.AnalogOutput, UDatabaseHandler.GetTableList<URxPdoObjModel>().Single(o => o.ObjectID == 0x60FF).IoType);

            // Auto selection overwrites the IO type of every object, including the AnalogOutput
            // just set, so 0x60FF ends up as TargetVelocity.
            VM.AutoSelectIoType();

            Assert.Equal(new[] { OutputType.ControlWord, OutputType.TargetPosition, OutputType.TargetVelocity },
                UDatabaseHandler.GetTableList<URxPdoObjModel>().Select(o => (OutputType)o.IoType));
            Assert.Equal(new[] { InputType.StatusWord, InputType.ActualPosition },
                UDatabaseHandler.GetTableList<UTxPdoObjModel>().Select(o => (InputType)o.IoType));
        }
    }
}
