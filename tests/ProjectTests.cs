/*
 * Builds project databases through TestEnvironment and the shared view model VM, then checks both
 * the tree in EcMasterDeviceCollection and the rows UDatabaseHandler reads back. Slaves added from
 * the catalogue are copied into several project tables keyed by SoemID. Deleting, moving and
 * resetting are therefore checked in each table, not only in the tree. Some tests also open the
 * project file directly with sqlite-net to change or read the stored metadata.
 */
using System.Linq;
using Ec_Link_DB;
using SQLite;
using Xunit;
using static Ec_Link.Tests.TestEnvironment;

namespace Ec_Link.Tests
{
    public class ProjectTests
    {
        /// <summary>
        /// Slave names under the first master, in tree order.
        /// </summary>
        static string[] TreeNames() => VM.EcMasterDeviceCollection[0].SubItems.Select(o => o.Name).ToArray();

        /// <summary>
        /// The distinct SoemIDs present in one project table, sorted, so renumbering can be checked
        /// table by table; the ISlaveModel constraint provides SoemID.
        /// </summary>
        static int[] SoemIDs<T>() where T : ISlaveModel, new() => UDatabaseHandler.GetTableList<T>().Select(o => o.SoemID).Distinct().OrderBy(o => o).ToArray();

        [Fact]
        public void ReopenedProject_RebuildsTheSameTree()
        {
            // ProjectWithSlaves returns the file path, and NewProject then switches to an empty
            // project, so the reopen below starts from nothing.
            string path = ProjectWithSlaves("AIO-04 digital output", "AD-24 servo drive");
            NewProject();
            Assert.Empty(VM.EcMasterDeviceCollection);

            ViewModel.WorkingProjectPath = path;
            VM.OpenProject(path);
            Assert.True(VM.PopulateTreeValues());

            EcMasterModel master = Assert.Single(VM.EcMasterDeviceCollection);
            Assert.Equal("Master", master.Name);
            Assert.Equal(new[] { "AIO-04 digital output", "AD-24 servo drive" }, TreeNames());
            Assert.Equal(new[] { 1, 2 }, master.SubItems.Select(o => o.SoemID));
            // XmlDbID is the catalogue device ID: 1 for the output module and 2 for the drive, as
            // CatalogueTests shows.
            Assert.Equal(new[] { 1, 2 }, master.SubItems.Select(o => o.XmlDbID));

            // With no working path and a database on an empty path, PopulateTreeValues reports
            // false and leaves the tree empty.
            ViewModel.WorkingProjectPath = string.Empty;
            UDatabaseHandler.CreateDatabase(string.Empty);
            Assert.False(VM.PopulateTreeValues());
            Assert.Empty(VM.EcMasterDeviceCollection);
        }

        [Fact]
        public void OpenedProject_KeepsItsDatabaseVersion()
        {
            string path = NewProject();
            using (SQLiteConnection file = new SQLiteConnection(path))
            {
                // Writes a version one above CurrentDbVersion straight into the metadata table,
                // bypassing the application.
                file.Execute("UPDATE EclMetadataModel SET DatabaseVersion = ?", UDatabaseHandler.CurrentDbVersion + 1);
            }

            VM.OpenProject(path);

            // CheckDatabaseVersion accepts the file, and opening does not rewrite the stored
            // version: if CurrentDbVersion were 3, the file would hold 4 both before and after.
            Assert.True(VM.CheckDatabaseVersion());
            using (SQLiteConnection file = new SQLiteConnection(path))
            {
                Assert.Equal(UDatabaseHandler.CurrentDbVersion + 1, file.ExecuteScalar<int>("SELECT DatabaseVersion FROM EclMetadataModel"));
            }
        }

        [Fact]
        public void AddMaster_KeepsOneMaster()
        {
            ImportCatalogue();
            NewProject();

            VM.AddMaster("First");
            // The second AddMaster is ignored, so neither the table nor the tree gets "Second".
            VM.AddMaster("Second");

            Assert.Equal("First", Assert.Single(UDatabaseHandler.GetTableList<UMasterModel>()).Name);
            Assert.Equal("First", Assert.Single(VM.EcMasterDeviceCollection).Name);
        }

