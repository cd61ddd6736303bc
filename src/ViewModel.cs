namespace Ec_Link
{
    /// <summary>
    /// The view models and the controller link shared by every window
    /// </summary>
    public static class ViewModel
    {
        public static MainWinVM MainWinVM { get; } = new MainWinVM();
        public static AddSlaveWinVM AddSlaveWinVM { get; } = new AddSlaveWinVM();
        public static OnlineWinVM OnlineWinVM { get; } = new OnlineWinVM();
        public static EcComms EcComms { get; } = new EcComms();

        /// <summary>
        /// Path of the loaded .ECL project; empty while no project is loaded
        /// </summary>
        public static string WorkingProjectPath { get; set; } = string.Empty;
    }
}
