/*
 * Property bag implementing ISlaveModel that holds a slave's vendor, product and revision codes,
 * profile number, icon, database ID, SoemID and name.
 */
using Ec_Link_DB;

namespace Ec_Link
{
    public class EcSlaveModel : ISlaveModel
    {
        #region load device information
        public int XmlDbID { get; set; }
        public string Icon { get; set; }
        public int Eep_man { get; set; }
        public int Eep_id { get; set; }
        public int Eep_rev { get; set; }
        public int ProfileNo { get; set; }
        #endregion

        public int SoemID { get; set; }
        public string Name { get; set; }
    }

}
