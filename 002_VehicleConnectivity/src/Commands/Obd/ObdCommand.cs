/*
 * Decodes OBD diagnostic responses into typed vehicle values, and builds the request bytes for
 * them. A command is built from a mode, a parameter and an optional sub-function; InitCommand then
 * encodes the request and sets StartDataIndex, the index of the first data byte in each response.
 * After responses arrive in RespMsgs, ParseResult runs ParseResultForCommand. That method merges
 * or filters the messages, flags no-response or negative-response cases, and then dispatches on
 * mode and DidNumber to one parser that stores its result in VehParameter.ParameterData. The
 * static scaling maxima are shared by all instances: PID 0x4F and 0x50 responses fill them, and
 * later MAF, manifold pressure, equivalence ratio and wide-range O2 decodes read them.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;

using VehicleConnectivity.Beltevo;
using VehicleConnectivity.Defines;
using VehicleConnectivity.DiagLayer;
using VehicleConnectivity.Util;

namespace VehicleConnectivity.Commands.Obd
{
    /// <summary>
    /// One command class covers every supported OBD parameter. Each Parse* helper reads bytes at
    /// fixed offsets from StartDataIndex, mostly in RespMsgs[0], so the dispatch switch must only
    /// call a helper once the responses are known to hold enough bytes.
    /// </summary>
    public class ObdCommand : Command
    {
        protected ILogger logger;

        /// <summary>
        /// The maxima are static, so a 0x4F or 0x50 response decoded by one command changes the
        /// scaling used by every later command. A value of 0 means "not reported", and each
        /// consumer then falls back to its built-in default.
        /// </summary>
        protected static float EquivalenceRatioMax { get; set; }
        protected static float O2SensorVoltageMax { get; set; }
        protected static float O2SensorCurrentMax { get; set; }
        protected static float ManifoldABS_PressureMax { get; set; }
        protected static float MAFSensorMax { get; set; }

        /// <summary>
        /// Resets all five shared maxima to 0, which returns every consumer to its default scaling.
        /// Call it when a different vehicle or session starts, so maxima from a previous ECU are
        /// not reused.
        /// </summary>
        public static void ClearExternalTestEquipmentConfigurationParameters()
        {
            EquivalenceRatioMax = 0;
            O2SensorVoltageMax = 0;
            O2SensorCurrentMax = 0;
            ManifoldABS_PressureMax = 0;
            MAFSensorMax = 0;
        }
        
        /// <summary>
        /// Runs once per process before first use, so the shared maxima start at 0 and the default
        /// scalings apply until PID 0x4F or 0x50 is parsed.
        /// </summary>
        static ObdCommand()
        {
            ClearExternalTestEquipmentConfigurationParameters();
        }

        /// <summary>
        /// Resolves the parameter description from a numeric PID, then builds the request. Imperial
        /// output is forced on, so every unit conversion guarded by IsImperialUnits runs unless
        /// something later clears the flag.
        /// </summary>
        public ObdCommand(byte inMode, short inParam, bool isCanProtocol, byte? subFunction = null, ILogger _logger = null)
            : base(inMode, isCanProtocol, subFunction)
        {
            logger = _logger;

            // The returned parameter object supplies PidNumber for the request byte and DidNumber
            // for the parse dispatch.
            VehParameter = ObdParameters.GetParamInfo(inParam);
            VehParameter.IsImperialUnits = true;

            InitCommand(VehParameter);
        }

        /// <summary>
        /// Takes an already-built parameter instead of looking one up. As in the other constructor,
        /// it forces imperial units before InitCommand reads the parameter.
        /// </summary>
        public ObdCommand(byte inMode, VehicleParameter parameter, bool isCanProtocol, byte? subFunction = null, ILogger _logger = null)
            : base(inMode, isCanProtocol, subFunction)
        {
            logger = _logger;

            VehParameter = parameter;
            VehParameter.IsImperialUnits = true;

            InitCommand(VehParameter);
        }

        /// <summary>
        /// Encodes the request as lowercase two-digit hex: mode, then the low byte of the PID, then
        /// the sub-function when there is one. Mode 1 with PID 0x0C gives "010c", and a
        /// sub-function 0x05 would give "010c05". The sub-function adds one echoed byte to the
        /// response, which moves the first data byte from index 2 to 3.
        /// </summary>
        protected void InitCommand(VehicleParameter parameter)
        {
            if (SubFunction == null)
            {
                StartDataIndex = 2; // mode, PID, data... STARTING index of the "data" indicies

                // Casting to byte keeps only the low 8 bits of PidNumber. This is the value
                // reading VehParameter, which both constructors set before this call.
                Request = new BELTEVO_Msg(string.Format("{0:x2}{1:x2}", Mode, (byte)VehParameter.PidNumber));
            }
            else
            {
                StartDataIndex = 3;
                Request = new BELTEVO_Msg(string.Format("{0:x2}{1:x2}{2:x2}", Mode, (byte)VehParameter.PidNumber, SubFunction.Value));
            }
        }

        /// <summary>
        /// Maps the outcome flags to an error code. NoResp is checked first, so a command with both
        /// flags set reports no response. ERR_FAILED is only the initial value, because one of the
        /// three branches always overwrites it.
        /// </summary>
        public override int ParseResult()
        {
            int ret = Error.ERR_FAILED.Code;

            // Must run before the flags are read, because it resets NoResp and NegativeResp and
            // then sets them from the current RespMsgs.
            ParseResultForCommand();

            if (NoResp)
                ret = Error.ERR_NO_RESP_ECU.Code;
            else if (NegativeResp)
                ret = Error.ERR_NEG_RESP.Code;
            else
                ret = Error.SUCCESS.Code;

            return ret;
        }

        /// <summary>
        /// In mode 1, discovery PIDs, PIDs 0x01 and 0x41, and PIDs 0x21 and 0x30 get 0, while every
        /// other mode 1 PID gets 1. Every other mode gets 0. ParseResultForCommand calls this only
        /// while NumExpectedResponses is still -1.
        /// </summary>
        protected void SetNumExpectedResponses(short pidNum)
        {
            if (Mode == 0x01)
            {
                // IsDiscoveryPID also returns true for 0x13 and 0x1D, so those two get 0 here as
                // well.
                if (IsDiscoveryPID(pidNum) || (pidNum == 0x01) || (pidNum == 0x41))
                {
                    NumExpectedResponses = 0;
                }
                else
                {   
                    switch (pidNum) {                     
                        case (0x21):
                        case (0x30):
                            NumExpectedResponses = 0;
                            break;
                        default:
                            NumExpectedResponses = 1;
                            break;
                    }
                }
                return;
            }
            NumExpectedResponses = 0;
        }

        /// <summary>
        /// Returns true for the supported-PID range bases 0x00, 0x20, 0x40, 0x60, 0x80 and 0xA0,
        /// and also for 0x13 and 0x1D. Only SetNumExpectedResponses uses the result inside this
        /// class.
        /// </summary>
        public static bool IsDiscoveryPID(int pidNum)
        {
            bool ret = false;
            switch (pidNum)
            {
                case 0x00:
                case 0x13:
                case 0x1D:
                case 0x20:
                case 0x40:
                case 0x60:
                case 0x80:
                case 0xA0:
                    ret = true;
                    break;
                default:
                    ret = false;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Returns true for exactly the DidNumbers whose dispatch branch stores a string (fuel
        /// system status, secondary air, aux input, fuel type, and the second fuel system via
        /// 0x103). Callers can use it to tell text results from numeric ones.
        /// </summary>
        public bool IsSevParameter()
        {
            bool ret = false;
            switch (VehParameter.DidNumber)
            {
                case (0x03):
                case (0x12):
                case (0x1E):
                case (0x51):
                case (0x103):
                    ret = true;
                    break;
                default:
                    ret = false;
                    break;
            }
            return ret;
        }

        //PID $4F – Supporting Information
        protected void ParseTestEquipmentConfigParam1()
        {
            // Needs at least four data bytes; shorter responses leave the shared maxima unchanged.
            // Each byte is stored unscaled: byte 0 as the equivalence ratio max, byte 1 as the O2
            // voltage max, byte 2 as the O2 current max, byte 3 as the manifold pressure max.
            if (RespMsgs[0].MsgData.Length > StartDataIndex + 3)
            {
                // Save these values to later use in calculation of the MAF
                EquivalenceRatioMax = RespMsgs[0].MsgData[StartDataIndex];
                O2SensorVoltageMax = RespMsgs[0].MsgData[StartDataIndex + 1];
                O2SensorCurrentMax = RespMsgs[0].MsgData[StartDataIndex + 2];
                ManifoldABS_PressureMax = RespMsgs[0].MsgData[StartDataIndex + 3];
            }
        }

        //PID $50 – Supporting Information
        protected void ParseTestEquipmentConfigParam2()
        {
            // Save these values to later use in calculation of the MAF
            MAFSensorMax = RespMsgs[0].MsgData[StartDataIndex];            
        }
        
        /// <summary>
        /// Builds a 32-bit bitmap from the four data bytes of each response and ORs the bitmaps, so
        /// a PID counts if any ECU reports it. Each set bit is turned into a PID number relative to
        /// the base PID being queried. An empty RespMsgs gives an empty list.
        /// </summary>
        protected List<short> ParseSupportedPIDs()
        {
            uint supportedPIDs = 0;
            List<short> PIDs = new List<short>();

            if (RespMsgs.Count == 0)
            {
                return PIDs;
            }
            
            // The base is the queried PID, so bit positions are relative to it: a 0x20 query
            // reports PIDs 0x21 to 0x40.
            short startIndex = VehParameter.PidNumber;

            foreach (BELTEVO_Msg msg in RespMsgs)
            {
                // The loop stops at the first message with fewer than four data bytes, so any
                // messages after it are ignored.
                if ((msg.MsgData.Length < 4 + StartDataIndex))
                {
                    break;
                }

                // BitConverter reads in host byte order, which is little-endian on common
                // platforms, so the bytes are reversed first to read the big-endian bitmap. The
                // reversal changes msg.MsgData in place; a second call on the same messages would
                // reverse them back.
                System.Array.Reverse(msg.MsgData, StartDataIndex, 4);
                uint temp = BitConverter.ToUInt32(msg.MsgData, StartDataIndex);

                supportedPIDs |= temp;
            }

            // Walks all 32 bits of the bitmap.
            for (int x = 0; x < 0x20; x++)
            {
                uint mask = (uint)Math.Pow(2, x);
                if ((supportedPIDs & mask) == mask)
                {
                    // Bit x maps to base + 32 - x, so the top bit of the first data byte is the
                    // first PID after the base. For a 0x00 query, data 80 00 00 01 gives bits 31
                    // and 0, which map to PIDs 0x01 and 0x20.
                    short foundPID = (short)(startIndex + (32 - x));
                    PIDs.Add(foundPID);
                }
            }

            return PIDs;
        }
        
        /// <summary>
        /// Always returns 0. The response bytes are not read.
        /// </summary>
        protected int ParseO2SensorLocations()
        {
            int locations = 0;

            return locations;
        }

        /// <summary>
        /// Each count is 5 mV: raw 0x64 (100) gives 0.5 V and 0xFF gives 1.275 V. Only the first
        /// data byte is read.
        /// </summary>
        protected float ParseO2SensorVoltageCommand()
        {
            float voltage = RespMsgs[0].MsgData[StartDataIndex];
            voltage = (voltage / 200);
            
            return voltage;
        }

        /// <summary>
        /// Reads the third and fourth data bytes as the voltage. The first two bytes belong to the
        /// equivalence ratio, which this method does not decode.
        /// </summary>
        protected float ParseWideRangeO2SensorVoltageCommand()
        {
            float airFuelEquivalenceRatio = 0;
            float o2SensorVoltageMax = 0;
            float voltageFactor = 65535; // 0xFFFF

            // For PIDs 24 and 34
            // Maximum values for Lambda = 2, voltage = 8V, Current = 128mA 
            if (O2SensorVoltageMax == 0)
            {
                // 0 means PID 0x4F has not reported a voltage max, so the fixed default of 8 is
                // used as the scale.
                o2SensorVoltageMax = 8;
            }
            else 
            {
                o2SensorVoltageMax = O2SensorVoltageMax;
            }

            // Passes the two bytes, the chosen maximum and the 0xFFFF divisor to the shared
            // two-byte linear conversion, with no offset.
            airFuelEquivalenceRatio = Conversion.ParseTwoByteScaledLinear(
                RespMsgs[0].MsgData[StartDataIndex + 2], 
                RespMsgs[0].MsgData[StartDataIndex + 3],
                o2SensorVoltageMax,
                voltageFactor, 
                0);

            return airFuelEquivalenceRatio;
        }

        /// <summary>
        /// Decodes the current from the third and fourth data bytes, scaled by the 0x4F current max
        /// or a default of 128. A fixed offset is then subtracted so that the encoding becomes
        /// signed.
        /// </summary>
        protected float ParseWideRangeO2SensorCurrentCommand()
        {
            float o2SensorCurrent = 0; // mA
            float o2SensorCurrentMax = 0;
            // The divisor is 32768 rather than 65535, so half of the 16-bit range spans the full
            // maximum on each side of zero.
            float currentFactor = 32768; // 0x7FFF - Signed Value
            
            if (O2SensorCurrentMax == 0)
            {
                o2SensorCurrentMax = 128;
            }
            else 
            { 
                o2SensorCurrentMax = O2SensorCurrentMax; 
            }

            // Reads the raw pair as if it were unsigned.
            o2SensorCurrent = Conversion.ParseTwoByteScaledLinear(
                RespMsgs[0].MsgData[StartDataIndex + 2],
                RespMsgs[0].MsgData[StartDataIndex + 3],
                o2SensorCurrentMax,
                currentFactor, 
                0);

            // Subtracts the converted value of the pair 0x80, 0x00 under the same scaling, so a
            // raw reading of 0x8000 returns 0. Readings below 0x8000 come out negative and
            // readings above it come out positive.
            o2SensorCurrent -= Conversion.ParseTwoByteScaledLinear(
                128,
                0,
                o2SensorCurrentMax,
                currentFactor, 
                0);

            return o2SensorCurrent;  // (mA)
        }
        
        /// <summary>
        /// Builds the VIN from mode 9 PID 2 frames using each message's hex string. Every frame
        /// must start with "49", then "02", then a counter equal to its 1-based position; otherwise
        /// the method returns null. An empty RespMsgs returns an empty string.
        /// </summary>
        protected string ParseObdVINLookUpCommand()
        {
            StringBuilder sb = new StringBuilder();

            // Returning "" here, rather than null, lets callers tell "no frames" apart from
            // "frames out of order".
            if (RespMsgs.Count == 0)
            { 
                return "";
            }

            int responseFrameCounter = 0;

            foreach (BELTEVO_Msg Msg in RespMsgs)
            {
                responseFrameCounter++;

                int pduCounter = 0;
                // Steps through the hex string two characters at a time, so each pair is one byte
                // and pduCounter is that byte's position within the frame.
                for (int i = 0; i + 2 <= Msg.MsgDataString.Length; i = i + 2)
                {
                    string hex = Msg.MsgDataString.Substring(i, 2);

                    switch (pduCounter++)
                    {
                        case 0: // Reply Mode = 49
                            if (!hex.Equals("49", StringComparison.OrdinalIgnoreCase))
                            {
                                return null;
                            }
                            break;
                        case 1: // Reply PID = 02
                            if (!hex.Equals("02", StringComparison.OrdinalIgnoreCase))
                            {
                                return null;
                            }
                            break;
                        case 2: // Message Counter
                            // The counter pair is parsed as a decimal number. The first frame must
                            // read "01", the second "02", and so on; a non-numeric pair throws.
                            if (int.Parse(hex) != responseFrameCounter)
                            {
                                return null;
                            }
                            break;
                        default: // data
                            // 00 bytes are treated as padding and skipped. Every other byte is
                            // turned from hex into one character, so 0x31 becomes "1".
                            if (!hex.Equals("00", StringComparison.OrdinalIgnoreCase))
                            {
                                sb.Append(Convert.ToChar(int.Parse(hex, System.Globalization.NumberStyles.HexNumber)));
                            }
                            break;
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// The raw byte is kPa, one per count, so 0x65 is 101 kPa before the PSI conversion.
        /// </summary>
        protected float ParseBarometricPressureObdCommand()
        {            
            float pressure = RespMsgs[0].MsgData[StartDataIndex];

            // Imperial is PSI
            if (VehParameter.IsImperialUnits)
            {
                pressure = Conversion.GetImperialPressureFromkPaToPSI(pressure);
            }

            return pressure;
        }

        /// <summary>
        /// Without a 0x4F maximum the byte is read directly as kPa. With one, the byte is rescaled
        /// so that 255 maps to ten times the reported maximum.
        /// </summary>
        protected float ParseIntakeManifoldABS_Pressure()
        {
            float pressure = 0;

            if (ManifoldABS_PressureMax == 0)
            {
                pressure = RespMsgs[0].MsgData[StartDataIndex];
            }
            else
            {
                // The 0x4F byte is stored unscaled, so it is multiplied by 10 here; a stored 30
                // scales the full-range byte to 300 kPa.
                pressure = Conversion.ParseOneByteScaledLinear(RespMsgs[0].MsgData[StartDataIndex],
                    10 * ManifoldABS_PressureMax, 255, 0);
            }

            // Imperial is PSI
            if (VehParameter.IsImperialUnits)
            {
                pressure = Conversion.GetImperialPressureFromkPaToPSI(pressure);                   
            }
            
            return pressure;
        }

        /// <summary>
        /// Returns the first DTC whose two bytes are not both zero, checking the responses in
        /// order. If none is found, it returns "P0000", which is also what a no-DTC freeze frame
        /// decodes to.
        /// </summary>
        protected string ParseFreezeFrameDtcNumber()
        {
            // This default also covers the mode 2 PID 2 case that ParseResultForCommand lets
            // through with no responses.
            string dtc = "P0000";

            foreach (BELTEVO_Msg msg in RespMsgs)
            {
                if (msg.MsgData.Length >= StartDataIndex + 2)
                {
                    if (msg.MsgData[StartDataIndex] != 0 || msg.MsgData[StartDataIndex + 1] != 0)
                    {
                        // The hex string has two characters per byte, so data byte StartDataIndex
                        // starts at character StartDataIndex*2. With index 2 the four characters 4
                        // to 7 hold the two DTC bytes.
                        dtc = J2012_Dtc.ParseDTC_Number(msg.MsgDataString.Substring(StartDataIndex * 2, 4));
                        break;
                    }
                }
            }

            return dtc;
        }

        /// <summary>
        /// Reads a two-byte distance in km across all the responses, then converts it to miles when
        /// imperial output is on.
        /// </summary>
        protected float ParseDTC_DistanceParameter()
        {
            // Passes the whole list and a byte width of 2, so the value may come from any ECU's
            // response, not only RespMsgs[0].
            float distance = Conversion.GetMaximumValueFromMsgs(RespMsgs, StartDataIndex, 2);
            if (VehParameter.IsImperialUnits)
            {
                distance = Conversion.GetKMToMiles(distance);
            }

            return distance;
        }

        /// <summary>
        /// Plain big-endian 16-bit count: 0x01, 0x2C gives 300 seconds. No unit conversion is
        /// applied.
        /// </summary>
        protected float ParseTwoByteTime_Seconds()
        {
            float seconds = 0;

            float MSB = RespMsgs[0].MsgData[StartDataIndex]; // most significant byte
            float LSB = RespMsgs[0].MsgData[StartDataIndex + 1]; // least significant byte

            seconds = (MSB * 256) + LSB;
            return seconds;
        }
        
        /// <summary>
        /// Each count is a quarter revolution per minute: 0x0F, 0xA0 is 4000, which gives 1000 rpm.
        /// </summary>
        protected int ParseEngineRPMObdCommand()
        {
            int rpm = 0;
            int ObdMsgHighMSB = RespMsgs[0].MsgData[StartDataIndex]; // most significant byte
            int ObdMsgHighLSB = RespMsgs[0].MsgData[StartDataIndex + 1]; // least significant byte
            
            // Integer division truncates, so a raw 4003 also returns 1000.
            rpm = ((ObdMsgHighMSB * 256) + ObdMsgHighLSB) / 4;

            return rpm;
        }

        /// <summary>
        /// The raw byte is offset by -40 °C: 0x5A (90) gives 50 °C, and 0x00 gives -40 °C, before
        /// any Fahrenheit conversion.
        /// </summary>
        protected float ParseTemperatureObdCommand()
        {
            // 6.7.3.3 - "tempMsgLow is the amount above -40 C (°F)". 
            float temp = RespMsgs[0].MsgData[StartDataIndex];
            temp -= 40;

            if (VehParameter.IsImperialUnits)
            {
                temp = Conversion.GetImperialTemperatureFromCToF(temp);
            }

            return temp;
        }

        /// <summary>
        /// Takes an explicit byte index so the same decode serves fuel system 1 (StartDataIndex)
        /// and fuel system 2 (StartDataIndex + 1, via DidNumber 0x103).
        /// </summary>
        protected string ParseFuelSystemStatus(int byteNum)
        {
            string fuelStatus = null;

            int status_int = RespMsgs[0].MsgData[byteNum];

            // Only single-bit values are recognised. 0x00 gives "NA", and any combination of bits,
            // such as 0x03, falls to the reserved text.
            switch (status_int & 0xff)
            {
                case 0x00:
                    fuelStatus = "NA";
                    break;
                case 0x01:
                    fuelStatus = "Open Loop - Conditions not Satisfied";
                    break;
                case 0x02:
                    fuelStatus = "Closed Loop - O2 Sensor Feedback";
                    break;
                case 0x04:
                    fuelStatus = "Open Loop - Driving Conditions";
                    break;
                case 0x08:
                    fuelStatus = "Open Loop - System Fault";
                    break;
                case 0x10:
                    fuelStatus = "Closed Loop - O2 Sensor Fault";
                    break;
                default:
                    fuelStatus = "ISO/SAE Reserved";
                    break;
            }

            return fuelStatus;
        }

        /// <summary>
        /// Maps single-bit status values to text. Unrecognised values, including 0, return the
        /// reserved text with the raw decimal value appended, such as "ISO/SAE Reserved 0".
        /// </summary>
        protected string ParseCommandedSecondaryAirStatus()
        {
            string secondaryAirStatus = null;

            int secondaryAirStatus_int = RespMsgs[0].MsgData[StartDataIndex];

            switch (secondaryAirStatus_int & 0xff)
            {
                case (0x01):
                    secondaryAirStatus = "Upstream of First Catalytic Converter";
                    break;
                case (0x02):
                    secondaryAirStatus = "Downstream of First Catalytic Converter";
                    break;
                case (0x04):
                    secondaryAirStatus = "Atmosphere / Off";
                    break;
                case (0x08):
                    secondaryAirStatus = "Pump Commanded On for Diagnostics";
                    break;
                default:
                    secondaryAirStatus = "ISO/SAE Reserved " + secondaryAirStatus_int;
                    break;
            }

            return secondaryAirStatus;
        }

        /// <summary>
        /// Only 0 and 1 are recognised. Any other value returns the reserved text with the value
        /// appended.
        /// </summary>
        protected string ParseAuxInputStatus()
        {
            string auxInputStatus = null;

            int auxInputStatus_val = RespMsgs[0].MsgData[StartDataIndex];

            switch (auxInputStatus_val & 0xff)
            {
                case (0):
                    auxInputStatus = "PTO not active (OFF)";
                    break;
                case (1):
                    auxInputStatus = "PTO active (ON)";
                    break;
                default:
                    auxInputStatus = "ISO/SAE Reserved " + auxInputStatus_val;
                    break;
            }

            return auxInputStatus;
        }

        /// <summary>
        /// Maps fuel type codes 0x01 through 0x16 to names. 0x00 and anything above 0x16 return the
        /// reserved text with the decimal value appended.
        /// </summary>
        protected string ParseVehicleFuelType()
        {
            string fuelType = null;

            int fuelType_val = RespMsgs[0].MsgData[StartDataIndex];

            switch (fuelType_val & 0xff)
            {
                case (0x01):
                    fuelType = "Gasoline";
                    break;
                case (0x02):
                    fuelType = "Methanol";
                    break;
                case (0x03):
                    fuelType = "Ethanol";
                    break;
                case (0x04):
                    fuelType = "Diesel";
                    break;
                case (0x05):
                    fuelType = "Liquefied Petroleum Gas (LPG)";
                    break;
                case (0x06):
                    fuelType = "Compressed Natural Gas (CNG)";
                    break;
                case (0x07):
                    fuelType = "Propane";
                    break;
                case (0x08):
                    fuelType = "Battery/electric";
                    break;
                case (0x09):
                    fuelType = "Bi-fuel vehicle using gasoline";
                    break;
                case (0x0A):
                    fuelType = "Bi-fuel vehicle using methanol";
                    break;
                case (0x0B):
                    fuelType = "Bi-fuel vehicle using ethanol";
                    break;
                case (0x0C):
                    fuelType = "Bi-fuel vehicle using LPG";
                    break;
                case (0x0D):
                    fuelType = "Bi-fuel vehicle using CNG";
                    break;
                case (0x0E):
                    fuelType = "Bi-fuel vehicle using propane";
                    break;
                case (0x0F):
                    fuelType = "Bi-fuel vehicle using battery";
                    break;
                case (0x10):
                    fuelType = "Bi-fuel vehicle using battery and combustion engine";
                    break;
                case (0x11):
                    fuelType = "Hybrid vehicle using gasoline engine";
                    break;
                case (0x12):
                    fuelType = "Hybrid vehicle using gasoline engine on ethanol";
                    break;
                case (0x13):
                    fuelType = "Hybrid vehicle using diesel engine";
                    break;
                case (0x14):
                    fuelType = "Hybrid vehicle using battery";
                    break;
                case (0x15):
                    fuelType = "Hybrid vehicle using battery and combustion engine";
                    break;
                case (0x16):
                    fuelType = "Hybrid vehicle using regeneration mode";
                    break;
                default:
                    fuelType = "ISO/SAE Reserved " + fuelType_val;
                    break;
            }

            return fuelType;
        }

        /// <summary>
        /// Signed percentage centred on 128: 128 gives 0 %, 0 gives -100 %, and 255 gives about
        /// 99.22 %. Modes 1 and 2 both reach this through the dispatch; the split-byte variants set
        /// StartDataIndex first.
        /// </summary>
        protected float ParseFuelTrimBankObdCommand()
        {
            float fuelTrim = 0;         
            int fuelTrim_int = RespMsgs[0].MsgData[StartDataIndex];
            // The float literal makes the multiply and divide floating point, so fractions
            // survive: raw 129 gives 0.78125.
            fuelTrim = ((fuelTrim_int * 100f) / 128) - 100;

            return fuelTrim;
        }
        
        /// <summary>
        /// Decodes a big-endian two's complement 16-bit value, multiplies it by the given scale
        /// (0.25 for PID 0x32, 1 for PID 0x54), and then optionally converts it from Pa to mbar.
        /// </summary>
        protected float ParseEvapSystemVaporPressurePa(float scaling)
        {
            float pressure = 0;
            int ObdMsgHighMSB = RespMsgs[0].MsgData[StartDataIndex];
            int ObdMsgHighLSB = RespMsgs[0].MsgData[StartDataIndex + 1];
            
            // The sign bit is masked off here and applied separately below.
            int pressure_int = ((ObdMsgHighMSB & (0x7F)) * 256) + ObdMsgHighLSB;

            // With the sign bit set, subtracting 0x8000 gives the negative value: 0xFF, 0xFC gives
            // 0x7FFC - 0x8000 = -4, which is -1 Pa at a scale of 0.25.
            if ((ObdMsgHighMSB & 0x80) == 0x80)
            {
                pressure_int -= 0x8000;
            }
            
            pressure = pressure_int * scaling;

            // Imperial is mbar (millibars)
            if (VehParameter.IsImperialUnits)
            {
                pressure = Conversion.GetImperialPressurePaToMilliBars(pressure);
            }

            return pressure;
        }
        
        /// <summary>
        /// Each count is 3 kPa, so 0xFF gives 765 kPa before the PSI conversion.
        /// </summary>
        protected float ParseFuelPressureObdCommand()
        {
            float pressure = 0;
            pressure = 3 * RespMsgs[0].MsgData[StartDataIndex];

            // Imperial is PSI: 0.1450 PSI/system
            if (VehParameter.IsImperialUnits)
            {
                pressure = Conversion.GetImperialPressureFromkPaToPSI(pressure);
            }

            return pressure;
        }

        /// <summary>
        /// The raw byte is km/h, one per count. Metric output returns it unchanged, and imperial
        /// output converts it to miles.
        /// </summary>
        protected float ParseSpeedObdCommand()
        {
            float speed = 0;

            // Imperial is MPH  0.62137miles/km 
            if (VehParameter.IsImperialUnits)
            {
                speed = Conversion.GetKMToMiles(RespMsgs[0].MsgData[StartDataIndex]);
            }
            else
            {
                speed = RespMsgs[0].MsgData[StartDataIndex];
            }

            return speed;
        }

        /// <summary>
        /// A big-endian 16-bit count is scaled either by a fixed 0.01 g/s or by the maximum from
        /// PID 0x50, which must be parsed earlier for the second scale to apply.
        /// </summary>
        protected float ParseMAFAirFlowRateObdCommand()
        {
            float maf = 0;
            int ObdMsgHighMSB = RespMsgs[0].MsgData[StartDataIndex];
            int ObdMsgHighLSB = RespMsgs[0].MsgData[StartDataIndex + 1];
            int maf_int = (ObdMsgHighMSB * 256) + ObdMsgHighLSB;

            if (MAFSensorMax == 0)
            {
                // With no 0x50 maximum, 0x01, 0xF4 (500) gives 5.0.
                maf = maf_int / 100f;
            }
            else
            {
                // The stored 0x50 byte is multiplied by 10 to get the full-scale flow, and that
                // range is spread over 65535 counts. A max byte of 100 makes the full 0xFFFF read
                // 1000.
                maf = maf_int * (MAFSensorMax * 10 / 65535);
            }

            return maf;
        }

        /// <summary>
        /// A 16-bit millivolt count: 0x30, 0xD4 (12500) gives 12.5 V.
        /// </summary>
        protected float ParseControlModuleVoltage()
        {
            // Imperial/Metric does not matter (volts)

            float voltage = 0;
            float MSB = RespMsgs[0].MsgData[StartDataIndex];
            float LSB = RespMsgs[0].MsgData[StartDataIndex + 1];

            voltage = ((MSB * 256) + LSB) / 1000;            

            return voltage;
        }

        /// <summary>
        /// Percentage of full scale: 255 gives 100 and 128 gives about 50.196. The same decode
        /// serves every PID routed here, including the accelerator and throttle variants.
        /// </summary>
        protected float ParseThrottlePositionObdCommand()
        {
            float throttle = 0;
            throttle = RespMsgs[0].MsgData[StartDataIndex];
            throttle = (throttle * 100) / 255;
            return throttle;
        }

        /// <summary>
        /// Passes the two bytes with a scale of 0.1, a divisor of 1 and an offset of -40 to the
        /// shared two-byte conversion. The result is converted to Fahrenheit when imperial output
        /// is on.
        /// </summary>
        protected float ParseCatalystTempObdCommand()
        {
            float temp = Conversion.ParseTwoByteScaledLinear(
                RespMsgs[0].MsgData[StartDataIndex],
                RespMsgs[0].MsgData[StartDataIndex + 1],
                0.1f, 
                1,
                -40);

            if (VehParameter.IsImperialUnits)
            {
                temp = Conversion.GetImperialTemperatureFromCToF(temp);
            }

            return temp;
        }
        
        /// <summary>
        /// Shapes the raw responses and dispatches the decode. The order is: merge mode 2 frames,
        /// filter the responses, detect no response, remove negative responses, set the expected
        /// response count, then decode by mode and DidNumber. Each step relies on the one before
        /// it, since the decoders assume RespMsgs[0] is a positive response.
        /// </summary>
        protected void ParseResultForCommand()
        {
            // Both flags are cleared first, so flags from an earlier parse on the same command do
            // not carry over.
            NoResp = false;
            NegativeResp = false;

            // There are some cases where the response for a Mode 02 PID spans more than one CAN frame, we needed to group them together.
            // E.g.: '022157E0 10 222157 FFFFFFFF 10 222000 0000FF31' which has PID $57 with the response spanning two 
            // CAN frames/messages.
            // Inserted the response messages together (strip off the 0x10 and 0x22 + PID values).  Response will become:
            // 'FFFFFFFF000000FF31'
            if (((Mode == 0x02)) && (RespMsgs.Count > 1))
            {
                // Appends each later message's full data to RespMsgs[0] in order. The later
                // messages stay in the list, and the merged first message is what most decoders
                // read.
                for (int i = 1; i < RespMsgs.Count; i++)
                {
                    // A new message object replaces RespMsgs[0]; the original first message object
                    // is not changed.
                    RespMsgs[0] = new BELTEVO_Msg(RespMsgs[0].MsgData.Concat(RespMsgs[i].MsgData).ToArray());
                }
            }

            // Runs after the merge, so it sees the combined first message and not the separate
            // frames.
            removeInvalidResponses();

            // No response from ECU
            if ((RespMsgs == null) || (RespMsgs.Count == 0))
            {
                // For mode 2 PID 2 with nothing left, the method goes on instead of setting
                // NoResp, so the freeze-frame DTC decode can still return its default.
                if (!((Mode == 0x02) && (VehParameter.PidNumber == 0x02))) // PID 0x02 can have 'fake' responses if the ECU doesn't support DTCs.
                {
                    NoResp = true;

                    VehParameter.ParameterData = null;
                    return;
                }
            }

            // Negative Response
            if (RespMsgs.Exists(resp => resp.MsgData[0] == 0x7F))
            {
                // Negative responses are those whose first byte is 0x7F. They are removed, so the
                // decoders only see positive responses, and mixed replies still decode from the
                // ECUs that answered positively.
                RespMsgs.RemoveAll(resp => resp.MsgData[0] == 0x7F);

                // All messages are negative responses, return negative response
                if (RespMsgs.Count == 0)
                {
                    // This is reached only when every remaining response was negative.
                    // ParameterData is cleared so an older value is not reported.
                    NegativeResp = true;

                    VehParameter.ParameterData = null;
                    return;
                }
            }
            
            // Positive Response
            if (NumExpectedResponses == -1)
            {
                // -1 is treated as "not set"; a count set earlier is kept.
                SetNumExpectedResponses(VehParameter.PidNumber);
            }

            // Modes 1 and 2 share one decode table keyed by DidNumber. Modes 5 and 9 switch on
            // PidNumber and handle only a few cases. Any other mode, or any DidNumber not listed,
            // leaves ParameterData as it was.
            switch (Mode)
            {
                case (1):
                case (2):
                    // DidNumbers above 0xFF share their low byte with a standard PID and pick a
                    // variant through the upper digits. For example, 0x164 to 0x464 read data
                    // bytes 1 to 4 of PID 0x64.
                    switch (VehParameter.DidNumber)
                    {
                        case 0x00:
                        case 0x20:
                        case 0x40:
                        case 0x60:
                        case 0x80:
                        case 0xA0:
                            // Only the range bases go here. 0x13 and 0x1D are discovery PIDs in
                            // IsDiscoveryPID but are routed to ParseO2SensorLocations instead.
                            VehParameter.ParameterData = ParseSupportedPIDs();
                            break;
                        case (0x02):
                            // Handles the mode 2 PID 2 case that may have no responses at all.
                            VehParameter.ParameterData = ParseFreezeFrameDtcNumber();
                            break;
                        case (0x03):
                            // Fuel system 1 status is the first data byte.
                            VehParameter.ParameterData = ParseFuelSystemStatus(StartDataIndex);
                            break;
                        case (0x12):
                            VehParameter.ParameterData = ParseCommandedSecondaryAirStatus();
                            break;
                        case (0x1E):
                            VehParameter.ParameterData = ParseAuxInputStatus();
                            break;
                        case (0x51):
                            VehParameter.ParameterData = ParseVehicleFuelType();
                            break;
                        case (0x103):
                            // Fuel system 2 needs a second data byte; without one the result is
                            // null rather than an out-of-range read.
                            if (RespMsgs[0].MsgData.Length >= StartDataIndex + 2)
                            {
                                VehParameter.ParameterData = ParseFuelSystemStatus(StartDataIndex + 1);
                            }
                            else
                            {
                                VehParameter.ParameterData = null;
                            }
                            break;

                        case (0x05):
                        case (0x0F):
                        case (0x46):
                        case (0x5C):
                        case (0x84):
                            // All temperature PIDs using the -40 °C single-byte offset share one
                            // decode, rounded to 3 decimals like the other float results.
                            VehParameter.ParameterData = (float)System.Math.Round(ParseTemperatureObdCommand(), 3);
                            break;
                        case (0x06):
                        case (0x07):
                        case (0x08):
                        case (0x09):
                        case (0x02D):
                            // Short-term and long-term fuel trim for the standard PIDs, read from
                            // the first data byte.
                            VehParameter.ParameterData = (float)System.Math.Round(ParseFuelTrimBankObdCommand(), 3);
                            break;

                        // In Specification "SAE J1979 E/E diagnostic test modes" (J1979_201202, Revision February 2012) the start index is different
                        case (0x106):
                        case (0x107):
                        case (0x108):
                        case (0x109):
                            // StartDataIndex is overwritten and stays changed for this command. In
                            // mode 2 the response carries one more echoed byte before the data
                            // (4), and mode 1 uses 3.
                            if (Mode == 2) // Freeze Frame
                            {
                                StartDataIndex = 4;
                            }
                            else // Current
                            {
                                StartDataIndex = 3;
                            }
                            // Returns null if the response is too short for the moved index.
                            if (RespMsgs[0].MsgData.Length >= StartDataIndex + 1)
                            {
                                VehParameter.ParameterData = (float)System.Math.Round(ParseFuelTrimBankObdCommand(), 3);
                            }
                            else
                            {
                                VehParameter.ParameterData = null;
                            }
                            break;
                        // Secondary O2 trim PIDs read the first data byte, using the same fuel
                        // trim scaling.
                        case (0x055):
                        case (0x056):
                        case (0x057):
                        case (0x058):
                            VehParameter.ParameterData = (float)System.Math.Round(ParseFuelTrimBankObdCommand(), 3);
                            break;

                        // In Specification "SAE J1979 E/E diagnostic test modes" (J1979_201202, Revision February 2012) the start index is different
                        case (0x155):
                        case (0x156):
                        case (0x157):
                        case (0x158):
                            // Same index handling as the 0x106 to 0x109 group: index 4 in mode 2,
                            // 3 in mode 1, with a length check before reading.
                            if (Mode == 2) // Freeze Frame
                            {
                                StartDataIndex = 4;
                            }
                            else // Current
                            {
                                StartDataIndex = 3;
                            }
                            if (RespMsgs[0].MsgData.Length >= StartDataIndex + 1)
                            {
                                VehParameter.ParameterData = (float)System.Math.Round(ParseFuelTrimBankObdCommand(), 3);
                            }
                            else
                            {
                                VehParameter.ParameterData = null;
                            }
                            break;
                        case (0x0A):
                            // Fuel rail gauge pressure, 3 kPa per count.
                            VehParameter.ParameterData = (float)System.Math.Round(ParseFuelPressureObdCommand(), 3);
                            break;
                        case (0x0C):
                            // Stored as an int, not rounded, because the RPM decode already
                            // truncates to whole numbers.
                            VehParameter.ParameterData = ParseEngineRPMObdCommand();
                            break;
                        case (0x0B):
                            VehParameter.ParameterData = (float)System.Math.Round(ParseIntakeManifoldABS_Pressure(), 3);
                            break;
                        case (0x0D):
                            VehParameter.ParameterData = (float)System.Math.Round(ParseSpeedObdCommand(), 3);
                            break;
                        case (0x0E):
                            // Half a degree per count, offset by -64: raw 128 gives 0 and raw 0
                            // gives -64, if the conversion is value * max / divisor + offset.
                            VehParameter.ParameterData = (float)System.Math.Round(Conversion.ParseOneByteScaledLinear(RespMsgs[0].MsgData[StartDataIndex],
                                                            1, 2, -64), 3);
                            break;
                        case (0x10):
                            // The result depends on whether PID 0x50 was parsed earlier in the
                            // process.
                            VehParameter.ParameterData = (float)System.Math.Round(ParseMAFAirFlowRateObdCommand(), 3);
                            break;
                        case (0x04):
                        case (0x52):
                        case (0x5B):
                            // Single-byte percentage scaled so that 255 is 100 %.
                            VehParameter.ParameterData = (float)System.Math.Round(Conversion.ParseOneByteScaledLinear(RespMsgs[0].MsgData[StartDataIndex],
                                                            100, 255, 0), 3);
                            break;
                        case (0x011):
                        case (0x45):
                        case (0x47):
                        case (0x48):
                        case (0x49):
                        case (0x4A):
                        case (0x4B):
                        case (0x4C):
                        case (0x5A):
                            // Percentages that share the 0 to 255 to 0 to 100 % throttle scale.
                            VehParameter.ParameterData = (float)System.Math.Round(ParseThrottlePositionObdCommand(), 3);
                            break;
                        case (0x013):
                        case (0x1D):
                            // Always stores 0; the response bytes are not decoded.
                            VehParameter.ParameterData = ParseO2SensorLocations();
                            break;

                        case (0x111):
                        case (0x112):
                        case (0x113):
                        case (0x114):
                        case (0x121):
                        case (0x122):
                        case (0x123):
                        case (0x124):
                        case (0x131):
                        case (0x132):
                        case (0x141):
                        case (0x142):
                            // Narrow-band O2 voltages read from the first data byte at 5 mV per
                            // count.
                            VehParameter.ParameterData = (float)System.Math.Round(ParseO2SensorVoltageCommand(), 3);
                            break;
                        case (0x22):
                            // Two-byte pressure scaled to a 5178 kPa full scale over 65535 counts.
                            // When imperial output is on it is multiplied by 0.1450377, the
                            // PSI-per-kPa factor.
                            VehParameter.ParameterData = (float)System.Math.Round((
                                (VehParameter.IsImperialUnits == true ? 0.1450377F : 1) * (Conversion.ParseTwoByteScaledLinear(
                                                                RespMsgs[0].MsgData[StartDataIndex],
                                                                RespMsgs[0].MsgData[StartDataIndex + 1],
                                                                5178, 65535, 0))), 3);

                            break;
                        case (0x23):
                        case (0x59):
                            // 10 kPa per count on a big-endian 16-bit value: 0x00, 0x64 gives 1000
                            // kPa. The same PSI factor applies when imperial output is on.
                            VehParameter.ParameterData = (float)System.Math.Round((
                                (VehParameter.IsImperialUnits == true ? 0.1450377F : 1) *
                                (RespMsgs[0].MsgData[StartDataIndex] * 256 + RespMsgs[0].MsgData[StartDataIndex + 1]) * 10), 3);
                            break;
                        case (0x211):
                        case (0x212):
                        case (0x213):
                        case (0x214):
                        case (0x221):
                        case (0x222):
                        case (0x223):
                        case (0x224):
                        case (0x231):
                        case (0x232):
                        case (0x241):
                        case (0x242):
                            // Wide-range O2 sensor voltage. It uses the 0x4F voltage max when one
                            // was reported, and 8 otherwise.
                            VehParameter.ParameterData = (float)System.Math.Round(ParseWideRangeO2SensorVoltageCommand(), 3);
                            break;

                        case (0x2C):
                        case (0x2E):
                        case (0x2F):
                            // Gives an integer percentage, unlike the float percentages above.
                            VehParameter.ParameterData = Conversion.ParseOneByteScaledLinearInt(RespMsgs[0].MsgData[StartDataIndex],
                                100, 255, 0);
                            break;

                        case (0x21):
                        case (0x31):
                            // Distances are read across all responses rather than only the first.
                            VehParameter.ParameterData = (float)System.Math.Round(ParseDTC_DistanceParameter(), 3);
                            break;

                        case (0x30):
                            // The whole list is passed, matching the zero expected responses that
                            // SetNumExpectedResponses gives PID 0x30.
                            VehParameter.ParameterData = Conversion.GetMaximumValueFromMsgs(RespMsgs, StartDataIndex);
                            break;

                        case (0x32):
                            // Evap vapor pressure at 0.25 Pa per count, with the sign from the top
                            // bit.
                            VehParameter.ParameterData = (float)System.Math.Round(ParseEvapSystemVaporPressurePa(0.25f), 3);
                            break;

                        case (0x54):
                            // Evap vapor pressure at 1 Pa per count, with the sign from the top
                            // bit.
                            VehParameter.ParameterData = (float)System.Math.Round(ParseEvapSystemVaporPressurePa(1), 3);
                            break;

                        case (0x33):
                            VehParameter.ParameterData = (float)System.Math.Round(ParseBarometricPressureObdCommand(), 3);
                            break;

                        case (0x311):
                        case (0x312):
                        case (0x313):
                        case (0x314):
                        case (0x321):
                        case (0x322):
                        case (0x323):
                        case (0x324):
                        case (0x331):
                        case (0x332):
                        case (0x341):
                        case (0x342):
                            // Wide-range O2 sensor current, made signed around the 0x8000 raw
                            // midpoint.
                            VehParameter.ParameterData = (float)System.Math.Round(ParseWideRangeO2SensorCurrentCommand(), 3);
                            break;

                        case (0x3C):
                        case (0x3D):
                        case (0x3E):
                        case (0x3F):
                            // Catalyst temperature with a scale of 1, a divisor of 10 and an
                            // offset of -40. The value is converted to Fahrenheit when imperial
                            // output is on, then rounded last.
                            VehParameter.ParameterData = Conversion.ParseTwoByteScaledLinear(
                                RespMsgs[0].MsgData[StartDataIndex],
                                RespMsgs[0].MsgData[StartDataIndex + 1],
                                1, 10, -40);

                            if (VehParameter.IsImperialUnits)
                            {
                                VehParameter.ParameterData = Conversion.GetImperialTemperatureFromCToF((float)VehParameter.ParameterData);
                            }
                            VehParameter.ParameterData = (float)System.Math.Round((float)VehParameter.ParameterData, 3);
                            break;

                        case (0x42):
                            // Control module voltage in millivolts: a divisor of 1000 turns counts
                            // into volts.
                            VehParameter.ParameterData = (float)System.Math.Round(Conversion.ParseTwoByteScaledLinear(
                                RespMsgs[0].MsgData[StartDataIndex],
                                RespMsgs[0].MsgData[StartDataIndex + 1],
                                1, 1000, 0), 3);
                            break;

                        case (0x43):
                            // Two-byte value scaled so that 65535 maps to 100 * 65535 / 255, in
                            // the same percentage units as the single-byte load PID.
                            VehParameter.ParameterData =   (float)System.Math.Round(Conversion.ParseTwoByteScaledLinear(
                                RespMsgs[0].MsgData[StartDataIndex],
                                RespMsgs[0].MsgData[StartDataIndex + 1],
                                100, 255, 0), 3);
                            break;

                        case (0x44):
                            // 2 is the default equivalence ratio maximum, used when PID 0x4F has
                            // not reported one.
                            float equivalenceRatioMax = 2;
                            if (EquivalenceRatioMax != 0)
                            {
                                equivalenceRatioMax = EquivalenceRatioMax;
                            }

                            // Full 16-bit range spread over the chosen maximum. With the default,
                            // 0x80, 0x00 gives about 1.0.
                            VehParameter.ParameterData =  (float)System.Math.Round(Conversion.ParseTwoByteScaledLinear(
                                RespMsgs[0].MsgData[StartDataIndex],
                                RespMsgs[0].MsgData[StartDataIndex + 1],
                                equivalenceRatioMax, 65535, 0), 3);
                            break;

                        case (0x4F): // Test Equipment Configuration Param1
                            // Stores the shared maxima for later commands. ParameterData is null
                            // because this PID gives configuration, not a reading.
                            ParseTestEquipmentConfigParam1();
                            VehParameter.ParameterData = null;
                            break;

                        case (0x50): // Test Equipment Configuration Param2
                            // Stores the MAF maximum used by later 0x10 decodes; again no reading
                            // is stored.
                            ParseTestEquipmentConfigParam2();
                            VehParameter.ParameterData = null;
                            break;
                        case (0x1F):
                        case (0x4D):
                        case (0x4E):
                            // Raw big-endian 16-bit counts stored as an int with no scaling, for
                            // example 0x01, 0x2C gives 300.
                            VehParameter.ParameterData = (RespMsgs[0].MsgData[StartDataIndex] * 256 + 
                                RespMsgs[0].MsgData[StartDataIndex + 1]);
                            break;
                        case (0x63):
                            VehParameter.ParameterData = (RespMsgs[0].MsgData[StartDataIndex] * 256 + 
                                RespMsgs[0].MsgData[StartDataIndex + 1]);
                            if (VehParameter.IsImperialUnits)
                            {
                                // Converts the raw torque to lb·ft using 0.7375621, the
                                // lb·ft-per-N·m factor.
                                VehParameter.ParameterData = (int)VehParameter.ParameterData * 0.7375621F;
                            }
                            VehParameter.ParameterData = (float)System.Math.Round((float)VehParameter.ParameterData, 3);
                            break;
                        case (0x53):
                            // Two-byte pressure with a scale of 1 and a divisor of 200, then the
                            // PSI factor when imperial output is on.
                            VehParameter.ParameterData = ((VehParameter.IsImperialUnits == true ? 0.1450377F : 1) * 
                                Conversion.ParseTwoByteScaledLinear(RespMsgs[0].MsgData[StartDataIndex],
                                RespMsgs[0].MsgData[StartDataIndex + 1],
                                1, 200, 0));
                            VehParameter.ParameterData = (float)System.Math.Round((float)VehParameter.ParameterData, 3);
                            break;
                        case (0x5D):
                            // Fuel injection timing, scaled with a divisor of 128 and an offset of
                            // -210.
                            VehParameter.ParameterData = Conversion.ParseTwoByteScaledLinear(
                                RespMsgs[0].MsgData[StartDataIndex],
                                RespMsgs[0].MsgData[StartDataIndex + 1],
                                1, 128, -210);
                            VehParameter.ParameterData = (float)System.Math.Round((float)VehParameter.ParameterData, 3);
                            break;
                        case (0x5E):
                            // Fuel rate with a divisor of 20. When imperial output is on it is
                            // multiplied by 0.264172, the US-gallons-per-litre factor.
                            VehParameter.ParameterData = Conversion.ParseTwoByteScaledLinear(
                                RespMsgs[0].MsgData[StartDataIndex],
                                RespMsgs[0].MsgData[StartDataIndex + 1],
                                1, 20, 0);
                            if (VehParameter.IsImperialUnits)
                            {
                                VehParameter.ParameterData = (float)System.Math.Round(0.264172F * (float)VehParameter.ParameterData, 3);
                            }
                            VehParameter.ParameterData = (float)System.Math.Round((float)VehParameter.ParameterData, 3);
                            break;

                        case (0x61):
                        case (0x62):
                        case (0x64):
                            // Percent torque values are offset by 125, so raw 125 gives 0 and raw
                            // 0 gives -125. The result is an int.
                            VehParameter.ParameterData = RespMsgs[0].MsgData[StartDataIndex] - 125;
                            break;

                        case (0x164):
                            // Same offset, read from the second data byte.
                            VehParameter.ParameterData = RespMsgs[0].MsgData[StartDataIndex + 1] - 125;
                            break;

                        case (0x264):
                            VehParameter.ParameterData = RespMsgs[0].MsgData[StartDataIndex + 2] - 125;
                            break;

                        case (0x364):
                            VehParameter.ParameterData = RespMsgs[0].MsgData[StartDataIndex + 3] - 125;
                            break;

                        case (0x464):
                            VehParameter.ParameterData = RespMsgs[0].MsgData[StartDataIndex + 4] - 125;
                            break;
                    }
                    break;
                // Mode 5 decodes only its supported-ID bitmap; other mode 5 PIDs leave
                // ParameterData unchanged.
                case (5):
                    switch (VehParameter.PidNumber)
                    {
                        case 0x0:
                            // 0x05, 0x00 - Mode 05 supported TIDs
                            VehParameter.ParameterData = ParseSupportedPIDs();
                            break;
                    }
                    break;
                // Mode 9 decodes only the supported-PID bitmap and the VIN.
                case (9):
                    switch (VehParameter.PidNumber)
                    {
                        case 0x0:
                            // 0x09, 0x00 - Mode 09 supported PIDS
                            VehParameter.ParameterData = ParseSupportedPIDs();
                            break;
                        case (0x2):
                            // 0x09, 0x02 - Request Vehicle Identification Number (VIN)
                            VehParameter.ParameterData = ParseObdVINLookUpCommand();
                            break;
                    }
                    break;
            }
        }
   }
}
