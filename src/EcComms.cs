/*
 * Implements the PC side of a UDP request/reply protocol with EtherCAT controllers. Each command
 * method binds a datagram socket to the selected local adapter, marshals a fixed-layout struct
 * into bytes and sends it to the controller's command port. GetResponse then waits for a reply
 * whose MsgType is the request code with the reply bit set. PDO and SDO caching and project
 * download and upload split data into fixed-size blocks and wait for each acknowledgement before
 * sending the next block. ScanNetworkDevices instead broadcasts an info request from every local
 * IPv4 address and collects the replies into controller records. The struct layouts and the
 * marshalling helpers at the end set the exact datagram bytes, so any change to field order, sizes
 * or packing changes what is sent.
 */
using Ec_Link.Helpers;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;

namespace Ec_Link
{
    /// <summary>
    /// Keeps the chosen local adapter, the controller address and the last slave list as
    /// change-notifying properties. Every command call creates and disposes its own socket, so an
    /// instance holds no open connection between calls.
    /// </summary>
    public class EcComms : BaseVM
    {

        #region Constants
        #region Error Codes
        /// <summary>
        /// Values placed in GetResponse's errorCode out value; ERROR_NO_REPONSE marks a timeout,
        /// while the methods themselves return 0, -1 or -2.
        /// </summary>
        public const uint ERROR_NONE = 0x00000;
        public const uint ERROR_NO_REPONSE = 10000;
        #endregion

        #region System Messages
        public const uint DEVCFG_MSG_TYPE = 0x9090;
        /// <summary>
        /// Request type broadcast by ScanNetworkDevices; its replies carry the firmware, serial and
        /// mode fields decoded there.
        /// </summary>
        public const uint FWUPG_IPFW_INFO = 0x9091;
        #endregion

        /// <summary>
        /// Block size in 16-bit words for project transfers. 256 words give the 512-byte ProgBfr of
        /// msgFWUPG, and UploadProjectZip asks for this many words per read.
        /// </summary>
        public const uint MAX_PROG_WORDS        =   256;

        #region Communication
        /// <summary>
        /// Commands go to ECx_IP_PORT on the controller, while discovery both binds locally to
        /// HICON_IP_PORT and broadcasts to it. HICON_MSG_SIGN is the first word of every outgoing
        /// message and is checked on discovery replies.
        /// </summary>
        public const Int32 ECx_IP_PORT = 62100;
        public const Int32 HICON_IP_PORT = 62095;
        public const UInt32 HICON_MSG_SIGN = 0xAA4321BB;

        /// <summary>
        /// Bits OR'ed onto a request code. For ECMSG_GET_EC_STATUS (0xCA001E) a normal reply
        /// carries 0x40CA001E and an error reply 0x60CA001E, which is how GetResponse tells the two
        /// apart.
        /// </summary>
        public const UInt32 REPLY_MSG_TYPE = 0x40000000;
        public const UInt32 ERROR_MSG_TYPE = 0x20000000;
        #endregion

        /// <summary>
        /// MAX_SLAVE_CFG sizes every per-slave array in the messages and bounds the slave count
        /// that GetECSlaveInfo accepts. MAX_NW_PDO_OBJECTS and MAX_SDO_OBJECTS_TRANSMIT are the
        /// per-datagram batch sizes used by CachePDO and CacheSDO.
        /// </summary>
        public const UInt32 MAX_SLAVE_CFG          = 12;
        public const UInt32 MAX_PDO_MAP_PER_DIR = 8;
        public const UInt32 MAX_PDO_OBJECTS_PER_MAP = 32;
        public const UInt32 MAX_NW_PDO_OBJECTS     =   5;
        public const UInt32 MAX_SDO_OBJECTS        = 100;
        public const UInt32 MAX_SDO_OBJECTS_TRANSMIT = 20;

        public const UInt32 ECxMAX_NAME_SIZE = 25;
       
        public const byte ECLink_DC_Override      = 0x01;
        public const byte ECLink_DC_Override_State = 0x02;

        #endregion

        #region ECx MSG Types
        /// <summary>
        /// Request codes placed in MsgType. GetResponse matches replies against these with the
        /// reply bits added, so each value must stay distinct.
        /// </summary>
        public enum ECxMSGTypes : UInt32
        {
            ECMSG_GET_SLAVE_INFO       = 0xCA0001,
            ECMSG_ERASE_FLASH_CFG      = 0xCA0005,
            ECMSG_CACHE_PDOs           = 0xCA000B,
            ECMSG_CACHE_SDOs           = 0xCA000F,
            ECMSG_CACHE_CheckList       = 0xCA0014,
            ECMSG_CACHE_ExCfg         = 0xCA0017,
            ECMSG_SAVE_FLASH_CFG       = 0xCA0019,
            ECMSG_GET_EC_STATUS        = 0xCA001E,

            ECMSG_START_SAVE_ECL_PROJ  = 0xCA0013,
            ECMSG_CONT_SAVE_ECL_PROJ   = 0xCA0018,
            ECMSG_END_SAVE_ECL_PROJ    = 0xCA001D,
            ECMSG_READ_FLASH_ECL_PROJ  = 0xCA0022,
            ECMSG_GET_MODTIME_ECL_PROJ = 0xCA0027,


            ECMSG_READ_SDO             = 0xCA002C,
            ECMSG_WRITE_SDO            = 0xCA0031,

            ECMSG_SET_STATE            = 0xCA0036,
        } ;
        #endregion

        #region ECx Structures

        /// <summary>
        /// Slave description embedded in EC_SlaveExCfg_t. Sequential layout with Pack = 4, as on
        /// most structs here, fixes the byte offsets that StructureToByteArray produces.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ec_configlist_t
        {
            public uint man;
            public uint id;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 26)]
            public char[] name;

            public Byte Dtype;

