namespace Ec_Link
{
    /// <summary>
    /// Input types of Tx PDO objects; the value goes to the controller as ObjectTypeUser
    /// </summary>
    public enum InputType
    {
        Default = 0,
        DigitalInput = 1000,
        AnalogInput = 1001,
        Encoder = 1002,
        DROInput = 1003,
        StatusWord = 1004,
        ActualPosition = 1005,
        ActualVelocity = 1006
    }

    /// <summary>
    /// Output types of Rx PDO objects; the value goes to the controller as ObjectTypeUser
    /// </summary>
    public enum OutputType
    {
        Default = 0,
        DigitalOutput = 2000,
        AnalogOutput = 2001,
        ControlWord = 2002,
        TargetPosition = 2003,
        DROOutput = 2004,
        TargetVelocity = 2005
    }

    /// <summary>
    /// Distributed clock override of a slave
    /// </summary>
    public enum DCOverrideEnum
    {
        Default,
        ForceDC,
        ForceNoDC
    }

    public static class EtherCatBusModel
    {
        /// <summary>
        /// Bus states as the controller reports them (EcComms.EcState)
        /// </summary>
        public enum EcModes
        {
            kBusModeAuto = 0,
            kBusModeInit = 1,
            kBusModePreOp = 2,
            kBusModeSafeOp = 4,
            kBusModeOp = 8
        }
    }
}
