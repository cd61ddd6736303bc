/*
 * Imports ESI catalogue files through TestEnvironment.ImportCatalogue and checks the rows
 * DatabaseHandler writes into per-vendor databases. Each test starts by importing a set of files,
 * then reads tables back with GetTableList for a vendor database name such as AlphaDb. Device rows
 * are linked to their PDO types, PDO entries, SDO objects and SII configuration by device ID. The
 * tests therefore also follow how those IDs are given out across several files, a file deletion
 * and a purge.
 */
using System.Linq;
using Ec_Link_DB;
using Xunit;
using static Ec_Link.Tests.TestEnvironment;

namespace Ec_Link.Tests
{
    public class CatalogueTests
    {
        [Fact]
        public void Import_FillsTheVendorDatabase()
        {
            // alpha-io.xml holds two devices; the drive comes second, gets device ID 2, and is the
            // one followed through the child tables below.
            ImportCatalogue("alpha-io.xml");

            var devices = DatabaseHandler.GetTableList<DeviceTable>(AlphaDb);
            Assert.Equal(new[] { "AIO-04 digital output", "AD-24 servo drive" }, devices.Select(o => o.Name_En));
            Assert.Equal(new[] { 1, 2 }, devices.Select(o => o.ID));
            DeviceTable drive = devices[1];
            Assert.Equal("#x00002402", drive.ProductCode);
            Assert.Equal(402, drive.ProfileNo);

            // Child tables carry DeviceID, so filtering by drive.ID separates the drive's rows
            // from the digital output's.
            var rxTypes = DatabaseHandler.GetTableList<RxPdoType>(AlphaDb).Where(o => o.DeviceID == drive.ID).ToList();
            Assert.Equal(new[] { "0x1600", "0x1601" }, rxTypes.Select(o => o.Index_Value));
            // Rx PDO entries hang off a PDO type row rather than the device, so they are found
            // through the first type's ID, the one for 0x1600.
            var rxEntries = DatabaseHandler.GetTableList<RxPdo_Entry>(AlphaDb).Where(o => o.RxPdoTypeID == rxTypes[0].ID);
            Assert.Equal(new[] { "Controlword", "Target position" }, rxEntries.Select(o => o.Name_En));
            // Single proves the drive has exactly one Tx PDO type; its Mandatory flag shows up in
            // a project as a checked Tx PDO (see
            // ProjectTests.AddSlave_CopiesTheDeviceIntoTheProject).
            TxPdoType txType = DatabaseHandler.GetTableList<TxPdoType>(AlphaDb).Single(o => o.DeviceID == drive.ID);
            Assert.True(txType.Mandatory);
            Assert.Equal(new[] { "0x6041", "0x6064" }, DatabaseHandler.GetTableList<TxPdo_Entry>(AlphaDb).Where(o => o.TxPdoTypeID == txType.ID).Select(o => o.Index));

            // Object indexes are kept as lower-case hex strings in file order, e.g. "0x1c12" for
            // the second object.
            var objects = DatabaseHandler.GetTableList<SdoObjects>(AlphaDb).Where(o => o.DeviceID == drive.ID).ToList();
            Assert.Equal(new[] { "0x6060", "0x1c12" }, objects.Select(o => o.IndexValue));
            Assert.Equal("r", objects[0].FlagPdoMapping);
            Assert.Equal("CompleteAccess", objects[1].FlagSdoAccess);
            // Sub-items are matched through the object's data type name, not an object ID, so this
            // query returns the same sub-items for any object with that type.
            var subItems = DatabaseHandler.GetTableList<SdoSubItems>(AlphaDb).Where(o => o.DataTypeName == objects[1].Type);
            Assert.Equal(new[] { "0", "1" }, subItems.Select(o => o.SubIndex));

            // SII configuration rows reuse the device ID as their own ID; eep_id 0x2402 matches
            // the product code "#x00002402".
            SIIConfig config = DatabaseHandler.GetTableList<SIIConfig>(AlphaDb).Single(o => o.ID == drive.ID);
            Assert.Equal((0xE10u, 0x2402u, "AD-24 servo drive"), (config.eep_man, config.eep_id, config.name));
            Assert.Equal((0x1100, 0x10064u, 0x1180, 0x10020u), (config.SM2a, config.SM2f, config.SM3a, config.SM3f));
            Assert.Equal(7, config.Dtype);

            Assert.Equal("Alpha Inc", DatabaseHandler.GetTableList<VendorTable>(AlphaDb).Single().Name_En);
            Assert.Equal(new[] { "AlphaIO", "AlphaDrive" }, DatabaseHandler.GetTableList<GroupTable>(AlphaDb).Select(o => o.Type));
        }