        [Fact]
        public void AddSlave_CopiesTheDeviceIntoTheProject()
        {
            ProjectWithSlaves("AIO-04 digital output", "AD-24 servo drive");

            USlaveModel slave = UDatabaseHandler.GetTableList<USlaveModel>().Single(o => o.SoemID == 2);
            // The drive is copied with MasterID 0, the catalogue's eep values, revision 3 and
            // profile 402.
            Assert.Equal((0, 0xE10, 0x2402, 3, 402, "AD-24 servo drive"), (slave.MasterID, slave.Eep_man, slave.Eep_id, slave.Eep_rev, slave.ProfileNo, slave.Name));
            Assert.Equal(new[] { "AIO-04 digital output", "AD-24 servo drive" }, TreeNames());

            var rxPdos = UDatabaseHandler.GetTableList<URxPdoMapModel>().Where(o => o.SoemID == 2).ToList();
            Assert.Equal(new[] { 0x1600, 0x1601 }, rxPdos.Select(o => o.PdoID));
            // Maps copied from the catalogue carry IsXml, which separates them from custom maps;
            // those are saved with IsXml false.
            Assert.All(rxPdos, o => Assert.True(o.IsXml));
            Assert.Equal(new[] { 0x6040, 0x607A, 0x60FF }, UDatabaseHandler.GetTableList<URxPdoObjModel>().Where(o => o.SoemID == 2).Select(o => o.ObjectID));
            UTxPdoMapModel txPdo = UDatabaseHandler.GetTableList<UTxPdoMapModel>().Single(o => o.SoemID == 2);
            // The drive's only Tx PDO was Mandatory in the catalogue and is checked as soon as the
            // slave is added.
            Assert.True(txPdo.IsChecked);
            // Both Tx objects are stored with SubIndex 0, while the output module's three Rx
            // objects carry 1, 2 and 3.
            Assert.Equal(new[] { 0, 0 }, UDatabaseHandler.GetTableList<UTxPdoObjModel>().Where(o => o.PdoID == txPdo.PdoID).Select(o => o.SubIndex));
            Assert.Equal(new[] { 1, 2, 3 }, UDatabaseHandler.GetTableList<URxPdoObjModel>().Where(o => o.SoemID == 1).Select(o => o.SubIndex));

            SIIConfig config = UDatabaseHandler.GetTableList<SIIConfig>().Single(o => o.SoemID == 2);
            Assert.Equal((0xE10u, 0x2402u, 7), (config.eep_man, config.eep_id, (int)config.Dtype));
            // Each of the two added slaves also gets a JALDANIXSettings row.
            Assert.Equal(new[] { 1, 2 }, SoemIDs<JALDANIXSettings>());
        }

        [Fact]
        public void DeleteSlave_MovesTheLaterSlavesUpInEveryTable()
        {
            // The slaves are output, drive, output; deleting the first must move the drive from 2
            // to 1 and the second output from 3 to 2.
            ProjectWithSlaves("AIO-04 digital output", "AD-24 servo drive", "AIO-04 digital output");

            VM.DeleteNode(VM.EcMasterDeviceCollection[0].SubItems[0]);

            Assert.Equal(new[] { "AD-24 servo drive", "AIO-04 digital output" }, TreeNames());
            Assert.Equal(new[] { 1, 2 }, VM.EcMasterDeviceCollection[0].SubItems.Select(o => o.SoemID));
            Assert.Equal("AD-24 servo drive", UDatabaseHandler.GetTableList<USlaveModel>().Single(o => o.SoemID == 1).Name);
            // Excluding 0x1600 leaves a single map at SoemID 1, the drive's 0x1601 under its new
            // number.
            Assert.Equal(0x1601, UDatabaseHandler.GetTableList<URxPdoMapModel>().Single(o => o.SoemID == 1 && o.PdoID != 0x1600).PdoID);
            Assert.Equal(0x2402u, UDatabaseHandler.GetTableList<SIIConfig>().Single(o => o.SoemID == 1).eep_id);
            Assert.Equal(new[] { 1, 2 }, SoemIDs<URxPdoObjModel>());
            // Only the drive has Tx objects, so after the shift they all sit at SoemID 1.
            Assert.Equal(new[] { 1 }, SoemIDs<UTxPdoObjModel>());
            Assert.Equal(new[] { 1, 2 }, SoemIDs<JALDANIXSettings>());
        }

