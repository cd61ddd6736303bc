// Stand-in for the EtherCAT master controller, a device on the LAN that can't be had here. It
// answers EcComms' UDP messages, in the layouts EcComms declares, on one address (127.0.0.1 unless
// told otherwise), keeps what it receives in memory and prints each message it handles. Its slaves
// are given when it starts; it drives no bus.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Ec_Link;
using Ec_Link.Helpers;
using static Ec_Link.EcComms;

namespace EcController
{
    /// <summary>
    /// What the controller caches, and what it keeps in its flash
    /// </summary>
    public class ControllerConfig
    {
        public SlaveChecklistMsg_t? Checklist;
        public List<ECxPDOMap_t> RxPdoMaps = new List<ECxPDOMap_t>();
        public List<ECxPDOMap_t> TxPdoMaps = new List<ECxPDOMap_t>();
        public List<SDOdata_t> Sdos = new List<SDOdata_t>();
        public EC_SlaveExCfg_t? ExCfg;
    }

    public class Controller : IDisposable
    {
        /// <summary>
        /// Bytes of flash that hold the project
        /// </summary>
        const int ProjectFlashBytes = 16384;
        const uint NoSuchObject = 0x06020000;
        const uint BadProject = 1;

        public ControllerConfig Cache { get; private set; } = new ControllerConfig();
        public ControllerConfig Flash { get; private set; } = new ControllerConfig();
        public int BusState { get; private set; } = (int)EcState.EC_STATE_INIT;
        public List<SlaveIdentity_t> Slaves { get; }

        /// <summary>
        /// The project in flash and the size of its zip
        /// </summary>
        public byte[] ProjectFlash { get; private set; } = new byte[ProjectFlashBytes];
        public uint ProjectZipSize { get; private set; }

        readonly Dictionary<Tuple<int, int, int>, ulong> sdoValues = new Dictionary<Tuple<int, int, int>, ulong>();
        readonly EcComms marshal = new EcComms();
        readonly Socket socket;
        readonly Socket discoverySocket;
        msgGeneric projectStart;
        List<byte> projectReceived;

        public Controller(IPAddress address, IEnumerable<SlaveIdentity_t> slaves)
        {
            Slaves = slaves.ToList();
            socket = Bind(address, ECx_IP_PORT);
            discoverySocket = Bind(address, HICON_IP_PORT);
            new Thread(() => Serve(socket, Handle)) { IsBackground = true }.Start();
            new Thread(() => Serve(discoverySocket, HandleDiscovery)) { IsBackground = true }.Start();
        }

        /// <summary>
        /// A slave as the controller reports it
        /// </summary>
        public static SlaveIdentity_t Slave(uint vendor, uint product, uint revision, string name)
        {
            char[] nameChars = new char[26];
            name.ToCharArray(0, Math.Min(name.Length, 25)).CopyTo(nameChars, 0);
            return new SlaveIdentity_t { eep_man = vendor, eep_id = product, eep_rev = revision, name = nameChars };
        }

