/*
 * BaseItem record pairing a last device ID with a database name.
 */
using Ec_Link_DB;

namespace Ec_Link
{
    public class LastDeviceIdModel : BaseItem
    {
        public int LastDeviceID { get; set; }
        public string DatabaseName { get; set; }
    }
}
