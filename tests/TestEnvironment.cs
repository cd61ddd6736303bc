using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Serialization;
using Ec_Link_DB;
using Xunit;

// The program keeps its project and catalogue in static state, so tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ec_Link.Tests
{
    /// <summary>
    /// Gives the tests their own AppData folder, and sets up catalogues and projects as the
    /// windows do
    /// </summary>
    static class TestEnvironment
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "eclink-tests-" + Guid.NewGuid().ToString("N"));

        public const string AlphaDb = "#x00000E10";

        public static MainWinVM VM => ViewModel.MainWinVM;

        [ModuleInitializer]
        internal static void PointAppDataAtTheTestFolder()
        {
            // ApplicationData is $XDG_CONFIG_HOME on Linux
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder);
            Directory.CreateDirectory(Folder);
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(Folder, true);
        }

        public static EtherCATInfo ReadEsi(string file)
        {
            using (XmlReader reader = XmlReader.Create(Path.Combine(AppContext.BaseDirectory, "Esi", file)))
            {
                return (EtherCATInfo)new XmlSerializer(typeof(EtherCATInfo)).Deserialize(reader);
            }
        }

        /// <summary>
        /// Empties the catalogue, then imports the fixtures as EsiFileManager does
        /// </summary>
        public static void ImportCatalogue(params string[] files)
        {
            DatabaseHandler.InitImportedDatabase();
            DatabaseHandler.PurgeAllDatabaseFiles();
            foreach (string file in files)
            {
                DatabaseHandler.SaveEtherCatInfo(ReadEsi(file), file);
            }
        }

        /// <summary>
        /// Creates a project file and makes it the working project, as NewProject_Click does
        /// </summary>
        public static string NewProject()
        {
            string path = Path.Combine(Folder, Guid.NewGuid().ToString("N") + ".ECL");
            ViewModel.WorkingProjectPath = path;
            UDatabaseHandler.CreateDatabase(path);
            VM.PopulateTreeValues();
            return path;
        }

        /// <summary>
        /// A new project with a master and Alpha's devices added as slaves, as AddSlaveWin does
        /// </summary>
        public static string ProjectWithSlaves(params string[] deviceNames)
        {
            ImportCatalogue("alpha-io.xml");
            string path = NewProject();
            VM.AddMaster("Master");
            foreach (string name in deviceNames)
            {
                AddSlave(name);
            }
            return path;
        }

        public static EcSlaveModel AddSlave(string deviceName)
        {
            DeviceTable device = AddSlaveWinVM.GetDeviceListByVendor(AlphaDb).First(o => o.Name_En == deviceName);
            VM.SelectVendorDB(ECInfoConverter.ParseNum(AlphaDb));
            VM.AddSlave(device);
            return VM.EcMasterDeviceCollection[0].SubItems.Last();
        }

        /// <summary>
        /// Selects a slave in the tree, as MainWin does
        /// </summary>
        public static EcSlaveModel SelectSlave(int soemId)
        {
            EcSlaveModel slave = VM.EcMasterDeviceCollection[0].SubItems[soemId - 1];
            VM.SetSelectedSlave(slave);
            VM.PopulateValues(slave, soemId);
            return slave;
        }
    }
}
