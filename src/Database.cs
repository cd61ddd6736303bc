using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SQLite;

namespace Ec_Link
{
    /// <summary>
    /// Responsible for accessing the project database
    /// and providing SQLLite helper functions.
    /// </summary>
    public class Database
    {
        private static readonly Object locker = new Object();   //SQLite does not provide concurrency support.  
                                                                // Therefore it must be locked for access
        /// <summary>
        /// The sqlite connection storing the database
        /// </summary>
        SQLiteConnection connection;

        /// <summary>
        /// The Path of the database
        /// </summary>
        readonly string DatabasePath;

        public Database(string databasePath)
        {
            DatabasePath = databasePath;
            connection = new SQLiteConnection(DatabasePath, true);

        }

        public void SetNewDatabasePath(string projPath)
        {
            connection.Close();

            connection = new SQLiteConnection(projPath, true);

        }

        /// <summary>
        /// Creates a Table for the Given Data Type
        /// </summary>
        /// <typeparam name="T">The type of data to create the table for</typeparam>
        public void CreateTable<T>()
        {
            lock (locker)
            {
                connection.CreateTable<T>();
            }
        }


        /// <summary>
        /// Checks if a specified table exists in the database
        /// </summary>
        /// <param name="type">The type to check if a table exists for</param>
        /// <returns>Whether a table exists or not</returns>
        public bool TableExists(Type type)
        {
            lock (locker)
            {
                var cmd = connection.CreateCommand("SELECT name FROM sqlite_master WHERE type='table' AND name=?", type.Name);
                return (cmd.ExecuteScalar<string>() != null);
            }
        }

        /// <summary>
        /// Runs a command in the database inside a transaction which updates a deviceID change.  The change can be deleting a row or changing
        /// the value of the deviceID
        /// </summary>
        /// <param name="tableTypeL">List of table types to perform the deviceType change over</param>
        /// <param name="columnParm">Name of column in the database that contains deviceID</param>
        /// <param name="firstID">First ID in selection range</param>
        /// <param name="lastID">Ending ID in selection range</param>
        public void RunInTransactionDeleteByDeviceID(List<Type> tableTypeLs, string columnParm, int firstID, int lastID)
        {

            lock (locker)
            {
                connection.RunInTransaction( () =>
                {


                    foreach (Type tableType in tableTypeLs)
                    {
                      if (!TableExists(tableType))
                      {
                            continue;
                      }

                      string tableName = "\"" + tableType.Name.Replace("\"", "\"\"") + "\"";
                      string columnName = "\"" + (columnParm ?? string.Empty).Replace("\"", "\"\"") + "\"";
                      
                      for (int i = firstID; i <= lastID; i++)
                      {
                           connection.Execute("DELETE FROM " + tableName + " WHERE " + columnName + " BETWEEN ? AND ?", firstID, lastID);
                      }
                
                 }
                });
            }
        }

        /// <summary>
        /// Creates a database rollback point.
        /// </summary>
        /// <returns>The name of the savepoint</returns>
        public string SetSavePoint()
        {
            lock (locker)
            {
                return connection.SaveTransactionPoint();
            }
        }

        /// <summary>
        /// Releases an existing save point
        /// </summary>
        /// <param name="tranID"></param>
        public void ReleaseSavePoint(string tranID)
        {
            lock (locker)
            {
                connection.Release(tranID);
            }
        }

        /// <summary>
        /// Reverts the database back to the rollback point given.  If rollback point does not exist, the operation will fail (exception)
        /// </summary>
        /// <param name="tranID">The name of the rollback point</param>
        public void RollBackTo(string tranID)
        {
            lock (locker)
            {
                connection.RollbackTo(tranID);
            }
        }

        /// <summary>
        /// Stores a Database Item.  If the item already has an ID, the item
        /// is replaced.  Otherwise, a new row is added to the Database with
        /// DatabaseItem's ID updated
        /// </summary>
        /// <typeparam name="T">The type of DatabaseItem to store</typeparam>
        /// <param name="item">The DatabaseItem to store</param>
        /// <returns>The ID of the Database Item</returns>
        public int SaveItem<T>(T item) where T : BaseItem
        {
            lock (locker)
            {
                if (item.ID != 0)
                {
                    connection.Update(item);
                    return item.ID;
                }
                else
                    connection.Insert(item);
                return item.ID;
            }
        }

