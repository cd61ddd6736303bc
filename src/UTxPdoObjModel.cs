/*
 * Database row for one transmit-PDO entry of a slave, with the same fields as URxPdoObjModel.
 * TxUdatabaseToUI selects these rows by SoemID for display.
 */
using SQLite;
using System.Xml.Serialization;

namespace Ec_Link
{
    public class UTxPdoObjModel : BaseItem, ISlaveModel
    {
        public int SoemID { get; set; }

        /// <summary>
        /// PDO Index this Obj belongs to
        /// </summary>
        public int PdoID { get; set; }
        public int ObjectID { get; set; }
        public int SubIndex { get; set; }
        public int LengthBits { get; set; }
        public string Name { get; set; }
        public int IoType { get; set; }
    }
}
