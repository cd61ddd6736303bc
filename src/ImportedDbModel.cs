using SQLite;

namespace Ec_Link
{
    /// <summary>
    /// Holds the ESI model related to the imported file
    /// </summary>
    public class ImportedDbModel : BaseItem
    {
        public string DatabaseName { get; set; }
        [Unique]
        public string FileName { get; set; }
        public string VendorName { get; set; }
        public string VendorId { get; set; }
        public int StartDeviceID { get; set; }
        public int EndDeviceID { get; set; }
    }
}
