/*
 * Rebuilds the online slave list. It checks the main window's connection flag, asks the controller
 * for its slave table, and adds one EcSlaveModel per reported slave under the single master node,
 * so the view bound to EcOnlineCollection follows each clear and add.
 */
using System.Collections.ObjectModel;
using Ec_Link.Helpers;

namespace Ec_Link
{
    /// <summary>
    /// The slaves that the connected controller reports
    /// </summary>
    public class OnlineWinVM : BaseVM
    {
        /// <summary>
        /// One node, the controller, whose SubItems are the online slaves in bus order
        /// </summary>
        public ObservableCollection<EcMasterModel> EcOnlineCollection { get; } = new ObservableCollection<EcMasterModel> { new EcMasterModel { Name = "EtherCAT Master" } };

        public void PopulateOnlineDevices()
        {
            ObservableCollection<EcSlaveModel> slaves = EcOnlineCollection[0].SubItems;
            // The list is cleared before the connection check, so a refused refresh leaves it
            // empty rather than showing slaves from an earlier scan.
            slaves.Clear();
            if (!ViewModel.MainWinVM.IsControllerConnected)
            {
                Misc.ShowMessage("Connect to a controller in the Device Manager first.");
                return;
            }

            EcComms comms = ViewModel.EcComms;
            comms.GetECSlaveInfo(comms.SelectedControllerIP);
            EcComms.ecxSlaveInfoMsg_t info = comms.EcxSlaveInfo;
            for (int i = 0; i < info.slaveCount; i++)
            {
                EcComms.SlaveIdentity_t identity = info.SlaveIdentity[i];
                slaves.Add(new EcSlaveModel
                {
                    SoemID = (int)identity.SoemID,
                    Eep_man = (int)identity.eep_man,
                    Eep_id = (int)identity.eep_id,
                    Eep_rev = (int)identity.eep_rev,
                    Name = Helper.TrimName(identity.name)
                });
            }
        }
    }
}
