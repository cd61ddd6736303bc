/*
 * Stores one attached device's packed settings as ten unsigned integer columns and exposes bits of
 * Settings1 as properties marked [Ignore], so SQLite-net saves only the raw integers. Bit 0 says
 * whether clock sync is overridden, bit 1 holds the forced state, and bit 2 selects the
 * configuration table. DCSettings combines the first two bits into one enum for the screen and
 * raises PropertyChanged when it is set.
 */
using SQLite;
using System;
using System.Linq;

namespace Ec_Link
{
    public class JALDANIXSettings : BaseItem, ISlaveModel, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Implements ISlaveModel.SoemID
        /// </summary>
        public int SoemID { get; set; }

        #region Settings
        public uint Settings1 { get; set; }
        public uint Settings2 { get; set; }
        public uint Settings3 { get; set; }
        public uint Settings4 { get; set; }
        public uint Settings5 { get; set; }
        public uint Settings6 { get; set; }
        public uint Settings7 { get; set; }
        public uint Settings8 { get; set; }
        public uint Settings9 { get; set; }
        public uint Settings10 { get; set; }
        #endregion

        #region Properties
        [Ignore]
        public bool DCOverride
        {
            get { return (Settings1 & 0x0001) != 0; }
            // The mask literal is 64-bit, so Settings1 is widened, one bit is cleared and the
            // result is cast back to uint; for example, 0x7 set to false becomes 0x6.
            set { Settings1 = (uint)(value ? Settings1 | 0x0001 : Settings1 & 0xFFFFFFFFFFFFFFFE); }
        }

        [Ignore]
        public bool DCOverrideState
        {
            get { return (Settings1 & 0x0002) != 0; }
            set { Settings1 = (uint)(value ? Settings1 | 0x0002 : Settings1 & 0xFFFFFFFFFFFFFFFD); }
        }

        [Ignore]
        public bool UseConfigTable
        {
            get { return (Settings1 & 0x0004) != 0; }
            set
            {
                Settings1 = (uint)(value ? Settings1 | 0x0004 : Settings1 & 0xFFFFFFFFFFFFFFFB);
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(UseConfigTable)));
            }
        }

        [Ignore]
        public DCOverrideEnum DCSettings
        {
            get
            {
                // With bit 0 clear the state bit is ignored, so 0x2 reads as Default.
                if (!DCOverride) return DCOverrideEnum.Default;
                return DCOverrideState ? DCOverrideEnum.ForceDC : DCOverrideEnum.ForceNoDC;
            }

            set
            {
                // Both bits are always rewritten, so ForceNoDC turns 0x2 into 0x1; a value outside
                // the three cases changes nothing but still raises the event.
                switch (value)
                {
                    case DCOverrideEnum.Default:
                        DCOverride = false;
                        DCOverrideState = false;
                        break;
                    case DCOverrideEnum.ForceDC:
                        DCOverride = true;
                        DCOverrideState = true;
                        break;
                    case DCOverrideEnum.ForceNoDC:
                        DCOverride = true;
                        DCOverrideState = false;
                        break;
                }

                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(DCSettings)));
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        #endregion

        [Ignore]
        public DCOverrideEnum[] DCOverrideValues { get; } = (DCOverrideEnum[])Enum.GetValues(typeof(DCOverrideEnum));
    }
}