        /// <summary>
        /// Updates a number of existing Database Item.  Note the bulk items 
        /// that are updated should not be added to the databsae via AddNewItem (do not have an ID)
        /// </summary>
        /// <typeparam name="T">The type of DatabaseItem to store</typeparam>
        /// <param name="items">The DatabaseItems to store</param>
        /// <returns>The number of items updated</returns>
        public int UpdateAll<T>(IEnumerable<T> items)
        {
            lock (locker)
            {
               return connection.UpdateAll(items, true);
            }
        }

        /// <summary>
        /// Bulk saves multiple DatabaseItems in the System.  Each DatabaseItem
        /// is added to existing table.
        /// </summary>
        /// <typeparam name="T">The type of DatabaseItem to store</typeparam>
        /// <param name="items">The DatabaseItems to store</param>
        /// <returns>The number of DatabaseItems saved</returns>
        public int BulkInsertItems<T>(IEnumerable<T> items) 
        {
            lock (locker)
            {
                return connection.InsertAll(items, true);
            }
        }

        /// <summary>
        /// Stores DatabaseItems with the IDs they carry, replacing any row with the same ID
        /// </summary>
        /// <typeparam name="T">The type of DatabaseItem to store</typeparam>
        /// <param name="items">The DatabaseItems to store</param>
        /// <returns>The number of DatabaseItems saved</returns>
        public int InsertOrReplaceItems<T>(IEnumerable<T> items)
        {
            lock (locker)
            {
                return connection.InsertAll(items, "OR REPLACE", true);
            }
        }

        /// <summary>
        /// Runs the given in an table transaction
        /// </summary>
        /// <param name="action">The Action to run inside a transaction</param>
        public void RunInTransaction(Action action)
        {
            lock (locker)
            {
                connection.RunInTransaction(action);
            }
        }

        /// <summary>
        /// Runs SQLLite query 
        /// </summary>
        /// <param name="query">The query to execute</param>
        /// <param name="args">Arguments to pass (if any)</param>
        public void ExecuteQuery(string query, object[] args)
        {
            lock (locker)
            {
                connection.Execute(query, args);
            }
        }

        /// <summary>
        /// Runs SQLLite query that returns a list
        /// </summary>
        /// <param name="query">The query to execute</param>
        /// <param name="args">Arguments to pass (if any)</param>
        public List<T> Query<T>(string query, object[] args) where T : new()
        {
            lock (locker)
            {
                return connection.Query<T>(query, args); 
            }
        }

        /// <summary>
        /// Gets all Devices in the database that are the specified type
        /// </summary>
        /// <typeparam name="T">The Database Item type</typeparam>
        /// <returns>A list of items that are of the given type</returns>
        public IEnumerable<T> GetItems<T>() where T : new()
        {
            lock (locker)
            {
                if (connection.GetTableInfo(typeof(T).Name).Count != 0)
                return (from i in connection.Table<T>() select i).ToList();
            else 
                return Enumerable.Empty<T>();
            }
        }

        /// <summary>
        /// Gets the row ID of the last inserted row
        /// </summary>
        /// <returns></returns>
        public int GetLastInsertrowid()
        {
            lock (locker)
            {
               return connection.ExecuteScalar<int>("SELECT last_insert_rowid()");
            }
        }

        /// <summary>
        /// Delete the database item of the given type and id
        /// </summary>
        /// <typeparam name="T">The Database Item type</typeparam>
        /// <param name="id">The id of the item</param>
        /// <returns></returns>
        public int DeleteItem<T>(int id) 
        {
            lock (locker)
            { 
                return connection.Delete<T>(id);
            }
        }

        /// <summary>
        /// Deletes all Database Items of a given type
        /// </summary>
        /// <typeparam name="T">The DatabaseItem type to delete</typeparam>
        /// <returns>The number of DatabaseItems deleted</returns>
        public int DeleteAll<T>()
        {
            lock (locker)
            {
                return connection.DeleteAll<T>();
            }
        }

        /// <summary>
        /// Drops all Database Items of a given type.  The table is no longer available to store data,
        /// a new table must be created with CreateTable
        /// </summary>
        /// <typeparam name="T">The Database Item type to delete</typeparam>
        public void DropTable<T>()
        {
            lock (locker)
            {
                connection.DropTable<T>();
            }
        }

        /// <summary>
        /// WARNING DELETES AND NOT RECOVERABLE
        /// </summary>
        public void DeleteDatabase()
        {
            lock (locker)
            {
                String filePath = connection.DatabasePath;

                connection.Close();

                File.Delete(filePath);
            }
        }

        public void CloseConnection()
        {
            lock (locker)
            {
                if (connection != null)
                    connection.Close();
            }
        }
    }
}
