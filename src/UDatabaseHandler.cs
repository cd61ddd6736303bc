using System.Collections.Generic;
using System;
using IO = System.IO;
using System.Runtime.CompilerServices;
using System.Linq;
using Xml = System.Xml;
using Regex = System.Text.RegularExpressions;
using Text = System.Text;
using MessageBox = System.Windows.MessageBox;
using System.Windows.Threading;

namespace Ec_Link
{
    /// <summary>
    /// Provides set of Database handling methods
    /// </summary>
    public static class UDatabaseHandler
    {
        /// <summary>
        /// Holds the available database
        /// </summary>
        private static Database userDbConnection;
        private static string CurrentDatabasePath = string.Empty;
        public static readonly string DummyDbPath = IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "EC-Link", @"Dummy.ECL");
        public static readonly int CurrentDbVersion = 5;
        public static readonly int CurrentMinimumCompatibilityVersion = 5;
        public static readonly double CurrentMinimumFirmwareVersion = 5.49;

        /// <summary>
        /// Create the Tables
        /// </summary>
		public static void CreateDatabase(string databasePath)
        {
            if (databasePath == string.Empty)
            {
                userDbConnection?.CloseConnection();
                userDbConnection = new Database(DummyDbPath);
                CurrentDatabasePath = DummyDbPath;
            }
            else
            {
                userDbConnection?.CloseConnection();
                userDbConnection = new Database(databasePath);
                CurrentDatabasePath = databasePath;
            }

            userDbConnection.CreateTable<EclMetadataModel>();
            EclMetadataModel infoData = new EclMetadataModel
            {
                ID = 1,
                DatabaseVersion = CurrentDbVersion,
                MinimumCompatibilityVersion = CurrentMinimumCompatibilityVersion
            };
            var allItems = userDbConnection.GetItems<EclMetadataModel>();
            // A file's stored version stays as it is, so that CheckDatabaseVersion can read it
            if (allItems.Count() == 0)
            {
                infoData.ID = 0; // SAVE will auto increment for FIRST time
                userDbConnection.SaveItem(infoData);
            }
            userDbConnection.CreateTable<URxPdoMapModel>();
            userDbConnection.CreateTable<UTxPdoMapModel>();
            userDbConnection.CreateTable<URxPdoObjModel>();
            userDbConnection.CreateTable<UTxPdoObjModel>();
            userDbConnection.CreateTable<URxPdoObjListModel>();
            userDbConnection.CreateTable<UTxPdoObjListModel>();
            userDbConnection.CreateTable<USdoObjModel>();
            userDbConnection.CreateTable<USdoObjListModel>();
            userDbConnection.CreateTable<UMasterModel>();
            userDbConnection.CreateTable<USlaveModel>();
            userDbConnection.CreateTable<Ec_Link_DB.SIIConfig>();
            userDbConnection.CreateTable<JALDANIXSettings>();
        }

        /// <summary>
        /// Closes the current database connection if one is open
        /// </summary>
        public static void CloseCurrentConnection()
        {
            userDbConnection?.CloseConnection();
        }

        public static void OpenPrevConnection()
        {
            if (!string.IsNullOrEmpty(CurrentDatabasePath))
            {
                CreateDatabase(CurrentDatabasePath);
            }
        }

        /// <summary>
        /// Sets the database to be used
        /// </summary>
        /// <param name="projPath"></param>
        public static void SetNewDatabasePath(string projPath)
        {
            userDbConnection.SetNewDatabasePath(projPath);
            CurrentDatabasePath = projPath;
        }

        /// <summary>
        /// Delete the current Database
        /// </summary>
        public static void DeleteDatabase()
        {
            userDbConnection.DeleteDatabase();
        }

        /// <summary>
        /// Save a single Item to the table
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="item"></param>
        public static void SaveItem<T>(T item) where T : BaseItem
        {
            userDbConnection.SaveItem(item);
        }

        public static int UpdateAll<T>(IEnumerable<T> items)
        {
            return userDbConnection.UpdateAll(items);
        }

        /// <summary>
        /// Inserts all given items to the table
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="item"></param>
        public static void InsertAll<T>(IEnumerable<T> item)
        {
            userDbConnection.BulkInsertItems(item);
        }

        /// <summary>
        /// Deletes a item from the given table using its Id
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="id"></param>
        public static void DeleteItem<T>(int id)
        {
            userDbConnection.DeleteItem<T>(id);
        }

        public static void DeleteAllItems<T>(IEnumerable<int> idList)
        {
            userDbConnection.RunInTransaction(() =>
            {
                foreach (var item in idList)
                {
                    userDbConnection.DeleteItem<T>(item);
                }
            });
        }

        /// <summary>
        /// Deletes all items from the given table
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static void DeleteAll<T>()
        {
            userDbConnection.DeleteAll<T>();
        }

        /// <summary>
        /// Run the given query as a single transaction
        /// </summary>
        /// <param name="action"></param>
        public static void RunInTransaction(Action action)
        {
            userDbConnection.RunInTransaction(action);
        }

        public static string SetSavePoint()
        {
            return userDbConnection.SetSavePoint();
        }

        public static void ReleaseSavePoint(string tranID)
        {
            userDbConnection.ReleaseSavePoint(tranID);
        }

        public static void RollbackSavePoint(string tranID)
        {
            userDbConnection.RollBackTo(tranID);
        }

        /// <summary>
        /// Returns the available list items in the table
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static List<T> GetTableList<T>() where T : new()
        {
            var itemList = userDbConnection.GetItems<T>().ToList(); 
            if (itemList.Count == 0)
            {
                return new List<T>();
            }
            return itemList;
        }
    }
}
