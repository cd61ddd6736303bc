/*
 * Plain data classes with auto-properties and no behaviour of their own, each deriving from
 * BaseItem, which supplies the integer ID that other code reads (for example UserSdoObjWin checks
 * and copies ID). Vendor, group and device records sit beside PDO type and entry records and SDO
 * object and sub-item records, tied together only by integer fields such as DeviceID and
 * RxPdoTypeID, with no relation enforced here. RxIoTypeModelUI and TxIoTypeModelUI extend
 * RxPdo_Entry and TxPdo_Entry, so renaming or removing a property here also changes those UI
 * models.
 */
using System;
using Ec_Link;

namespace Ec_Link_DB
{
    public class VendorTable : BaseItem
    {
        public String VendorId { get; set; }
        public String Name_En { get; set; }
        public String Comment_En { get; set; }
        public String URL_En { get; set; }
        public String DescriptionURL { get; set; }
        public String ImageData16x14 { get; set; }
        public String VendorSpecific { get; set; }
        public String UniqueName { get; set; }

    }
    public class GroupTable : BaseItem
    {
        public String Type { get; set; }
        public String Name_En{ get; set; }
        public String Comment_En { get; set; }
        public String ImageData16x14 { get; set; }


    }
    /// <summary>
    /// ProfileNo is the only integer among the descriptive fields; ProductCode, RevisionNo and
    /// SerialNo are kept as strings.
    /// </summary>
    public class DeviceTable : BaseItem
    {
        public String ProductCode { get; set; }
        public String RevisionNo { get; set; }
        public String SerialNo { get; set; }
        public String Name_En { get; set; }
        public String Comment_En { get; set; }
        public String URL_En { get; set; }
        public String GroupType { get; set; }
        public String ImageData16x14 { get; set; }
        public int ProfileNo { get; set; }
    }
    /// <summary>
    /// The only class in this file that also implements ISlaveModel, sharing an int SoemID with
    /// URxPdoMapModel and USdoObjListModel.
    /// </summary>
    public class SIIConfig : BaseItem, ISlaveModel
    {
        public UInt32 eep_man { get; set; }
        public UInt32 eep_id { get; set; }
        public string name { get; set; }
        public byte Dtype { get; set; }
        public UInt16 Ibits { get; set; }
        public UInt16 Obits { get; set; }
        public UInt16 SM2a{ get; set; }
        public UInt32 SM2f{ get; set; }
        public UInt16 SM3a{ get; set; }
        public UInt32 SM3f{ get; set; }
        public byte FM0ac{ get; set; }
        public byte FM1ac{ get; set; }
        public int SoemID{ get; set; }

    }
    public class RxPdoType : BaseItem
    {
        public int DeviceID { get; set; }
        public String Index_Value { get; set; }
        public String Name_En { get; set; }
        public Boolean Fixed { get; set; }
        public Boolean Mandatory { get; set; }
    }
    public class RxPdo_Entry : BaseItem
    {
        /// <summary>
        /// RxPdoTypeID and DeviceID are plain ints holding another record's ID, and nothing in this
        /// class checks that the record exists.
        /// </summary>
        public int RxPdoTypeID{ get; set; }
        public int DeviceID { get; set; }
        /// <summary>
        /// Index and SubIndex are strings here, while USdoObjListModel and URxPdoObjListModel hold
        /// them as ints, so copying between these models needs parsing.
        /// </summary>
        public String Index { get; set; }
        public String SubIndex { get; set; }
        public int BitLen { get; set; }
        public String Name_En { get; set; }
        public String DataType { get; set; }
    }
    public class TxPdoType : BaseItem
    {
        public int DeviceID { get; set; }
        public String Index_Value { get; set; }
        public String Name_En { get; set; }
        public Boolean Fixed { get; set; }
        public Boolean Mandatory { get; set; }
    }
    /// <summary>
    /// Same property set as RxPdo_Entry, so a change to one entry shape usually needs the same
    /// change here.
    /// </summary>
    public class TxPdo_Entry : BaseItem
    {
        public int TxPdoTypeID{ get; set; }
        public int DeviceID { get; set; }
        public String Index { get; set; }
        public String SubIndex { get; set; }
        public int BitLen { get; set; }
        public String Name_En { get; set; }
        public String DataType { get; set; }
    }
    
    public class SdoObjects : BaseItem
    {
        public int DeviceID { get; set; }
        public int ProfileID { get; set; }
        public int BitSize { get; set; }
        public string IndexValue { get; set; }
        public String Name { get; set; }
        public String Type { get; set; }
        public String FlagAccess { get; set; }
        public String FlagSdoAccess { get; set; }
        public String FlagPdoMapping { get; set; }
    }

    /// <summary>
    /// Has no field naming its parent SdoObjects row; only the shared DeviceID and ProfileID pair
    /// the two.
    /// </summary>
    public class SdoSubItems: BaseItem
    {
        public int DeviceID { get; set; }
        public int ProfileID { get; set; }
        public String DataTypeName { get; set; }
        public String SubIndex { get; set; }
        public int BitSize { get; set; }
        public int BitOffset { get; set; }
        public String Type { get; set; }
        public String Name { get; set; }
    }
}
