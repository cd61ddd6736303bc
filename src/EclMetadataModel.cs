using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ec_Link
{
    /// <summary>
    /// Metadata for EtherCAT Link. This model contains information relevant to EtherCAT Link in general, 
    /// and not to a project.
    /// </summary>
    class EclMetadataModel : BaseItem
    {
        /// <summary>
        /// Gets or sets the database version. 
        /// </summary>
        public int DatabaseVersion { get; set; }
        /// <summary>
        /// Gets or sets the minimum compatibility version. 
        /// </summary>
        public int MinimumCompatibilityVersion { get; set; }

    }
    public class IntToOTypeConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (int)value;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (OutputType)value;
        }

        #endregion
    }
    public class IntToITypeConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (int)value;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (InputType)value;
        }

        #endregion
    }

    public class URxPdoMapModel : BaseItem, ISlaveModel
    {
        /// <summary>
        /// Gets or sets the SOEM identifier.
        /// </summary>
        public int SoemID { get; set; }
        /// <summary>
        /// Gets or sets the Pdo object ID
        /// </summary>
        public int PdoID { get; set; }
        /// <summary>
        /// Gets or sets the name of the pdo. 
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets whether this PDO is fixed. 
        /// </summary>
        public bool IsFixed { get; set; }
        /// <summary>
        /// Gets or sets whether this PDO is mandatory. 
        /// </summary>
        public bool IsMandatory { get; set; }
        /// <summary>
        /// Gets or sets whether this PDO comes from XML. 
        /// </summary>
        public bool IsXml { get; set; }
        /// <summary>
        /// Gets or sets whether this PDO is checked. 
        /// </summary>
        public bool IsChecked { get; set; }
        /// <summary>
        /// Gets or sets whether this PDO is custom.
        /// </summary>
        public bool IsCustom { get; set; }

    }

    public class URxPdoObjListModel : BaseItem
    {
        /// <summary>
        /// Gets or sets the sdo object identifier.
        /// </summary>
        public int ObjectID { get; set; }
        /// <summary>
        /// Gets or sets the sub-index of the SDO object.
        /// </summary>
        public int SubIndex { get; set; }
        /// <summary>
        /// Gets or sets the size of the data type. 
        /// </summary>
        public int LengthBits { get; set; }
        /// <summary>
        /// Gets or sets the name of the sub-index. 
        /// </summary>
        public string Name { get; set; }

    }

    public class UTxPdoObjListModel : BaseItem
    {
        /// <summary>
        /// Gets or sets the sdo object identifier.
        /// </summary>
        public int ObjectID { get; set; }
        /// <summary>
        /// Gets or sets the sub-index of the SDO object.
        /// </summary>
        public int SubIndex { get; set; }
        /// <summary>
        /// Gets or sets the size of the data type. 
        /// </summary>
        public int LengthBits { get; set; }
        /// <summary>
        /// Gets or sets the name of the sub-index. 
        /// </summary>
        public string Name { get; set; }

    }

    public static class MiscDefs
    {
        public static System.Collections.ObjectModel.ReadOnlyDictionary<string, byte> EcModeDictionary = new System.Collections.ObjectModel.ReadOnlyDictionary<string, byte>(
            new Dictionary<string, byte>
            {
                { "Auto", ((byte)Ec_Link.EtherCatBusModel.EcModes.kBusModeAuto) },
                { "Init", ((byte)Ec_Link.EtherCatBusModel.EcModes.kBusModeInit) },
                { "Pre-Op",((byte)Ec_Link.EtherCatBusModel.EcModes.kBusModePreOp) },
                { "Boot",((byte)Ec_Link.EtherCatBusModel.EcModes.kBusModePreOp) },
                { "Safe-Op",((byte)Ec_Link.EtherCatBusModel.EcModes.kBusModeSafeOp) },
                { "Operational",((byte)Ec_Link.EtherCatBusModel.EcModes.kBusModeOp) }
            });

        /// <summary>
        /// Enumerable collection of all available InputTypes.
        /// </summary>
        public static IEnumerable<InputType> InputTypes { get; } =
            Enum.GetValues(typeof(InputType))
            .Cast<InputType>();

        /// <summary>
        /// Readonly dictionary displaying available InputTypes. 
        /// </summary>
        public static System.Collections.ObjectModel.ReadOnlyDictionary<InputType, String> InputTypeDisplay = new System.Collections.ObjectModel.ReadOnlyDictionary<InputType, String>(
            new Dictionary<InputType, String>
            {
                { InputType.Default, "Default" },
                { InputType.DigitalInput, "Digital Input" },
                { InputType.AnalogInput, "AnalogInput" },
                { InputType.Encoder, "Encoder" },
                { InputType.DROInput, "DRO Input" },
                { InputType.StatusWord, "Status Word" },
                { InputType.ActualPosition,"Actual Position" },
                {InputType.ActualVelocity, "Actual Velocity" }
            });

        /// <summary>
        /// Enumerable collection of all available OutputTypes.
        /// </summary>
        public static IEnumerable<OutputType> OutputTypes { get; } =
            Enum.GetValues(typeof(OutputType))
            .Cast<OutputType>();

        /// <summary>
        /// Readonly dictionary displaying available OutputTypes. 
        /// </summary>
        public static System.Collections.ObjectModel.ReadOnlyDictionary<OutputType, String> OutputTypeDisplay = new System.Collections.ObjectModel.ReadOnlyDictionary<OutputType, String>(
            new Dictionary<OutputType, String>
            {
                { OutputType.Default, "Default" },
                { OutputType.DigitalOutput, "Digital Output" },
                { OutputType.AnalogOutput, "Analog Output" },
                { OutputType.ControlWord, "Controlword" },
                { OutputType.TargetPosition,"Target Position" },
                {OutputType.DROOutput, "DRO Output" },
                {OutputType.TargetVelocity, "Target Velocity" }
            });

        public static System.Collections.ObjectModel.ReadOnlyDictionary<Tuple<int, int>, int> HardcodedObjectDictionary = new System.Collections.ObjectModel.ReadOnlyDictionary<Tuple<int, int>, int>
            (new Dictionary<Tuple<int, int>, int>
            { 
                {Tuple.Create(0x6040, 0), (int)OutputType.ControlWord },
                {Tuple.Create(0x6041, 0), (int)InputType.StatusWord },
                {Tuple.Create(0x6064, 0), (int)InputType.ActualPosition },
                {Tuple.Create(0x607A, 0), (int)OutputType.TargetPosition },
                {Tuple.Create(0x6042, 0), (int)OutputType.TargetVelocity },
                {Tuple.Create(0x60FF, 0), (int)OutputType.TargetVelocity },
                { Tuple.Create(0x6044, 0), (int)InputType.ActualVelocity },
                {Tuple.Create(0x606C, 0), (int)InputType.ActualVelocity },
                {Tuple.Create(0x7000, 1), (int)OutputType.DigitalOutput },
                {Tuple.Create(0x7000, 2), (int)OutputType.DigitalOutput },
                {Tuple.Create(0x7000, 3), (int)OutputType.DigitalOutput },
                {Tuple.Create(0x7002, 0), (int)OutputType.AnalogOutput },
                {Tuple.Create(0x7002, 1), (int)OutputType.AnalogOutput },
                {Tuple.Create(0x7002, 2), (int)OutputType.AnalogOutput },
                {Tuple.Create(0x7004, 1), (int)OutputType.ControlWord },
                {Tuple.Create(0x7004, 2), (int)OutputType.ControlWord },
                {Tuple.Create(0x7004, 3), (int)OutputType.ControlWord },
                {Tuple.Create(0x7004, 4), (int)OutputType.ControlWord },
                {Tuple.Create(0x7006, 1), (int)OutputType.TargetPosition },
                {Tuple.Create(0x7006, 2), (int)OutputType.TargetPosition },
                {Tuple.Create(0x7006, 3), (int)OutputType.TargetPosition },
                {Tuple.Create(0x7006, 4), (int)OutputType.TargetPosition },
                { Tuple.Create(0x6000, 1), (int)InputType.DigitalInput},
                {Tuple.Create(0x6000, 2), (int)InputType.DigitalInput },
                {Tuple.Create(0x6002, 1), (int)InputType.AnalogInput },
                {Tuple.Create(0x6002, 2), (int)InputType.AnalogInput },
                { Tuple.Create(0x6002, 3), (int)InputType.AnalogInput},
                {Tuple.Create(0x6002, 4), (int)InputType.AnalogInput },
                {Tuple.Create(0x6004, 1), (int)InputType.StatusWord },
                { Tuple.Create(0x6004, 2), (int)InputType.StatusWord},
                { Tuple.Create(0x6004, 3), (int)InputType.StatusWord},
                { Tuple.Create(0x6004, 4), (int)InputType.StatusWord},
                { Tuple.Create(0x6006, 1), (int)InputType.ActualPosition},
                { Tuple.Create(0x6006, 2), (int)InputType.ActualPosition},
                {Tuple.Create(0x6006, 3), (int)InputType.ActualPosition },
                { Tuple.Create(0x6006, 4), (int)InputType.ActualPosition},
                { Tuple.Create(0x6008, 1), (int)InputType.Encoder},
                { Tuple.Create(0x6008, 2), (int)InputType.Encoder},
                { Tuple.Create(0x6008, 3), (int)InputType.Encoder},
                {Tuple.Create(0x6008, 4), (int)InputType.Encoder },
                { Tuple.Create(0x600A, 1), (int)InputType.DROInput},
                { Tuple.Create(0x600A, 2), (int)InputType.DROInput},
                { Tuple.Create(0x600A, 3), (int)InputType.DROInput},
                { Tuple.Create(0x600A, 4), (int)InputType.DROInput},

            });


    }

    public class USdoObjListModel : BaseItem
    {
        /// <summary>
        /// Gets or sets the SOEM identifier. 
        /// </summary>
        public int SoemID { get; set; }
        /// <summary>
        /// Gets or sets the SDO object name. 
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the SDO object index. 
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// Gets or sets the SDO object bit length.
        /// </summary>
        public int ParamSize { get; set; }
        /// <summary>
        /// Gets or sets the parameter type. 
        /// </summary>
        public int ParamType { get; set; }
        /// <summary>
        /// Gets or sets whether it is complete access. 
        /// </summary>
        public Boolean Ca { get; set; }
        /// <summary>
        /// Gets or sets the parameter value. 
        /// </summary>
        public double Param { get; set; }

        // Subitem name
        /// <summary>
        /// Gets or sets the sub-index name. 
        /// </summary>
        public String SubName { get; set; }
        /// <summary>
        /// Gets or sets the sub-index.
        /// </summary>
        public int SubIndex { get; set; }

        /// <summary>
        /// Gets or sets the size of the sub-index.
        /// </summary>
        public int SubParamSize { get; set; }
        /// <summary>
        /// Gets or sets the parameter type. 
        /// </summary>
        public int SubParamType { get; set; }


    }
    public class RxIoTypeModelUI : Ec_Link_DB.RxPdo_Entry
    {
        /// <summary>
        /// Gets or sets the I/O type. 
        /// </summary>
        public int IoType { get; set; }
    }
    public class TxIoTypeModelUI : Ec_Link_DB.TxPdo_Entry
    {
        /// <summary>
        /// Gets or sets the I/O type. 
        /// </summary>
        public int IoType { get; set; }
    }
}
