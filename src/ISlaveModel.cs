namespace Ec_Link
{
    /// <summary>
    /// A row or node that belongs to one slave, keyed by its 1-based position on the bus
    /// </summary>
    public interface ISlaveModel
    {
        int SoemID { get; set; }
    }
}
