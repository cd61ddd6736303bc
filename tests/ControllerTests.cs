/*
 * Runs EcComms requests and the EcCommsMaker and Misc builders against a Controller object
 * listening on the loopback address, then checks what that controller holds. StandIn is an xUnit
 * class fixture, so one Controller with two preset slaves serves all tests in the class and is
 * disposed after the last one. xUnit creates a new ControllerTests instance for each test, and its
 * constructor points the shared ViewModel.EcComms at loopback. The configuration tests first build
 * a project through TestEnvironment, then cache data on the controller and save it to Flash.
 * Return codes here are 0 for success, -1 for a failed read and -2 when nothing answers.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using EcController;
using Ec_Link.Helpers;
using Xunit;
using static Ec_Link.Tests.TestEnvironment;

namespace Ec_Link.Tests
{
    /// <summary>
    /// The controller jobs, against the controller stand-in on 127.0.0.1
    /// </summary>
    public class ControllerTests : IClassFixture<ControllerTests.StandIn>
    {
        public class StandIn : IDisposable
        {
            /// <summary>
            /// Slave order here is the bus order the online tree reports, as SoemIDs 1 and 2; the
            /// second argument comes back as Eep_id.
            /// </summary>
            public readonly Controller Controller = new Controller(IPAddress.Loopback, new[]
            {
                Controller.Slave(0xE10, 0x404, 0x10000, "AIO-04 digital output"),
                Controller.Slave(0xE10, 0x2402, 3, "AD-24 servo drive")
            });

            public void Dispose() => Controller.Dispose();
        }

        readonly Controller controller;
        /// <summary>
        /// ViewModel.EcComms is shared by every test, so a change made in one test, such as the
        /// address set in NothingAnswering_GivesMinusTwo, would carry over if it were not reset.
        /// </summary>
        readonly EcComms comms = ViewModel.EcComms;
        readonly IPAddress ip = IPAddress.Loopback;

        /// <summary>
        /// Runs before every test and restores the loopback address and the connected flag on the
        /// shared view model.
        /// </summary>
        public ControllerTests(StandIn standIn)
        {
            controller = standIn.Controller;
            comms.SelectedControllerIP = ip;
            VM.IsControllerConnected = true;
        }

        [Fact]
        public void BusState_IsSetAndRead()
        {
            // EcModeDictionary maps UI mode names to requested states; "Auto" reads back as
            // operational.
            Assert.Equal(0, comms.SetEcState(MiscDefs.EcModeDictionary["Pre-Op"]));
            Assert.Equal((int)EcComms.EcState.EC_STATE_PRE_OP, comms.GetEcStatus());

            Assert.Equal(0, comms.SetEcState(MiscDefs.EcModeDictionary["Auto"]));
            Assert.Equal((int)EcComms.EcState.EC_STATE_OPERATIONAL, comms.GetEcStatus());
        }

        [Fact]
        public void OnlineDevices_AreTheControllersSlaves()
        {
            ViewModel.OnlineWinVM.PopulateOnlineDevices();

            // The first online node is the controller, and its SubItems are the slaves it
            // reported.
            var slaves = ViewModel.OnlineWinVM.EcOnlineCollection[0].SubItems;
            Assert.Equal(new[] { "AIO-04 digital output", "AD-24 servo drive" }, slaves.Select(o => o.Name));
            Assert.Equal(new[] { 1, 2 }, slaves.Select(o => o.SoemID));
            Assert.Equal(new[] { 0x404, 0x2402 }, slaves.Select(o => o.Eep_id));
        }

        [Fact]
        public void Sdo_IsWrittenAndReadBack_AndAnUnwrittenOneIsAnError()
        {
            // ParamType 2 with an 8-bit size is the same pairing the SDO editor gives a SINT in
            // SlaveConfigTests.
            USdoObjModel mode = new USdoObjModel { SoemID = 2, Index = 0x6060, SubIndex = 0, ParamSize = 8, ParamType = 2, Param = 8 };

            Assert.Equal(0, comms.WriteSdo(ip, mode));
            Assert.Equal(0, comms.ReadSdo(ip, mode, out ulong value));
            Assert.Equal(8ul, value);

            mode.SubIndex = 1;
            // Sub-index 1 was never written, so the read fails with -1 and the out value is zeroed
            // rather than left at 8.
            Assert.Equal(-1, comms.ReadSdo(ip, mode, out value));
            Assert.Equal(0ul, value);
        }

        [Fact]
        public void Configuration_IsCachedSavedAndErased()
        {
            ProjectWithSlaves("AIO-04 digital output", "AD-24 servo drive");
            EcSlaveModel drive = SelectSlave(2);
            VM.SelectedSlaveSettings.UseConfigTable = true;
            VM.AddSdoObjects(new SdoObjUIModel { Name = "Mode", IndexValue = "0x6060", Type = "SINT", BitSize = 8, Value = 8 });
            // Saved before the builders run, because they read the slave data from the project
            // database.
            VM.SaveValues(2, drive);

            // Each builder takes a slave count counted from SoemID 1, here 2; CreateSdoDataNetObj
            // also reports how many SDO entries it filled.
            EcComms.SlaveChecklist_t[] checklist = EcCommsMaker.CreateChecklistNetObj(2);
            EcComms.SDOdata_t[] sdos = EcCommsMaker.CreateSdoDataNetObj(2, out int sdoCount);
            Assert.True(EcCommsMaker.CreateExCfgObj(out EcComms.EC_SlaveExCfg_t exCfg, out var errorSlaves));
            // Six maps go in two messages
            EcComms.ECxPDOMap_t[] rxMaps = Enumerable.Range(0, 6).Select(i => new EcComms.ECxPDOMap_t { SoemID = 1, pdoID = (ushort)(0x1600 + i), PdoOBJ = new EcComms.PDO_Object_t[32], Unused = new byte[2] }).ToArray();
            EcComms.ECxPDOMap_t[] txMaps = { new EcComms.ECxPDOMap_t { SoemID = 2, pdoID = 0x1A00, pdoObjectCount = 1, PdoOBJ = new EcComms.PDO_Object_t[32], Unused = new byte[2] } };
            txMaps[0].PdoOBJ[0] = new EcComms.PDO_Object_t { ObjectID = 0x6041, lengthBits = 16, ObjectTypeUser = (ushort)InputType.StatusWord };

            // The Flash checks below see only what was cached before SaveECFlashCFG ran; for
            // CachePDO the third argument is 1 for the Rx maps and 0 for the Tx maps.
            Assert.Equal(0, comms.CacheSlaveChecklist(ip, checklist, 2));
            Assert.Equal(0, comms.CachePDO(ip, rxMaps, 1, 2));
            Assert.Equal(0, comms.CachePDO(ip, txMaps, 0, 2));
            Assert.Equal(0, comms.CacheSDO(ip, sdos, 2, sdoCount));
            Assert.Equal(0, comms.CacheExCfg(ip, exCfg, 2));
            Assert.Equal(0, comms.SaveECFlashCFG(ip));

            ControllerConfig flash = controller.Flash;
            // Checklist entries follow SoemID order, so the first two eep_ids are the output
            // module and then the drive.
            Assert.Equal(2u, flash.Checklist.Value.SlaveCount);
            Assert.Equal(new[] { 0x404u, 0x2402u }, flash.Checklist.Value.SlaveChecklist.Take(2).Select(o => o.eep_id));
            Assert.Equal(rxMaps.Select(o => o.pdoID), flash.RxPdoMaps.Select(o => o.pdoID));
            Assert.Equal((ushort)InputType.StatusWord, flash.TxPdoMaps.Single().PdoOBJ[0].ObjectTypeUser);
            EcComms.SDOdata_t sdo = flash.Sdos.Single();
            // The SDO saved as SINT value 8 arrives with paramType 2 and its value as the double
            // 8.
            Assert.Equal((2, 0x6060, 8, 2, 8d), (sdo.SoemID, sdo.objectID, sdo.paramSize, sdo.paramType, sdo.param));
            // Ex-config lists are zero-based, so index 1 is SoemID 2, the drive; boolSettings 4 is
            // what UseConfigTable alone produces, the same value
            // MovedSlave_GetsItsSettingsAtItsNewPlace checks.
            Assert.Equal(0x2402u, flash.ExCfg.Value.SlaveSIICfgList[1].id);
            Assert.Equal("AD-24 servo drive", Helper.TrimName(flash.ExCfg.Value.SlaveSIICfgList[1].name));
            Assert.Equal(4u, flash.ExCfg.Value.SlaveSettings[1].boolSettings);

            Assert.Equal(0, comms.EraseECFlashCFG(ip));
            Assert.Null(controller.Flash.Checklist);
            Assert.Empty(controller.Flash.RxPdoMaps);
        }

        [Fact]
        public void MovedSlave_GetsItsSettingsAtItsNewPlace()
        {
            ProjectWithSlaves("AIO-04 digital output", "AD-24 servo drive");
            EcSlaveModel drive = SelectSlave(2);
            VM.SelectedSlaveSettings.UseConfigTable = true;
            VM.SaveValues(2, drive);

            // Moving the drive from SoemID 2 to 1 must carry its SII data and settings with it, so
            // both now sit at list index 0.
            VM.ShiftNodeUp(2);

            Assert.True(EcCommsMaker.CreateExCfgObj(out EcComms.EC_SlaveExCfg_t exCfg, out var errorSlaves));
            Assert.Equal((0x2402u, 4u), (exCfg.SlaveSIICfgList[0].id, exCfg.SlaveSettings[0].boolSettings));
        }

        [Fact]
        public void Download_KeepsToTheControllersLimits()
        {
            ProjectWithSlaves(Enumerable.Repeat("AIO-04 digital output", 13).ToArray());
            // Slave 1 gets 100 SDO rows and slaves 2 to 9 get 12 each, 196 rows in all. Capped at
            // 12 per slave, nine slaves give 9 × 12 = 108, which the overall limit cuts to 100.
            UDatabaseHandler.InsertAll(Enumerable.Range(1, 9).SelectMany(soemId => Enumerable.Range(0, soemId == 1 ? 100 : 12)
                .Select(i => new USdoObjModel { SoemID = soemId, Index = 0x2000 + i })).ToList());

            // A slave with 100 SDOs sends its first 12, and the whole list stops at 100
            EcCommsMaker.CreateSdoDataNetObj(1, out int sdoCount);
            Assert.Equal(12, sdoCount);
            EcCommsMaker.CreateSdoDataNetObj(9, out sdoCount);
            Assert.Equal(100, sdoCount);

            // The checklist holds the 12 slaves the controller takes
            Assert.Equal(Enumerable.Range(1, 12).Select(o => (uint)o), EcCommsMaker.CreateChecklistNetObj(13).Select(o => o.SoemID));
        }

        [Fact]
        public void FlashBuffer_HoldsTheZippedProjectAndEndsInTheMark()
        {
            // The project file created here is the single entry checked inside the zip below.
            string project = NewProject();

            Misc.ZipECProjFile();
            byte[] buffer = Misc.CreateFlashSaveBuffer();

            Assert.EndsWith("@Z1p3nd@", Encoding.ASCII.GetString(buffer));
            // A remainder of 8 means the length before the 8-byte "@Z1p3nd@" mark is a whole
            // number of MAX_PROG_WORDS * 2 byte blocks.
            Assert.Equal(8, buffer.Length % (EcComms.MAX_PROG_WORDS * 2));
            int zipLength = (int)new FileInfo(Misc.zipPath).Length;
            // The zip starts at offset 0 of the buffer, so the buffer's first zip-length bytes
            // open as an archive whose entry size matches the project file.
            using (ZipArchive zip = new ZipArchive(new MemoryStream(buffer, 0, zipLength)))
            {
                Assert.Equal(new FileInfo(project).Length, zip.GetEntry(Path.GetFileName(project)).Length);
            }
            // Bytes are summed as little-endian 16-bit words: 0x0001 + 0x0002 + 0xFFFF = 0x10002,
            // kept as a uint rather than wrapped to 16 bits.
            Assert.Equal(0x1u + 0x2 + 0xFFFF, Misc.CalcChecksum(new byte[] { 1, 0, 2, 0, 0xFF, 0xFF }));
        }

        [Fact]
        public void NothingAnswering_GivesMinusTwo()
        {
            comms.SelectedControllerIP = IPAddress.Parse("127.0.0.2");

            Assert.Equal(-2, comms.GetEcStatus());
        }
    }
}
