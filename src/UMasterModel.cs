using SQLite;
using Ec_Link_DB;

namespace Ec_Link
{
    /// <summary>
    /// Holds the info related to Master
    /// </summary>
    public class UMasterModel : BaseItem
    {
        public int MasterPos { get; set; }
        public string IP { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }
    }
}
