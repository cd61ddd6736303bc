/*
 * One SDO object of a slave, stored in the user database and passed to the SDO read and write
 * calls. SoemID selects the slave, Ca picks complete or subindex access, and ParamType and
 * SubParamType are codes found in VendorDefs.OmronDataTypes.
 */
using System.Collections.Generic;

namespace Ec_Link
{
    /// <summary>
    /// An SDO object of a slave
    /// </summary>
    public class USdoObjModel : BaseItem, ISlaveModel
    {
        public int SoemID { get; set; }

        // Complete Access Object
        public string Name { get; set; }
        public int Index { get; set; }
        public int ParamSize { get; set; }
        public int ParamType { get; set; }
        public bool Ca { get; set; }
        public double Param { get; set; }

        public string FlagAccess { get; set; }
        public string FlagSdoAccess { get; set; }
        public string FlagPdoMapping { get; set; }

        // List of Sub Objects
        public string SubName { get; set; }
        public int SubIndex { get; set; }
        public int SubParamSize { get; set; }
        public int SubParamType { get; set; }
    }
}
