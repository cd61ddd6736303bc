using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using Ec_Link.Helpers;
using Syncfusion.Licensing;
using static Ec_Link.DatabaseHandler;

namespace Ec_Link
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {

        public App()
        {
            // Import Syncfusion registration key
            SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");

            // Create folder if it does not exist---required for initial install and during process
            string outputBasePath = Path.Combine(Environment.GetFolderPath(
                                Environment.SpecialFolder.ApplicationData), "EC-Link");
            if (!Directory.Exists(outputBasePath))
            {
                Directory.CreateDirectory(outputBasePath);
            }

            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("EN-US");
            CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("EN-US");

            InitializeComponent();
        }
        private void Application_Exit(object sender, ExitEventArgs e)
        {
        }

        /// <summary>
        /// Called on Application Startup.  Useful for opening a project from windows explorer,
        /// and checking for already running instance.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Check if only one instance of Ec-Link
            if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
            {
                System.Media.SystemSounds.Beep.Play();
                MessageBox.Show("Only one instance of EC-Link can be open!", "EC-Link Already Open");
                Environment.Exit(0);
            }

            // Check for command line arguments, in such as double-click on diff .ecl file, or opening a file directly
            string[] commandArgs = Environment.GetCommandLineArgs();

            // Checks if more args than just the application name, then check if .ECL file is being opened
            if (commandArgs.GetLength(0) > 1 && commandArgs[1].EndsWith(".ECL", StringComparison.OrdinalIgnoreCase))
            {
                
                ViewModel.WorkingProjectPath = commandArgs[1];
                InitImportedDatabase();
                UDatabaseHandler.CreateDatabase(commandArgs[1]);
                
                ViewModel.MainWinVM.CheckDatabaseVersion();
                ViewModel.MainWinVM.MainWindowTitle = "HiCON Ec-Link - " + Path.GetFileName(commandArgs[1]);
            }
            else
            {
                InitImportedDatabase();
                UDatabaseHandler.CreateDatabase(string.Empty);
            }
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs args)
        {
            args.Handled = true;
            Misc.ProcessExceptions(true, true, args.Exception.ToString());
        }
    }
}