        [Fact]
        public void ShiftNode_SwapsTwoSlavesInEveryTable()
        {
            ProjectWithSlaves("AIO-04 digital output", "AD-24 servo drive");

            // Shifting slave 1 down swaps it with slave 2 in every table; shifting slave 2 up
            // later swaps them back.
            VM.ShiftNodeDown(1);

            Assert.Equal(new[] { "AD-24 servo drive", "AIO-04 digital output" }, TreeNames());
            Assert.Equal(new[] { 1, 2 }, VM.EcMasterDeviceCollection[0].SubItems.Select(o => o.SoemID));
            Assert.Equal("AD-24 servo drive", UDatabaseHandler.GetTableList<USlaveModel>().Single(o => o.SoemID == 1).Name);
            Assert.Equal(1, UDatabaseHandler.GetTableList<UTxPdoMapModel>().Single().SoemID);
            Assert.Equal(0x2402u, UDatabaseHandler.GetTableList<SIIConfig>().Single(o => o.SoemID == 1).eep_id);
            // SoemID 1 now holds the drive's three Rx objects.
            Assert.Equal(3, UDatabaseHandler.GetTableList<URxPdoObjModel>().Count(o => o.SoemID == 1));

            VM.ShiftNodeUp(2);

            Assert.Equal(new[] { "AIO-04 digital output", "AD-24 servo drive" }, TreeNames());
            Assert.Equal("AIO-04 digital output", UDatabaseHandler.GetTableList<USlaveModel>().Single(o => o.SoemID == 1).Name);
        }

        [Fact]
        public void DeleteMaster_TakesItsSlaves()
        {
            ProjectWithSlaves("AIO-04 digital output", "AD-24 servo drive");

            // Deleting the master node also removes every slave row and the rows copied with those
            // slaves.
            VM.DeleteNode(VM.EcMasterDeviceCollection[0]);

            Assert.Empty(VM.EcMasterDeviceCollection);
            Assert.Empty(UDatabaseHandler.GetTableList<UMasterModel>());
            Assert.Empty(UDatabaseHandler.GetTableList<USlaveModel>());
            Assert.Empty(UDatabaseHandler.GetTableList<URxPdoObjModel>());
            Assert.Empty(UDatabaseHandler.GetTableList<SIIConfig>());
        }

        [Fact]
        public void ResetProject_DeletesEverySavedRow()
        {
            ProjectWithSlaves("AD-24 servo drive");
            // A library SDO is saved as well, so the reset is shown to clear library rows along
            // with slave data.
            VM.SaveUserSdoObj(new USdoObjListModel { Name = "Mode", Index = 0x6060 });

            VM.ResetProject();

            Assert.Empty(VM.EcMasterDeviceCollection);
            Assert.Empty(UDatabaseHandler.GetTableList<UMasterModel>());
            Assert.Empty(UDatabaseHandler.GetTableList<USlaveModel>());
            Assert.Empty(UDatabaseHandler.GetTableList<URxPdoMapModel>());
            Assert.Empty(UDatabaseHandler.GetTableList<UTxPdoObjModel>());
            Assert.Empty(UDatabaseHandler.GetTableList<JALDANIXSettings>());
            Assert.Empty(UDatabaseHandler.GetTableList<USdoObjListModel>());
            // After a reset the project still loads: PopulateTreeValues returns true with an empty
            // tree, unlike the empty-path case in ReopenedProject_RebuildsTheSameTree.
            Assert.True(VM.PopulateTreeValues());
            Assert.Empty(VM.EcMasterDeviceCollection);
        }

        [Fact]
        public void SavedSettings_ReadBack()
        {
            ProjectWithSlaves("AD-24 servo drive");
            EcSlaveModel slave = SelectSlave(1);

            VM.SelectedSlaveSettings.DCSettings = DCOverrideEnum.ForceNoDC;
            VM.SelectedSlaveSettings.UseConfigTable = true;
            VM.SaveValues(1, slave);
            // ForceNoDC together with UseConfigTable is stored in Settings1 as 0x5; UseConfigTable
            // alone gives 4 in the controller tests.
            SelectSlave(1);

            Assert.Equal(DCOverrideEnum.ForceNoDC, VM.SelectedSlaveSettings.DCSettings);
            Assert.True(VM.SelectedSlaveSettings.UseConfigTable);
            Assert.Equal(0x5u, UDatabaseHandler.GetTableList<JALDANIXSettings>().Single().Settings1);
        }

        [Fact]
        public void SaveItem_GivesTheNewRowsID()
        {
            // SaveItem returns the row ID, so the second master in a new file gets 2.
            Database db = new Database(NewProject());
            db.SaveItem(new UMasterModel { Name = "First" });

            Assert.Equal(2, db.SaveItem(new UMasterModel { Name = "Second" }));
            db.CloseConnection();
        }
    }
}
