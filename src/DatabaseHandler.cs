/*
 * Keeps a catalogue of imported ESI files in the user's application data folder: an index database
 * of imported files and per-vendor last device IDs, plus one database per vendor ID holding its
 * vendor, groups, devices, SII config, PDOs and SDO data. InitImportedDatabase must run before any
 * other method, because every method uses importedDb or the vendorDbs cache of open connections.
 * SaveEtherCatInfo gives the devices of each file a contiguous ID range after the vendor's last ID
 * and records that range in the index. DeleteImportedFileData later uses that range to remove only
 * that file's device rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ec_Link_DB;

namespace Ec_Link
{
    /// <summary>
    /// The catalogue of imported ESI files: an index database of the imported files, and one
    /// database per vendor holding its devices
    /// </summary>
    public static class DatabaseHandler
    {
        /// <summary>
        /// Holds ImportedFiles.db and one "&lt;vendor Id&gt;.db" per vendor.
        /// </summary>
        static readonly string CataloguePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "EC-Link");

        /// <summary>
        /// Lists the imported files (ImportedDbModel) and the last device ID of each vendor
        /// </summary>
        static Database importedDb;

        /// <summary>
        /// The open vendor databases by DatabaseName
        /// </summary>
        static readonly Dictionary<string, Database> vendorDbs = new Dictionary<string, Database>();

        /// <summary>
        /// The vendor tables keyed by DeviceID, and those whose ID is the device ID
        /// </summary>
        static readonly List<Type> deviceIdTables = new List<Type> { typeof(RxPdoType), typeof(RxPdo_Entry), typeof(TxPdoType), typeof(TxPdo_Entry), typeof(SdoObjects), typeof(SdoSubItems) };
        /// <summary>
        /// DeleteImportedFileData matches rows in the first list by the "DeviceID" column and rows
        /// in this list by "ID".
        /// </summary>
        static readonly List<Type> idTables = new List<Type> { typeof(DeviceTable), typeof(SIIConfig) };

        /// <summary>
        /// Opens the catalogue, creating what is missing
        /// </summary>
        public static void InitImportedDatabase()
        {
            Directory.CreateDirectory(CataloguePath);
            // Closing first lets this method be called again without leaving old connections open;
            // importedDb is null on the first call.
            importedDb?.CloseConnection();
            foreach (Database db in vendorDbs.Values)
            {
                db.CloseConnection();
            }
            vendorDbs.Clear();

            importedDb = new Database(Path.Combine(CataloguePath, "ImportedFiles.db"));
            importedDb.CreateTable<ImportedDbModel>();
            importedDb.CreateTable<LastDeviceIdModel>();

            // Reopens and caches the database of each distinct vendor in the index, so its tables
            // exist before any query.
            foreach (ImportedDbModel item in GetFilteredVendorList<ImportedDbModel>())
            {
                GetVendorDatabase(item.DatabaseName);
            }
        }

        /// <summary>
        /// Opens a vendor database on first use, creates all ten tables, and caches the connection;
        /// later calls return the cached one.
        /// </summary>
        static Database GetVendorDatabase(string databaseName)
        {
            if (!vendorDbs.TryGetValue(databaseName, out Database db))
            {
                db = new Database(Path.Combine(CataloguePath, databaseName + ".db"));
                db.CreateTable<VendorTable>();
                db.CreateTable<GroupTable>();
                db.CreateTable<DeviceTable>();
                db.CreateTable<SIIConfig>();
                db.CreateTable<RxPdoType>();
                db.CreateTable<RxPdo_Entry>();
                db.CreateTable<TxPdoType>();
                db.CreateTable<TxPdo_Entry>();
                db.CreateTable<SdoObjects>();
                db.CreateTable<SdoSubItems>();
                vendorDbs[databaseName] = db;
            }
            return db;
        }

        /// <summary>
        /// Imports an ESI file into its vendor's database; its devices get the IDs that follow the
        /// vendor's last device ID
        /// </summary>
        public static void SaveEtherCatInfo(EtherCATInfo info, string fileName)
        {
            // The database is named by vendor Id, so files from one vendor share a database and
            // one device ID sequence.
            string databaseName = info.Vendor.Id;
            EtherCATInfoDescriptionsDevice[] devices = info.Descriptions?.Devices ?? new EtherCATInfoDescriptionsDevice[0];
            // With no record for this vendor, a new model is used and saved at the end.
            LastDeviceIdModel lastId = importedDb.GetItems<LastDeviceIdModel>().FirstOrDefault(o => o.DatabaseName == databaseName)
                                       ?? new LastDeviceIdModel { DatabaseName = databaseName };
            int startId = lastId.LastDeviceID + 1;
            // Example: last ID 10 and 3 devices give IDs 11 to 13; with no devices, endId is
            // startId minus one, so the last ID stays 10.
            int endId = startId + devices.Length - 1;

            // The file's ID range is stored so that DeleteImportedFileData can remove exactly
            // these devices later.
            importedDb.SaveItem(new ImportedDbModel
            {
                DatabaseName = databaseName,
                FileName = fileName,
                VendorName = ECInfoConverter.GetNameEn(info.Vendor.Name),
                VendorId = info.Vendor.Id,
                StartDeviceID = startId,
                EndDeviceID = endId
            });

            Database db = GetVendorDatabase(databaseName);
            // All rows of the file are written in one transaction on the vendor database.
            db.RunInTransaction(() =>
            {
                db.SaveItem(ECInfoConverter.EC_ToVendorTable(info.Vendor));
                db.BulkInsertItems((info.Descriptions?.Groups ?? new EtherCATInfoDescriptionsGroup[0]).Select(ECInfoConverter.EC_ToGroupTable));

                for (int i = 0; i < devices.Length; i++)
                {
                    EtherCATInfoDescriptionsDevice device = devices[i];
                    int deviceId = startId + i;
                    // Device and SII rows are keyed by deviceId, so InsertOrReplace overwrites any
                    // row already holding that ID.
                    db.InsertOrReplaceItems(new[] { ECInfoConverter.EC_ToDeviceTable(device, deviceId) });
                    db.InsertOrReplaceItems(new[] { ECInfoConverter.EC_ToSIIConfig(info, i, deviceId) });

                    foreach (PdoType pdo in device.RxPdo ?? new PdoType[0])
                    {
                        RxPdoType pdoType = ECInfoConverter.EC_ToRxPdoType(pdo, deviceId);
                        // The PDO row is saved before its entries are converted, and its ID is
                        // passed to each entry to link it to this row.
                        db.SaveItem(pdoType);
                        db.BulkInsertItems((pdo.Entry ?? new PdoTypeEntry[0]).Select(o => ECInfoConverter.EC_ToRxPdoEntry(o, deviceId, pdoType.ID)));
                    }
                    foreach (PdoType pdo in device.TxPdo ?? new PdoType[0])
                    {
                        TxPdoType pdoType = ECInfoConverter.EC_ToTxPdoType(pdo, deviceId);
                        db.SaveItem(pdoType);
                        db.BulkInsertItems((pdo.Entry ?? new PdoTypeEntry[0]).Select(o => ECInfoConverter.EC_ToTxPdoEntry(o, deviceId, pdoType.ID)));
                    }

                    foreach (ProfileType profile in device.Profile ?? new ProfileType[0])
                    {
                        DictionaryType dictionary = profile.Dictionary;
                        // Profiles without a dictionary add no SDO rows.
                        if (dictionary == null)
                        {
                            continue;
                        }
                        db.BulkInsertItems((dictionary.Objects ?? new ObjectType[0]).Select(o => ECInfoConverter.EC_ToDeviceObjects(o, deviceId, profile.ProfileNo)));
                        foreach (DataTypeType dataType in dictionary.DataTypes ?? new DataTypeType[0])
                        {
                            // Each sub item is tagged with its profile number and its data type's
                            // name.
                            db.BulkInsertItems((dataType.SubItem ?? new SubItemType[0]).Select(o => ECInfoConverter.EC_ToSdoSubItems(o, deviceId, profile.ProfileNo, dataType.Name)));
                        }
                    }
                }
            });

            // The last ID is advanced only after the transaction call returns, so the next file of
            // this vendor starts at endId + 1.
            lastId.LastDeviceID = endId;
            importedDb.SaveItem(lastId);
        }

        /// <summary>
        /// Every imported file
        /// </summary>
        public static List<T> GetAllVendorList<T>() where T : new()
        {
            return importedDb.GetItems<T>().ToList();
        }

        /// <summary>
        /// One imported file per vendor database
        /// </summary>
        public static List<T> GetFilteredVendorList<T>() where T : ImportedDbModel, new()
        {
            // Keeps the first file of each DatabaseName: two files from one vendor yield one
            // entry.
            return GetAllVendorList<T>().GroupBy(o => o.DatabaseName).Select(o => o.First()).ToList();
        }

        /// <summary>
        /// The rows of T in a vendor's database
        /// </summary>
        public static List<T> GetTableList<T>(string databaseName) where T : new()
        {
            // Opens and caches the vendor database if it is not open yet.
            return GetVendorDatabase(databaseName).GetItems<T>().ToList();
        }

        /// <summary>
        /// Removes an imported file's devices from its vendor database, and the file from the list
        /// </summary>
        public static void DeleteImportedFileData(ImportedDbModel importedFile)
        {
            Database db = GetVendorDatabase(importedFile.DatabaseName);
            // Deletes only the rows in this file's device ID range; vendor and group rows stay.
            db.RunInTransactionDeleteByDeviceID(deviceIdTables, "DeviceID", importedFile.StartDeviceID, importedFile.EndDeviceID);
            db.RunInTransactionDeleteByDeviceID(idTables, "ID", importedFile.StartDeviceID, importedFile.EndDeviceID);
            // LastDeviceID is not lowered, so deleted IDs are not handed out again.
            importedDb.DeleteItem<ImportedDbModel>(importedFile.ID);
        }

        /// <summary>
        /// Deletes every vendor database and empties the list of imported files
        /// </summary>
        public static void PurgeAllDatabaseFiles()
        {
            // Opens every listed vendor database first, so that the next loop also deletes those
            // not yet cached.
            foreach (ImportedDbModel item in GetFilteredVendorList<ImportedDbModel>())
            {
                GetVendorDatabase(item.DatabaseName);
            }
            foreach (Database db in vendorDbs.Values)
            {
                db.DeleteDatabase();
            }
            // The cache is emptied because its connections belong to deleted databases.
            vendorDbs.Clear();
            importedDb.DeleteAll<ImportedDbModel>();
            // Removing the last-ID records lets the next import of each vendor start its numbering
            // afresh.
            importedDb.DeleteAll<LastDeviceIdModel>();
        }
    }
}
