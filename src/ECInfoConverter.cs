/*
 * Converts objects deserialized from an EtherCAT device description into Ec_Link_DB row objects,
 * one static method per table. Each EC_To method returns null for a null source, takes foreign
 * keys from the caller and normalises fields: localised names through GetNameEn, image bytes
 * through ImageObjToString, and "#x" hex text rewritten or parsed. The class holds no state, so
 * calls may come in any order.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Ec_Link
{
    public static class ECInfoConverter
    {
        /// <summary>
        /// A "#x" or "0x" prefix selects hex, so "#x1A" and "0x1A" both give 26. Eight hex digits
        /// above 7FFFFFFF come back negative ("#xFFFFFFFF" gives -1), which callers cast to uint to
        /// restore the bit pattern. A null string throws, and unparsable text throws
        /// FormatException.
        /// </summary>
        public static int ParseNum(string numStr)
        {
            bool isHex = numStr.StartsWith("#x") || numStr.StartsWith("0x");
            if (isHex)
            {
                numStr = numStr.Remove(0, 2);
            }

            return int.Parse(numStr, isHex ? NumberStyles.HexNumber : NumberStyles.Number);
        }

        public static Ec_Link_DB.VendorTable EC_ToVendorTable(EtherCATInfoVendor infoVendor)
        {
            if (infoVendor == null) return null;

            Ec_Link_DB.VendorTable vendorTable = new Ec_Link_DB.VendorTable
            {
                VendorId = infoVendor.Id,
                Name_En = GetNameEn(infoVendor.Name),
                Comment_En = GetNameEn(infoVendor.Comment),
                URL_En = GetNameEn(infoVendor.URL),
                DescriptionURL = infoVendor.DescriptionURL,
                ImageData16x14 = ImageObjToString(infoVendor.Item),
                VendorSpecific = infoVendor.VendorSpecific?.ToString(),
                UniqueName = infoVendor.UniqueName
            };

            return vendorTable;
        }

        public static Ec_Link_DB.GroupTable EC_ToGroupTable(EtherCATInfoDescriptionsGroup infoDescriptionsGroup)
        {
            if (infoDescriptionsGroup == null) return null;

            Ec_Link_DB.GroupTable groupTable = new Ec_Link_DB.GroupTable
            {
                Type = infoDescriptionsGroup.Type,
                Name_En = GetNameEn(infoDescriptionsGroup.Name),
                Comment_En = GetNameEn(infoDescriptionsGroup.Comment),
                ImageData16x14 = ImageObjToString(infoDescriptionsGroup.Item),
            };

            return groupTable;
        }

        public static Ec_Link_DB.DeviceTable EC_ToDeviceTable(EtherCATInfoDescriptionsDevice infoDescriptionsDevice, int ID)
        {
            if (infoDescriptionsDevice == null) return null;

            // The profile number comes from the first Profile entry. If it is missing or 0, the
            // first Items entry of that profile is cast to ProfileTypeChannelInfo and read
            // instead, and the row gets 0 when both fail. An empty Profile or Items array throws.
            int? profileNo = infoDescriptionsDevice.Profile?[0]?.ProfileNo;
            if (profileNo == null || profileNo == 0)
            {
                profileNo = ((ProfileTypeChannelInfo)infoDescriptionsDevice.Profile?[0]?.Items?[0])?.ProfileNo;
            }

            Ec_Link_DB.DeviceTable deviceTable = new Ec_Link_DB.DeviceTable
            {
                ID = ID,
                Name_En = GetNameEn(infoDescriptionsDevice.Name),
                Comment_En = GetNameEn(infoDescriptionsDevice.Comment),
                URL_En = GetNameEn(infoDescriptionsDevice.URL),
                GroupType = infoDescriptionsDevice.GroupType,
                ImageData16x14 = ImageObjToString(infoDescriptionsDevice.Item),
                ProductCode = infoDescriptionsDevice.Type?.ProductCode,
                RevisionNo = infoDescriptionsDevice.Type?.RevisionNo,
                SerialNo = infoDescriptionsDevice.Type?.SerialNo,
                ProfileNo = profileNo ?? 0
            };

            return deviceTable;
        }

        /// <summary>
        /// deviceID is an index into info.Descriptions.Devices, not an ID. Product code and vendor
        /// ID are parsed outside any try, so bad values throw to the caller. Sync-manager and FMMU
        /// lookups fall back to 0 on any exception.
        /// </summary>
        public static Ec_Link_DB.SIIConfig EC_ToSIIConfig(EtherCATInfo info, int deviceID, int ID)
        {
            if (info == null) return null;

            EtherCATInfoDescriptionsDevice thisDev = info.Descriptions.Devices[deviceID];
            if (thisDev == null) return null;

            Ec_Link_DB.SIIConfig config = new Ec_Link_DB.SIIConfig();

            config.ID = ID;
            config.eep_id = (uint)ParseNum(thisDev.Type.ProductCode);
            config.name = GetNameEn(thisDev.Name);
            config.eep_man = (uint)ParseNum(info.Vendor.Id);
            try
            {
                config.SM2a = (ushort)ParseNum(thisDev.Sm[2].StartAddress);
                // Bit 16 is set above the control byte, so ControlByte "#x64" gives 0x10064. A
                // missing SM2 entry or a parse error leaves both fields 0.
                config.SM2f = 0x10000u | (byte)ParseNum(thisDev.Sm[2].ControlByte);
            }
            catch
            {
                config.SM2a = 0;
                config.SM2f = 0;
            }
            try
            {
                config.SM3a = (ushort)ParseNum(thisDev.Sm[3].StartAddress);
                config.SM3f = 0x10000u | (byte)ParseNum(thisDev.Sm[3].ControlByte);
            }
            catch
            {
                config.SM3a = 0;
                config.SM3f = 0;
            }
            try
            {
                // Set to 1 when the first FMMU's text is Outputs, Inputs or MBoxState, and to 0
                // otherwise, including when the entry is missing.
                config.FM0ac = (byte)(new string[] { "Outputs", "Inputs", "MBoxState" }.Contains(thisDev.Fmmu[0].Value) ? 1 : 0);
            }
            catch
            {
                config.FM0ac = 0;
            }
            try
            {
                config.FM1ac = (byte)(new string[] { "Outputs", "Inputs", "MBoxState" }.Contains(thisDev.Fmmu[1].Value) ? 1 : 0);
            }
            catch
            {
                config.FM1ac = 0;
            }

            bool isMailbox = false;
            try
            {
                // True only if sync manager 0 is MBoxOut and sync manager 1 is MBoxIn; missing
                // entries leave it false.
                isMailbox = (thisDev.Sm[0].Value == "MBoxOut") && (thisDev.Sm[1].Value == "MBoxIn");
            }
            catch { }

            // SM2 counts as present when control-byte bit 0x04 is set, so a defaulted SM2f of 0
            // counts as absent.
            bool hasSM2 = (config.SM2f & 0b_100) > 0;
            // SM3 counts as absent when control-byte bits 0x0C are 00 or 10. For example, 0x20
            // masks to 0 (absent), 0x24 masks to 4 (present), and a defaulted 0 is absent.
            bool hasNoSM3 = ((config.SM3f & 0b_1100) == 0) || ((config.SM3f & 0b_1100) == 8);
            config.Obits = 0;
            config.Ibits = 0;

            // Dtype is chosen from the mailbox, SM2 and SM3 flags: mailbox and SM2 without SM3
            // gives 7, SM2 only 6, mailbox with SM2 and SM3 5, mailbox only 4, SM2 and SM3 3, none
            // 2, SM3 only 1, and mailbox with SM3 0. The single & in the first test behaves like
            // && for bools.
            if (isMailbox & hasSM2 & hasNoSM3) config.Dtype = 7;
            else if (!isMailbox && hasSM2 && hasNoSM3) config.Dtype = 6;
            else if (isMailbox && hasSM2 && !hasNoSM3) config.Dtype = 5;
            else if (isMailbox && !hasSM2 && hasNoSM3) config.Dtype = 4;
            else if (!isMailbox && hasSM2 && !hasNoSM3) config.Dtype = 3;
            else if (!isMailbox && !hasSM2 && hasNoSM3) config.Dtype = 2;
            else if (!isMailbox && !hasSM2 && !hasNoSM3) config.Dtype = 1;
            else config.Dtype = 0;

            return config;
        }

        /// <summary>
        /// Every '#' in the index becomes '0', so "#x1600" becomes "0x1600". Fixed and Mandatory
        /// ignore their Specified flags, so an absent attribute reads as false.
        /// </summary>
        public static Ec_Link_DB.RxPdoType EC_ToRxPdoType(PdoType pdoType, int deviceID)
        {
            if (pdoType == null) return null;

            Ec_Link_DB.RxPdoType rxPdoType = new Ec_Link_DB.RxPdoType()
            {
                DeviceID = deviceID,
                Index_Value = pdoType.Index?.Value.Replace('#', '0'),
                Name_En = GetNameEn(pdoType.Name),
                Fixed = pdoType.Fixed,
                Mandatory = pdoType.Mandatory
            };

            return rxPdoType;
        }

        public static Ec_Link_DB.RxPdo_Entry EC_ToRxPdoEntry(PdoTypeEntry pdoTypeEntry, int deviceID, int typeID)
        {
            if (pdoTypeEntry == null) return null;
            // The subindex is stored as decimal text. Null becomes "0", and "#x01" becomes "0x01"
            // and then "1" through a base-16 parse that accepts the 0x prefix. Text without 0x,
            // such as "3", is kept as given.
            string subindex = pdoTypeEntry.SubIndex?.Replace('#', '0');
            if (subindex == null)
            {
                subindex = "0";
            }
            else if (subindex.Contains("0x"))
            {
                subindex = Convert.ToInt32(subindex, 16).ToString();
            }
            else
            {
                subindex = pdoTypeEntry.SubIndex;
            }

            Ec_Link_DB.RxPdo_Entry rxPdoEntry = new Ec_Link_DB.RxPdo_Entry()
            {
                RxPdoTypeID = typeID,
                DeviceID = deviceID,
                Index = pdoTypeEntry.Index?.Value.Replace('#', '0'),
                SubIndex = subindex,
                BitLen = pdoTypeEntry.BitLen,
                Name_En = GetNameEn(pdoTypeEntry.Name),
                DataType = pdoTypeEntry.DataType?.Value
            };

            return rxPdoEntry;
        }

        /// <summary>
        /// Same mapping as EC_ToRxPdoType, producing a TxPdoType row.
        /// </summary>
        public static Ec_Link_DB.TxPdoType EC_ToTxPdoType(PdoType pdoType, int deviceID)
        {
            if (pdoType == null) return null;

            Ec_Link_DB.TxPdoType txPdoType = new Ec_Link_DB.TxPdoType()
            {
                DeviceID = deviceID,
                Index_Value = pdoType.Index?.Value.Replace('#', '0'),
                Name_En = GetNameEn(pdoType.Name),
                Fixed = pdoType.Fixed,
                Mandatory = pdoType.Mandatory
            };

            return txPdoType;
        }

        /// <summary>
        /// Mirrors EC_ToRxPdoEntry, subindex rules included, but links to a TxPdoType through
        /// typeID.
        /// </summary>
        public static Ec_Link_DB.TxPdo_Entry EC_ToTxPdoEntry(PdoTypeEntry pdoTypeEntry, int deviceID, int typeID)
        {
            if (pdoTypeEntry == null) return null;
            string subindex = pdoTypeEntry.SubIndex?.Replace('#', '0');
            if (subindex == null)
            {
                subindex = "0";
            }
            else if (subindex.Contains("0x"))
            {
                subindex = Convert.ToInt32(subindex, 16).ToString();
            }
            else
            {
                subindex = pdoTypeEntry.SubIndex;
            }

            Ec_Link_DB.TxPdo_Entry txPdoEntry = new Ec_Link_DB.TxPdo_Entry()
            {
                TxPdoTypeID = typeID,
                DeviceID = deviceID,
                Index = pdoTypeEntry.Index?.Value.Replace('#', '0'),
                SubIndex = subindex,
                BitLen = pdoTypeEntry.BitLen,
                Name_En = GetNameEn(pdoTypeEntry.Name),
                DataType = pdoTypeEntry.DataType?.Value
            };

            return txPdoEntry;
        }

        /// <summary>
        /// The flag columns are null when Flags is missing; otherwise SdoAccess and PdoMapping are
        /// stored as their ToString text.
        /// </summary>
        public static Ec_Link_DB.SdoObjects EC_ToDeviceObjects(ObjectType objectType, int deviceID, int profileID)
        {
            if (objectType == null) return null;

            Ec_Link_DB.SdoObjects deviceObject = new Ec_Link_DB.SdoObjects()
            {
                DeviceID = deviceID,
                ProfileID = profileID,
                IndexValue = objectType.Index?.Value.Replace('#', '0'),
                Name = GetNameEn(objectType.Name),
                Type = objectType.Type,
                BitSize = objectType.BitSize,
                FlagAccess = objectType.Flags?.Access?.Value,
                FlagSdoAccess = objectType.Flags?.SdoAccess.ToString(),
                FlagPdoMapping = objectType.Flags?.PdoMapping.ToString()
            };

            return deviceObject;
        }

        /// <summary>
        /// The name is copied as a plain string rather than through GetNameEn, and dataTypeName
        /// comes from the caller.
        /// </summary>
        public static Ec_Link_DB.SdoSubItems EC_ToSdoSubItems(SubItemType subItemType, int deviceID, int profileID, string dataTypeName)
        {
            if (subItemType == null) return null;

            Ec_Link_DB.SdoSubItems ec_subItems = new Ec_Link_DB.SdoSubItems()
            {
                DeviceID = deviceID,
                ProfileID = profileID,
                Name = subItemType.Name,
                DataTypeName = dataTypeName,
                BitSize = subItemType.BitSize,
                SubIndex = subItemType.SubIdx,
                Type = subItemType.Type,
                BitOffset = subItemType.BitOffs
            };

            return ec_subItems;
        }

        /// <summary>
        /// Starts with the first entry, then takes the last one whose LcId is "1033". Since
        /// NameType defaults LcId to "1033", entries without the attribute match too.
        /// [{1031,"A"},{1033,"B"}] gives "B", and only 1031 entries give "A". A null array or value
        /// gives "", and an empty array throws.
        /// </summary>
        public static string GetNameEn(NameType[] nameType)
        {
            string nameEn = string.Empty;
            if (nameType != null)
            {
                nameEn = nameType[0].Value;
                for (int i = 0; i < nameType.Length; i++)
                {
                    if (nameType[i].LcId == "1033")
                    {
                        nameEn = nameType[i].Value;
                    }
                }
            }

            return nameEn ?? "";
        }

        /// <summary>
        /// A byte array becomes hyphen-separated hex pairs, so {0x0A, 0xFF} gives "0A-FF". Any
        /// other object, strings and null included, gives "".
        /// </summary>
        private static string ImageObjToString(object obj)
        {
            if (obj is byte[] byteData)
            {
                return BitConverter.ToString(byteData);
            }

            return string.Empty;
        }
    }
}