            public UInt16 Ibits;
            public UInt16 Obits;
            public UInt16 SM2a;
            public UInt32 SM2f;
            public UInt16 SM3a;
            public UInt32 SM3f;
            public Byte FM0ac;
            /* SM4 flags Activation _adress.*/
            public Byte FM1ac;
            /* SM5 flags Activation _adress.*/
            public void Init()
            {
                // Allocates name at the 26-element length declared by its ByValArray attribute.
                name = new char[26];
            }
        };


        /// <summary>
        /// One settings word plus nine reserved words, ten 32-bit values in all; Init allocates
        /// reserved at its declared length.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct SlaveJALDANIXSettings
        {
            
            public UInt32 boolSettings;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public UInt32[] reserved;
            public void Init()
            {
                reserved = new UInt32[9];
            }
        };

        /// <summary>
        /// Extended configuration for all MAX_SLAVE_CFG slaves, sent by CacheExCfg. Init must run
        /// before use so that MagicKey is set and both arrays and their nested arrays have the
        /// lengths their ByValArray attributes declare.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct EC_SlaveExCfg_t
        {
            
            public UInt32 MagicKey;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)EcComms.MAX_SLAVE_CFG)]
            public ec_configlist_t[] SlaveSIICfgList;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)EcComms.MAX_SLAVE_CFG)]
            public SlaveJALDANIXSettings[] SlaveSettings;

            public void Init()
            {
                MagicKey = 0xA1B2C3D4;
                SlaveSIICfgList = new ec_configlist_t[MAX_SLAVE_CFG];
                SlaveSettings = new SlaveJALDANIXSettings[MAX_SLAVE_CFG];
                for (int i = 0; i < SlaveSIICfgList.Length; i++)
                {
                    SlaveSIICfgList[i] = new ec_configlist_t();
                    SlaveSIICfgList[i].Init();
                }
                for (int i = 0; i < SlaveSettings.Length; i++)
                {
                    SlaveSettings[i] = new SlaveJALDANIXSettings();
                    SlaveSettings[i].Init();
                }
            }
        };

        /// <summary>
        /// A formatted class rather than a struct, but still marshalled through Marshal.SizeOf and
        /// StructureToPtr. The field initialisers supply the signature and the ECMSG_CACHE_ExCfg
        /// type, so the constructor only copies in the configuration.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public class SlaveExCfgMsg_t
        {
            public UInt32 Sig = EcComms.HICON_MSG_SIGN;
            public UInt32 MsgType = (UInt32)EcComms.ECxMSGTypes.ECMSG_CACHE_ExCfg;
            public EC_SlaveExCfg_t ExCfg;

            public SlaveExCfgMsg_t(EC_SlaveExCfg_t exCfg)
            {
                ExCfg = exCfg;
            }
        }


        /// <summary>
        /// One PDO mapping: slave, PDO index, count of used PdoOBJ slots and two flag bytes. Unused
        /// pads the flags so PdoOBJ starts at byte 12, giving 12 + 32 × 6 = 204 bytes per map.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ECxPDOMap_t
        {
            public UInt32 SoemID;
            public UInt16 pdoID;
            public UInt16 pdoObjectCount;

            public Byte IsMandatory;
            public Byte IsFixed;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public Byte[] Unused;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)EcComms.MAX_PDO_OBJECTS_PER_MAP)]
            public PDO_Object_t[] PdoOBJ;
        };

        /// <summary>
        /// Pack = 2 lets param follow the six 16-bit fields directly at byte 12, so each entry
        /// takes 20 bytes with no gap before the Double.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        public struct SDOdata_t
        {
            public UInt16 SoemID;     /* Slave ID */
            public UInt16 objectID;   /* Object ID */
            public UInt16 subIndex;
            public UInt16 ca;
            public UInt16 paramSize;
            public UInt16 paramType;
            public Double param;
        };

        /// <summary>
        /// Message sent by CacheSlaveChecklist; SlaveCount travels alongside the full fixed-length
        /// array of MAX_SLAVE_CFG entries.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct SlaveChecklistMsg_t
        {
            /* Common Fields */
            public uint Sig;
            public uint MsgType;

            public uint SlaveCount;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)EcComms.MAX_SLAVE_CFG)]
            public SlaveChecklist_t[] SlaveChecklist;
        };
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct SlaveChecklist_t
        {
            /* Common Fields */
            public uint eep_man;
            public uint eep_id;
            public uint eep_rev;
            public UInt32 SoemID;
        };

        /// <summary>
        /// One entry of the slave info reply read by GetECSlaveInfo; name is a fixed 26-element
        /// character field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct SlaveIdentity_t
        {
            public UInt32 eep_man;
            public UInt32 eep_id;
            public UInt32 eep_rev;
            public UInt32 Dtype;
            public UInt32 SoemID;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 26)]
            public char[] name;
        };

        

        /// <summary>
        /// PDO batch message. MapCount tells how many of the five pdoMap slots were filled, and the
        /// three unused bytes after pdoDirRx move pdoMap to byte 16.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ecxPDOListMsg_t
        {
            /* Common Fields */
            public uint Sig;
            public uint MsgType;

            public UInt32 MapCount;
            public Byte pdoDirRx;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public Byte[] unused;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)EcComms.MAX_NW_PDO_OBJECTS)]
            public ECxPDOMap_t[] pdoMap;
        };

        /// <summary>
        /// SDO batch message with a 12-byte header of signature, type and SdoListCount, followed by
        /// up to MAX_SDO_OBJECTS_TRANSMIT 20-byte entries.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ecxSDOListMsg_t
        {
            /* Common Fields */
            public uint Sig;
            public uint MsgType;

            public UInt32 SdoListCount;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)EcComms.MAX_SDO_OBJECTS_TRANSMIT)]
            public SDOdata_t[] SDOdata;
        };

        /// <summary>
        /// Reply to ECMSG_GET_SLAVE_INFO; slaveCount is checked against MAX_SLAVE_CFG before the
        /// reply is kept.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ecxSlaveInfoMsg_t
        {
            /* Common Fields */
            public uint Sig;
            public uint MsgType;

            public uint slaveCount;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)EcComms.MAX_SLAVE_CFG)]
            public SlaveIdentity_t[] SlaveIdentity;
        };

        /// <summary>
        /// Six bytes per mapped object: a 16-bit object index, subIndex, lengthBits and a 16-bit
        /// ObjectTypeUser field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct PDO_Object_t
        {
            public UInt16 ObjectID;
            public byte subIndex;
            public byte lengthBits;
            public UInt16 ObjectTypeUser;
        };

        /// <summary>
        /// Smallest message: signature, type and error code. Every message struct here begins with
        /// signature and type in the same two words, so GetResponse can read any datagram as msgCmd
        /// to check its type before converting it to the expected struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct msgCmd
        {
            public uint MsgSign;
            public uint MsgType;
            public uint ErrorCode;
        };

        /// <summary>
        /// Project transfer block. On download MsgCntr numbers the blocks; on upload it is read as
        /// the total project byte count. BfrWordSize counts the valid 16-bit words in the 512-byte
        /// ProgBfr, and with no StructLayout attribute the default sequential layout applies.
        /// </summary>
        public struct msgFWUPG
        {
            public UInt32 MsgSign;
            public UInt32 MsgType;
            public UInt32 MsgCntr;
            public UInt32 BfrWordSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
            public Byte[] ProgBfr;
        };

        /// <summary>
        /// Four 32-bit arguments and eight bytes, 32 bytes in all. Used for status and discovery
        /// replies and for the project start and read requests.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct msgGeneric
        {
            public uint MsgSign;
            public uint MsgType;
            public uint dwArg1;
            public uint dwArg2;
            public uint dwArg3;
            public uint dwArg4;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public Byte[] bArg;

        };

        /// <summary>
        /// Variant with 64-bit arguments, used for the SET_STATE and WRITE_SDO requests and the
        /// READ_SDO reply. The senders allocate all four arrays at length 8 before marshalling.
        /// </summary>
        public struct msgGeneric64
        {
            public uint MsgSign;
            public uint MsgType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public UInt64[] Arg64;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public uint[] iArg;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public float[] fArg;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public Byte[] bArg;
        };

        /// <summary>
        /// msgGeneric64 without the 64-bit arguments; ReadSdo sends its request in this form.
        /// </summary>
        public struct msgGenericEx
        {
            public uint MsgSign;
            public uint MsgType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public uint[] iArg;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public float[] fArg;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public Byte[] bArg;
        };

        public enum EcState : int
        {
            EC_STATE_NONE = 0,
            EC_STATE_INIT = 1,
            EC_STATE_PRE_OP = 2,
            EC_STATE_BOOT = 3,
            EC_STATE_SAFE_OP = 4,
            EC_STATE_OPERATIONAL = 8,
            EC_STATE_ACK = 0x10,
            EC_STATE_ERROR = 0x10
        };
        #endregion


        #region Public Variables

        /// <summary>
        /// Last slave list from GetECSlaveInfo; the private setter raises change notification and
        /// is used on every reset path.
        /// </summary>
        public ecxSlaveInfoMsg_t EcxSlaveInfo
        {
            get { return _EcxSlaveInfo; }
            private set
            {
                _EcxSlaveInfo = value;
                RaisePropertyChanged("EcxSlaveInfo");
            }
        }
        public IPAddress SelectedAdapter
        {
            get { return _SelectedAdapter; }
            set
            {
                _SelectedAdapter = value;
                RaisePropertyChanged("SelectedAdapter");
            }
        }
        /// <summary>
        /// Controller address used by SetEcState and GetEcStatus; the other commands take the
        /// address as a parameter.
        /// </summary>
        public IPAddress SelectedControllerIP
        {
            get { return _SelectedControllerIP; }
            set
            {
                _SelectedControllerIP = value;
                RaisePropertyChanged("SelectedControllerIP");
            }
        }

        
        #endregion

        #region Private Variables
        private ecxSlaveInfoMsg_t _EcxSlaveInfo = new ecxSlaveInfoMsg_t();
        private IPAddress _SelectedAdapter = new IPAddress(0);
        private IPAddress _SelectedControllerIP = new IPAddress(0);
        
        /// <summary>
        /// Share of the current scan that has elapsed. It grows from 0 while a scan runs and is set
        /// back to 0 at the end, and ScanNetworkDevices returns at once whenever it is not 0.
        /// </summary>
        private float scanActionProgress = 0;
        #endregion

        #region Constructors
        public EcComms()
        {
            
        }
        #endregion

        #region Methods

        /// <summary>
        /// EtherCAT Master State change
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public int SetEcState(Byte state)
        {
            // Sends the requested state in bArg[0] of a msgGeneric64 and waits up to 7 s for a
            // msgCmd acknowledgement. Returns 0, -1 for an error reply or -2 on timeout; a failing
            // SendTo throws out of this method.
            int ret = (int)ERROR_NONE;
            UInt32 errorCode = ERROR_NONE;
            using (Socket rxTxSocket = CreateEcSocket(_SelectedAdapter, 0))
            {
                IPEndPoint ipDestination = new IPEndPoint(SelectedControllerIP, ECx_IP_PORT);
                msgGeneric64 SetECStateMsg = new msgGeneric64
                {
                    MsgSign = HICON_MSG_SIGN,
                    MsgType = (uint)ECxMSGTypes.ECMSG_SET_STATE,
                    Arg64 = new ulong[8],
                    iArg = new uint[8],
                    fArg = new float[8],
                    bArg = new byte[8],

                };

                SetECStateMsg.bArg[0] = state;
                Byte[] SendBytes = StructureToByteArray(SetECStateMsg);
                rxTxSocket.SendTo(SendBytes, SendBytes.Length, SocketFlags.None, ipDestination);
                msgCmd RxMsg = new msgCmd();
                ret = GetResponse<msgCmd>(rxTxSocket, ref RxMsg, (uint)ECxMSGTypes.ECMSG_SET_STATE, waitMS: 7000, errorCode: out errorCode);
            }
            return ret;
        }

        /// <summary>
        /// Gets Master Controller Status
        /// </summary>
        /// <returns>Returns number with state or negative number for exception</returns>
        public int GetEcStatus()
        {
            // Returns dwArg1 of the status reply on success, -1 on an error reply and -2 when
            // nothing arrives within 1 s.
            int ret = (int)ERROR_NONE;
            UInt32 errorCode = ERROR_NONE;


            if (!IPAddress.TryParse(SelectedControllerIP.ToString(), out IPAddress controllerIP))
            {
                if (!ViewModel.MainWinVM.IsControllerConnected)
                {
                    return -1;
                }
            }

            using (Socket rxTxSocket = CreateEcSocket(_SelectedAdapter, 0))
            {
                IPEndPoint ipDestination = new IPEndPoint(SelectedControllerIP, ECx_IP_PORT);
                msgCmd GetStatusCmd = new msgCmd();
                GetStatusCmd.MsgSign = EcComms.HICON_MSG_SIGN;
                GetStatusCmd.MsgType = (UInt32)ECxMSGTypes.ECMSG_GET_EC_STATUS;
                GetStatusCmd.ErrorCode = 0;


                Byte[] SendBytes = StructureToByteArray(GetStatusCmd);
                // A send error is swallowed here, so it shows up as the -2 timeout after the 1 s
                // wait.
                try
                {
                    rxTxSocket.SendTo(SendBytes, SendBytes.Length, SocketFlags.None, ipDestination);

                }
                catch (SocketException)
                {
                }
                msgGeneric RxMsg = new msgGeneric();
                {
                    ret = GetResponse<msgGeneric>(rxTxSocket, ref RxMsg, (uint)ECxMSGTypes.ECMSG_GET_EC_STATUS, waitMS: 1000, errorCode: out errorCode);
                    if (ret == -1)
                    {
                        return -1;
                    }
                    else if (ret == -2)
                    {
                        return -2;
                    }
                    // The status value sits in dwArg1, which occupies the same word as ErrorCode
                    // in msgCmd.
                    return (int)RxMsg.dwArg1;
                }

            }
        }

        /// <summary>
        /// Gets componenets connected and initialized by the PLC Master controller
        /// </summary>
        /// <param name="iPAddress"></param>
        public void GetECSlaveInfo(IPAddress iPAddress)
        {
            // Asks the controller for its slave list and keeps the reply in EcxSlaveInfo. An error
            // reply, a timeout or a slaveCount above MAX_SLAVE_CFG replace it with an empty struct
            // whose SlaveIdentity array is null.
            int ret = (int)ERROR_NONE;
            UInt32 errorCode = ERROR_NONE;
            using (Socket rxTxSocket = CreateEcSocket(_SelectedAdapter, 0))
            {
                IPEndPoint ipDestination = new IPEndPoint(iPAddress, ECx_IP_PORT);
                msgCmd GetSlaveInfoCmd = new msgCmd();
                GetSlaveInfoCmd.MsgSign = EcComms.HICON_MSG_SIGN;
                GetSlaveInfoCmd.MsgType = (UInt32)ECxMSGTypes.ECMSG_GET_SLAVE_INFO;
                GetSlaveInfoCmd.ErrorCode = 0;
                Byte[] SendBytes = StructureToByteArray(GetSlaveInfoCmd);
                rxTxSocket.SendTo(SendBytes, SendBytes.Length, SocketFlags.None, ipDestination);

                ecxSlaveInfoMsg_t RxMsg = new ecxSlaveInfoMsg_t();
                {
                    ret = GetResponse<ecxSlaveInfoMsg_t>(rxTxSocket, ref RxMsg, (uint)ECxMSGTypes.ECMSG_GET_SLAVE_INFO, waitMS: 2000, errorCode: out errorCode);
                    if (ret == -2)
                    {
                        EcxSlaveInfo = new ecxSlaveInfoMsg_t();
                        return;
                    }
                    else if (ret == -1)
                    {
                        EcxSlaveInfo = new ecxSlaveInfoMsg_t();
                        return;
                    }
                    else
                    {
                        if (RxMsg.slaveCount > MAX_SLAVE_CFG)
                        {
                            EcxSlaveInfo = new ecxSlaveInfoMsg_t();
                            return;
                        }
                    }
                    // On success the backing field is written directly, and the notification is
                    // raised once after the socket has been disposed.
                    _EcxSlaveInfo = RxMsg;
                }
            }
            RaisePropertyChanged("EcxSlaveInfo");

        }

        /// <summary>
        /// Packs one SDO write into a msgGeneric64. The value goes in Arg64[0] and index, subindex
        /// and size go in iArg[2..4], while iArg[0] and iArg[1] stay zero. Ca as 1 or 0, the type
        /// and the slave number go in bArg[0..2], with the slave number cut to its low byte.
        /// Returns GetResponse's 0, -1 or -2.
        /// </summary>
        public int WriteSdo(IPAddress iPAddress, USdoObjModel userSdoObj)
        {
            int ret = (int)ERROR_NONE;
            UInt32 errorCode = ERROR_NONE;
            using (Socket rxTxSocket = CreateEcSocket(_SelectedAdapter, 0))
            {
                IPEndPoint ipDestination = new IPEndPoint(iPAddress, ECx_IP_PORT);

                msgGeneric64 writeSDOCmd = new msgGeneric64
                {
                    MsgSign = EcComms.HICON_MSG_SIGN,
                    MsgType = (UInt32)ECxMSGTypes.ECMSG_WRITE_SDO,
                    Arg64 = new ulong[8],
                    iArg = new uint[8],
                    fArg = new float[8],
                    bArg = new byte[8],

                };

                writeSDOCmd.Arg64[0] = (ulong)userSdoObj.Param;
                writeSDOCmd.iArg[2] = (uint)userSdoObj.Index;
                writeSDOCmd.iArg[3] = (uint)userSdoObj.SubIndex;
                writeSDOCmd.iArg[4] = (uint)userSdoObj.ParamSize;

                writeSDOCmd.bArg[0] = (byte)((userSdoObj.Ca) ? 1 : 0);
                writeSDOCmd.bArg[1] = (byte)userSdoObj.ParamType;
                writeSDOCmd.bArg[2] = (byte)userSdoObj.SoemID;

                Byte[] SendBytes = StructureToByteArray(writeSDOCmd);
                rxTxSocket.SendTo(SendBytes, SendBytes.Length, SocketFlags.None, ipDestination);

                msgCmd RxMsg = new msgCmd();
                {
                    ret = GetResponse<msgCmd>(rxTxSocket, ref RxMsg, (uint)ECxMSGTypes.ECMSG_WRITE_SDO, waitMS: 2000, errorCode: out errorCode);

                }
            }
            return ret;
        }

        /// <summary>
        /// Uses the same field placement as WriteSdo, but sends a msgGenericEx without a value and
        /// reads the result from Arg64[0] of a msgGeneric64 reply. value is 0 whenever the return
        /// is not 0.
        /// </summary>
        public int ReadSdo(IPAddress iPAddress, USdoObjModel userSdoObj, out UInt64 value)
        {
            int ret = (int)ERROR_NONE;
            UInt32 errorCode = ERROR_NONE;
            using (Socket rxTxSocket = CreateEcSocket(_SelectedAdapter, 0))
            {
                IPEndPoint ipDestination = new IPEndPoint(iPAddress, ECx_IP_PORT);
                msgGenericEx ReadSDOCmd = new msgGenericEx
                {
                    MsgSign = EcComms.HICON_MSG_SIGN,
                    MsgType = (UInt32)ECxMSGTypes.ECMSG_READ_SDO,
                    iArg = new uint[8],
                    fArg = new float[8],
                    bArg = new byte[8],

                };

                ReadSDOCmd.iArg[2] = (uint)userSdoObj.Index;
                ReadSDOCmd.iArg[3] = (uint)userSdoObj.SubIndex;
                ReadSDOCmd.iArg[4] = (uint)userSdoObj.ParamSize;

                ReadSDOCmd.bArg[0] = (byte)((userSdoObj.Ca) ? 1 : 0);
                ReadSDOCmd.bArg[1] = (byte)userSdoObj.ParamType;
                ReadSDOCmd.bArg[2] = (byte)userSdoObj.SoemID;

                Byte[] SendBytes = StructureToByteArray(ReadSDOCmd);
                rxTxSocket.SendTo(SendBytes, SendBytes.Length, SocketFlags.None, ipDestination);

                msgGeneric64 RxMsg = new msgGeneric64();
                {
                    ret = GetResponse<msgGeneric64>(rxTxSocket, ref RxMsg, (uint)ECxMSGTypes.ECMSG_READ_SDO, waitMS: 2000, errorCode: out errorCode);
                    if (ret == ERROR_NONE)
                    {
                        value = RxMsg.Arg64[0];
                    }
                    else
                    {
                        value = 0;
                    }

                }
            }
            
            
            return ret;
        }

        /// <summary>
        /// Asks the controller to erase its stored configuration, allowing 5 s for the
        /// acknowledgement; returns 0, -1 or -2.
        /// </summary>
        public int EraseECFlashCFG(IPAddress iPAddress)
        {
            int ret = (int)ERROR_NONE;
            UInt32 errorCode;
            using (Socket rxTxSocket = CreateEcSocket(_SelectedAdapter, 0))
            {
                IPEndPoint ipDestination = new IPEndPoint(iPAddress, ECx_IP_PORT);
                msgCmd EraseFlashCmd = new msgCmd();
                EraseFlashCmd.MsgSign = EcComms.HICON_MSG_SIGN;
                EraseFlashCmd.MsgType = (UInt32)ECxMSGTypes.ECMSG_ERASE_FLASH_CFG;
                EraseFlashCmd.ErrorCode = 0;
                Byte[] SendBytes = StructureToByteArray(EraseFlashCmd);
                rxTxSocket.SendTo(SendBytes, SendBytes.Length, SocketFlags.None, ipDestination);

                msgCmd RxMsg = new msgCmd();
                {
                    ret = GetResponse<msgCmd>(rxTxSocket, ref RxMsg, (uint) ECxMSGTypes.ECMSG_ERASE_FLASH_CFG, waitMS: 5000, errorCode: out errorCode);

                }
            }
            

            return ret;
        }

        /// <summary>
        /// Sends pdoMap in batches of MAX_NW_PDO_OBJECTS, each acknowledged before the next. The
        /// first non-zero result is returned at once, and earlier batches stay sent. With 7 maps
        /// LoopCount is ceil(7/5) = 2: maps 0–4 go with MapCount 5, then maps 5–6 with MapCount 2.
        /// An empty array gives no loops and returns 0 without sending.
        /// </summary>
        public int CachePDO(IPAddress iPAddress, ECxPDOMap_t[] pdoMap, int dirRx, int slaveCount)
        {
            int ret = 0;
            UInt32 errorCode = ERROR_NONE;
            using (Socket rxTxSocket = CreateEcSocket(_SelectedAdapter, 0))
            {
                IPEndPoint ipDestination = new IPEndPoint(iPAddress, ECx_IP_PORT);
                int PDOcounter = 0;
                int LoopCount = (int)Math.Ceiling(pdoMap.Length / (double)MAX_NW_PDO_OBJECTS);

                for (int i = LoopCount; i > 0; i--)
                {
                    ecxPDOListMsg_t pdoListMsg = new ecxPDOListMsg_t();
                    pdoListMsg.Sig = HICON_MSG_SIGN;
                    pdoListMsg.MsgType = (uint)ECxMSGTypes.ECMSG_CACHE_PDOs;
                    // Take may yield fewer than five maps; the resize below pads the array to the
                    // length the ByValArray attribute declares for marshalling.
                    pdoListMsg.pdoMap = pdoMap.Skip(PDOcounter).Take((int)MAX_NW_PDO_OBJECTS).ToArray();
                    //Resize to max size
                    Array.Resize(ref pdoListMsg.pdoMap, (int)MAX_NW_PDO_OBJECTS);
                    // MapCount is the number of real maps in this batch, and PDOcounter moves
                    // forward by the same amount so the next Skip starts after them.
                    pdoListMsg.MapCount = (UInt32)pdoMap.Skip(PDOcounter).Take((int)MAX_NW_PDO_OBJECTS).ToArray().Length;
                    PDOcounter += pdoMap.Skip(PDOcounter).Take((int)MAX_NW_PDO_OBJECTS).ToArray().Length;
                    pdoListMsg.pdoDirRx = (byte)dirRx;
                    Byte[] SendBytes = StructureToByteArray(pdoListMsg);
                    Byte[] EmptyArray = StructureToByteArray(new ECxPDOMap_t());
                    // The struct always marshals all five slots. SendData is what remains of the
                    // datagram once those slots are removed, the 16-byte header, and the send
                    // length adds back only MapCount maps. A batch of two therefore sends 16 + 2 ×
                    // 204 = 424 bytes.
                    Int64 SendData = SendBytes.Length - (EmptyArray.Length * MAX_NW_PDO_OBJECTS);
                    rxTxSocket.SendTo(SendBytes, (int)(SendData + (pdoListMsg.MapCount * EmptyArray.Length)), SocketFlags.None, ipDestination);

                    msgCmd RxMsg = new msgCmd();
                    {
                        ret = GetResponse<msgCmd>(rxTxSocket, ref RxMsg, (uint)ECxMSGTypes.ECMSG_CACHE_PDOs, waitMS: 5000, errorCode: out errorCode);
                        if (ret != ERROR_NONE)
                        {
                            return ret;
                        }
                    }
                }

            }

            return ret;
        }

        /// <summary>
        /// Same batching as CachePDO with MAX_SDO_OBJECTS_TRANSMIT entries per datagram. 45 entries
        /// give ceil(45/20) = 3 datagrams of 20, 20 and 5 entries, the last one 12 + 5 × 20 = 112
        /// bytes long.
        /// </summary>
        public int CacheSDO(IPAddress iPAddress, SDOdata_t[] sdoData, int slaveCount, int sdoListCount)
        {
            int ret = 0;
            UInt32 errorCode = ERROR_NONE;
            using (Socket rxTxSocket = CreateEcSocket(_SelectedAdapter, 0))
            {
                IPEndPoint ipDestination = new IPEndPoint(iPAddress, ECx_IP_PORT);
                int sdoCounter = 0;
                int LoopCount = (int)Math.Ceiling(sdoData.Length / (double)MAX_SDO_OBJECTS_TRANSMIT);

                for (int i = LoopCount; i > 0; i--)
                {
                    ecxSDOListMsg_t sdoListMsg = new ecxSDOListMsg_t();
                    sdoListMsg.Sig = HICON_MSG_SIGN;
                    sdoListMsg.MsgType = (uint)ECxMSGTypes.ECMSG_CACHE_SDOs;
                    sdoListMsg.SDOdata = sdoData.Skip(sdoCounter).Take((int)MAX_SDO_OBJECTS_TRANSMIT).ToArray();
                    Array.Resize(ref sdoListMsg.SDOdata, (int)MAX_SDO_OBJECTS_TRANSMIT);
                    // sdoListMsg is new on each pass, so += starts from 0 and SdoListCount holds
                    // only this batch's count; sdoCounter then moves past it.
                    sdoListMsg.SdoListCount += (uint)sdoData.Skip(sdoCounter).Take((int)MAX_SDO_OBJECTS_TRANSMIT).ToArray().Length;
                    sdoCounter += (int)sdoListMsg.SdoListCount;
                    Byte[] SendBytes = StructureToByteArray(sdoListMsg);
                    Byte[] EmptyArray = StructureToByteArray(new SDOdata_t());
                    Int64 SendData = SendBytes.Length - (EmptyArray.Length * MAX_SDO_OBJECTS_TRANSMIT);
                    rxTxSocket.SendTo(SendBytes, (int)(SendData + (sdoListMsg.SdoListCount * EmptyArray.Length)), SocketFlags.None, ipDestination);

                    msgCmd RxMsg = new msgCmd();
                    {
                        ret = GetResponse<msgCmd>(rxTxSocket, ref RxMsg, (uint)ECxMSGTypes.ECMSG_CACHE_SDOs, waitMS: 2000, errorCode: out errorCode);
                        if (ret != ERROR_NONE)
                        {

                            return ret;
                        }
                    }
                }

            }
            return ret;
        }

        /// <summary>
        /// Sends the whole checklist in one datagram and returns 0, -1 or -2. The array is
        /// marshalled as a fixed field of MAX_SLAVE_CFG entries and, unlike in CachePDO, is not
        /// resized here.
        /// </summary>
        public int CacheSlaveChecklist(IPAddress iPAddress, SlaveChecklist_t[] slaveChecklist, int slaveCount)
        {
            int ret = 0;
            UInt32 errorCode = ERROR_NONE;
            using (Socket rxTxSocket = CreateEcSocket(_SelectedAdapter, 0))
            {
                IPEndPoint ipDestination = new IPEndPoint(iPAddress, ECx_IP_PORT);

                SlaveChecklistMsg_t SlaveChecklistMsg = new SlaveChecklistMsg_t();
                SlaveChecklistMsg.Sig = HICON_MSG_SIGN;
                SlaveChecklistMsg.MsgType = (uint)ECxMSGTypes.ECMSG_CACHE_CheckList;
                SlaveChecklistMsg.SlaveCount = (uint)slaveCount;
                SlaveChecklistMsg.SlaveChecklist = slaveChecklist;
                Byte[] SendBytes = StructureToByteArray(SlaveChecklistMsg);
                rxTxSocket.SendTo(SendBytes, SendBytes.Length, SocketFlags.None, ipDestination);

                msgCmd RxMsg = new msgCmd();
                {
                    ret = GetResponse<msgCmd>(rxTxSocket, ref RxMsg, (uint)ECxMSGTypes.ECMSG_CACHE_CheckList, waitMS: 2000, errorCode: out errorCode);
                    if (ret != ERROR_NONE)
                    {
                        return ret;
                    }
                }

            }

            return ret;
        }
        /// <summary>
        /// Wraps the configuration in SlaveExCfgMsg_t and sends it in one datagram. exCfg needs
        /// Init called first so its arrays have their declared lengths.
        /// </summary>
        public int CacheExCfg(IPAddress iPAddress, EC_SlaveExCfg_t exCfg, int slaveCount)
        {
            int ret = 0;
            UInt32 errorCode = ERROR_NONE;

            using (Socket rxTxSocket = CreateEcSocket(_SelectedAdapter, 0))
            {
                IPEndPoint ipDestination = new IPEndPoint(iPAddress, ECx_IP_PORT);

                SlaveExCfgMsg_t SlaveExCfgMsg = new SlaveExCfgMsg_t(exCfg);
                Byte[] SendBytes = StructureToByteArray(SlaveExCfgMsg);
                
                rxTxSocket.SendTo(SendBytes, SendBytes.Length, SocketFlags.None, ipDestination);
                msgCmd RxMsg = new msgCmd();
                 {
                    ret = GetResponse<msgCmd>(rxTxSocket, ref RxMsg, (uint)ECxMSGTypes.ECMSG_CACHE_ExCfg, waitMS: 2000, errorCode: out errorCode);
                }

            }

            return ret;
        }

        /// <summary>
        /// Asks the controller to store its configuration, waiting 2 s for the acknowledgement;
        /// returns 0, -1 or -2.
        /// </summary>
        public int SaveECFlashCFG(IPAddress iPAddress)
        {
            int ret = 0;
            UInt32 errorCode = ERROR_NONE;
            using (Socket rxTxSocket = CreateEcSocket(_SelectedAdapter, 0))
            {
                IPEndPoint ipDestination = new IPEndPoint(iPAddress, ECx_IP_PORT);
                msgCmd SaveECFlashCFG = new msgCmd();
                SaveECFlashCFG.MsgSign = EcComms.HICON_MSG_SIGN;
                SaveECFlashCFG.MsgType = (UInt32)ECxMSGTypes.ECMSG_SAVE_FLASH_CFG;
                SaveECFlashCFG.ErrorCode = 0;
                Byte[] SendBytes = StructureToByteArray(SaveECFlashCFG);
                rxTxSocket.SendTo(SendBytes, SendBytes.Length, SocketFlags.None, ipDestination);

                msgCmd RxMsg = new msgCmd();
                {
                    ret = GetResponse<msgCmd>(rxTxSocket, ref RxMsg, (uint)ECxMSGTypes.ECMSG_SAVE_FLASH_CFG, waitMS: 2000, errorCode: out errorCode);
                }
            }


            return ret;
        }




        /// <summary>
        /// DownloadsProjectsFile in the Working Directory and extracts it Slave List Format
        /// </summary>
        /// <param name="iPAddress"></param>

        public int DownloadProjectZip(IPAddress iPAddress)
        {
            // Three-phase transfer: a start message, then 512-byte blocks each acknowledged, then
            // an end message. A failing phase shows a message box and returns the negative code
            // with the zip left on disk; only full success deletes it and returns 0.
            int ret = (int)ERROR_NONE;
            UInt32 errorCode;

            Misc.ZipECProjFile();

            Byte[] downloadBfr = Misc.CreateFlashSaveBuffer();
            UInt32 checksum = Misc.CalcChecksum(downloadBfr);
            // Sizes are given in 16-bit words: a 1200-byte buffer gives wordCount 600.
            UInt32 wordCount = (UInt32)downloadBfr.Length / 2;
            UInt32 byteCount = (UInt32)downloadBfr.Length;

            using Socket rxTxSocket = CreateEcSocket(_SelectedAdapter, 0);
            // The using declaration above disposes the socket when the method exits, including
            // every early return.
            IPEndPoint ipDestination = new IPEndPoint(iPAddress, ECx_IP_PORT);

            // dwArg1 takes the zip file's length from disk, while dwArg2 and dwArg3 describe the
            // buffer built by Misc.CreateFlashSaveBuffer.
            msgGeneric ecMsgFWupgStart = new msgGeneric
            {
                MsgSign = EcComms.HICON_MSG_SIGN,
                MsgType = (UInt32)ECxMSGTypes.ECMSG_START_SAVE_ECL_PROJ,
                dwArg2 = wordCount,
                dwArg3 = checksum,
                dwArg4 = Helper.GetFileModTimeInTicks(ViewModel.WorkingProjectPath),
                dwArg1 = (uint)new System.IO.FileInfo(Misc.zipPath).Length
            };

            Byte[] SendBytes = StructureToByteArray(ecMsgFWupgStart);
            rxTxSocket.SendTo(SendBytes, SendBytes.Length, SocketFlags.None, ipDestination);

            msgCmd RxMsg = new msgCmd();
            {
                // Wait for reply 
                ret = GetResponse<msgCmd>(rxTxSocket, ref RxMsg, (uint)ECxMSGTypes.ECMSG_START_SAVE_ECL_PROJ, waitMS: 2000, errorCode: out errorCode);
                if (ret < 0)
                {
                    MessageBox.Show("ERROR: ECMSG_START_SAVE_ECL_PROJ failed!");
                    return ret;
                }
            }




            // msgCntr numbers blocks from 1; bfrCntr is the fill level of ProgBfr.
            int msgCntr = 1;
            int bfrCntr = 0;
            msgFWUPG fWupgBlock = new msgFWUPG
            {
                MsgSign = HICON_MSG_SIGN,
                MsgType = (UInt32)ECxMSGTypes.ECMSG_CONT_SAVE_ECL_PROJ,
                ProgBfr = new Byte[MAX_PROG_WORDS * 2],
            };

            // Copies byte by byte and sends when ProgBfr reaches 512 bytes or at the last byte. A
            // 1200-byte buffer goes as three blocks with BfrWordSize 256, 256 and 88 and MsgCntr
            // 1, 2 and 3. ProgBfr is not cleared, so bytes past BfrWordSize × 2 in the last block
            // are left over from the block before.
            for (int i = 0; i < byteCount; i++)
            {
                fWupgBlock.ProgBfr[bfrCntr++] = downloadBfr[i];
                if ((bfrCntr == MAX_PROG_WORDS * 2) || (i == (byteCount - 1)))
                {
                    fWupgBlock.BfrWordSize = (UInt32)bfrCntr / 2;
                    fWupgBlock.MsgCntr = (UInt32)msgCntr++;
                    bfrCntr = 0;

                    SendBytes = StructureToByteArray(fWupgBlock);
                    rxTxSocket.SendTo(SendBytes, SendBytes.Length, SocketFlags.None, ipDestination);

                    ret = GetResponse<msgCmd>(rxTxSocket, ref RxMsg, (uint)ECxMSGTypes.ECMSG_CONT_SAVE_ECL_PROJ, waitMS: 2000, errorCode: out errorCode);
                    if (ret < 0)
                    {
                        MessageBox.Show("ERROR: ECMSG_CONT_SAVE_ECL_PROJ failed! at Byte" + i.ToString());
                        return ret;
                    }
                }
            }


            // The end message goes out only after every block has been acknowledged.
            msgCmd ecMsgEnd = new msgCmd
            {
                MsgSign = EcComms.HICON_MSG_SIGN,
                MsgType = (UInt32)ECxMSGTypes.ECMSG_END_SAVE_ECL_PROJ,
                ErrorCode = 0
            };

            SendBytes = StructureToByteArray(ecMsgEnd);
            rxTxSocket.SendTo(SendBytes, SendBytes.Length, SocketFlags.None, ipDestination);

            ret = GetResponse<msgCmd>(rxTxSocket, ref RxMsg, (uint)ECxMSGTypes.ECMSG_END_SAVE_ECL_PROJ, waitMS: 2000, errorCode: out errorCode);
            if (ret < 0)
            {
                MessageBox.Show("ERROR: ECMSG_END_SAVE_ECL_PROJ failed!");
                return ret;
            }

            // Safe to assume project was downloaded correctly (delete downloaded zip)
            System.IO.File.Delete(Misc.zipPath);

            return 0;
        }

        /// <summary>
        /// Uploads the Project in the controller to the PC
        /// </summary>
        /// <param name="iPAddress"></param>
        public void UploadProjectZip(IPAddress iPAddress)
        {
            // Reads the stored project in blocks of MAX_PROG_WORDS into a 16384-byte buffer; each
            // request carries the word offset in dwArg1 and the word count in dwArg2. The loop
            // ends when a block contains Misc.ZipEndMark, and the first MsgCntr bytes are then
            // offered for saving as a zip. Failures show a message box and return without a result
            // value.
            msgGeneric txMsg = new msgGeneric();
            txMsg.MsgSign = HICON_MSG_SIGN;
            int bfrOffset = 0;
            msgFWUPG fWupgBlock = new msgFWUPG();
            Byte[] inBfr = new Byte[16384];

            // Transfer project from EC Link module
            while (true)
            {
                txMsg.dwArg1 = (UInt32)bfrOffset;
                txMsg.dwArg2 = MAX_PROG_WORDS;
                txMsg.MsgType = (UInt32)ECxMSGTypes.ECMSG_READ_FLASH_ECL_PROJ;

                // A fresh socket is bound for each block request and disposed after its reply.
                using (Socket rxTxSocket = CreateEcSocket(_SelectedAdapter, 0))
                {
                    IPEndPoint ipDestination = new IPEndPoint(iPAddress, ECx_IP_PORT);
                    Byte[] SendBytes = StructureToByteArray(txMsg);
                    rxTxSocket.SendTo(SendBytes, SendBytes.Length, SocketFlags.None, ipDestination);

                    int ret = GetResponse<msgFWUPG>(rxTxSocket, ref fWupgBlock, (uint)ECxMSGTypes.ECMSG_READ_FLASH_ECL_PROJ, waitMS: 2000, errorCode: out uint errorCode);
                    if (ret != ERROR_NONE)
                    {
                        bfrOffset = -1;
                        MessageBox.Show("ERROR: Upload Project Failed! Make sure the controller is connected to the PC", "Error");
                        return;
                    }

                    // With full 256-word blocks, bfrOffset reaches 8192 words (16384 bytes) after
                    // 32 replies without an end mark. The next reply then lands here, and the
                    // controller is treated as holding no project.
                    if (bfrOffset * 2 > 16380)
                    {
                        MessageBox.Show("INFO: Controller does not have project stored in it", "Information");
                        return;
                    }

                    // Rejects replies whose block would not fit: no buffer, more than 256 words, a
                    // copy running past inBfr, or a total size above inBfr's length, which the
                    // copy into outBfr relies on.
                    if (fWupgBlock.ProgBfr == null
                        || fWupgBlock.BfrWordSize > MAX_PROG_WORDS
                        || (long)bfrOffset * 2 + (long)fWupgBlock.BfrWordSize * 2 > inBfr.Length
                        || fWupgBlock.MsgCntr > inBfr.Length)
                    {
                        MessageBox.Show("ERROR: Upload Project Failed! Make sure the controller is connected to the PC", "Error");
                        return;
                    }
                    // Copy received block
                    Array.Copy(fWupgBlock.ProgBfr, 0, inBfr, bfrOffset * 2, fWupgBlock.BfrWordSize * 2);
                    int szTotalBytes = (int)fWupgBlock.MsgCntr;
                    bfrOffset += (int)fWupgBlock.BfrWordSize;
                    // The end mark is searched in the current block only, decoded with the default
                    // code page. The saved length comes from MsgCntr rather than from the offset
                    // reached.
                    var ProjdataText = Encoding.Default.GetString(fWupgBlock.ProgBfr);
                    int zipEndIndex = ProjdataText.IndexOf(Misc.ZipEndMark);
                    if (zipEndIndex != -1)
                    {
                        Byte[] outBfr = new Byte[szTotalBytes];
                        Array.Copy(inBfr, outBfr, szTotalBytes);


                        //Save File Dialog box
                        var saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                        saveFileDialog.Title = "Save EC-Link Project";
                        saveFileDialog.Filter = "ZIP | *.zip";
                        saveFileDialog.FileName = "EcProject.zip";
                        saveFileDialog.InitialDirectory = Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);

                        if (saveFileDialog.ShowDialog() == true)
                        {
                            var filepath = saveFileDialog.FileName;

                            if (System.IO.File.Exists(filepath))
                            {
                                // A file that cannot be deleted, for example because another
                                // program holds it, is reported and nothing is written.
                                try
                                {
                                    System.IO.File.Delete(filepath);
                                }
                                catch (Exception)
                                {
                                    MessageBox.Show("ERROR: File could not be saved. Please try again. Close any programs that might be using it", "ERROR");
                                    return;
                                }

                            }

                            // File.Create makes an empty file and disposes it at once;
                            // WriteAllBytes then writes the full contents.
                            using (System.IO.File.Create(filepath))
                            {

                            };
                            System.IO.File.WriteAllBytes(filepath, outBfr);
                            Misc.PlaySound("confirm");
                            MessageBox.Show("SUCCESS: Project Saved in \"" + filepath + "\"", "Upload Success!");
                        }

                        // The loop ends here once an end mark is found, whether the dialog was
                        // accepted or cancelled.
                        break;
                    }
                }


            }
        }

        /// <summary>
        /// Broadcasts FWUPG_IPFW_INFO from every local IPv4 address. It then polls all sockets in
        /// 20 ms steps for the scaled period and turns each matching reply into a CntlrModel passed
        /// to the device manager window.
        /// </summary>
        public void ScanNetworkDevices(int timePeriod)
        {

            if (scanActionProgress != 0)
            {
                return;
            }
            byte[] bufferData = new byte[500];
            EndPoint rxEp = new IPEndPoint(0, 0);
            scanActionProgress = 0;
            // The wait scales with the address count: 1000 ms with three addresses gives 3000 ms.
            // With no IPv4 address timePeriod becomes 0 and the loop runs a single 20 ms step.
            IPAddress[] adapters = GetNetworkAdapters().ToArray();

            //Increase by adapter
            timePeriod = timePeriod * adapters.Length;
            List<Socket> socketList = new List<Socket>();
            foreach (var adapter in adapters)
            {
                // Each socket is bound to one adapter address on HICON_IP_PORT and stays open
                // until polling ends, so replies to that port on that address can be read from it.
                var rxTxSocket = CreateEcSocket(adapter, HICON_IP_PORT);
                rxTxSocket.EnableBroadcast = true;
                var broadcastIP = GetBroadcastIP(adapter);
                IPEndPoint broadcastEP = new IPEndPoint(broadcastIP, HICON_IP_PORT);
                msgCmd FwUpGInfoMsg = new msgCmd();
                FwUpGInfoMsg.MsgSign = EcComms.HICON_MSG_SIGN;
                FwUpGInfoMsg.MsgType = FWUPG_IPFW_INFO;
                FwUpGInfoMsg.ErrorCode = 0;
                Byte[] SendBytes = StructureToByteArray(FwUpGInfoMsg);
                rxTxSocket.SendTo(SendBytes, SendBytes.Length, SocketFlags.None, broadcastEP);
                socketList.Add(rxTxSocket);
            }



            int timePeriodCntr = timePeriod;
            do
            {
                foreach (var socket in socketList)
                {
                    // Drains every waiting datagram; a receive error moves on to the next check of
                    // Available.
                    while (socket.Available > 0)
                    {
                        try
                        {
                            socket.ReceiveFrom(bufferData, SocketFlags.None, ref rxEp);
                        }
                        catch (SocketException e)
                        {
                            Console.WriteLine(e.Message);
                            continue;
                        }
                        IPEndPoint ep = (IPEndPoint)rxEp;
                        msgGeneric GenericReply = new msgGeneric();
                        // Only datagrams with the signature and the FWUPG_IPFW_INFO reply type
                        // become device entries; others are dropped.
                        if (Disect_RxGenericPacket(bufferData, FWUPG_IPFW_INFO, ref GenericReply))
                        {
                            if (GenericReply.MsgType == (FWUPG_IPFW_INFO | REPLY_MSG_TYPE))
                            {

                                CntlrModel devices = new CntlrModel();
                                // AdapterIP records which local address heard the reply, taken
                                // from the socket's bound endpoint.
                                devices.AdapterIP = string.Format("{0}", ((IPEndPoint)socket.LocalEndPoint).Address.ToString());
                                // Version fields are hex-formatted bytes of the reply words.
                                // dwArg2 = 0x00030105 gives DeviceFW "1.05" and DeviceHW "3";
                                // dwArg4 = 0x00120204 gives DeviceFP "12" and DeviceBL "2.4".
                                devices.DeviceFW = string.Format("{0:X}.{1:X2}", (GenericReply.dwArg2 >> 8) & 0xFF, (GenericReply.dwArg2) & 0xFF);
                                devices.DeviceSN = string.Format("{0:X}", GenericReply.dwArg3);
                                devices.DeviceFP = string.Format("{0:X}", GenericReply.dwArg4 >> 16);
                                devices.DeviceBL = string.Format("{0:X}.{1:X}", (GenericReply.dwArg4 >> 8) & 0xFF, GenericReply.dwArg4 & 0xFF);
                                devices.DeviceHW = string.Format("{0:X}", (GenericReply.dwArg2 >> 16));
                                devices.DeviceIP = string.Format("{0}", ep.Address);
                                // Mode is "BL" only when bArg[6] and bArg[7] hold 0xAA and 0x55;
                                // any other pair gives "FW".
                                if (GenericReply.bArg[6] == 0xAA && GenericReply.bArg[7] == 0x55)
                                {
                                    devices.Mode = "BL";
                                }
                                else
                                {
                                    devices.Mode = "FW";
                                }


                                // Invoke runs AddDevice on the application's dispatcher thread and
                                // waits for it before the next datagram is read.
                                App.Current.Dispatcher.Invoke(() =>
                                {
                                    MainWin.DeviceManagerWin.AddDevice(devices);

                                });

                            }

                        }

                    }

                }
                Thread.Sleep(20);
                timePeriodCntr -= 20;
                // Each step adds 20/timePeriod, so progress reaches about 1 when the counter runs
                // out; for 3000 ms that is 150 steps of about 0.0067.
                scanActionProgress += (float)20 / timePeriod;
                if (timePeriodCntr <= 0)
                {
                    break;
                }


            }
            while (true);

            // Sockets are disposed only after polling ends, and progress returns to 0 so the guard
            // at the top lets the next scan start.
            foreach (var socket in socketList)
                socket.Dispose();

            scanActionProgress = -1;
            scanActionProgress = 0;
        }

        #region Helper Methods
        /// <summary>
        /// Binds a UDP socket to the given local address and port, with the address family taken
        /// from that address. Port 0 lets the system choose a free port, which is what every
        /// command call passes.
        /// </summary>
        public Socket CreateEcSocket(IPAddress ipAddress, int port)
        {
            IPEndPoint rxEp = new IPEndPoint(ipAddress, port);
            Socket rxTxSocket = new Socket(rxEp.Address.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
            rxTxSocket.Bind(rxEp);
            return rxTxSocket;
        }

        /// <summary>
        /// Gets Reply and if success returns pointer to struct msgGeneric
        /// Sockets are disposed by the Object they are created from so do not dispose on this call.
        /// </summary>
        /// <param name="pSocket"></param>
        /// <param name="MsgCode"></param>
        /// <param name="waitMS"></param>
        /// <returns></returns>
        private int GetResponse<T>(Socket pSocket, ref T _struct, UInt32 MsgCode, int waitMS, out UInt32 errorCode)
        {
            // Polls the socket until a datagram's type equals MsgCode plus the reply bit, which
            // returns 0 and fills _struct. A type with both reply and error bits returns -1 with
            // errorCode from the reply, and running out of waitMS returns -2 with
            // ERROR_NO_REPONSE. Datagrams of any other type are read and discarded, and exceptions
            // are ignored so polling goes on.
            Byte[] bufferData = new byte[700];
            msgCmd RxMsgCmd = new msgCmd();
            EndPoint rxEp = new IPEndPoint(0, 0);
            errorCode = 0;
            int sleepMS = 0;
            int ret;
            //wait && retry for response.
            do
            {
                try
                {
                    if (pSocket.Available > 0)
                    {
                        pSocket.ReceiveFrom(bufferData, SocketFlags.None, ref rxEp);
                        RxMsgCmd = ByteArrayToStruct<msgCmd>(bufferData);
                        if (RxMsgCmd.MsgType == (REPLY_MSG_TYPE | MsgCode))
                        {
                            _struct = ByteArrayToStruct<T>(bufferData);
                            // On success errorCode is set to the last byte of the sender's IPv4
                            // address rather than to a field of the reply.
                            errorCode = ((rxEp as IPEndPoint).Address.GetAddressBytes()[3]);
                            ret = (int)ERROR_NONE;
                            break;
                        }
                        else if (RxMsgCmd.MsgType == (REPLY_MSG_TYPE | ERROR_MSG_TYPE | MsgCode))
                        {
                            errorCode = RxMsgCmd.ErrorCode;
                            ret = -1;
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }

                // The sleep grows 0, 2, 4 … up to 20 ms and then stays there. With waitMS 2000 the
                // first eleven passes use 110 ms, and 95 more 20 ms passes follow before the
                // timeout.
                Thread.Sleep(sleepMS);
                waitMS -= sleepMS;

                if (waitMS <= 0)
                {
                    errorCode = ERROR_NO_REPONSE;
                    ret = -2;
                    break;
                }

                if (sleepMS < 20) sleepMS += 2;
            }
            while (true);

            return ret;
        }

        /// <summary>
        /// Reads the first 32 bytes as msgGeneric and accepts them only when the signature matches
        /// and the type is MsgCode with the reply bit, so error replies are rejected. RxBytes must
        /// be at least 32 bytes long.
        /// </summary>
        public Boolean Disect_RxGenericPacket(Byte[] RxBytes, UInt32 MsgCode, ref msgGeneric msgGP)
        {
            msgGP = ByteArrayToStruct<msgGeneric>(RxBytes);
            if ((msgGP.MsgSign == HICON_MSG_SIGN) && (msgGP.MsgType == (MsgCode | REPLY_MSG_TYPE)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lists the IPv4 addresses that DNS returns for the local host name; IPv6 addresses are
        /// skipped.
        /// </summary>
        public List<IPAddress> GetNetworkAdapters()
        {
            var host = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
            List<IPAddress> adapters = new List<IPAddress>();
            foreach (IPAddress ip in host.AddressList)
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                    adapters.Add(ip);
            return adapters;
        }

        /// <summary>
        /// Gets subnet mask from adapterIP
        /// </summary>
        /// <param name="adapterIP"></param> Gets subnet mask in array format for right endian to that of IPAddress.AddressBytes.
        /// <returns></returns>
        private IPAddress GetSubnetMask(IPAddress adapterIP)
        {
            // Returns the IPv4 mask of the interface whose unicast address equals adapterIP, and
            // throws ArgumentException when no interface has it.
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (UnicastIPAddressInformation unicastIPAdressInfo in adapter.GetIPProperties().UnicastAddresses)
                    if (unicastIPAdressInfo.Address.AddressFamily == AddressFamily.InterNetwork)
                        if (adapterIP.Equals(unicastIPAdressInfo.Address))
                            return unicastIPAdressInfo.IPv4Mask;
            }
            throw new ArgumentException(string.Format("Can't find subnetmask for IP address '{0}'", adapterIP));
        }

        private IPAddress GetBroadcastIP(IPAddress adapterIP)
        {
            return new IPAddress(IPAddress.Broadcast.GetAddressBytes());
        }

        /// <summary>
        /// Reads and discards every datagram already queued on the socket, stopping as soon as
        /// Available is 0.
        /// </summary>
        private void PurgeSocketRx(Socket pSocket)
        {
            Byte[] bufferData = new byte[700];
            EndPoint rxEp = new IPEndPoint(0, 0);
            do
            {
                if (pSocket.Available > 0)
                    pSocket.ReceiveFrom(bufferData, SocketFlags.None, ref rxEp);
                else
                    break;
            }
            while (true);
        }

        /// <summary>
        /// Memory compare
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        /// <returns></returns>
        public Boolean MemoryCompare(Object arg1, Object arg2)
        {
            // Compares the marshalled byte images of two objects, padding included; both must be
            // types that Marshal.SizeOf accepts.
            Byte[] b1 = StructureToByteArray(arg1);
            Byte[] b2 = StructureToByteArray(arg2);

            return b1.SequenceEqual(b2);
        }

        /// <summary>
        /// Converts Byte Array to Structure
        /// </summary>
        /// <param name="bytearray"></param>
        /// <returns></returns>
        public T ByteArrayToStruct<T>(byte[] bytearray)
        {
            // Copies the first Marshal.SizeOf(T) bytes of bytearray into unmanaged memory and
            // builds T from them. Extra bytes are ignored, so a 12-byte msgCmd read from the
            // 700-byte receive buffer uses only its first 12 bytes; a shorter array makes
            // Marshal.Copy throw.
            int len = Marshal.SizeOf(typeof(T));

            IntPtr i = Marshal.AllocHGlobal(len);

            Marshal.Copy(bytearray, 0, i, len);

            T ret = (T)Marshal.PtrToStructure(i, typeof(T));
            Marshal.FreeHGlobal(i);

            return ret;
        }

        /// <summary>
        /// Converts Object to Byte Array
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public Byte[] StructureToByteArray(object obj)
        {
            // Marshals obj into exactly Marshal.SizeOf(obj) bytes through a temporary unmanaged
            // block that is freed before returning. ByValArray fields are written at their
            // declared lengths.
            int len = Marshal.SizeOf(obj);

            Byte[] arr = new byte[len];

            IntPtr ptr = Marshal.AllocHGlobal(len);

            Marshal.StructureToPtr(obj, ptr, true);

            Marshal.Copy(ptr, arr, 0, len);

            Marshal.FreeHGlobal(ptr);

            return arr;
        }

        #endregion
        #endregion

    }
}
