/*
 * Builds the arrays and structures sent to the EC01 master from the configuration database:
 * receive and transmit PDO maps, SDO writes, a slave checklist and the extended per-slave
 * configuration. Each builder reads its tables through UDatabaseHandler.GetTableList and selects
 * rows by SoemID, walking slaves 1 through slaveCount or, for the checklist and extended
 * configuration, the slaves whose MasterID is 0. The PDO builders report a broken limit with a
 * message box, set res to -1 and return null. The extended builder collects text for each failing
 * slave and returns false. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ec_Link.Helpers;
using System.Windows.Controls;
using Ec_Link_DB;

namespace Ec_Link
{
    public static class EcCommsMaker
    {

     
        /// <summary>
        /// Collects every checked receive PDO map of slaves 1..slaveCount into a packed array; res
        /// is 0 on success, or -1 with a null return when a slave has too many maps or a map has
        /// too many objects.
        /// </summary>
        public static EcComms.ECxPDOMap_t[] CreateRxPDONetObj(int slaveCount, out int res)
        {

            res = 0;
            // Staging buffer; only the first enetIndex entries are filled and copied out below.
            var pdoMapCollection = new EcComms.ECxPDOMap_t[100];

            // Next free slot in the staging buffer, advanced only when a map with at least one
            // object is stored.
            int enetIndex = 0;

            for (int slave = 1; slave <= slaveCount; slave++)
            {
                // Only rows flagged IsChecked for this slave are kept; the table is read again for
                // each slave and each map.
                var pdoMaps = UDatabaseHandler.GetTableList<URxPdoMapModel>().Where(o => o.SoemID == slave && o.IsChecked).ToList();
                // The first slave over the limit stops the whole build, so a partial array is
                // never returned.
                if (pdoMaps.Count > EcComms.MAX_PDO_MAP_PER_DIR)
                {
                    MessageBox.Show(
                        string.Format("ERROR: Slave {0} is configured with {1} PDO's. EC01 supports a maximum of {2} PDOs per slave. Configuration not downloaded",
                        slave, pdoMaps.Count, EcComms.MAX_PDO_MAP_PER_DIR));

                    res= -1;

                    return null;  
                }

                if (pdoMaps.Count > 0)
                {
                    foreach (var pdoMap in pdoMaps)
                    {
                        var pdoMapObjects = UDatabaseHandler.GetTableList<URxPdoObjModel>().Where(o => o.SoemID == slave && o.PdoID == pdoMap.PdoID).ToList();

                        // PdoOBJ always gets the maximum length so the structure keeps a fixed
                        // layout; slots past pdoObjectCount keep default values, and the bool
                        // flags become bytes of 0 or 1.
                        var enPdoMap = new EcComms.ECxPDOMap_t
                        {
                            pdoID = (ushort)pdoMap.PdoID,
                            SoemID = (uint)pdoMap.SoemID,
                            PdoOBJ = new EcComms.PDO_Object_t[EcComms.MAX_PDO_OBJECTS_PER_MAP],
                            IsMandatory = Convert.ToByte(pdoMap.IsMandatory),
                            IsFixed = Convert.ToByte(pdoMap.IsFixed),
                            Unused = new byte[2]
                        };

                        if (pdoMapObjects.Count > EcComms.MAX_PDO_OBJECTS_PER_MAP)
                        {
                            MessageBox.Show(
                                string.Format("ERROR: Slave {0} : PDO {1:X} is configured with {2} PDO objects. EC01 supports a maximum of {3} objects per PDO. Configuration not downloaded",
                                slave, pdoMap.PdoID, pdoMapObjects.Count, EcComms.MAX_PDO_OBJECTS_PER_MAP));

                            res= -1;

                            return null;
                          
                        }

                        // Maps with no object rows are dropped, so a checked map without objects
                        // adds nothing to the output.
                        if (pdoMapObjects.Count > 0)
                        {
                            // Objects are copied in the order the table returns them.
                            for (int obj = 0; obj < pdoMapObjects.Count && obj < EcComms.MAX_PDO_OBJECTS_PER_MAP; obj++)
                            {
                                var pdoOBj = new EcComms.PDO_Object_t
                                {
                                    ObjectID = (ushort)pdoMapObjects[obj].ObjectID,
                                    subIndex = (byte)pdoMapObjects[obj].SubIndex,
                                    lengthBits = (byte)pdoMapObjects[obj].LengthBits,
                                    ObjectTypeUser = (ushort)(pdoMapObjects[obj].IoType)
                                };

                                enPdoMap.PdoOBJ[obj] = pdoOBj;
                                // Ends equal to the number of copied objects, e.g. three object
                                // rows give pdoObjectCount 3.
                                enPdoMap.pdoObjectCount++;
                            }

                            pdoMapCollection[enetIndex++] = enPdoMap;
                        }
                    }
                }

            }
            //Compile output copy List in to an array of correct size (enetIndex: the maps that have objects, as the Tx list holds)
            var output = new EcComms.ECxPDOMap_t[enetIndex];
            // Example: two slaves with one non-empty map each give enetIndex 2 and an output array
            // of length 2.
            for (int i = 0; i < enetIndex; i++)
            {
                output[i] = pdoMapCollection[i];
            }

            res= 0; //successfuly downloaded PDO config.

            return output;
        }


        /// <summary>
        /// Follows the same rules and result codes as CreateRxPDONetObj but reads the transmit
        /// tables, gathering maps in a list so no staging buffer is needed.
        /// </summary>
        public static EcComms.ECxPDOMap_t[] CreateTxPDONetObj(int slaveCount, out int res)
        {

            res = 0;
            var pdoMapCollection = new List<EcComms.ECxPDOMap_t>();

            for (int slave = 1; slave <= slaveCount; slave++)
            {
                var pdoMaps = UDatabaseHandler.GetTableList<UTxPdoMapModel>().Where(o => o.SoemID == slave && o.IsChecked).ToList();
                if (pdoMaps.Count > EcComms.MAX_PDO_MAP_PER_DIR)
                {
                    MessageBox.Show(
                        string.Format("ERROR: Slave {0} is configured with {1} PDO's. EC01 supports a maximum of {2} PDOs per slave. Configuration not downloaded",
                        slave, pdoMaps.Count, EcComms.MAX_PDO_MAP_PER_DIR));
                    res = -1;                   
                    return null;        
                }

                if (pdoMaps.Count > 0)
                {
                    foreach (var pdoMap in pdoMaps)
                    {
                        var pdoMapObjects = UDatabaseHandler.GetTableList<UTxPdoObjModel>().Where(o => o.SoemID == slave && o.PdoID == pdoMap.PdoID).ToList();

                        var enPdoMap = new EcComms.ECxPDOMap_t
                        {
                            pdoID = (ushort)pdoMap.PdoID,
                            SoemID = (uint)pdoMap.SoemID,
                            PdoOBJ = new EcComms.PDO_Object_t[EcComms.MAX_PDO_OBJECTS_PER_MAP],
                            IsMandatory = Convert.ToByte(pdoMap.IsMandatory),
                            IsFixed = Convert.ToByte(pdoMap.IsFixed),
                            Unused = new byte[2]
                        };

                        if (pdoMapObjects.Count > EcComms.MAX_PDO_OBJECTS_PER_MAP)
                        {
                            MessageBox.Show(
                                string.Format("ERROR: Slave {0} : PDO {1:X} is configured with {2} PDO objects. EC01 supports a maximum of {3} objects per PDO. Configuration not downloaded",
                                slave, pdoMap.PdoID, pdoMapObjects.Count, EcComms.MAX_PDO_OBJECTS_PER_MAP));

                            res = -1;
                            return null;
                            
                        }

                        if (pdoMapObjects.Count > 0)
                        {

                            for (int obj = 0; obj < pdoMapObjects.Count && obj < EcComms.MAX_PDO_OBJECTS_PER_MAP; obj++)
                                
                            {
                                var pdoOBj = new EcComms.PDO_Object_t
                                {
                                    ObjectID = (ushort)pdoMapObjects[obj].ObjectID,
                                    subIndex = (byte)pdoMapObjects[obj].SubIndex,
                                    lengthBits = (byte)pdoMapObjects[obj].LengthBits,
                                    ObjectTypeUser = (ushort)(pdoMapObjects[obj].IoType)
                                };

                                enPdoMap.PdoOBJ[obj] = pdoOBj;
                                enPdoMap.pdoObjectCount++;
                            }

                            pdoMapCollection.Add(enPdoMap);
                        }
                    }
                }

            }
            res = 0;//successfuly downloaded PDO config.

            return pdoMapCollection.ToArray();   
        }


        /// <summary>
        /// Gathers SDO writes for slaves 1..slaveCount; SdoListCount is set to the length of the
        /// returned array, which may be 0.
        /// </summary>
        public static EcComms.SDOdata_t[] CreateSdoDataNetObj(int slaveCount, out int SdoListCount)
        {
            var sdoCollection = new List<EcComms.SDOdata_t>();

            for (int slave = 1; slave <= slaveCount; slave++)
            {
                var sdoData = UDatabaseHandler.GetTableList<USdoObjModel>().Where(o => o.SoemID == slave).ToList();
                if (sdoData.Count > 0)
                {
                    // At most 12 rows are taken for each slave, in table order, before the overall
                    // cap applies.
                    for (int c = 0; c < sdoData.Count && c < 12; c++)
                    {
                        var sdoItem = new EcComms.SDOdata_t
                        {
                            SoemID = (ushort)sdoData[c].SoemID,
                            objectID = (ushort)sdoData[c].Index,
                            subIndex = (ushort)sdoData[c].SubIndex,
                            ca = (ushort)(0),
                            param = sdoData[c].Param                           

                        };

                        // A positive SubParamType marks a sub-parameter, so its size and type
                        // replace the row's main ParamSize and ParamType.
                        if (sdoData[c].SubParamType > 0)
                        {
                            
                            sdoItem.paramSize = (ushort)sdoData[c].SubParamSize;
                            sdoItem.paramType = (ushort)sdoData[c].SubParamType;
                        }
                        else
                        {                           
                            sdoItem.paramSize = (ushort)sdoData[c].ParamSize;
                            sdoItem.paramType = (ushort)sdoData[c].ParamType;
                        }
                        // Items past MAX_SDO_OBJECTS are dropped without error; later slaves may
                        // then contribute nothing.
                        if (sdoCollection.Count < EcComms.MAX_SDO_OBJECTS) //Limit to 100
                        {
                            sdoCollection.Add(sdoItem);
                        }

                    }

                }
            }
            SdoListCount = sdoCollection.Count;
            return sdoCollection.ToArray() ;
        }


        /// <summary>
        /// Returns an array of MAX_SLAVE_CFG entries, filled from the start with the identity codes
        /// and SoemID of slaves whose MasterID is 0; trailing entries stay default.
        /// </summary>
        public static EcComms.SlaveChecklist_t[] CreateChecklistNetObj(int slaveCount)
        {
            var slaveChecklist = new EcComms.SlaveChecklist_t[EcComms.MAX_SLAVE_CFG];

            var _slaveChecklist = UDatabaseHandler.GetTableList<USlaveModel>().Where(o => o.MasterID == 0).ToList();
            if (_slaveChecklist.Count > 0)
            {
                //populate array of Slave Checklist structures
                var index = 0;
                // Take stops at the array length, so surplus slaves are left out instead of
                // writing past the end.
                foreach (var o in _slaveChecklist.Take(slaveChecklist.Length))
                {
                    var slave = new EcComms.SlaveChecklist_t
                    {
                        eep_id = (uint)o.Eep_id,
                        eep_man = (uint)o.Eep_man,
                        eep_rev = (uint)o.Eep_rev,
                        SoemID = (uint)o.SoemID,                   
                    };
                    slaveChecklist[index++] = slave;
                }
            }

            return slaveChecklist;
        }


        #region ExSlave Cfg CSharp
        /// <summary>
        /// Fills exCfg with per-slave settings and SII configuration for slaves whose MasterID is
        /// 0, in SoemID order; returns true only if no slave failed, and lists each failure in
        /// errorSlaves.
        /// </summary>
        public static bool CreateExCfgObj(out EcComms.EC_SlaveExCfg_t exCfg, out List<string> errorSlaves)
        {
            exCfg = new EcComms.EC_SlaveExCfg_t();
            errorSlaves = new List<string>();
            try
            {
                bool isOK = true;
                // Initialize all strings in the structur to be NULL Strings
                exCfg.Init(); 

                var _slaves = UDatabaseHandler.GetTableList<USlaveModel>().Where(o => o.MasterID == 0).OrderBy(o => o.SoemID).ToList();
                // Position of the slave in SoemID order; it indexes SlaveSettings and
                // SlaveSIICfgList and appears 1-based in error text.
                int index = 0;

                foreach (var slave in _slaves)
                {
                    //Get JALDANIX Settings
                    var table = UDatabaseHandler.GetTableList<JALDANIXSettings>().Where(o => o.SoemID == slave.SoemID).ToList();

                    bool useConfigTable = false;
                    // Only the first settings row for the SoemID is used; without one the slave
                    // keeps default settings and useConfigTable stays false.
                    if (table.Count > 0)
                    {
                        var jaldanix = table[0];
                        useConfigTable = jaldanix.UseConfigTable;

                        var b_sett = new EcComms.SlaveJALDANIXSettings
                        {
                            boolSettings = jaldanix.Settings1
                        };
                        b_sett.Init();

                        exCfg.SlaveSettings[index] = b_sett;


                    }
                    // SII rows are matched by vendor and product codes rather than by SoemID, so
                    // identical devices share one row.
                    var config = UDatabaseHandler.GetTableList<Ec_Link_DB.SIIConfig>().Where(o => o.eep_man == slave.Eep_man && o.eep_id == slave.Eep_id).ToList();

                    // The SII row is required only when the slave's settings ask for it; otherwise
                    // the slave's SlaveSIICfgList entry is left as Init set it.
                    if (useConfigTable)
                    {
                        if (config.Count > 0)
                        {
                            try
                            {
                                var config_db = config[0];

                                var c_cfg = new EcComms.ec_configlist_t
                                {
                                    SM2f = config_db.SM2f,
                                    SM2a = config_db.SM2a,
                                    FM0ac = config_db.FM0ac,
                                    FM1ac = config_db.FM1ac,
                                    SM3f = config_db.SM3f,
                                    SM3a = config_db.SM3a,

                                    Dtype = config_db.Dtype,
                                    Ibits = 0, Obits = 0,
                                    id = config_db.eep_id,
                                    man = config_db.eep_man,
                                };
                                // Init runs before the name copy, so characters past the copied
                                // name stay null.
                                c_cfg.Init(); //Set strings to NULL

                                // Copies at most 26 characters, e.g. a 30-character name keeps
                                // only its first 26.
                                Array.Copy(config_db.name.ToCharArray(), c_cfg.name, Math.Min(config_db.name.Length, 26));

                                exCfg.SlaveSIICfgList[index] = c_cfg;
                            }
                            catch (Exception ex)
                            {
                                // The failure is recorded and the loop goes on, so all failing
                                // slaves are reported together.
                                isOK = false;
                                errorSlaves.Add(string.Format("{0}({1})- {2},", slave.Name, index + 1, ex.Message));
                            }

                        }
                        else
                        {
                            // A missing SII row marks the result failed but the next slave is
                            // still processed.
                            isOK = false;
                            errorSlaves.Add(string.Format("{0}({1})- SII Config did not exist. Try reimporting ESI or enable 'Force SII from EEPROM',", slave.Name, index + 1));
                        }

                    }

                    // Advanced for every slave, including those without a settings row, so array
                    // positions stay aligned with SoemID order.
                    index++; //Increment Slave index

                }
                return isOK;

            }

            catch (Exception ex)
            {
                // An error outside the per-slave handling stops the build; exCfg may be partly
                // filled when false is returned.
                errorSlaves.Add(ex.Message);
                return false;
            }

        }
        #endregion //------------------------------------------------------
    }

}