        static Socket Bind(IPAddress address, int port)
        {
            Socket bound = new Socket(address.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
            bound.Bind(new IPEndPoint(address, port));
            return bound;
        }

        void Serve(Socket server, Func<byte[], byte[]> handle)
        {
            while (true)
            {
                byte[] buffer = new byte[2048];
                EndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                try
                {
                    server.ReceiveFrom(buffer, ref sender);
                    byte[] reply = handle(buffer);
                    if (reply != null)
                    {
                        server.SendTo(reply, sender);
                    }
                }
                catch (SocketException)
                {
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
            }
        }

        byte[] Reply(uint msgType)
        {
            return marshal.StructureToByteArray(new msgCmd { MsgSign = HICON_MSG_SIGN, MsgType = msgType | REPLY_MSG_TYPE });
        }

        byte[] ErrorReply(uint msgType, uint errorCode)
        {
            return marshal.StructureToByteArray(new msgCmd { MsgSign = HICON_MSG_SIGN, MsgType = msgType | REPLY_MSG_TYPE | ERROR_MSG_TYPE, ErrorCode = errorCode });
        }

        byte[] Handle(byte[] message)
        {
            msgCmd command = marshal.ByteArrayToStruct<msgCmd>(message);
            if (command.MsgSign != HICON_MSG_SIGN)
            {
                return null;
            }
            ECxMSGTypes type = (ECxMSGTypes)command.MsgType;
            switch (type)
            {
                case ECxMSGTypes.ECMSG_GET_EC_STATUS:
                    Console.WriteLine("{0}: state {1}", type, BusState);
                    return marshal.StructureToByteArray(new msgGeneric { MsgSign = HICON_MSG_SIGN, MsgType = command.MsgType | REPLY_MSG_TYPE, dwArg1 = (uint)BusState, bArg = new byte[8] });

                case ECxMSGTypes.ECMSG_SET_STATE:
                    byte state = marshal.ByteArrayToStruct<msgGeneric64>(message).bArg[0];
                    BusState = state == (byte)EtherCatBusModel.EcModes.kBusModeAuto ? (int)EcState.EC_STATE_OPERATIONAL : state;
                    Console.WriteLine("{0}: {1} -> state {2}", type, state, BusState);
                    return Reply(command.MsgType);

                case ECxMSGTypes.ECMSG_GET_SLAVE_INFO:
                    Console.WriteLine("{0}: {1} slaves", type, Slaves.Count);
                    ecxSlaveInfoMsg_t info = new ecxSlaveInfoMsg_t
                    {
                        Sig = HICON_MSG_SIGN,
                        MsgType = command.MsgType | REPLY_MSG_TYPE,
                        slaveCount = (uint)Slaves.Count,
                        SlaveIdentity = new SlaveIdentity_t[MAX_SLAVE_CFG]
                    };
                    for (int i = 0; i < info.SlaveIdentity.Length; i++)
                    {
                        info.SlaveIdentity[i] = i < Slaves.Count ? Slaves[i] : new SlaveIdentity_t { name = new char[26] };
                        info.SlaveIdentity[i].SoemID = i < Slaves.Count ? (uint)i + 1 : 0;
                    }
                    return marshal.StructureToByteArray(info);

                case ECxMSGTypes.ECMSG_CACHE_CheckList:
                    Cache.Checklist = marshal.ByteArrayToStruct<SlaveChecklistMsg_t>(message);
                    Console.WriteLine("{0}: {1} slaves", type, Cache.Checklist.Value.SlaveCount);
                    return Reply(command.MsgType);

                case ECxMSGTypes.ECMSG_CACHE_PDOs:
                    ecxPDOListMsg_t pdoList = marshal.ByteArrayToStruct<ecxPDOListMsg_t>(message);
                    (pdoList.pdoDirRx == 1 ? Cache.RxPdoMaps : Cache.TxPdoMaps).AddRange(pdoList.pdoMap.Take((int)pdoList.MapCount));
                    Console.WriteLine("{0}: {1} {2} maps", type, pdoList.MapCount, pdoList.pdoDirRx == 1 ? "Rx" : "Tx");
                    return Reply(command.MsgType);

                case ECxMSGTypes.ECMSG_CACHE_SDOs:
                    ecxSDOListMsg_t sdoList = marshal.ByteArrayToStruct<ecxSDOListMsg_t>(message);
                    Cache.Sdos.AddRange(sdoList.SDOdata.Take((int)sdoList.SdoListCount));
                    Console.WriteLine("{0}: {1} SDOs", type, sdoList.SdoListCount);
                    return Reply(command.MsgType);

                case ECxMSGTypes.ECMSG_CACHE_ExCfg:
                    // SlaveExCfgMsg_t is Sig and MsgType, then the EC_SlaveExCfg_t
                    Cache.ExCfg = marshal.ByteArrayToStruct<EC_SlaveExCfg_t>(message.Skip(8).ToArray());
                    Console.WriteLine("{0}: magic key {1:X}", type, Cache.ExCfg.Value.MagicKey);
                    return Reply(command.MsgType);

                case ECxMSGTypes.ECMSG_SAVE_FLASH_CFG:
                    Flash = Cache;
                    Cache = new ControllerConfig();
                    Console.WriteLine("{0}: configuration in flash", type);
                    return Reply(command.MsgType);

                case ECxMSGTypes.ECMSG_ERASE_FLASH_CFG:
                    Flash = new ControllerConfig();
                    ProjectFlash = new byte[ProjectFlashBytes];
                    ProjectZipSize = 0;
                    Console.WriteLine("{0}: flash erased", type);
                    return Reply(command.MsgType);

                case ECxMSGTypes.ECMSG_WRITE_SDO:
                    msgGeneric64 write = marshal.ByteArrayToStruct<msgGeneric64>(message);
                    sdoValues[SdoKey(write.bArg[2], write.iArg)] = write.Arg64[0];
                    Console.WriteLine("{0}: slave {1} 0x{2:X4}:{3} = {4}", type, write.bArg[2], write.iArg[2], write.iArg[3], write.Arg64[0]);
                    return Reply(command.MsgType);

                case ECxMSGTypes.ECMSG_READ_SDO:
                    msgGenericEx read = marshal.ByteArrayToStruct<msgGenericEx>(message);
                    Console.WriteLine("{0}: slave {1} 0x{2:X4}:{3}", type, read.bArg[2], read.iArg[2], read.iArg[3]);
                    if (!sdoValues.TryGetValue(SdoKey(read.bArg[2], read.iArg), out ulong value))
                    {
                        return ErrorReply(command.MsgType, NoSuchObject);
                    }
                    msgGeneric64 readReply = new msgGeneric64
                    {
                        MsgSign = HICON_MSG_SIGN,
                        MsgType = command.MsgType | REPLY_MSG_TYPE,
                        Arg64 = new ulong[8],
                        iArg = new uint[8],
                        fArg = new float[8],
                        bArg = new byte[8]
                    };
                    readReply.Arg64[0] = value;
                    return marshal.StructureToByteArray(readReply);

                case ECxMSGTypes.ECMSG_START_SAVE_ECL_PROJ:
                    projectStart = marshal.ByteArrayToStruct<msgGeneric>(message);
                    projectReceived = new List<byte>();
                    Console.WriteLine("{0}: {1} words, zip {2} bytes", type, projectStart.dwArg2, projectStart.dwArg1);
                    return Reply(command.MsgType);

                case ECxMSGTypes.ECMSG_CONT_SAVE_ECL_PROJ:
                    msgFWUPG block = marshal.ByteArrayToStruct<msgFWUPG>(message);
                    projectReceived?.AddRange(block.ProgBfr.Take((int)block.BfrWordSize * 2));
                    Console.WriteLine("{0}: block {1}, {2} words", type, block.MsgCntr, block.BfrWordSize);
                    return Reply(command.MsgType);

                case ECxMSGTypes.ECMSG_END_SAVE_ECL_PROJ:
                    byte[] project = projectReceived?.ToArray() ?? new byte[0];
                    bool whole = projectReceived != null && project.Length == projectStart.dwArg2 * 2 && project.Length <= ProjectFlashBytes
                                 && Misc.CalcChecksum(project) == projectStart.dwArg3;
                    projectReceived = null;
                    Console.WriteLine("{0}: {1} bytes, {2}", type, project.Length, whole ? "stored" : "refused");
                    if (!whole)
                    {
                        return ErrorReply(command.MsgType, BadProject);
                    }
                    ProjectFlash = new byte[ProjectFlashBytes];
                    project.CopyTo(ProjectFlash, 0);
                    ProjectZipSize = projectStart.dwArg1;
                    return Reply(command.MsgType);

                case ECxMSGTypes.ECMSG_READ_FLASH_ECL_PROJ:
                    msgGeneric request = marshal.ByteArrayToStruct<msgGeneric>(message);
                    int offset = (int)Math.Min(request.dwArg1 * 2, ProjectFlashBytes);
                    int words = (int)Math.Min(Math.Min(request.dwArg2, MAX_PROG_WORDS), (ProjectFlashBytes - offset) / 2);
                    msgFWUPG flashBlock = new msgFWUPG
                    {
                        MsgSign = HICON_MSG_SIGN,
                        MsgType = command.MsgType | REPLY_MSG_TYPE,
                        MsgCntr = ProjectZipSize,
                        BfrWordSize = (uint)words,
                        ProgBfr = new byte[MAX_PROG_WORDS * 2]
                    };
                    Array.Copy(ProjectFlash, offset, flashBlock.ProgBfr, 0, words * 2);
                    Console.WriteLine("{0}: word {1}, {2} words", type, request.dwArg1, words);
                    return marshal.StructureToByteArray(flashBlock);

                default:
                    Console.WriteLine("0x{0:X}: not a message of this controller", command.MsgType);
                    return ErrorReply(command.MsgType, 1);
            }
        }

        static Tuple<int, int, int> SdoKey(byte slave, uint[] iArg)
        {
            return Tuple.Create((int)slave, (int)iArg[2], (int)iArg[3]);
        }

        /// <summary>
        /// Answers the device manager's scan: firmware 5.49, serial 1234, in firmware mode
        /// </summary>
        byte[] HandleDiscovery(byte[] message)
        {
            msgCmd command = marshal.ByteArrayToStruct<msgCmd>(message);
            if (command.MsgSign != HICON_MSG_SIGN || command.MsgType != FWUPG_IPFW_INFO)
            {
                return null;
            }
            Console.WriteLine("FWUPG_IPFW_INFO: firmware 5.49");
            return marshal.StructureToByteArray(new msgGeneric
            {
                MsgSign = HICON_MSG_SIGN,
                MsgType = FWUPG_IPFW_INFO | REPLY_MSG_TYPE,
                dwArg2 = 0x00010549,
                dwArg3 = 0x1234,
                dwArg4 = 0x00010102,
                bArg = new byte[8]
            });
        }

        public void Dispose()
        {
            socket.Dispose();
            discoverySocket.Dispose();
        }
    }
}
