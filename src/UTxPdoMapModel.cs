namespace Ec_Link
{
    /// <summary>
    /// A Tx PDO of a slave; the twin of URxPdoMapModel
    /// </summary>
    public class UTxPdoMapModel : BaseItem, ISlaveModel
    {
        public int SoemID { get; set; }
        public int PdoID { get; set; }
        public string Name { get; set; }
        public bool IsFixed { get; set; }
        public bool IsMandatory { get; set; }
        public bool IsXml { get; set; }
        public bool IsChecked { get; set; }
        public bool IsCustom { get; set; }
    }
}
