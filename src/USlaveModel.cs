/*
 * Database row describing one slave: its name, icon, MasterID, SoemID, the Eep_man, Eep_id and
 * Eep_rev values, and a profile number.
 */
using SQLite;

namespace Ec_Link
{
    /// <summary>
    /// Holds the slave model info
    /// </summary>
    public class USlaveModel : BaseItem, ISlaveModel
    {
        public string Icon { get; set; }
        public int MasterID { get; set; }
        public int Eep_man { get; set; }
        public int Eep_id { get; set; }
        public int Eep_rev { get; set; }
        public int ProfileNo { get; set; }
        public int SoemID { get; set; }
        public string Name { get; set; }
    }
}
