/*
 * Turns user-database rows into UI collections for one slave. Each method loads a whole table
 * through UDatabaseHandler.GetTableList and keeps the rows whose SoemID equals selOrder. It then
 * maps each row to a UI entry, writing indexes as "0x" plus at least four uppercase hex digits.
 * The SDO conversion also turns the complete-access flag into a label and maps numeric type codes
 * back to names through VendorDefs.OmronDataTypes.
 */
using Ec_Link_DB;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace Ec_Link
{
    /// <summary>
    /// A helper class to carry out database queries
    /// </summary>
    public static class UDatabaseHelper
    {
        /// <summary>
        /// Converts Database Rx to UI type
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<Ec_Link_DB.RxPdo_Entry> RxUdatabaseToUI(int selOrder)
        {
            // Filtering happens in memory after all rows are read. A selOrder with no rows gives
            // an empty collection.
            List<URxPdoObjModel> dbList = UDatabaseHandler
                                         .GetTableList<URxPdoObjModel>()
                                         .Where(o => o.SoemID == selOrder)
                                         .ToList();
            ObservableCollection<Ec_Link_DB.RxPdo_Entry> rxPdo = new ObservableCollection<Ec_Link_DB.RxPdo_Entry>();
            foreach (var item in dbList)
            {
                // ObjectID 96 becomes "0x0060". The row ID is carried along so that an edited
                // entry can be saved back under the same ID. UserPdoObjWin strips the
                // two-character prefix again before parsing.
                Ec_Link_DB.RxPdo_Entry pdoEntryObj = new Ec_Link_DB.RxPdo_Entry
                {
                    BitLen = item.LengthBits,
                    Index = "0x" + item.ObjectID.ToString("X4"),
                    SubIndex = item.SubIndex.ToString(),
                    Name_En = item.Name,
                    ID = item.ID
                };
                rxPdo.Add(pdoEntryObj);
            }
            return rxPdo;
        }
        
        /// <summary>
        /// Converts Database Tx to UI type
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<Ec_Link_DB.TxPdo_Entry> TxUdatabaseToUI(int selOrder)
        {
            List<UTxPdoObjModel> dbList = UDatabaseHandler
                                         .GetTableList<UTxPdoObjModel>()
                                         .Where(o => o.SoemID == selOrder)
                                         .ToList();
            ObservableCollection<Ec_Link_DB.TxPdo_Entry> txPdo = new ObservableCollection<Ec_Link_DB.TxPdo_Entry>();
            foreach (var item in dbList)
            {
                // Same mapping as the receive side, but reading the transmit table.
                Ec_Link_DB.TxPdo_Entry pdoEntryObj = new Ec_Link_DB.TxPdo_Entry
                {
                    BitLen = item.LengthBits,
                    Index = "0x" + item.ObjectID.ToString("X4"),
                    SubIndex = item.SubIndex.ToString(),
                    Name_En = item.Name,
                    ID = item.ID
                };
                txPdo.Add(pdoEntryObj);
            }
            return txPdo;
        }

        /// <summary>
        /// Converts Database SDO to UI type
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<SdoObjUIModel> SdoUdatabaseToUI(int selOrder)
        {
            List<USdoObjModel> dbList = UDatabaseHandler
                                         .GetTableList<USdoObjModel>()
                                         .Where(o => o.SoemID == selOrder)
                                         .ToList();
            ObservableCollection<SdoObjUIModel> sdoObjects = new ObservableCollection<SdoObjUIModel>();
            foreach (var item in dbList)
            {
                SdoObjUIModel entry = new SdoObjUIModel
                {
                    ID = item.ID,
                    Name = item.Name,
                    IndexValue = "0x" + item.Index.ToString("X4"),
                    BitSize = item.ParamSize,
                    Value = item.Param,

                    SubName = item.SubName,
                    SubIndex = item.SubIndex,
                    SubBitSize = item.SubParamSize,

                    FlagPdoMapping = item.FlagPdoMapping,
                    FlagAccess = item.FlagAccess
                };
                // Ca true gives "CompleteAccess"; false gives "SubIndexAccess".
                if(item.Ca)
                {
                    entry.FlagSdoAccess = "CompleteAccess";
                }
                else
                {
                    entry.FlagSdoAccess = "SubIndexAccess";
                }

                // Reverse lookup: the first name whose code equals the stored value. If no code
                // matches, FirstOrDefault yields a default pair with a null Key, so the type shows
                // as "0".
                entry.Type = VendorDefs.OmronDataTypes.FirstOrDefault(o => o.Value == item.ParamType).Key ?? "0";
                entry.SubType = VendorDefs.OmronDataTypes.FirstOrDefault(o => o.Value == item.SubParamType).Key ?? "0";
                sdoObjects.Add(entry);
            }
            return sdoObjects;
        }
    }
}
