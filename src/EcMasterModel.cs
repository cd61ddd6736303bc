using System.Collections.ObjectModel;

namespace Ec_Link
{
    /// <summary>
    /// The master's tree node, holding its slaves in bus order
    /// </summary>
    public class EcMasterModel
    {
        public string Name { get; set; }
        public ObservableCollection<EcSlaveModel> SubItems { get; set; } = new ObservableCollection<EcSlaveModel>();
    }
}
