/*
 * Keeps a static, process-wide table of OBD parameter metadata keyed by a short id, plus two maps
 * that turn O2 sensor PIDs into table ids. In most ids the low byte is the PID and the upper bits
 * number a sub-value of it. The static constructor fills the O2 maps and then builds the table, so
 * both are ready before any member is used. AddSupportedParametersForPid turns one PID reported as
 * supported into the table rows it stands for, using the shared O2SensorLocationPid to pick the O2
 * rows, and hands out each one through GetParamInfo. Both methods add a default row for an id the
 * table lacks, so the table grows as unknown ids arrive.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VehicleConnectivity.DiagLayer
{
    /// <summary>
    /// Every member is static, so ParamInfo, the two O2 maps and O2SensorLocationPid are one set of
    /// state shared by all callers. A default row added, or a PidNumber rewritten, by one caller is
    /// seen by every later lookup until LoadParamInfo replaces the table.
    /// </summary>
    public class ObdParameters
    {
        /// <summary>
        /// These request mode bytes are typed byte. The PID constants below are short, the key type
        /// of ParamInfo, so they index the table without a cast.
        /// </summary>
        public const byte OBD_CMD_MODE_01 = 0x01;
        public const byte OBD_CMD_MODE_02 = 0x02;
        public const byte OBD_CMD_MODE_04 = 0x04;
        public const byte OBD_CMD_MODE_09 = 0x09;
        /// <summary>
        /// Mode 09 info type that returns the VIN.
        /// </summary>
        public const short OBD_CMD_VEH_IDENTIFICATION_PID = 0x02;
        /// <summary>
        /// One supported-PIDs bitmap covers this many PIDs; the requests run up to MAX_PIDS.
        /// </summary>
        public const byte PIDS_PER_FRAME = 0x20;
        /// <summary>
        /// 0xA0 is 160 and PIDS_PER_FRAME is 0x20, or 32, so 160 / 32 gives 5 bitmap steps.
        /// LoadParamInfo has configuration rows at every multiple of 0x20 from 0x00 through 0xA0,
        /// six keys in all.
        /// </summary>
        public const byte MAX_PIDS = 0xA0;

        /// <summary>
        /// AddSupportedParametersForPid compares O2SensorLocationPid with the literals 0x13 and
        /// 0x1D rather than with PID_0x13 and PID_0x1D. Changing a constant here therefore does not
        /// change which layout that method picks.
        /// </summary>
        public const short PID_0x13 = 0x13;
        public const short PID_0x1D = 0x1D;
        public const short PID_0x21 = 0x21;
        public const short PID_0x30 = 0x30;
        public const short PID_0x41 = 0x41;
        public const short PID_0x4F = 0x4F;
        public const short PID_0x50 = 0x50;

        /// <summary>
        /// Holds the metadata for all of the known PIDs.
        /// </summary>
        public static Dictionary<short, VehicleParameter> ParamInfo;

        /// <summary>
        /// O2 Sensor Locations
        /// </summary>
        public static short O2SensorLocationPid = 0;

        /// <summary>
        /// Maps an O2 PID, the key (for example 20 for 0x14), to the ParamInfo key of the row it
        /// stands for. AddSupportedParametersForPid reads this map when O2SensorLocationPid is
        /// 0x13.
        /// </summary>
        public static Dictionary<short, short> O2SensorParameterNumbersTwoBanks;
        /// <summary>
        /// Holds the same 24 keys as the two-bank map, but its values spread the sensors over four
        /// banks of two sensors each. It is read when O2SensorLocationPid is 0x1D.
        /// </summary>
        public static Dictionary<short, short> O2SensorParameterNumbersFourBanks;

        /// <summary>
        /// Runs once, before the first use of any static member. An exception thrown here, such as
        /// a repeated key from one of the Add calls, leaves the type unusable, and every later
        /// access throws TypeInitializationException.
        /// </summary>
        static ObdParameters()
        {
            // Both maps must exist before SetO2SensorParameterNumbers runs, because it only calls
            // Add on them and never creates them.
            O2SensorParameterNumbersTwoBanks = new Dictionary<short, short>();
            O2SensorParameterNumbersFourBanks = new Dictionary<short, short>();

            // SetO2SensorParameterNumbers runs here with both maps empty, so none of its Add calls
            // can meet an existing key.
            SetO2SensorParameterNumbers();
            // LoadParamInfo creates ParamInfo itself and does not read the O2 maps. Neither call
            // depends on the order of the two.
            LoadParamInfo();
        }

        /// <summary>
        /// Gets a copy of the VehicleParameter for the given Id. If no such parameter exists yet, a default one is added and returned.
        /// </summary>
        /// <param name="paramId">The Id of the vehicle parameter to get</param>
        /// <returns>The corresponding VehicleParameter, or null if the parameter table is not loaded</returns>
        public static VehicleParameter GetParamInfo(short paramId)
        {
            // The result stays null only when ParamInfo is null. Otherwise a VehicleParameter is
            // always produced, either from a stored row or as a new default.
            VehicleParameter param = null;
            // ParamInfo is a public, writable field, so this covers a caller having set it to
            // null. After the static constructor it refers to a loaded table.
            if (ParamInfo != null)
            {
                if (ParamInfo.ContainsKey(paramId))
                {
                    // A hit builds a new VehicleParameter from the stored row instead of returning
                    // the row. Assigning a field on the result therefore does not change the
                    // stored row; AddSupportedParametersForPid writes to the stored row directly
                    // when it needs a change to last.
                    param = new VehicleParameter(ParamInfo[paramId]);
                }
                else
                {
                    // A miss stores a default row built from the id with 0, true and -1, and
                    // returns that same object. A later call with this id takes the hit branch and
                    // gets a new object built from it.
                    param = new VehicleParameter(paramId, 0, true, -1);
                    ParamInfo.Add(paramId, param);
                }
            }
            return param;
        }

        /// <summary>
        /// Converts a supported PID number to a list of VehicleParameters
        /// </summary>
        /// <param name="pidNum">The PID number to process</param>
        /// <param name="paramList">The param list to add the info to</param>
        public static void AddSupportedParametersForPid(short pidNum, List<VehicleParameter> paramList)
        {
            // Makes sure the row exists, so the ParamInfo[pidNum] indexer in the next check cannot
            // throw KeyNotFoundException. The default matches the one GetParamInfo creates on a
            // miss.
            if (!ParamInfo.ContainsKey(pidNum))
            {
                // For example, LoadParamInfo stores 0x65 only under 0x165 to 0x465. A pidNum of
                // 0x65 therefore lands here on first use, and its default row stays in the table
                // afterwards.
                ParamInfo.Add(pidNum, new VehicleParameter(pidNum, 0, true, -1));
            }

            // The flag is read from the stored row. A PID whose row is not displayable adds
            // nothing to paramList, and none of its extra rows are looked at either, because the
            // switch is never reached.
            if (!ParamInfo[pidNum].IsDisplayable)
            {
                return;
            }

            // Most PIDs map to their own key. Some carry several values, which the table stores
            // under pidNum with 0x100 steps OR-ed in. Every case label is below 0x100, so OR-ing
            // gives the same result as adding the step.
            switch (pidNum)
            {
                // 0x03 | 0x100 is 0x103, so both fuel system status rows are added, base first.
                // Callers see the rows in the order they are added here.
                case 0x03: //Fuel stuff - contains two status bytes
                    paramList.Add(GetParamInfo(pidNum));
                    paramList.Add(GetParamInfo((short)(pidNum | 0x100)));
                    break;
                // 0x06 to 0x09 always add their base row. The row with 0x100 OR-ed in, for example
                // 0x107 for 0x07, is added only when O2SensorLocationPid is 0x1D. With the field
                // at 0x13, or still at its starting value of 0, the list gains 0x07 alone.
                case (0x06):
                case (0x07):
                case (0x08):
                case (0x09):
                    paramList.Add(GetParamInfo(pidNum));
                    // This compares against a literal with the same value as PID_0x1D. The partner
                    // rows 0x106 to 0x109 all exist in LoadParamInfo, so GetParamInfo finds them
                    // instead of creating defaults.
                    if (O2SensorLocationPid == 0x1D)  //Sensor Voltage AND Sensor Fuel Trim info
                    {
                        paramList.Add(GetParamInfo((short)(pidNum | 0x100)));
                    }
                    break;
                // The same rule as 0x06 to 0x09 applies: the base row always, and 0x155 to 0x158
                // only under the 0x1D layout. With that layout, 0x56 adds 0x56 and then 0x156.
                case (0x55):
                case (0x56):
                case (0x57):
                case (0x58):
                    paramList.Add(GetParamInfo(pidNum));
                    if (O2SensorLocationPid == 0x1D)  //Sensor Voltage AND Sensor Fuel Trim info
                    {
                        paramList.Add(GetParamInfo((short)(pidNum | 0x100)));
                    }
                    break;
                // These 24 PIDs are exactly the keys of both O2 maps, so the map indexers below
                // find them. Here one PID yields at most one row. Which row it yields depends on
                // O2SensorLocationPid, because the two maps send the same PID to different table
                // ids.
                case (0x14):
                case (0x15):
                case (0x16):
                case (0x17):
                case (0x18):
                case (0x19):
                case (0x1A):
                case (0x1B):
                case (0x24):
                case (0x25):
                case (0x26):
                case (0x27):
                case (0x28):
                case (0x29):
                case (0x2A):
                case (0x2B):
                case (0x34):
                case (0x35):
                case (0x36):
                case (0x37):
                case (0x38):
                case (0x39):
                case (0x3A):
                case (0x3B):
                    //Sensor Voltage OR Sensor Fuel Trim info, depends on number of Banks
                    VehicleParameter param = null;
                    // -1 marks that no layout matched. No key in LoadParamInfo and no value in
                    // either map is negative, so -1 cannot be taken for a real id.
                    short obdSensorParamNum = -1;
                    // 0x13 selects the two-bank map. O2SensorLocationPid starts at 0, so these
                    // PIDs add nothing until the field holds 0x13 or 0x1D.
                    if (O2SensorLocationPid == 0x13)  //Two sensor banks, so sensor voltage
                    {
                        // For example, pidNum 0x18 gives 289, which is 0x121, the row named Short
                        // Range Oxygen Voltage Bank 2 Sensor 1.
                        obdSensorParamNum = O2SensorParameterNumbersTwoBanks[pidNum];
                    }
                    else if (O2SensorLocationPid == 0x1D)  //Four sensor banks, so sensor fuel trim
                    {
                        // For example, pidNum 0x18 gives 305 here, which is 0x131, the Bank 3
                        // Sensor 1 row, whereas the two-bank map sends the same PID to 0x121.
                        obdSensorParamNum = O2SensorParameterNumbersFourBanks[pidNum];
                    }

                    // Any other O2SensorLocationPid value leaves obdSensorParamNum at -1, so the
                    // PID adds no row. The row stored under pidNum itself is never looked up in
                    // this branch.
                    if (obdSensorParamNum != -1)
                    {
                        //Need to re-write the PID Number, since it's currently a param ID.
                        ParamInfo[obdSensorParamNum].PidNumber = pidNum;            
                        // The stored row's PidNumber is set before GetParamInfo builds its new
                        // object from it, so the result carries pidNum. The change stays in
                        // ParamInfo. One row can be reached from two PIDs: 0x121 from 0x18 with
                        // two banks and from 0x16 with four, so its stored PidNumber follows
                        // whichever call came last. Every value in both maps has a row in
                        // LoadParamInfo, so after a normal load the indexer above finds it.
                        param = GetParamInfo(obdSensorParamNum);                        
                        paramList.Add(param);
                    }
                    break;
                // 0x64 expands to five rows, added in this order: 0x64, 0x164, 0x264, 0x364,
                // 0x464. All five exist in LoadParamInfo. Unlike the rows for 0x06 to 0x09, these
                // extra rows do not depend on O2SensorLocationPid.
                case (0x64):
                    paramList.Add(GetParamInfo(pidNum));
                    paramList.Add(GetParamInfo((short)(pidNum | 0x100)));
                    paramList.Add(GetParamInfo((short)(pidNum | 0x200)));
                    paramList.Add(GetParamInfo((short)(pidNum | 0x300)));
                    paramList.Add(GetParamInfo((short)(pidNum | 0x400)));
                    break;
                // Every other PID adds only its own key. For PIDs whose rows LoadParamInfo groups
                // under 0x100 steps, such as 0x66 with 0x166 to 0x366, only the base key is added
                // here. For 0x65 that key is the default row created at the top, if it passes the
                // IsDisplayable check.
                default:
                    paramList.Add(GetParamInfo(pidNum));
                    break;
            }
        }

        #region read from samples

        /// <summary>
        /// Fills both O2 maps with decimal table ids; 273 is 0x111, matching the hex note beside
        /// it. Dictionary.Add throws ArgumentException on a repeated key. A second call, which can
        /// only come from this class or a derived one, therefore fails on the first Add, because
        /// both maps already hold key 20.
        /// </summary>
        protected static void SetO2SensorParameterNumbers()
        {
            //O2 Sensors in TWO Banks:
            //      Param ID      PIDNumber
            O2SensorParameterNumbersTwoBanks.Add(20, 273);     //0x14 is 0x0111
            // In the two-bank layout, PIDs 0x14 to 0x17 go to 0x111 to 0x114. The low digit
            // follows the sensor number in the row name, the middle digit the bank, and the high
            // digit picks the family, here 1 for the Short Range Oxygen Voltage rows.
            O2SensorParameterNumbersTwoBanks.Add(21, 274);     //0x15 is 0x0112
            O2SensorParameterNumbersTwoBanks.Add(22, 275);     //0x16 is 0x0113
            O2SensorParameterNumbersTwoBanks.Add(23, 276);     //0x17 is 0x0114
            // 0x18 jumps to 0x121, Bank 2 Sensor 1, because two banks of four sensors fill the
            // 0x11x and 0x12x ids.
            O2SensorParameterNumbersTwoBanks.Add(24, 289);     //0x18 is 0x0121
            O2SensorParameterNumbersTwoBanks.Add(25, 290);     //0x19 is 0x0122
            O2SensorParameterNumbersTwoBanks.Add(26, 291);     //0x1A is 0x0123
            O2SensorParameterNumbersTwoBanks.Add(27, 292);     //0x1B is 0x0124
            // PIDs 0x24 to 0x2B repeat the pattern in the 0x2xx family, the Wide Range Oxygen
            // Voltage rows; 529 is 0x211.
            O2SensorParameterNumbersTwoBanks.Add(36, 529);     //0x24 is 0x0211
            O2SensorParameterNumbersTwoBanks.Add(37, 530);     //0x25 is 0x0212
            O2SensorParameterNumbersTwoBanks.Add(38, 531);     //0x26 is 0x0213
            O2SensorParameterNumbersTwoBanks.Add(39, 532);     //0x27 is 0x0214
            O2SensorParameterNumbersTwoBanks.Add(40, 545);     //0x28 is 0x0221
            O2SensorParameterNumbersTwoBanks.Add(41, 546);     //0x29 is 0x0222
            O2SensorParameterNumbersTwoBanks.Add(42, 547);     //0x2A is 0x0223
            O2SensorParameterNumbersTwoBanks.Add(43, 548);     //0x2B is 0x0224
            // PIDs 0x34 to 0x3B use the 0x3xx family, the Wide Range Oxygen Current rows; 785 is
            // 0x311 and 804 is 0x324.
            O2SensorParameterNumbersTwoBanks.Add(52, 785);     //0x34 is 0x0311
            O2SensorParameterNumbersTwoBanks.Add(53, 786);     //0x35 is 0x0312
            O2SensorParameterNumbersTwoBanks.Add(54, 787);     //0x36 is 0x0313
            O2SensorParameterNumbersTwoBanks.Add(55, 788);     //0x37 is 0x0314
            O2SensorParameterNumbersTwoBanks.Add(56, 801);     //0x38 is 0x0321
            O2SensorParameterNumbersTwoBanks.Add(57, 802);     //0x39 is 0x0322
            O2SensorParameterNumbersTwoBanks.Add(58, 803);     //0x3A is 0x0323
            O2SensorParameterNumbersTwoBanks.Add(59, 804);     //0x3B is 0x0324

            //O2 Sensors in FOUR Banks:
            //      Param ID      PIDNumber
            O2SensorParameterNumbersFourBanks.Add(20, 273);     //0x14 is 0x0111
            // With four banks, each bank holds two sensors, so the PIDs move to the next bank
            // twice as often. 0x14 and 0x15 stay at 0x111 and 0x112 as in the two-bank map, but
            // 0x16 becomes 0x121 instead of 0x113.
            O2SensorParameterNumbersFourBanks.Add(21, 274);     //0x15 is 0x0112
            O2SensorParameterNumbersFourBanks.Add(22, 289);     //0x16 is 0x0121
            O2SensorParameterNumbersFourBanks.Add(23, 290);     //0x17 is 0x0122
            // 0x18 goes to 305, which is 0x131. The two-bank map never produces a 0x13x or 0x14x
            // id, so rows like this one are reached only through this layout.
            O2SensorParameterNumbersFourBanks.Add(24, 305);     //0x18 is 0x0131
            O2SensorParameterNumbersFourBanks.Add(25, 306);     //0x19 is 0x0132
            O2SensorParameterNumbersFourBanks.Add(26, 321);     //0x1A is 0x0141
            O2SensorParameterNumbersFourBanks.Add(27, 322);     //0x1B is 0x0142
            O2SensorParameterNumbersFourBanks.Add(36, 529);     //0x24 is 0x0211
            O2SensorParameterNumbersFourBanks.Add(37, 530);     //0x25 is 0x0212
            O2SensorParameterNumbersFourBanks.Add(38, 545);     //0x26 is 0x0221
            O2SensorParameterNumbersFourBanks.Add(39, 546);     //0x27 is 0x0222
            // The wide range voltage family shifts the same way: 0x28 is 561, or 0x231, where the
            // two-bank map gives 545, or 0x221.
            O2SensorParameterNumbersFourBanks.Add(40, 561);     //0x28 is 0x0231
            O2SensorParameterNumbersFourBanks.Add(41, 562);     //0x29 is 0x0232
            O2SensorParameterNumbersFourBanks.Add(42, 577);     //0x2A is 0x0241
            O2SensorParameterNumbersFourBanks.Add(43, 578);     //0x2B is 0x0242
            O2SensorParameterNumbersFourBanks.Add(52, 785);     //0x34 is 0x0311
            O2SensorParameterNumbersFourBanks.Add(53, 786);     //0x35 is 0x0312
            O2SensorParameterNumbersFourBanks.Add(54, 801);     //0x36 is 0x0321
            O2SensorParameterNumbersFourBanks.Add(55, 802);     //0x37 is 0x0322
            // The current family does too: 0x38 is 817, or 0x331, against 801, or 0x321, with two
            // banks.
            O2SensorParameterNumbersFourBanks.Add(56, 817);     //0x38 is 0x0331
            O2SensorParameterNumbersFourBanks.Add(57, 818);     //0x39 is 0x0332
            O2SensorParameterNumbersFourBanks.Add(58, 833);     //0x3A is 0x0341
            O2SensorParameterNumbersFourBanks.Add(59, 834);     //0x3B is 0x0342
        }

        #endregion

        /// <summary>
        /// Loads the metadata for all of the known parameters.
        /// </summary>
        public static void LoadParamInfo()
        {
            // This assigns a new dictionary rather than clearing the old one. Calling it again
            // drops every default row added by GetParamInfo or AddSupportedParametersForPid and
            // every PidNumber rewritten for an O2 row. Each Add throws ArgumentException on a
            // repeated key, which during the static constructor surfaces as
            // TypeInitializationException, so a new row needs a key not used elsewhere in this
            // method.
            ParamInfo = new Dictionary<short, VehicleParameter>();
            // The rows at 0x00, 0x20, 0x40, 0x60, 0x80 and 0xA0 fall on every multiple of
            // PIDS_PER_FRAME up to MAX_PIDS. Like 0x01, 0x41, 0x4F and 0x50 below, they pass 4 in
            // the third argument, the flags false, false, true and a final -1.
            ParamInfo.Add((short)0x00, new VehicleParameter(0x00, "Coniguration PID 0x00", 4, "NA", "NA", false, false, true, -1));
            ParamInfo.Add((short)0x20, new VehicleParameter(0x20, "Coniguration PID 0x20", 4, "NA", "NA", false, false, true, -1));
            ParamInfo.Add((short)0x40, new VehicleParameter(0x40, "Coniguration PID 0x40", 4, "NA", "NA", false, false, true, -1));
            ParamInfo.Add((short)0x60, new VehicleParameter(0x60, "Coniguration PID 0x60", 4, "NA", "NA", false, false, true, -1));
            ParamInfo.Add((short)0x80, new VehicleParameter(0x80, "Coniguration PID 0x80", 4, "NA", "NA", false, false, true, -1));
            ParamInfo.Add((short)0xA0, new VehicleParameter(0xA0, "Coniguration PID 0xA0", 4, "NA", "NA", false, false, true, -1));
            ParamInfo.Add((short)0x01, new VehicleParameter(0x01, "DTC Mil Status PID 0x01", 4, "NA", "NA", false, false, true, -1));

            // The key is written as decimal 2, the same value as the 0x02 the row passes. Unlike
            // the configuration rows above, it sets the middle flag, as the measured rows do, and
            // passes 2 in the third argument.
            ParamInfo.Add((short)2, new VehicleParameter(0x02, "DTC Number", 2, "NA", "NA", false, true, true, -1));

            // 0x13 and 0x1D are the two values that AddSupportedParametersForPid compares
            // O2SensorLocationPid with. These rows hold only metadata, and the comparison uses
            // literals, so the keys and that field are linked by value alone.
            ParamInfo.Add((short)0x13, new VehicleParameter(0x13, "Location of O2 Sensors 0x13", 1, "NA", "NA", false, false, true, -1));
            ParamInfo.Add((short)0x1D, new VehicleParameter(0x1D, "Location of O2 Sensors 0x1D", 1, "NA", "NA", false, false, true, -1));
            ParamInfo.Add((short)0x1C, new VehicleParameter(0x1C, "OBD Requirements", 1, "NA", "NA", false, false, true, -1));
            // 0x4F and 0x50 match the PID_0x4F and PID_0x50 constants and follow the same
            // four-argument, configuration-row shape as 0x41 below.
            ParamInfo.Add((short)0x4F, new VehicleParameter(0x4F, "External test equipment configuration informaton 1", 4, "NA", "NA", false, false, true, -1));
            ParamInfo.Add((short)0x50, new VehicleParameter(0x50, "External test equipment configuration informaton 2", 4, "NA", "NA", false, false, true, -1));
            ParamInfo.Add((short)0x41, new VehicleParameter(0x41, "Monitor status this drive cycle", 4, "NA", "NA", false, false, true, -1));

            // 0x5F takes the configuration-row flags but passes 1 in the third argument, as the O2
            // location and OBD requirement rows do.
            ParamInfo.Add((short)0x5F, new VehicleParameter(0x5F, "Emission Requirements", 1, "NA", "NA", false, false, true, -1));

            // From here to 0x187, most PIDs from 0x66 to 0x87 get a group of rows with the flags
            // false, false, true and the PID itself as the final argument. Each group holds the
            // PID's own key followed by keys 0x100, 0x200 and so on above it, one per sub-value.
            // For 0x66 that is 0x66 and 0x166. The measured rows for the PID come later and start
            // right after the group, at 0x266.
            ParamInfo.Add((short)0x66, new VehicleParameter(0x66, "MAF Sensor A Supported", 1, "NA", "NA", false, false, true, 0x66));
            // AddSupportedParametersForPid's default case asks only for 0x66. It does not add
            // 0x166 or any other row of this group.
            ParamInfo.Add((short)0x166, new VehicleParameter(0x166, "MAF Sensor B Supported", 1, "NA", "NA", false, false, true, 0x66));
            ParamInfo.Add((short)0x67, new VehicleParameter(0x67, "ECT Sensor 1 Supported", 1, "NA", "NA", false, false, true, 0x67));
            ParamInfo.Add((short)0x167, new VehicleParameter(0x167, "ECT Sensor 2 Supported", 1, "NA", "NA", false, false, true, 0x67));
            ParamInfo.Add((short)0x68, new VehicleParameter(0x68, "IAT Sensor 1 Bank 1 Supported", 1, "NA", "NA", false, false, true, 0x68));
            ParamInfo.Add((short)0x168, new VehicleParameter(0x168, "IAT Sensor 2 Bank 1 Supported", 1, "NA", "NA", false, false, true, 0x68));
            ParamInfo.Add((short)0x268, new VehicleParameter(0x268, "IAT Sensor 3 Bank 1 Supported", 1, "NA", "NA", false, false, true, 0x68));
            ParamInfo.Add((short)0x368, new VehicleParameter(0x368, "IAT Sensor 1 Bank 2 Supported", 1, "NA", "NA", false, false, true, 0x68));
            ParamInfo.Add((short)0x468, new VehicleParameter(0x468, "IAT Sensor 2 Bank 2 Supported", 1, "NA", "NA", false, false, true, 0x68));
            ParamInfo.Add((short)0x568, new VehicleParameter(0x568, "IAT Sensor 3 Bank 2 Supported", 1, "NA", "NA", false, false, true, 0x68));
            ParamInfo.Add((short)0x69, new VehicleParameter(0x69, "Commanded EGR A Duty Cycle/Position Supported", 1, "NA", "NA", false, false, true, 0x69));
            ParamInfo.Add((short)0x169, new VehicleParameter(0x169, "Actual EGR A Duty Cycle/Position Supported", 1, "NA", "NA", false, false, true, 0x69));
            ParamInfo.Add((short)0x269, new VehicleParameter(0x269, "EGR A Error Supported", 1, "NA", "NA", false, false, true, 0x69));
            ParamInfo.Add((short)0x369, new VehicleParameter(0x369, "Commanded EGR B Duty Cycle/Position Supported", 1, "NA", "NA", false, false, true, 0x69));
            ParamInfo.Add((short)0x469, new VehicleParameter(0x469, "Actual EGR B Duty Cycle/Position Supported", 1, "NA", "NA", false, false, true, 0x69));
            ParamInfo.Add((short)0x569, new VehicleParameter(0x569, "EGR B Error Supported", 1, "NA", "NA", false, false, true, 0x69));
            ParamInfo.Add((short)0x6A, new VehicleParameter(0x6A, "Commanded Intake Air Flow A Control Supported", 1, "NA", "NA", false, false, true, 0x6A));
            ParamInfo.Add((short)0x16A, new VehicleParameter(0x16A, "Relative Intake Air Flow A Position Supported", 1, "NA", "NA", false, false, true, 0x6A));
            ParamInfo.Add((short)0x26A, new VehicleParameter(0x26A, "Commanded Intake Air Flow B Control Supported", 1, "NA", "NA", false, false, true, 0x6A));
            ParamInfo.Add((short)0x36A, new VehicleParameter(0x36A, "Relative Intake Air Flow B Position Supported", 1, "NA", "NA", false, false, true, 0x6A));
            ParamInfo.Add((short)0x6B, new VehicleParameter(0x6B, "EGR Temperature Bank 1, Sensor 1 Supported", 1, "NA", "NA", false, false, true, 0x6B));
            ParamInfo.Add((short)0x16B, new VehicleParameter(0x16B, "EGR Temperature Bank 1, Sensor 2 Supported", 1, "NA", "NA", false, false, true, 0x6B));
            ParamInfo.Add((short)0x26B, new VehicleParameter(0x26B, "EGR Temperature Bank 2, Sensor 1 Supported", 1, "NA", "NA", false, false, true, 0x6B));
            ParamInfo.Add((short)0x36B, new VehicleParameter(0x36B, "EGR Temperature Bank 2, Sensor 2 Supported", 1, "NA", "NA", false, false, true, 0x6B));
            ParamInfo.Add((short)0x6C, new VehicleParameter(0x6C, "Commanded Throttle Actuator A Control Supported", 1, "NA", "NA", false, false, true, 0x6C));
            ParamInfo.Add((short)0x16C, new VehicleParameter(0x16C, "Realative Throttle A Position Supported", 1, "NA", "NA", false, false, true, 0x6C));
            ParamInfo.Add((short)0x26C, new VehicleParameter(0x26C, "Commanded Throttle Actuator B Control Supported", 1, "NA", "NA", false, false, true, 0x6C));
            ParamInfo.Add((short)0x36C, new VehicleParameter(0x36C, "Realative Throttle B Position Supported", 1, "NA", "NA", false, false, true, 0x6C));
            ParamInfo.Add((short)0x6D, new VehicleParameter(0x6D, "Command Fuel Rail Pressure A Supported", 1, "NA", "NA", false, false, true, 0x6D));
            ParamInfo.Add((short)0x16D, new VehicleParameter(0x16D, "Fuel Rail Pressure A Supported", 1, "NA", "NA", false, false, true, 0x6D));
            ParamInfo.Add((short)0x26D, new VehicleParameter(0x26D, "Fuel Temperature A Supported", 1, "NA", "NA", false, false, true, 0x6D));
            ParamInfo.Add((short)0x36D, new VehicleParameter(0x36D, "Command Fuel Rail Pressure B Supported", 1, "NA", "NA", false, false, true, 0x6D));
            ParamInfo.Add((short)0x46D, new VehicleParameter(0x46D, "Fuel Rail Pressure B Supported", 1, "NA", "NA", false, false, true, 0x6D));
            ParamInfo.Add((short)0x56D, new VehicleParameter(0x56D, "Fuel Temperature B Supported", 1, "NA", "NA", false, false, true, 0x6D));
            ParamInfo.Add((short)0x6E, new VehicleParameter(0x6E, "Commanded Injection Control Pressure A Supported", 1, "NA", "NA", false, false, true, 0x6E));
            ParamInfo.Add((short)0x16E, new VehicleParameter(0x16E, "Injection Control Pressure A Supported", 1, "NA", "NA", false, false, true, 0x6E));
            ParamInfo.Add((short)0x26E, new VehicleParameter(0x26E, "Commanded Injection Control Pressure B Supported", 1, "NA", "NA", false, false, true, 0x6E));
            ParamInfo.Add((short)0x36E, new VehicleParameter(0x36E, "Injection Control Pressure B Supported", 1, "NA", "NA", false, false, true, 0x6E));
            ParamInfo.Add((short)0x6F, new VehicleParameter(0x6F, "Turbocharger Compressor Inlet Pressure A Supported", 1, "NA", "NA", false, false, true, 0x6F));
            ParamInfo.Add((short)0x16F, new VehicleParameter(0x16F, "Turbocharger Compressor Inlet Pressure B Supported", 1, "NA", "NA", false, false, true, 0x6F));
            ParamInfo.Add((short)0x70, new VehicleParameter(0x70, "Commanded Boost Pressure A Supported", 1, "NA", "NA", false, false, true, 0x70));
            ParamInfo.Add((short)0x170, new VehicleParameter(0x170, "Boost Pressure Sensor A Supported", 1, "NA", "NA", false, false, true, 0x70));
            ParamInfo.Add((short)0x270, new VehicleParameter(0x270, "Boost Pressure A Control Status Supported", 1, "NA", "NA", false, false, true, 0x70));
            ParamInfo.Add((short)0x370, new VehicleParameter(0x370, "Commanded Boost Pressure B Supported", 1, "NA", "NA", false, false, true, 0x70));
            ParamInfo.Add((short)0x470, new VehicleParameter(0x470, "Boost Pressure Sensor B Supported", 1, "NA", "NA", false, false, true, 0x70));
            ParamInfo.Add((short)0x570, new VehicleParameter(0x570, "Boost Pressure B Control Status Supported", 1, "NA", "NA", false, false, true, 0x70));
            ParamInfo.Add((short)0x71, new VehicleParameter(0x71, "Commanded VGT A Position Supported", 1, "NA", "NA", false, false, true, 0x71));
            ParamInfo.Add((short)0x171, new VehicleParameter(0x171, "VGT A Position Supported", 1, "NA", "NA", false, false, true, 0x71));
            ParamInfo.Add((short)0x271, new VehicleParameter(0x271, "VGT A Control Status Supported", 1, "NA", "NA", false, false, true, 0x71));
            ParamInfo.Add((short)0x371, new VehicleParameter(0x371, "Commanded VGT B Position Supported", 1, "NA", "NA", false, false, true, 0x71));
            ParamInfo.Add((short)0x471, new VehicleParameter(0x471, "VGT B Position Supported", 1, "NA", "NA", false, false, true, 0x71));
            ParamInfo.Add((short)0x571, new VehicleParameter(0x571, "VGT B Control Status Supported", 1, "NA", "NA", false, false, true, 0x71));
            ParamInfo.Add((short)0x72, new VehicleParameter(0x72, "Commanded wastegate A Position Supported", 1, "NA", "NA", false, false, true, 0x72));
            ParamInfo.Add((short)0x172, new VehicleParameter(0x172, "Wastegate A Position Supported", 1, "NA", "NA", false, false, true, 0x72));
            ParamInfo.Add((short)0x272, new VehicleParameter(0x272, "Commanded Wastegate B Position Supported", 1, "NA", "NA", false, false, true, 0x72));
            ParamInfo.Add((short)0x372, new VehicleParameter(0x372, "Wastegate B Position Supported", 1, "NA", "NA", false, false, true, 0x72));
            ParamInfo.Add((short)0x73, new VehicleParameter(0x73, "Exhaust Pressure Sensor Bank 1 Supported", 1, "NA", "NA", false, false, true, 0x73));
            ParamInfo.Add((short)0x173, new VehicleParameter(0x173, "Exhaust Pressure Sensor Bank 2 Supported", 1, "NA", "NA", false, false, true, 0x73));
            ParamInfo.Add((short)0x74, new VehicleParameter(0x74, "Turbo A RPM Supported", 1, "NA", "NA", false, false, true, 0x74));
            ParamInfo.Add((short)0x174, new VehicleParameter(0x174, "Turbo B RPM Supported", 1, "NA", "NA", false, false, true, 0x74));
            ParamInfo.Add((short)0x75, new VehicleParameter(0x75, "Turbo A Compressor Inlet Temperature Supported", 1, "NA", "NA", false, false, true, 0x75));
            ParamInfo.Add((short)0x175, new VehicleParameter(0x175, "Turbo A Compressor Outlet Temperature Supported", 1, "NA", "NA", false, false, true, 0x75));
            ParamInfo.Add((short)0x275, new VehicleParameter(0x275, "Turbo A Turbine Inlet Temperature Supported", 1, "NA", "NA", false, false, true, 0x75));
            ParamInfo.Add((short)0x375, new VehicleParameter(0x375, "Turbo A Turbine Outlet Temperature Supported", 1, "NA", "NA", false, false, true, 0x75));
            ParamInfo.Add((short)0x76, new VehicleParameter(0x76, "Turbo B Compressor Inlet Temperature Supported", 1, "NA", "NA", false, false, true, 0x76));
            ParamInfo.Add((short)0x176, new VehicleParameter(0x176, "Turbo B Compressor Outlet Temperature Supported", 1, "NA", "NA", false, false, true, 0x76));
            ParamInfo.Add((short)0x276, new VehicleParameter(0x276, "Turbo B Turbine Inlet Temperature Supported", 1, "NA", "NA", false, false, true, 0x76));
            ParamInfo.Add((short)0x376, new VehicleParameter(0x376, "Turbo B Turbine Outlet Temperature Supported", 1, "NA", "NA", false, false, true, 0x76));
            ParamInfo.Add((short)0x77, new VehicleParameter(0x77, "CACT Bank 1, Sensor 1 Supported", 1, "NA", "NA", false, false, true, 0x77));
            ParamInfo.Add((short)0x177, new VehicleParameter(0x177, "CACT Bank 1, Sensor 2 Supported", 1, "NA", "NA", false, false, true, 0x77));
            ParamInfo.Add((short)0x277, new VehicleParameter(0x277, "CACT Bank 2, Sensor 1 Supported", 1, "NA", "NA", false, false, true, 0x77));
            ParamInfo.Add((short)0x377, new VehicleParameter(0x377, "CACT Bank 2, Sensor 2 Supported", 1, "NA", "NA", false, false, true, 0x77));
            ParamInfo.Add((short)0x78, new VehicleParameter(0x78, "EGT Bank 1, Sensor 1 Supported", 1, "NA", "NA", false, false, true, 0x78));
            ParamInfo.Add((short)0x178, new VehicleParameter(0x178, "EGT Bank 1, Sensor 2 Supported", 1, "NA", "NA", false, false, true, 0x78));
            ParamInfo.Add((short)0x278, new VehicleParameter(0x278, "EGT Bank 1, Sensor 3 Supported", 1, "NA", "NA", false, false, true, 0x78));
            ParamInfo.Add((short)0x378, new VehicleParameter(0x378, "EGT Bank 1, Sensor 4 Supported", 1, "NA", "NA", false, false, true, 0x78));
            ParamInfo.Add((short)0x79, new VehicleParameter(0x79, "EGT Bank 2, Sensor 1 Supported", 1, "NA", "NA", false, false, true, 0x79));
            ParamInfo.Add((short)0x179, new VehicleParameter(0x179, "EGT Bank 2, Sensor 2 Supported", 1, "NA", "NA", false, false, true, 0x79));
            ParamInfo.Add((short)0x279, new VehicleParameter(0x279, "EGT Bank 2, Sensor 3 Supported", 1, "NA", "NA", false, false, true, 0x79));
            ParamInfo.Add((short)0x379, new VehicleParameter(0x379, "EGT Bank 2, Sensor 4 Supported", 1, "NA", "NA", false, false, true, 0x79));
            ParamInfo.Add((short)0x7A, new VehicleParameter(0x7A, "DPF Bank 1 Delta Pressure Supported", 1, "NA", "NA", false, false, true, 0x7A));
            ParamInfo.Add((short)0x17A, new VehicleParameter(0x17A, "DPF Bank 1 Inlet Pressure Supported", 1, "NA", "NA", false, false, true, 0x7A));
            ParamInfo.Add((short)0x27A, new VehicleParameter(0x27A, "DPF Bank 1 Outlet Pressure Supported", 1, "NA", "NA", false, false, true, 0x7A));
            ParamInfo.Add((short)0x7B, new VehicleParameter(0x7B, "DPF Bank 2 Delta Pressure Supported", 1, "NA", "NA", false, false, true, 0x7B));
            ParamInfo.Add((short)0x17B, new VehicleParameter(0x17B, "DPF Bank 2 Inlet Pressure Supported", 1, "NA", "NA", false, false, true, 0x7B));
            ParamInfo.Add((short)0x27B, new VehicleParameter(0x27B, "DPF Bank 2 Outlet Pressure Supported", 1, "NA", "NA", false, false, true, 0x7B));
            ParamInfo.Add((short)0x7C, new VehicleParameter(0x7C, "DPF Bank 1 Inlet Temperature Supported", 1, "NA", "NA", false, false, true, 0x7C));
            ParamInfo.Add((short)0x17C, new VehicleParameter(0x17C, "DPF Bank 1 Outlet Temperature Supported", 1, "NA", "NA", false, false, true, 0x7C));
            ParamInfo.Add((short)0x27C, new VehicleParameter(0x27C, "DPF Bank 2 Inlet Temperature Supported", 1, "NA", "NA", false, false, true, 0x7C));
            ParamInfo.Add((short)0x37C, new VehicleParameter(0x37C, "DPF Bank 2 Outlet Temperature Supported", 1, "NA", "NA", false, false, true, 0x7C));
            // 0x7F has three flag rows, 0x7F to 0x27F, so its three measured run-time rows start
            // at 0x37F.
            ParamInfo.Add((short)0x7F, new VehicleParameter(0x7F, "Total Engine Run Time Supported", 1, "NA", "NA", false, false, true, 0x7F));
            ParamInfo.Add((short)0x17F, new VehicleParameter(0x17F, "Total Idle Run Time Supported", 1, "NA", "NA", false, false, true, 0x7F));
            ParamInfo.Add((short)0x27F, new VehicleParameter(0x27F, "Total Run Time With PTO Active Supported", 1, "NA", "NA", false, false, true, 0x7F));
            // 0x81 and 0x82 split ten counters between them, #1 to #5 and #6 to #10. Each has five
            // flag rows at 0x100 steps, up to 0x481 or 0x482, so their measured rows start at
            // 0x581 and 0x582.
            ParamInfo.Add((short)0x81, new VehicleParameter(0x81, "Total Run Time With EI-AECD #1 Active Supported", 1, "NA", "NA", false, false, true, 0x81));
            ParamInfo.Add((short)0x181, new VehicleParameter(0x181, "Total Run Time With EI-AECD #2 Active Supported", 1, "NA", "NA", false, false, true, 0x81));
            ParamInfo.Add((short)0x281, new VehicleParameter(0x281, "Total Run Time With EI-AECD #3 Active Supported", 1, "NA", "NA", false, false, true, 0x81));
            ParamInfo.Add((short)0x381, new VehicleParameter(0x381, "Total Run Time With EI-AECD #4 Active Supported", 1, "NA", "NA", false, false, true, 0x81));
            ParamInfo.Add((short)0x481, new VehicleParameter(0x481, "Total Run Time With EI-AECD #5 Active Supported", 1, "NA", "NA", false, false, true, 0x81));
            ParamInfo.Add((short)0x82, new VehicleParameter(0x82, "Total Run Time With EI-AECD #6 Active Supported", 1, "NA", "NA", false, false, true, 0x82));
            ParamInfo.Add((short)0x182, new VehicleParameter(0x182, "Total Run Time With EI-AECD #7 Active Supported", 1, "NA", "NA", false, false, true, 0x82));
            ParamInfo.Add((short)0x282, new VehicleParameter(0x282, "Total Run Time With EI-AECD #8 Active Supported", 1, "NA", "NA", false, false, true, 0x82));
            ParamInfo.Add((short)0x382, new VehicleParameter(0x382, "Total Run Time With EI-AECD #9 Active Supported", 1, "NA", "NA", false, false, true, 0x82));
            ParamInfo.Add((short)0x482, new VehicleParameter(0x482, "Total Run Time With EI-AECD #10 Active Supported", 1, "NA", "NA", false, false, true, 0x82));
            ParamInfo.Add((short)0x83, new VehicleParameter(0x83, "NOx Sensor Concentration Bank 1 Sensor 1 Supported", 1, "NA", "NA", false, false, true, 0x83));
            ParamInfo.Add((short)0x183, new VehicleParameter(0x183, "NOx Sensor Concentration Bank 2 Sensor 1 Supported", 1, "NA", "NA", false, false, true, 0x83));
            ParamInfo.Add((short)0x85, new VehicleParameter(0x85, "Average Reagent Consumption Supported", 1, "NA", "NA", false, false, true, 0x85));
            ParamInfo.Add((short)0x185, new VehicleParameter(0x185, "Average Demanded Reagent Consumption Supported", 1, "NA", "NA", false, false, true, 0x85));
            ParamInfo.Add((short)0x285, new VehicleParameter(0x285, "Reagent Tank Level Supported", 1, "NA", "NA", false, false, true, 0x85));
            ParamInfo.Add((short)0x385, new VehicleParameter(0x385, "Minutes while NOx warning mode is Activated Supported", 1, "NA", "NA", false, false, true, 0x85));

            ParamInfo.Add((short)0x86, new VehicleParameter(0x86, "PM Sensor Mass Concentration Bank 1 Sensor 1 Supported", 1, "NA", "NA", false, false, true, 0x86));
            ParamInfo.Add((short)0x186, new VehicleParameter(0x186, "PM Sensor Mass Concentration Bank 2 Sensor 1 Supported", 1, "NA", "NA", false, false, true, 0x86));
            ParamInfo.Add((short)0x87, new VehicleParameter(0x87, "Intake Manifold Absolute Pressure A Supported", 1, "NA", "NA", false, false, true, 0x87));
            ParamInfo.Add((short)0x187, new VehicleParameter(0x187, "Intake Manifold Absolute Pressure B Supported", 1, "NA", "NA", false, false, true, 0x87));

            // 0x4D and 0x4E use the short constructor with the measured-row flags and 2 in the
            // third argument. Unlike the measured rows below, they pass no related PID and no
            // trailing numbers, only units and -1.
            ParamInfo.Add((short)0x4D, new VehicleParameter(0x4D, "Engine run time while MIL is activated", 2, "sec", "sec", false, true, true, -1));
            ParamInfo.Add((short)0x4E, new VehicleParameter(0x4E, "Engine run time since DTCs cleared", 2, "sec", "sec", false, true, true, -1));

            // From here on, rows use the longer constructor: after the flags come a related PID,
            // string.Empty and three or four trailing numbers. 0x03 and 0x103 pass three (0, 4, 0)
            // and set the last flag false, like the status rows. Other status rows, such as 0x12,
            // pass four numbers.
            ParamInfo.Add((short)0x03, new VehicleParameter(0x03, "Fuel System 1 Status", 1, "NA", "NA", false, true, false, 0x03, string.Empty, 0, 4, 0));
            ParamInfo.Add((short)0x103, new VehicleParameter(0x103, "Fuel System 2 Status", 1, "NA", "NA", false, true, false, 0x03, string.Empty, 0, 4, 0));

            ParamInfo.Add((short)0x04, new VehicleParameter(0x04, "Calculated LOAD Value", 1, "%", "%", false, true, true, 0x04, string.Empty, 0, 100, 10, 2));

            // Temperature rows pair °F with °C in the two unit strings. Here the trailing numbers
            // are -20, 200, 20 and 0, while most later temperature rows end in 2.
            ParamInfo.Add((short)0x05, new VehicleParameter(0x05, "Engine Coolant Temperature", 1, "°F", "°C", false, true, true, 0x05, string.Empty, -20, 200, 20, 0));

            // The bank 3 fuel trim shares PID 0x06 with bank 1 and sits at 0x106.
            // AddSupportedParametersForPid adds that key for 0x06 only under the 0x1D layout.
            // 0x107, 0x108 and 0x109 follow the same rule.
            ParamInfo.Add((short)0x06, new VehicleParameter(0x06, "Short Term Fuel Trim - Bank 1", 1, "%", "%", false, true, true, 0x06, string.Empty, -100, 100, 20, 2));
            ParamInfo.Add((short)0x106, new VehicleParameter(0x106, "Short Term Fuel Trim - Bank 3", 1, "%", "%", false, true, true, 0x06, string.Empty, -100, 100, 20, 2));

            ParamInfo.Add((short)0x07, new VehicleParameter(0x07, "Long Term Fuel Trim - Bank 1", 1, "%", "%", false, true, true, 0x07, string.Empty, -100, 100, 20, 2));
            ParamInfo.Add((short)0x107, new VehicleParameter(0x107, "Long Term Fuel Trim - Bank 3", 1, "%", "%", false, true, true, 0x07, string.Empty, -100, 100, 20, 2));

            ParamInfo.Add((short)0x08, new VehicleParameter(0x08, "Short Term Fuel Trim - Bank 2", 1, "%", "%", false, true, true, 0x08, string.Empty, -100, 100, 20, 2));
            ParamInfo.Add((short)0x108, new VehicleParameter(0x108, "Short Term Fuel Trim - Bank 4", 1, "%", "%", false, true, true, 0x08, string.Empty, -100, 100, 20, 2));

            ParamInfo.Add((short)0x09, new VehicleParameter(0x09, "Long Term Fuel Trim - Bank 2", 1, "%", "%", false, true, true, 0x09, string.Empty, -100, 100, 20, 2));
            ParamInfo.Add((short)0x109, new VehicleParameter(0x109, "Long Term Fuel Trim - Bank 4", 1, "%", "%", false, true, true, 0x09, string.Empty, -100, 100, 20, 2));

            ParamInfo.Add((short)0x0A, new VehicleParameter(0x0A, "Fuel Rail Pressure gauge", 1, "psi", "kpa", false, true, true, 0x0A, string.Empty, 0, 120, 50, 3));

            ParamInfo.Add((short)0x0B, new VehicleParameter(0x0B, "Intake Manifold Absolute Pressure", 1, "psi", "kpa", false, true, true, 0x0B, string.Empty, 0, 255, 50, 3));

            // 0x0C passes 2 in the third argument and the trailing numbers 0, 8500, 1000, 0. The
            // turbocharger RPM rows 0x274 and 0x374 reuse the same four numbers.
            ParamInfo.Add((short)0x0C, new VehicleParameter(0x0C, "Engine RPM", 2, "rpm", "rpm", false, true, true, 0x0C, string.Empty, 0, 8500, 1000, 0));

            ParamInfo.Add((short)0x0D, new VehicleParameter(0x0D, "Vehicle Speed Sensor", 1, "mph", "kmph", false, true, true, 0x0D, string.Empty, 0, 255, 50, 1));

            // 63.5f is the only float literal among the rows from 0x04 to 0x12. The oxygen voltage
            // rows below pass 1.275f and .125f in the same positions.
            ParamInfo.Add((short)0x0E, new VehicleParameter(0x0E, "Ignition Timing Advance for #1 Cylinder", 1, "°", "°", false, true, true, 0x0E, string.Empty, -64, 63.5f, 20, 1));

            ParamInfo.Add((short)0x0F, new VehicleParameter(0x0F, "Intake Air Temperature", 1, "°F", "°C", false, true, true, 0x0F, string.Empty, -20, 200, 20, 1));

            ParamInfo.Add((short)0x10, new VehicleParameter(0x10, "Air Flow Rate from Mass Air Flow Sensor", 2, "g/s", "g/s", false, true, true, 0x10, string.Empty, 0, 200, 50, 2));

            ParamInfo.Add((short)0x11, new VehicleParameter(0x11, "Absolute Throttle Position", 1, "%", "%", false, true, true, 0x11, string.Empty, 0, 100, 10, 1));

            // This is a status row: last flag false, units NA and trailing numbers 1, 4, 0, 0.
            // 0x1E, 0x51 and the 0x165 to 0x465 group have the same shape with other upper
            // numbers.
            ParamInfo.Add((short)0x12, new VehicleParameter(0x12, "Commanded Secondary Air Status", 1, "NA", "NA", false, true, false, 0x12, string.Empty, 1, 4, 0, 0));

            // These short range voltage rows use key 0x1bs, where b is the bank and s the sensor
            // in the row name. Their related PID is the O2 PID that the maps send here, for
            // example 0x16 for 0x113. Both O2 maps point into this family.
            ParamInfo.Add((short)0x111, new VehicleParameter(0x111, "Short Range Oxygen Voltage Bank 1 Sensor 1", 1, "V", "V", false, true, true, 0x14, string.Empty, 0, 1.275f, .125f, 3));
            ParamInfo.Add((short)0x112, new VehicleParameter(0x112, "Short Range Oxygen Voltage Bank 1 Sensor 2", 1, "V", "V", false, true, true, 0x15, string.Empty, 0, 1.275f, .125f, 3));
            ParamInfo.Add((short)0x113, new VehicleParameter(0x113, "Short Range Oxygen Voltage Bank 1 Sensor 3", 1, "V", "V", false, true, true, 0x16, string.Empty, 0, 1.275f, .125f, 3));
            ParamInfo.Add((short)0x114, new VehicleParameter(0x114, "Short Range Oxygen Voltage Bank 1 Sensor 4", 1, "V", "V", false, true, true, 0x17, string.Empty, 0, 1.275f, .125f, 3));

            // The bank 2 rows pass 0x18 to 0x1B as their related PID, the PIDs the two-bank map
            // sends here. With four banks, 0x121 and 0x122 are reached from 0x16 and 0x17 instead,
            // and the rewrite in AddSupportedParametersForPid gives them those PIDs.
            ParamInfo.Add((short)0x121, new VehicleParameter(0x121, "Short Range Oxygen Voltage Bank 2 Sensor 1", 1, "V", "V", false, true, true, 0x18, string.Empty, 0, 1.275f, .125f, 3));
            ParamInfo.Add((short)0x122, new VehicleParameter(0x122, "Short Range Oxygen Voltage Bank 2 Sensor 2", 1, "V", "V", false, true, true, 0x19, string.Empty, 0, 1.275f, .125f, 3));
            ParamInfo.Add((short)0x123, new VehicleParameter(0x123, "Short Range Oxygen Voltage Bank 2 Sensor 3", 1, "V", "V", false, true, true, 0x1A, string.Empty, 0, 1.275f, .125f, 3));
            ParamInfo.Add((short)0x124, new VehicleParameter(0x124, "Short Range Oxygen Voltage Bank 2 Sensor 4", 1, "V", "V", false, true, true, 0x1B, string.Empty, 0, 1.275f, .125f, 3));

            // The bank 3 and 4 rows also pass 0x18 to 0x1B, which is exactly what the four-bank
            // map sends to them. This is why the same PID appears on the bank 2 rows above and on
            // these.
            ParamInfo.Add((short)0x131, new VehicleParameter(0x131, "Short Range Oxygen Voltage Bank 3 Sensor 1", 1, "V", "V", false, true, true, 0x18, string.Empty, 0, 1.275f, .125f, 3));
            ParamInfo.Add((short)0x132, new VehicleParameter(0x132, "Short Range Oxygen Voltage Bank 3 Sensor 2", 1, "V", "V", false, true, true, 0x19, string.Empty, 0, 1.275f, .125f, 3));
            ParamInfo.Add((short)0x141, new VehicleParameter(0x141, "Short Range Oxygen Voltage Bank 4 Sensor 1", 1, "V", "V", false, true, true, 0x1A, string.Empty, 0, 1.275f, .125f, 3));
            ParamInfo.Add((short)0x142, new VehicleParameter(0x142, "Short Range Oxygen Voltage Bank 4 Sensor 2", 1, "V", "V", false, true, true, 0x1B, string.Empty, 0, 1.275f, .125f, 3));

            ParamInfo.Add((short)0x1E, new VehicleParameter(0x1E, "Auxilary Input Status", 1, "NA", "NA", false, true, false, 0x1E, string.Empty, 1, 2, 0, 0));

            ParamInfo.Add((short)0x1F, new VehicleParameter(0x1F, "Time Since Engine Start", 2, "sec", "sec", false, true, true, 0x1F, string.Empty, 0, 36000, 3600, 0));

            ParamInfo.Add((short)0x22, new VehicleParameter(0x22, "Fuel Rail Pressure Relative to Manifold Vacuum", 2, "psi", "kpa", false, true, true, 0x22, string.Empty, 0, 7000, 500, 3));

            ParamInfo.Add((short)0x23, new VehicleParameter(0x23, "Fuel Rail Pressure", 2, "psi", "kpa", false, true, true, 0x23, string.Empty, 0, 8000, 2000, 3));

            // The wide range voltage rows pass 2 in the third argument, use the 0x2bs key pattern
            // and take 0x24 to 0x2B as their related PIDs.
            ParamInfo.Add((short)0x211, new VehicleParameter(0x211, "Wide Range Oxygen Voltage Bank 1 Sensor 1", 2, "V", "V", false, true, true, 0x24, string.Empty, 0, 5, .5f, 3));
            ParamInfo.Add((short)0x212, new VehicleParameter(0x212, "Wide Range Oxygen Voltage Bank 1 Sensor 2", 2, "V", "V", false, true, true, 0x25, string.Empty, 0, 5, .5f, 3));
            ParamInfo.Add((short)0x213, new VehicleParameter(0x213, "Wide Range Oxygen Voltage Bank 1 Sensor 3", 2, "V", "V", false, true, true, 0x26, string.Empty, 0, 5, .5f, 3));
            ParamInfo.Add((short)0x214, new VehicleParameter(0x214, "Wide Range Oxygen Voltage Bank 1 Sensor 4", 2, "V", "V", false, true, true, 0x27, string.Empty, 0, 5, .5f, 3));

            ParamInfo.Add((short)0x221, new VehicleParameter(0x221, "Wide Range Oxygen Voltage Bank 2 Sensor 1", 2, "V", "V", false, true, true, 0x28, string.Empty, 0, 5, .5f, 3));
            ParamInfo.Add((short)0x222, new VehicleParameter(0x222, "Wide Range Oxygen Voltage Bank 2 Sensor 2", 2, "V", "V", false, true, true, 0x29, string.Empty, 0, 5, .5f, 3));
            ParamInfo.Add((short)0x223, new VehicleParameter(0x223, "Wide Range Oxygen Voltage Bank 2 Sensor 3", 2, "V", "V", false, true, true, 0x2A, string.Empty, 0, 5, .5f, 3));
            ParamInfo.Add((short)0x224, new VehicleParameter(0x224, "Wide Range Oxygen Voltage Bank 2 Sensor 4", 2, "V", "V", false, true, true, 0x2B, string.Empty, 0, 5, .5f, 3));

            // As with the short range family, the bank 3 and 4 rows repeat the bank 2 PIDs 0x28 to
            // 0x2B, matching what the four-bank map sends to 0x231 through 0x242.
            ParamInfo.Add((short)0x231, new VehicleParameter(0x231, "Wide Range Oxygen Voltage Bank 3 Sensor 1", 2, "V", "V", false, true, true, 0x28, string.Empty, 0, 5, .5f, 3));
            ParamInfo.Add((short)0x232, new VehicleParameter(0x232, "Wide Range Oxygen Voltage Bank 3 Sensor 2", 2, "V", "V", false, true, true, 0x29, string.Empty, 0, 5, .5f, 3));
            ParamInfo.Add((short)0x241, new VehicleParameter(0x241, "Wide Range Oxygen Voltage Bank 4 Sensor 1", 2, "V", "V", false, true, true, 0x2A, string.Empty, 0, 5, .5f, 3));
            ParamInfo.Add((short)0x242, new VehicleParameter(0x242, "Wide Range Oxygen Voltage Bank 4 Sensor 2", 2, "V", "V", false, true, true, 0x2B, string.Empty, 0, 5, .5f, 3));

            ParamInfo.Add((short)0x2C, new VehicleParameter(0x2C, "Commanded EGR", 1, "%", "%", false, true, true, 0x2C, string.Empty, 0, 100, 10, 2));
            
            ParamInfo.Add((short)0x2D, new VehicleParameter(0x2D, "EGR Error", 1, "%", "%", false, true, true, 0x2D, string.Empty, -100, 100, 20, 2));

            ParamInfo.Add((short)0x2E, new VehicleParameter(0x2E, "Commanded Evaporative Purge", 1, "%", "%", false, true, true, 0x2E, string.Empty, 0, 100, 10, 2));

            ParamInfo.Add((short)0x2F, new VehicleParameter(0x2F, "Fuel Level Input", 1, "%", "%", false, true, true, 0x2F, string.Empty, 0, 100, 10, 2));

            ParamInfo.Add((short)0x32, new VehicleParameter(0x32, "Evap System Vapor Pressure", 2, "mbars", "Pa", false, true, true, 0x32, string.Empty, -80, 80, 20, 2));

            ParamInfo.Add((short)0x33, new VehicleParameter(0x33, "Barometric Pressure", 1, "psi", "kpa", false, true, true, 0x33, string.Empty, 0, 50, 10, 3));

            // The wide range current rows follow the same 0x3bs pattern with the related PIDs 0x34
            // to 0x3B and the trailing numbers -128, 128, 32, 3. The bank 3 and 4 rows again reuse
            // 0x38 to 0x3B.
            ParamInfo.Add((short)0x311, new VehicleParameter(0x311, "Wide Range Oxygen Current Bank 1 Sensor 1", 2, "mA", "mA", false, true, true, 0x34, string.Empty, -128, 128, 32, 3));
            ParamInfo.Add((short)0x312, new VehicleParameter(0x312, "Wide Range Oxygen Current Bank 1 Sensor 2", 2, "mA", "mA", false, true, true, 0x35, string.Empty, -128, 128, 32, 3));
            ParamInfo.Add((short)0x313, new VehicleParameter(0x313, "Wide Range Oxygen Current Bank 1 Sensor 3", 2, "mA", "mA", false, true, true, 0x36, string.Empty, -128, 128, 32, 3));
            ParamInfo.Add((short)0x314, new VehicleParameter(0x314, "Wide Range Oxygen Current Bank 1 Sensor 4", 2, "mA", "mA", false, true, true, 0x37, string.Empty, -128, 128, 32, 3));

            ParamInfo.Add((short)0x321, new VehicleParameter(0x321, "Wide Range Oxygen Current Bank 2 Sensor 1", 2, "mA", "mA", false, true, true, 0x38, string.Empty, -128, 128, 32, 3));
            ParamInfo.Add((short)0x322, new VehicleParameter(0x322, "Wide Range Oxygen Current Bank 2 Sensor 2", 2, "mA", "mA", false, true, true, 0x39, string.Empty, -128, 128, 32, 3));
            ParamInfo.Add((short)0x323, new VehicleParameter(0x323, "Wide Range Oxygen Current Bank 2 Sensor 3", 2, "mA", "mA", false, true, true, 0x3A, string.Empty, -128, 128, 32, 3));
            ParamInfo.Add((short)0x324, new VehicleParameter(0x324, "Wide Range Oxygen Current Bank 2 Sensor 4", 2, "mA", "mA", false, true, true, 0x3B, string.Empty, -128, 128, 32, 3));

            ParamInfo.Add((short)0x331, new VehicleParameter(0x331, "Wide Range Oxygen Current Bank 3 Sensor 1", 2, "mA", "mA", false, true, true, 0x38, string.Empty, -128, 128, 32, 3));
            ParamInfo.Add((short)0x332, new VehicleParameter(0x332, "Wide Range Oxygen Current Bank 3 Sensor 2", 2, "mA", "mA", false, true, true, 0x39, string.Empty, -128, 128, 32, 3));
            ParamInfo.Add((short)0x341, new VehicleParameter(0x341, "Wide Range Oxygen Current Bank 4 Sensor 1", 2, "mA", "mA", false, true, true, 0x3A, string.Empty, -128, 128, 32, 3));
            ParamInfo.Add((short)0x342, new VehicleParameter(0x342, "Wide Range Oxygen Current Bank 4 Sensor 2", 2, "mA", "mA", false, true, true, 0x3B, string.Empty, -128, 128, 32, 3));

            // The four catalyst temperature rows pass 2 in the third argument and an upper number
            // of 1000, against 200 for the one-byte temperature rows.
            ParamInfo.Add((short)0x3C, new VehicleParameter(0x3C, "Catalyst Temperature Bank 1 Sensor 1", 2, "°F", "°C", false, true, true, 0x3C, string.Empty, -20, 1000, 50, 2));

            ParamInfo.Add((short)0x3D, new VehicleParameter(0x3D, "Catalyst Temperature Bank 2 Sensor 1", 2, "°F", "°C", false, true, true, 0x3D, string.Empty, -20, 1000, 50, 2));

            ParamInfo.Add((short)0x3E, new VehicleParameter(0x3E, "Catalyst Temperature Bank 1 Sensor 2", 2, "°F", "°C", false, true, true, 0x3E, string.Empty, -20, 1000, 50, 2));

            ParamInfo.Add((short)0x3F, new VehicleParameter(0x3F, "Catalyst Temperature Bank 2 Sensor 2", 2, "°F", "°C", false, true, true, 0x3F, string.Empty, -20, 1000, 50, 2));

            ParamInfo.Add((short)0x42, new VehicleParameter(0x42, "Control Module Voltage", 2, "V", "V", false, true, true, 0x42, string.Empty, 0, 40, 5, 2));

            ParamInfo.Add((short)0x43, new VehicleParameter(0x43, "Absolute Load Value", 2, "%", "%", false, true, true, 0x43, string.Empty, 0, 300, 25, 2));

            // Both unit strings are λ, so the pair carries no unit change for this row.
            ParamInfo.Add((short)0x44, new VehicleParameter(0x44, "Fuel/Air Commanded Equivalence Ratio", 2, "λ", "λ", false, true, true, 0x44, string.Empty, 0, 2, .5f, 3));

            ParamInfo.Add((short)0x45, new VehicleParameter(0x45, "Relative Throttle Position", 1, "%", "%", false, true, true, 0x45, string.Empty, 0, 100, 10, 2));

            ParamInfo.Add((short)0x46, new VehicleParameter(0x46, "Ambient Air Temperature", 1, "°F", "°C", false, true, true, 0x46, string.Empty, -20, 200, 20, 1));

            ParamInfo.Add((short)0x47, new VehicleParameter(0x47, "Absolute Throttle Position B", 1, "%", "%", false, true, true, 0x47, string.Empty, 0, 100, 10, 2));
            ParamInfo.Add((short)0x48, new VehicleParameter(0x48, "Absolute Throttle Position C", 1, "%", "%", false, true, true, 0x48, string.Empty, 0, 100, 10, 2));
            ParamInfo.Add((short)0x49, new VehicleParameter(0x49, "Accelerator Pedal Position D", 1, "%", "%", false, true, true, 0x49, string.Empty, 0, 100, 10, 2));
            ParamInfo.Add((short)0x4A, new VehicleParameter(0x4A, "Accelerator Pedal Position E", 1, "%", "%", false, true, true, 0x4A, string.Empty, 0, 100, 10, 2));
            ParamInfo.Add((short)0x4B, new VehicleParameter(0x4B, "Accelerator Pedal Position F", 1, "%", "%", false, true, true, 0x4B, string.Empty, 0, 100, 10, 2));
            ParamInfo.Add((short)0x4C, new VehicleParameter(0x4C, "Commanded Throttle Actuator Control", 1, "%", "%", false, true, true, 0x4C, string.Empty, 0, 100, 10, 2));

            // This status row passes 1 and 20 as its first two trailing numbers, a wider span than
            // the 1 to 4 of the other status rows.
            ParamInfo.Add((short)0x51, new VehicleParameter(0x51, "Type of Fuel Currently being Utilized by the Vehicle", 1, "NA", "NA", false, true, false, 0x51, string.Empty, 1, 20, 0, 0));

            ParamInfo.Add((short)0x52, new VehicleParameter(0x52, "Alcohol Fuel Percentage", 1, "%", "%", false, true, true, 0x52, string.Empty, 0, 100, 10, 2));

            ParamInfo.Add((short)0x53, new VehicleParameter(0x53, "Absolute Evap System Vapor Pressure", 2, "psi", "kpa", false, true, true, 0x53, string.Empty, 0, 300, 50, 2));

            ParamInfo.Add((short)0x54, new VehicleParameter(0x54, "Evap System Vapor Pressure", 2, "mbars", "Pa", false, true, true, 0x54, string.Empty, -1000, 1000, 500, 1));

            // 0x55 to 0x58 and their partners 0x155 to 0x158 mirror 0x06 to 0x09. The partner row
            // is added for a supported PID only under the 0x1D layout.
            ParamInfo.Add((short)0x55, new VehicleParameter(0x55, "Short Term Secondary O2 Sensor Fuel Trim Bank 1", 1, "%", "%", false, true, true, 0x55, string.Empty, -100, 100, 20, 2));
            ParamInfo.Add((short)0x155, new VehicleParameter(0x155, "Short Term Secondary O2 Sensor Fuel Trim Bank 3", 1, "%", "%", false, true, true, 0x55, string.Empty, -100, 100, 20, 2));

            ParamInfo.Add((short)0x56, new VehicleParameter(0x56, "Long Term Secondary O2 Sensor Fuel Trim Bank 1", 1, "%", "%", false, true, true, 0x56, string.Empty, -100, 100, 20, 2));
            ParamInfo.Add((short)0x156, new VehicleParameter(0x156, "Long Term Secondary O2 Sensor Fuel Trim Bank 3", 1, "%", "%", false, true, true, 0x56, string.Empty, -100, 100, 20, 2));

            ParamInfo.Add((short)0x57, new VehicleParameter(0x57, "Short Term Secondary O2 Sensor Fuel Trim Bank 2", 1, "%", "%", false, true, true, 0x57, string.Empty, -100, 100, 20, 2));
            ParamInfo.Add((short)0x157, new VehicleParameter(0x157, "Short Term Secondary O2 Sensor Fuel Trim Bank 4", 1, "%", "%", false, true, true, 0x57, string.Empty, -100, 100, 20, 2));

            ParamInfo.Add((short)0x58, new VehicleParameter(0x58, "Long Term Secondary O2 Sensor Fuel Trim Bank 2", 1, "%", "%", false, true, true, 0x58, string.Empty, -100, 100, 20, 2));
            ParamInfo.Add((short)0x158, new VehicleParameter(0x158, "Long Term Secondary O2 Sensor Fuel Trim Bank 4", 1, "%", "%", false, true, true, 0x58, string.Empty, -100, 100, 20, 2));

            ParamInfo.Add((short)0x59, new VehicleParameter(0x59, "Fuel Rail Pressure (absolute)", 2, "psi", "kpa", false, true, true, 0x59, string.Empty, 0, 10000, 1000, 3));

            ParamInfo.Add((short)0x5A, new VehicleParameter(0x5A, "Relative Accelerator Pedal Position", 1, "%", "%", false, true, true, 0x5A, string.Empty, 0, 100, 10, 2));

            ParamInfo.Add((short)0x5B, new VehicleParameter(0x5B, "Hybrid Battery Pack Remaining Life", 1, "%", "%", false, true, true, 0x5B, string.Empty, 0, 100, 10, 2));

            ParamInfo.Add((short)0x5C, new VehicleParameter(0x5C, "Engine Oil Temperature", 1, "°F", "°C", false, true, true, 0x5C, string.Empty, -20, 200, 20, 2));

            ParamInfo.Add((short)0x5D, new VehicleParameter(0x5D, "Fuel Injection Timing", 2, "°", "°", false, true, true, 0x5D, string.Empty, -210, 302, 50, 2));

            ParamInfo.Add((short)0x5E, new VehicleParameter(0x5E, "Engine Fuel Rate", 2, "gal/hr", "L/h", false, true, true, 0x5E, string.Empty, 0, 2000, 200, 2));

            ParamInfo.Add((short)0x61, new VehicleParameter(0x61, "Driver's Demand Engine Percent Torque", 1, "%", "%", false, true, true, 0x61, string.Empty, -125, 130, 20, 0));

            ParamInfo.Add((short)0x62, new VehicleParameter(0x62, "Actual Engine Percent Torque", 1, "%", "%", false, true, true, 0x62, string.Empty, -125, 130, 20, 0));

            ParamInfo.Add((short)0x63, new VehicleParameter(0x63, "Engine Reference Torque", 2, "ft lb", "Nm", false, true, true, 0x63, string.Empty, 0, 30000, 200, 0));

            // These five keys are exactly what the 0x64 case in AddSupportedParametersForPid asks
            // for. Removing or renumbering any of them makes GetParamInfo create a default row
            // instead.
            ParamInfo.Add((short)0x64, new VehicleParameter(0x64, "Engine Percent Torque At Idle, Point 1", 1, "%", "%", false, true, true, 0x64, string.Empty, -125, 130, 20, 2));
            ParamInfo.Add((short)0x164, new VehicleParameter(0x164, "Engine Percent Torque At Point 2", 1, "%", "%", false, true, true, 0x64, string.Empty, -125, 130, 20, 2));
            ParamInfo.Add((short)0x264, new VehicleParameter(0x264, "Engine Percent Torque At Point 3", 1, "%", "%", false, true, true, 0x64, string.Empty, -125, 130, 20, 2));
            ParamInfo.Add((short)0x364, new VehicleParameter(0x364, "Engine Percent Torque At Point 4", 1, "%", "%", false, true, true, 0x64, string.Empty, -125, 130, 20, 2));
            ParamInfo.Add((short)0x464, new VehicleParameter(0x464, "Engine Percent Torque At Point 5", 1, "%", "%", false, true, true, 0x64, string.Empty, -125, 130, 20, 2));

            // 0x65 has no base row and no flag rows; its four status rows start at 0x165.
            // AddSupportedParametersForPid therefore creates a default row under 0x65 the first
            // time that PID is reported.
            ParamInfo.Add((short)0x165, new VehicleParameter(0x165, "Power Take Off (PTO) Status", 1, "NA", "NA", false, true, false, 0x65, string.Empty, 1, 2, 0, 0));
            ParamInfo.Add((short)0x265, new VehicleParameter(0x265, "Auto Trans Neutral Drive Status", 1, "NA", "NA", false, true, false, 0x65, string.Empty, 1, 2, 0, 0));
            ParamInfo.Add((short)0x365, new VehicleParameter(0x365, "Manual Trans Neutral Gear Status", 1, "NA", "NA", false, true, false, 0x65, string.Empty, 1, 2, 0, 0));
            ParamInfo.Add((short)0x465, new VehicleParameter(0x465, "Glow Plug Lamp Status", 1, "NA", "NA", false, true, false, 0x65, string.Empty, 1, 2, 0, 0));

            // The measured rows for 0x66 start at 0x266, right after the flag rows 0x66 and 0x166.
            // Key 0x266 is the Mass Air Flow Sensor A value, not a third flag row.
            ParamInfo.Add((short)0x266, new VehicleParameter(0x266, "Mass Air Flow Sensor A", 2, "g/s", "g/s", false, true, true, 0x66, string.Empty, 0, 2048, 200, 1));
            ParamInfo.Add((short)0x366, new VehicleParameter(0x366, "Mass Air Flow Sensor B", 2, "g/s", "g/s", false, true, true, 0x66, string.Empty, 0, 2048, 200, 1));

            // 0x67 has the same layout: the flag rows 0x67 and 0x167, then the two coolant
            // temperature rows at 0x267 and 0x367.
            ParamInfo.Add((short)0x267, new VehicleParameter(0x267, "Engine Coolant Temperature 1", 1, "°F", "°C", false, true, true, 0x67, string.Empty, -20, 200, 20, 2));
            ParamInfo.Add((short)0x367, new VehicleParameter(0x367, "Engine Coolant Temperature 2", 1, "°F", "°C", false, true, true, 0x67, string.Empty, -20, 200, 20, 2));

            // 0x68 has six flag rows, 0x68 to 0x568, so its six temperature rows take 0x668 to
            // 0xB68. Every key in this method stays below 0x1000, which fits a short.
            ParamInfo.Add((short)0x668, new VehicleParameter(0x668, "Intake Air Temperature Bank 1 Sensor 1", 1, "°F", "°C", false, true, true, 0x68, string.Empty, -20, 200, 20, 2));
            ParamInfo.Add((short)0x768, new VehicleParameter(0x768, "Intake Air Temperature Bank 1 Sensor 2", 1, "°F", "°C", false, true, true, 0x68, string.Empty, -20, 200, 20, 2));
            ParamInfo.Add((short)0x868, new VehicleParameter(0x868, "Intake Air Temperature Bank 1 Sensor 3", 1, "°F", "°C", false, true, true, 0x68, string.Empty, -20, 200, 20, 2));
            ParamInfo.Add((short)0x968, new VehicleParameter(0x968, "Intake Air Temperature Bank 2 Sensor 1", 1, "°F", "°C", false, true, true, 0x68, string.Empty, -20, 200, 20, 2));
            ParamInfo.Add((short)0xA68, new VehicleParameter(0xA68, "Intake Air Temperature Bank 2 Sensor 2", 1, "°F", "°C", false, true, true, 0x68, string.Empty, -20, 200, 20, 2));
            ParamInfo.Add((short)0xB68, new VehicleParameter(0xB68, "Intake Air Temperature Bank 2 Sensor 3", 1, "°F", "°C", false, true, true, 0x68, string.Empty, -20, 200, 20, 2));


            // 0x69 also has six flag rows, so its measured rows run from 0x669 to 0xB69. The two
            // error rows pass -100 to 100, like 0x2D.
            ParamInfo.Add((short)0x669, new VehicleParameter(0x669, "Commanded EGR A Duty Cycle/Position", 1, "%", "%", false, true, true, 0x69, string.Empty, 0, 100, 10, 2));
            ParamInfo.Add((short)0x769, new VehicleParameter(0x769, "Actual EGR A Duty Cycle/Position", 1, "%", "%", false, true, true, 0x69, string.Empty, 0, 100, 10, 2));
            ParamInfo.Add((short)0x869, new VehicleParameter(0x869, "EGR A Error", 1, "%", "%", false, true, true, 0x69, string.Empty, -100, 100, 20, 2));
            ParamInfo.Add((short)0x969, new VehicleParameter(0x969, "Commanded EGR B Duty Cycle/Position", 1, "%", "%", false, true, true, 0x69, string.Empty, 0, 100, 10, 2));
            ParamInfo.Add((short)0xA69, new VehicleParameter(0xA69, "Actual EGR B Duty Cycle/Position", 1, "%", "%", false, true, true, 0x69, string.Empty, 0, 100, 10, 2));
            ParamInfo.Add((short)0xB69, new VehicleParameter(0xB69, "EGR B Error", 1, "%", "%", false, true, true, 0x69, string.Empty, -100, 100, 20, 2));


            // 0x6A has four flag rows, 0x6A to 0x36A, so its measured rows take 0x46A to 0x76A.
            ParamInfo.Add((short)0x46A, new VehicleParameter(0x46A, "Commanded Intake Air Flow A Control", 1, "%", "%", false, true, true, 0x6A, string.Empty, 0, 100, 10, 2));
            ParamInfo.Add((short)0x56A, new VehicleParameter(0x56A, "Relative Intake Air Flow A Position", 1, "%", "%", false, true, true, 0x6A, string.Empty, 0, 100, 10, 2));
            ParamInfo.Add((short)0x66A, new VehicleParameter(0x66A, "Commanded Intake Air Flow B Control", 1, "%", "%", false, true, true, 0x6A, string.Empty, 0, 100, 10, 2));
            ParamInfo.Add((short)0x76A, new VehicleParameter(0x76A, "Relative Intake Air Flow B Position", 1, "%", "%", false, true, true, 0x6A, string.Empty, 0, 100, 10, 2));

            ParamInfo.Add((short)0x46B, new VehicleParameter(0x46B, "Exhaust Gas Recirculation Temperature Bank 1 Sensor 1", 1, "°F", "°C", false, true, true, 0x6B, string.Empty, -20, 200, 20, 2));
            ParamInfo.Add((short)0x56B, new VehicleParameter(0x56B, "Exhaust Gas Recirculation Temperature Bank 1 Sensor 2", 1, "°F", "°C", false, true, true, 0x6B, string.Empty, -20, 200, 20, 2));
            ParamInfo.Add((short)0x66B, new VehicleParameter(0x66B, "Exhaust Gas Recirculation Temperature Bank 2 Sensor 1", 1, "°F", "°C", false, true, true, 0x6B, string.Empty, -20, 200, 20, 2));
            ParamInfo.Add((short)0x76B, new VehicleParameter(0x76B, "Exhaust Gas Recirculation Temperature Bank 2 Sensor 2", 1, "°F", "°C", false, true, true, 0x6B, string.Empty, -20, 200, 20, 2));


            ParamInfo.Add((short)0x46C, new VehicleParameter(0x46C, "Commanded Throttle Actuator A Control", 1, "%", "%", false, true, true, 0x6C, string.Empty, 0, 100, 10, 2));
            ParamInfo.Add((short)0x56C, new VehicleParameter(0x56C, "Realative Throttle A Position", 1, "%", "%", false, true, true, 0x6C, string.Empty, 0, 100, 10, 2));
            ParamInfo.Add((short)0x66C, new VehicleParameter(0x66C, "Commanded Throttle Actuator B Control", 1, "%", "%", false, true, true, 0x6C, string.Empty, 0, 100, 10, 2));
            ParamInfo.Add((short)0x76C, new VehicleParameter(0x76C, "Realative Throttle B Position", 1, "%", "%", false, true, true, 0x6C, string.Empty, 0, 100, 10, 2));

            // 0x6D mixes pressures and temperatures in one group. The pressure rows pass 2 in the
            // third argument and an upper number of 100000, while the temperature rows pass 1 and
            // -20 to 200.
            ParamInfo.Add((short)0x66D, new VehicleParameter(0x66D, "Command Fuel Rail Pressure A", 2, "psi", "kpa", false, true, true, 0x6D, string.Empty, 0, 100000, 1000, 1));
            ParamInfo.Add((short)0x76D, new VehicleParameter(0x76D, "Fuel Rail Pressure A", 2, "psi", "kpa", false, true, true, 0x6D, string.Empty, 0, 100000, 1000, 1));
            ParamInfo.Add((short)0x86D, new VehicleParameter(0x86D, "Fuel Temperature A", 1, "°F", "°C", false, true, true, 0x6D, string.Empty, -20, 200, 20, 2));
            ParamInfo.Add((short)0x96D, new VehicleParameter(0x96D, "Command Fuel Rail Pressure B", 2, "psi", "kpa", false, true, true, 0x6D, string.Empty, 0, 100000, 1000, 1));
            ParamInfo.Add((short)0xA6D, new VehicleParameter(0xA6D, "Fuel Rail Pressure B", 2, "psi", "kpa", false, true, true, 0x6D, string.Empty, 0, 100000, 1000, 1));
            ParamInfo.Add((short)0xB6D, new VehicleParameter(0xB6D, "Fuel Temperature B", 1, "°F", "°C", false, true, true, 0x6D, string.Empty, -20, 200, 20, 2));

            ParamInfo.Add((short)0x46E, new VehicleParameter(0x46E, "Commanded Injection Control Pressure A", 2, "psi", "kpa", false, true, true, 0x6E, string.Empty, 0, 10000, 1000, 1));
            ParamInfo.Add((short)0x56E, new VehicleParameter(0x56E, "Injection Control Pressure A", 2, "psi", "kpa", false, true, true, 0x6E, string.Empty, 0, 10000, 1000, 1));
            ParamInfo.Add((short)0x66E, new VehicleParameter(0x66E, "Commanded Injection Control Pressure B", 2, "psi", "kpa", false, true, true, 0x6E, string.Empty, 0, 10000, 1000, 1));
            ParamInfo.Add((short)0x76E, new VehicleParameter(0x76E, "Injection Control Pressure B", 2, "psi", "kpa", false, true, true, 0x6E, string.Empty, 0, 10000, 100, 1));

            // 0x6F has two flag rows, so its measured rows start at 0x26F.
            ParamInfo.Add((short)0x26F, new VehicleParameter(0x26F, "Turbocharger Compressor Inlet Pressure Sensor A", 1, "psi", "kpa", false, true, true, 0x6F, string.Empty, 0, 255, 20, 2));
            ParamInfo.Add((short)0x36F, new VehicleParameter(0x36F, "Turbocharger Compressor Inlet Pressure Sensor B", 1, "psi", "kpa", false, true, true, 0x6F, string.Empty, 0, 255, 20, 2));

            // The four boost pressure rows take 0x670 to 0x970. The group ends with two status
            // rows, 0xA70 and 0xB70, whose last flag is false and whose trailing numbers are 1, 3,
            // 0, 0.
            ParamInfo.Add((short)0x670, new VehicleParameter(0x670, "Commanded Boost Pressure A", 2, "psi", "kpa", false, true, true, 0x70, string.Empty, 0, 2048, 50, 1));
            ParamInfo.Add((short)0x770, new VehicleParameter(0x770, "Boost Pressure Sensor A", 2, "psi", "kpa", false, true, true, 0x70, string.Empty, 0, 2048, 50, 1));
            ParamInfo.Add((short)0x870, new VehicleParameter(0x870, "Commanded Boost Pressure B", 2, "psi", "kpa", false, true, true, 0x70, string.Empty, 0, 2048, 50, 1));
            ParamInfo.Add((short)0x970, new VehicleParameter(0x970, "Boost Pressure Sensor B", 2, "psi", "kpa", false, true, true, 0x70, string.Empty, 0, 2048, 50, 1));
            ParamInfo.Add((short)0xA70, new VehicleParameter(0xA70, "Boost Pressure A Control Status", 1, "NA", "NA", false, true, false, 0x70, string.Empty, 1, 3, 0, 0));
            ParamInfo.Add((short)0xB70, new VehicleParameter(0xB70, "Boost Pressure B Control Status", 1, "NA", "NA", false, true, false, 0x70, string.Empty, 1, 3, 0, 0));


            ParamInfo.Add((short)0x671, new VehicleParameter(0x671, "Commanded VGT A Position", 1, "%", "%", false, true, true, 0x71, string.Empty, 0, 100, 10, 2));
            ParamInfo.Add((short)0x771, new VehicleParameter(0x771, "VGT A Position", 1, "%", "%", false, true, true, 0x71, string.Empty, 0, 100, 10, 2));
            ParamInfo.Add((short)0x871, new VehicleParameter(0x871, "Commanded VGT B Position", 1, "%", "%", false, true, true, 0x71, string.Empty, 0, 100, 10, 2));
            ParamInfo.Add((short)0x971, new VehicleParameter(0x971, "VGT B Position", 1, "%", "%", false, true, true, 0x71, string.Empty, 0, 100, 10, 2));
            // The VGT group ends the same way as the boost group, with status rows at 0xA71 and
            // 0xB71 after four percentage rows.
            ParamInfo.Add((short)0xA71, new VehicleParameter(0xA71, "VGT A Control Status", 1, "NA", "NA", false, true, false, 0x71, string.Empty, 1, 3, 0, 0));
            ParamInfo.Add((short)0xB71, new VehicleParameter(0xB71, "VGT B Control Status", 1, "NA", "NA", false, true, false, 0x71, string.Empty, 1, 3, 0, 0));

            ParamInfo.Add((short)0x472, new VehicleParameter(0x472, "Commanded Wastegate A Position", 1, "%", "%", false, true, true, 0x72, string.Empty, 0, 100, 10, 2));
            ParamInfo.Add((short)0x572, new VehicleParameter(0x572, "Wastegate A Position", 1, "%", "%", false, true, true, 0x72, string.Empty, 0, 100, 10, 2));
            ParamInfo.Add((short)0x672, new VehicleParameter(0x672, "Commanded Wastegate B Position", 1, "%", "%", false, true, true, 0x72, string.Empty, 0, 100, 10, 2));
            ParamInfo.Add((short)0x772, new VehicleParameter(0x772, "Wastegate B Position", 1, "%", "%", false, true, true, 0x72, string.Empty, 0, 100, 10, 2));

            // 0x73 has two flag rows, so the exhaust pressure rows sit at 0x273 and 0x373.
            ParamInfo.Add((short)0x273, new VehicleParameter(0x273, "Exhaust Pressure Sensor Bank 1", 2, "psi", "kpa", false, true, true, 0x73, string.Empty, 0, 400, 50, 3));
            ParamInfo.Add((short)0x373, new VehicleParameter(0x373, "Exhaust Pressure Sensor Bank 2", 2, "psi", "kpa", false, true, true, 0x73, string.Empty, 0, 400, 50, 3));

            ParamInfo.Add((short)0x274, new VehicleParameter(0x274, "Turbocharger A RPM", 2, "rpm", "rpm", false, true, true, 0x74, string.Empty, 0, 8500, 1000, 0));
            ParamInfo.Add((short)0x374, new VehicleParameter(0x374, "Turbocharger B RPM", 2, "rpm", "rpm", false, true, true, 0x74, string.Empty, 0, 8500, 1000, 0));

            // In the turbo temperature groups, the compressor rows pass 1 with an upper number of
            // 200, while the turbine rows pass 2 with 800.
            ParamInfo.Add((short)0x475, new VehicleParameter(0x475, "Turbo A Compressor Inlet Temperature", 1, "°F", "°C", false, true, true, 0x75, string.Empty, -20, 200, 40, 2));
            ParamInfo.Add((short)0x575, new VehicleParameter(0x575, "Turbo A Compressor Outlet Temperature", 1, "°F", "°C", false, true, true, 0x75, string.Empty, -20, 200, 40, 2));
            ParamInfo.Add((short)0x675, new VehicleParameter(0x675, "Turbo A Turbine Inlet Temperature", 2, "°F", "°C", false, true, true, 0x75, string.Empty, -20, 800, 40, 2));
            ParamInfo.Add((short)0x775, new VehicleParameter(0x775, "Turbo A Turbine Outlet Temperature", 2, "°F", "°C", false, true, true, 0x75, string.Empty, -20, 800, 40, 2));

            ParamInfo.Add((short)0x476, new VehicleParameter(0x476, "Turbo B Compressor Inlet Temperature", 1, "°F", "°C", false, true, true, 0x76, string.Empty, -20, 200, 40, 2));
            ParamInfo.Add((short)0x576, new VehicleParameter(0x576, "Turbo B Compressor Outlet Temperature", 1, "°F", "°C", false, true, true, 0x76, string.Empty, -20, 200, 40, 2));
            ParamInfo.Add((short)0x676, new VehicleParameter(0x676, "Turbo B Turbine Inlet Temperature", 2, "°F", "°C", false, true, true, 0x76, string.Empty, -20, 800, 40, 2));
            ParamInfo.Add((short)0x776, new VehicleParameter(0x776, "Turbo B Turbine Outlet Temperature", 2, "°F", "°C", false, true, true, 0x76, string.Empty, -20, 800, 40, 2));

            ParamInfo.Add((short)0x477, new VehicleParameter(0x477, "Charge Air Cooler Temperature Bank 1 Sensor 1", 1, "°F", "°C", false, true, true, 0x77, string.Empty, -20, 200, 40, 2));
            ParamInfo.Add((short)0x577, new VehicleParameter(0x577, "Charge Air Cooler Temperature Bank 1 Sensor 2", 1, "°F", "°C", false, true, true, 0x77, string.Empty, -20, 200, 40, 2));
            ParamInfo.Add((short)0x677, new VehicleParameter(0x677, "Charge Air Cooler Temperature Bank 2 Sensor 1", 1, "°F", "°C", false, true, true, 0x77, string.Empty, -20, 200, 40, 2));
            ParamInfo.Add((short)0x777, new VehicleParameter(0x777, "Charge Air Cooler Temperature Bank 2 Sensor 2", 1, "°F", "°C", false, true, true, 0x77, string.Empty, -20, 200, 40, 2));

            ParamInfo.Add((short)0x478, new VehicleParameter(0x478, "Exhaust Gas Temperature Bank 1 Sensor 1", 2, "°F", "°C", false, true, true, 0x78, string.Empty, -20, 800, 40, 2));
            ParamInfo.Add((short)0x578, new VehicleParameter(0x578, "Exhaust Gas Temperature Bank 1 Sensor 2", 2, "°F", "°C", false, true, true, 0x78, string.Empty, -20, 800, 40, 2));
            ParamInfo.Add((short)0x678, new VehicleParameter(0x678, "Exhaust Gas Temperature Bank 1 Sensor 3", 2, "°F", "°C", false, true, true, 0x78, string.Empty, -20, 800, 40, 2));
            ParamInfo.Add((short)0x778, new VehicleParameter(0x778, "Exhaust Gas Temperature Bank 1 Sensor 4", 2, "°F", "°C", false, true, true, 0x78, string.Empty, -20, 800, 40, 2));
            ParamInfo.Add((short)0x479, new VehicleParameter(0x479, "Exhaust Gas Temperature Bank 2 Sensor 1", 2, "°F", "°C", false, true, true, 0x79, string.Empty, -20, 800, 40, 2));
            ParamInfo.Add((short)0x579, new VehicleParameter(0x579, "Exhaust Gas Temperature Bank 2 Sensor 2", 2, "°F", "°C", false, true, true, 0x79, string.Empty, -20, 800, 40, 2));
            ParamInfo.Add((short)0x679, new VehicleParameter(0x679, "Exhaust Gas Temperature Bank 2 Sensor 3", 2, "°F", "°C", false, true, true, 0x79, string.Empty, -20, 800, 40, 2));
            ParamInfo.Add((short)0x779, new VehicleParameter(0x779, "Exhaust Gas Temperature Bank 2 Sensor 4", 2, "°F", "°C", false, true, true, 0x79, string.Empty, -20, 800, 40, 2));

            // The delta pressure rows span -328 to 328, while the inlet and outlet rows span 0 to
            // 655.
            ParamInfo.Add((short)0x37A, new VehicleParameter(0x37A, "Diesel Particulate Filter Bank 1 Delta Pressure", 2, "psi", "kpa", false, true, true, 0x7A, string.Empty, -328, 328, 50, 1));
            ParamInfo.Add((short)0x47A, new VehicleParameter(0x47A, "Diesel Particulate Filter Bank 1 Inlet Pressure", 2, "psi", "kpa", false, true, true, 0x7A, string.Empty, 0, 655, 50, 1));
            ParamInfo.Add((short)0x57A, new VehicleParameter(0x57A, "Diesel Particulate Filter Bank 1 Outlet Pressure", 2, "psi", "kpa", false, true, true, 0x7A, string.Empty, 0, 655, 50, 1));
            ParamInfo.Add((short)0x37B, new VehicleParameter(0x37B, "Diesel Particulate Filter Bank 2 Delta Pressure", 2, "psi", "kpa", false, true, true, 0x7B, string.Empty, -328, 328, 50, 1));
            ParamInfo.Add((short)0x47B, new VehicleParameter(0x47B, "Diesel Particulate Filter Bank 2 Inlet Pressure", 2, "psi", "kpa", false, true, true, 0x7B, string.Empty, 0, 655, 50, 1));
            ParamInfo.Add((short)0x57B, new VehicleParameter(0x57B, "Diesel Particulate Filter Bank 2 Outlet Pressure", 2, "psi", "kpa", false, true, true, 0x7B, string.Empty, 0, 655, 50, 1));

            ParamInfo.Add((short)0x47C, new VehicleParameter(0x47C, "Diesel Particulate Filter Bank 1 Inlet Temperature", 2, "°F", "°C", false, true, true, 0x7C, string.Empty, -20, 800, 50, 1));
            ParamInfo.Add((short)0x57C, new VehicleParameter(0x57C, "Diesel Particulate Filter Bank 1 Outlet Temperature", 2, "°F", "°C", false, true, true, 0x7C, string.Empty, -20, 800, 50, 1));
            ParamInfo.Add((short)0x67C, new VehicleParameter(0x67C, "Diesel Particulate Filter Bank 2 Inlet Temperature", 2, "°F", "°C", false, true, true, 0x7C, string.Empty, -20, 800, 50, 1));
            ParamInfo.Add((short)0x77C, new VehicleParameter(0x77C, "Diesel Particulate Filter Bank 2 Outlet Temperature", 2, "°F", "°C", false, true, true, 0x7C, string.Empty, -20, 800, 50, 1));

            // 0x7D and 0x7E are status rows stored under their own keys with no flag rows, so the
            // default case of AddSupportedParametersForPid returns these rows directly.
            ParamInfo.Add((short)0x7D, new VehicleParameter(0x7D, "NOx NTE Control Area Status", 1, "NA", "NA", false, true, false, 0x7D, string.Empty, 1, 4, 0, 0));
            ParamInfo.Add((short)0x7E, new VehicleParameter(0x7E, "PM NTE Control Area Status", 1, "NA", "NA", false, true, false, 0x7E, string.Empty, 1, 4, 0, 0));

            // The run-time counters pass 4 in the third argument and uint.MaxValue, the largest
            // 32-bit unsigned value, as the upper trailing number. 0x785 in the 0x85 group has the
            // same shape.
            ParamInfo.Add((short)0x37F, new VehicleParameter(0x37F, "Total Engine Run Time", 4, "sec", "sec", false, true, true, 0x7F, string.Empty, 0, uint.MaxValue, 3600, 0));
            ParamInfo.Add((short)0x47F, new VehicleParameter(0x47F, "Total Idle Run Time", 4, "sec", "sec", false, true, true, 0x7F, string.Empty, 0, uint.MaxValue, 3600, 0));
            ParamInfo.Add((short)0x57F, new VehicleParameter(0x57F, "Total Run Time With PTO Active", 4, "sec", "sec", false, true, true, 0x7F, string.Empty, 0, uint.MaxValue, 3600, 0));

            ParamInfo.Add((short)0x581, new VehicleParameter(0x581, "Total Run Time With EI-AECD #1 Active", 4, "sec", "sec", false, true, true, 0x81, string.Empty, 0, uint.MaxValue, 3600, 0));
            ParamInfo.Add((short)0x681, new VehicleParameter(0x681, "Total Run Time With EI-AECD #2 Active", 4, "sec", "sec", false, true, true, 0x81, string.Empty, 0, uint.MaxValue, 3600, 0));
            ParamInfo.Add((short)0x781, new VehicleParameter(0x781, "Total Run Time With EI-AECD #3 Active", 4, "sec", "sec", false, true, true, 0x81, string.Empty, 0, uint.MaxValue, 3600, 0));
            ParamInfo.Add((short)0x881, new VehicleParameter(0x881, "Total Run Time With EI-AECD #4 Active", 4, "sec", "sec", false, true, true, 0x81, string.Empty, 0, uint.MaxValue, 3600, 0));
            ParamInfo.Add((short)0x981, new VehicleParameter(0x981, "Total Run Time With EI-AECD #5 Active", 4, "sec", "sec", false, true, true, 0x81, string.Empty, 0, uint.MaxValue, 3600, 0));

            ParamInfo.Add((short)0x582, new VehicleParameter(0x582, "Total Run Time With EI-AECD #6 Active", 4, "sec", "sec", false, true, true, 0x82, string.Empty, 0, uint.MaxValue, 3600, 0));
            ParamInfo.Add((short)0x682, new VehicleParameter(0x682, "Total Run Time With EI-AECD #7 Active", 4, "sec", "sec", false, true, true, 0x82, string.Empty, 0, uint.MaxValue, 3600, 0));
            ParamInfo.Add((short)0x782, new VehicleParameter(0x782, "Total Run Time With EI-AECD #8 Active", 4, "sec", "sec", false, true, true, 0x82, string.Empty, 0, uint.MaxValue, 3600, 0));
            ParamInfo.Add((short)0x882, new VehicleParameter(0x882, "Total Run Time With EI-AECD #9 Active", 4, "sec", "sec", false, true, true, 0x82, string.Empty, 0, uint.MaxValue, 3600, 0));
            ParamInfo.Add((short)0x982, new VehicleParameter(0x982, "Total Run Time With EI-AECD #10 Active", 4, "sec", "sec", false, true, true, 0x82, string.Empty, 0, uint.MaxValue, 3600, 0));

            // 0x83 has two flag rows, so the NOx concentration rows start at 0x283.
            ParamInfo.Add((short)0x283, new VehicleParameter(0x283, "NOx Sensor Concentration Bank 1 Sensor 1", 2, "ppm", "ppm", false, true, true, 0x83, string.Empty, 0, 8000, 200, 0));
            ParamInfo.Add((short)0x383, new VehicleParameter(0x383, "NOx Sensor Concentration Bank 2 Sensor 1", 2, "ppm", "ppm", false, true, true, 0x83, string.Empty, 0, 8000, 200, 0));

            // 0x84 is stored under its own key as a measured row with no flag rows, unlike its
            // neighbours 0x83 and 0x85.
            ParamInfo.Add((short)0x84, new VehicleParameter(0x84, "Manifold Surface Temperature", 1, "°F", "°C", false, true, true, 0x84, string.Empty, -20, 200, 40, 2));

            ParamInfo.Add((short)0x485, new VehicleParameter(0x485, "Average Reagent Consumption", 2, "gal/hr", "L/h", false, true, true, 0x85, string.Empty, 0, 328, 50, 2));
            ParamInfo.Add((short)0x585, new VehicleParameter(0x585, "Average Demanded Reagent Consumption", 2, "gal/hr", "L/h", false, true, true, 0x85, string.Empty, 0, 328, 50, 2));
            ParamInfo.Add((short)0x685, new VehicleParameter(0x685, "Reagent Tank Level", 1, "%", "%", false, true, true, 0x85, string.Empty, 0, 100, 20, 2));
            // 0x85 has four flag rows, 0x85 to 0x385, so its measured rows take 0x485 to 0x785.
            // The group mixes two-byte rates, a one-byte level and a four-byte counter.
            ParamInfo.Add((short)0x785, new VehicleParameter(0x785, "Total Run Time by the Engine While NOx Warning Mode is Activated", 4, "sec", "sec", false, true, true, 0x85, string.Empty, 0, uint.MaxValue, 3600, 0));

            // These rows pair mg/ft³ with mg/m³ and start at 0x286, after the two flag rows for
            // 0x86.
            ParamInfo.Add((short)0x286, new VehicleParameter(0x286, "PM Sensor Mass Concentration Bank 1 Sensor 1", 2, "mg/ft³", "mg/m³", false, true, true, 0x86, string.Empty, 0, 820, 100, 2));
            ParamInfo.Add((short)0x386, new VehicleParameter(0x386, "PM Sensor Mass Concentration Bank 2 Sensor 1", 2, "mg/ft³", "mg/m³", false, true, true, 0x86, string.Empty, 0, 820, 100, 2));

            // In the last group, 0x87, the two measured rows sit at 0x287 and 0x387, after the
            // flag rows 0x87 and 0x187. A row added after these needs a key not used anywhere
            // above, or its Add throws during type initialization.
            ParamInfo.Add((short)0x287, new VehicleParameter(0x287, "Intake Manifold Absolute Pressure A", 2, "psi", "kpa", false, true, true, 0x87, string.Empty, 0, 2048, 50, 1));
            ParamInfo.Add((short)0x387, new VehicleParameter(0x387, "Intake Manifold Absolute Pressure B", 2, "psi", "kpa", false, true, true, 0x87, string.Empty, 0, 2048, 50, 1));
        }
    }
}