        [Fact]
        public void VendorList_HasOneEntryPerVendor_FileListEveryFile()
        {
            // Import order matters: alpha-io takes device IDs 1 and 2, and alpha-coupler, imported
            // after beta-io, continues the AlphaDb numbering.
            ImportCatalogue("alpha-io.xml", "beta-io.xml", "alpha-coupler.xml");

            // The full list has one row per file in import order; the filtered list folds the two
            // alpha files into a single row per vendor database.
            Assert.Equal(new[] { "alpha-io.xml", "beta-io.xml", "alpha-coupler.xml" }, DatabaseHandler.GetAllVendorList<ImportedDbModel>().Select(o => o.FileName));
            Assert.Equal(new[] { AlphaDb, "#x00000002" }, DatabaseHandler.GetFilteredVendorList<ImportedDbModel>().Select(o => o.DatabaseName));
            // A vendor's next file continues its device IDs
            ImportedDbModel coupler = DatabaseHandler.GetAllVendorList<ImportedDbModel>()[2];
            Assert.Equal((3, 3), (coupler.StartDeviceID, coupler.EndDeviceID));
            Assert.Equal(3, DatabaseHandler.GetTableList<DeviceTable>(AlphaDb).Single(o => o.Name_En == "AC-11 coupler").ID);
        }

        [Fact]
        public void RemovingAFile_KeepsTheOtherFilesDevices()
        {
            // alpha-io owns device IDs 1 and 2, alpha-coupler owns ID 3.
            ImportCatalogue("alpha-io.xml", "alpha-coupler.xml");

            // Only the rows from alpha-io.xml go; the coupler keeps ID 3, so the remaining IDs are
            // not renumbered.
            DatabaseHandler.DeleteImportedFileData(DatabaseHandler.GetAllVendorList<ImportedDbModel>().First(o => o.FileName == "alpha-io.xml"));

            Assert.Equal("alpha-coupler.xml", DatabaseHandler.GetAllVendorList<ImportedDbModel>().Single().FileName);
            Assert.Equal("AC-11 coupler", DatabaseHandler.GetTableList<DeviceTable>(AlphaDb).Single().Name_En);
            Assert.Equal(3, DatabaseHandler.GetTableList<SIIConfig>(AlphaDb).Single().ID);
            // The coupler contributes no PDO or SDO rows, so each of these tables is empty once
            // alpha-io's rows are removed.
            Assert.Empty(DatabaseHandler.GetTableList<RxPdoType>(AlphaDb));
            Assert.Empty(DatabaseHandler.GetTableList<RxPdo_Entry>(AlphaDb));
            Assert.Empty(DatabaseHandler.GetTableList<SdoObjects>(AlphaDb));
            Assert.Empty(DatabaseHandler.GetTableList<SdoSubItems>(AlphaDb));
        }

        [Fact]
        public void Purge_EmptiesTheCatalogue()
        {
            ImportCatalogue("alpha-io.xml", "beta-io.xml");

            // Both the file list and AlphaDb's device table end up empty.
            DatabaseHandler.PurgeAllDatabaseFiles();

            Assert.Empty(DatabaseHandler.GetAllVendorList<ImportedDbModel>());
            Assert.Empty(DatabaseHandler.GetTableList<DeviceTable>(AlphaDb));
            // Device IDs start again
            DatabaseHandler.SaveEtherCatInfo(ReadEsi("alpha-coupler.xml"), "alpha-coupler.xml");
            // The coupler, ID 3 in the other tests, is numbered 1 here because the counter
            // restarted after the purge.
            Assert.Equal(1, DatabaseHandler.GetTableList<DeviceTable>(AlphaDb).Single().ID);
        }

        [Fact]
        public void GetDeviceListByVendor_GivesThatVendorsDevices()
        {
            ImportCatalogue("alpha-io.xml", "beta-io.xml", "alpha-coupler.xml");

            // Devices from both alpha files come back together in ID order; an unknown vendor name
            // gives an empty list, not an error.
            Assert.Equal(new[] { "AIO-04 digital output", "AD-24 servo drive", "AC-11 coupler" }, AddSlaveWinVM.GetDeviceListByVendor(AlphaDb).Select(o => o.Name_En));
            Assert.Equal("BI-30 digital input", AddSlaveWinVM.GetDeviceListByVendor("#x00000002").Single().Name_En);
            Assert.Empty(AddSlaveWinVM.GetDeviceListByVendor("#x00000099"));
        }
    }
}
