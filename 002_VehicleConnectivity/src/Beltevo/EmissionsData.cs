/*
 * Holds the readiness state of fifteen OBD-II emission monitors, each as supported, enabled and
 * complete flags, and converts that state to and from a 24-bit status layout for PID 01 and PID
 * 41. SetFromPID01 fills the supported and complete flags from a hex string. SetFromPID41 then
 * fills the enabled and complete flags, and gates most of them on the supported flags left by the
 * first call, so PID 01 data has to be parsed first. GetPID01DataBits and GetPID41DataBits build a
 * 24-character string of '0' and '1' from the same fields, and pick the layout of the second and
 * third bytes by compressionSupported. ResetMonitors, CompleteMonitors and SetMonitorsEnabled
 * overwrite one flag on every monitor, and only ResetMonitors notifies subscribers.
 */
using System;

namespace VehicleConnectivity.Beltevo
{
    /// <summary>
    /// All state is in public fields with no locking. Only the subscriber list of OnMonitorsReset
    /// is updated atomically.
    /// </summary>
    public class EmissionsData
    {
        /// <summary>
        /// This is a value type stored in fields, so statements like misfireMonitor.supported = x
        /// change the stored monitor in place. If these fields became properties, such assignments
        /// would not compile, and reading a property would return a copy.
        /// </summary>
        public struct EmissionStatus
        {
            /// <summary>
            /// Written only by SetFromPID01. Every generated bit and every parsed complete or
            /// enabled flag that checks it reads false while it is false.
            /// </summary>
            public bool supported;
            /// <summary>
            /// Written by SetFromPID41 and SetMonitorsEnabled, and read only by GetPID41DataBits.
            /// </summary>
            public bool enabled;
            /// <summary>
            /// True means the monitor's test has finished. The generators emit '1' for a monitor
            /// that is supported but not complete, so a supported monitor with complete false shows
            /// as pending.
            /// </summary>
            public bool complete;
        }

        //OBDII PID 01
        public EmissionStatus misfireMonitor = new EmissionStatus();
        public EmissionStatus fuelSystemMonitor = new EmissionStatus();
        public EmissionStatus componentsMonitor = new EmissionStatus();
        /// <summary>
        /// Catalyst, heated catalyst, EVAP, secondary air, oxygen sensor and oxygen sensor heater
        /// are read and written by the parsers and generators only in the branch taken when
        /// compressionSupported is false.
        /// </summary>
        public EmissionStatus catalystMonitor = new EmissionStatus();
        public EmissionStatus heatedCatalystMonitor = new EmissionStatus();
        public EmissionStatus EVAPSystemMonitor = new EmissionStatus();
        public EmissionStatus secondaryAirSystemMonitor = new EmissionStatus();
        public EmissionStatus oxygenSensorMonitor = new EmissionStatus();
        public EmissionStatus oxygenSensorHeaterMonitor = new EmissionStatus();
        public EmissionStatus EGRMonitor = new EmissionStatus();
        /// <summary>
        /// NMHC catalyst through PM filter are used only in the branch taken when
        /// compressionSupported is true. EGRMonitor is the one monitor written in both branches.
        /// </summary>
        public EmissionStatus NMHCCatalystMonitor = new EmissionStatus();
        public EmissionStatus NOxAftertreatmentMonitor = new EmissionStatus();
        public EmissionStatus boostPressureMonitor = new EmissionStatus();
        public EmissionStatus exhaustGasMonitor = new EmissionStatus();
        public EmissionStatus PMFilterMonitor = new EmissionStatus();
        /// <summary>
        /// Selects which of the two layouts the second and third bytes use, both when parsing and
        /// when generating. Both parsers overwrite it from bit index 3.
        /// </summary>
        public bool compressionSupported = false;

        //notified when the monitors are reset
        private MonitorsReset monitorsResetHandler;
        /// <summary>
        /// Custom accessors keep subscription changes atomic without a lock, because ResetMonitors
        /// reads the handler field from a thread-pool task.
        /// </summary>
        public event MonitorsReset OnMonitorsReset
        {
            // Reads the current delegate, combines the new one into a fresh delegate, and
            // publishes it with CompareExchange only if the field still holds what was read. If
            // another thread changed the field in between, the loop retries with the newer value,
            // so no concurrent subscription is lost.
            add { MonitorsReset priorHandler = monitorsResetHandler; MonitorsReset expectedHandler; do { expectedHandler = priorHandler; MonitorsReset newHandler = (MonitorsReset)System.Delegate.Combine(expectedHandler, value); priorHandler = System.Threading.Interlocked.CompareExchange(ref monitorsResetHandler, newHandler, expectedHandler); } while ((object)priorHandler != (object)expectedHandler); }
            // Same compare-and-swap retry as add, but with Delegate.Remove. Removing a handler
            // that is not subscribed leaves the list unchanged.
            remove { MonitorsReset priorHandler = monitorsResetHandler; MonitorsReset expectedHandler; do { expectedHandler = priorHandler; MonitorsReset newHandler = (MonitorsReset)System.Delegate.Remove(expectedHandler, value); priorHandler = System.Threading.Interlocked.CompareExchange(ref monitorsResetHandler, newHandler, expectedHandler); } while ((object)priorHandler != (object)expectedHandler); }
        }

        /// <summary>
        /// Takes no arguments, so listeners learn only that a reset happened and must read the
        /// flags themselves.
        /// </summary>
        public delegate void MonitorsReset();

        /// <summary>
        /// Builds the 24 characters by appending in bit order, most significant first. The first
        /// byte uses a fixed layout; the second and third bytes switch layout on
        /// compressionSupported. The enabled flags play no part here.
        /// </summary>
        public string GetPID01DataBits()
        {
            // Appending 8 characters here and 16 in either branch gives a result that is always
            // exactly 24 characters long.
            string bitstring = "";

            //first byte
            bitstring += "0"; //MIL status
            // First byte, in order: reserved '0', then the incomplete flags for components, fuel
            // system and misfire, then compression, then the supported flags for components, fuel
            // system and misfire. Example: if only misfire is supported and not complete, with
            // spark ignition, the byte is "00010001".
            bitstring += ((componentsMonitor.supported == true) && (componentsMonitor.complete == false)) == true ? "1" : "0";
            bitstring += ((fuelSystemMonitor.supported == true) && (fuelSystemMonitor.complete == false)) ? "1" : "0";
            bitstring += ((misfireMonitor.supported == true) && (misfireMonitor.complete == false)) ? "1" : "0";
            // Emits the same flag that selects the branch below, so a reader of this string can
            // tell which layout the last two bytes use.
            bitstring += compressionSupported == true ? "1" : "0";
            bitstring += componentsMonitor.supported == true ? "1" : "0";
            bitstring += fuelSystemMonitor.supported == true ? "1" : "0";
            bitstring += misfireMonitor.supported == true ? "1" : "0";

            //second byte
            if (compressionSupported == false)
            {
                // Second byte holds the supported flags from EGR down to catalyst, with a fixed
                // '0' in the fourth position.
                bitstring += (EGRMonitor.supported == true) ? "1" : "0";
                bitstring += (oxygenSensorHeaterMonitor.supported == true) ? "1" : "0";
                bitstring += (oxygenSensorMonitor.supported == true) ? "1" : "0";
                bitstring += "0"; //ac refrigerant... not used
                bitstring += (secondaryAirSystemMonitor.supported == true) ? "1" : "0";
                bitstring += (EVAPSystemMonitor.supported == true) ? "1" : "0";
                bitstring += (heatedCatalystMonitor.supported == true) ? "1" : "0";
                bitstring += (catalystMonitor.supported == true) ? "1" : "0";

                // Third byte repeats the second byte's order but marks monitors that are supported
                // and not complete. An unsupported monitor always gives '0' here, whatever its
                // complete flag holds.
                bitstring += ((EGRMonitor.supported == true) && (EGRMonitor.complete == false)) ? "1" : "0";
                bitstring += ((oxygenSensorHeaterMonitor.supported == true) && (oxygenSensorHeaterMonitor.complete == false)) ? "1" : "0";
                bitstring += ((oxygenSensorMonitor.supported == true) && (oxygenSensorMonitor.complete == false)) ? "1" : "0";
                bitstring += "0"; //ac refrigerant... not used
                bitstring += ((secondaryAirSystemMonitor.supported == true) && (secondaryAirSystemMonitor.complete == false)) ? "1" : "0";
                bitstring += ((EVAPSystemMonitor.supported == true) && (EVAPSystemMonitor.complete == false)) ? "1" : "0";
                bitstring += ((heatedCatalystMonitor.supported == true) && (heatedCatalystMonitor.complete == false)) ? "1" : "0";
                bitstring += ((catalystMonitor.supported == true) && (catalystMonitor.complete == false)) ? "1" : "0";
            }
            else
            {
                // Compression layout for the second byte: EGR, PM filter, exhaust gas, fixed '0',
                // boost pressure, fixed '0', NOx aftertreatment, NMHC catalyst. Monitors of the
                // other layout are not emitted, whatever they hold.
                bitstring += (EGRMonitor.supported == true) ? "1" : "0";
                bitstring += (PMFilterMonitor.supported == true) ? "1" : "0";
                bitstring += (exhaustGasMonitor.supported == true) ? "1" : "0";
                bitstring += "0"; //boost pressure status... not used
                bitstring += (boostPressureMonitor.supported == true) ? "1" : "0";
                bitstring += "0"; //Not Used
                bitstring += (NOxAftertreatmentMonitor.supported == true) ? "1" : "0";
                bitstring += (NMHCCatalystMonitor.supported == true) ? "1" : "0";

                // Same order as the second byte, flagging monitors that are supported but not
                // complete.
                bitstring += (EGRMonitor.supported == true) && (EGRMonitor.complete == false) ? "1" : "0";
                bitstring += (PMFilterMonitor.supported == true) && (PMFilterMonitor.complete == false) ? "1" : "0";
                bitstring += (exhaustGasMonitor.supported == true) && (exhaustGasMonitor.complete == false) ? "1" : "0";
                bitstring += "0"; //boost pressure status... not used
                bitstring += (boostPressureMonitor.supported == true) && (boostPressureMonitor.complete == false) ? "1" : "0";
                bitstring += "0"; //Not Used
                bitstring += (NOxAftertreatmentMonitor.supported == true) && (NOxAftertreatmentMonitor.complete == false) ? "1" : "0";
                bitstring += (NMHCCatalystMonitor.supported == true) && (NMHCCatalystMonitor.complete == false) ? "1" : "0";
            }

            // A string of '0' and '1' characters, not hex. A caller that needs bytes must pack it.
            return bitstring;
        }

        /// <summary>
        /// Same bit layout as GetPID01DataBits, except that each monitor bit also requires enabled.
        /// A supported monitor that is disabled therefore reads as neither available nor
        /// incomplete.
        /// </summary>
        public string GetPID41DataBits()
        {
            string bitstring = "";

            //first byte
            bitstring += "0"; //MIL status
            // A bit is '1' only when the monitor is supported, not complete and enabled. For
            // example, misfire supported, enabled and pending gives '1' at index 3, but with
            // enabled false it gives '0'.
            bitstring += ((componentsMonitor.supported == true) && (componentsMonitor.complete == false) && (componentsMonitor.enabled == true)) == true ? "1" : "0";
            bitstring += ((fuelSystemMonitor.supported == true) && (fuelSystemMonitor.complete == false) && (fuelSystemMonitor.enabled == true)) ? "1" : "0";
            bitstring += ((misfireMonitor.supported == true) && (misfireMonitor.complete == false) && (misfireMonitor.enabled == true)) ? "1" : "0";
            bitstring += compressionSupported == true ? "1" : "0";
            // Here the availability bits need both supported and enabled, not supported alone as
            // in PID 01.
            bitstring += ((componentsMonitor.supported == true) && (componentsMonitor.enabled == true)) == true ? "1" : "0";
            bitstring += ((fuelSystemMonitor.supported == true) && (fuelSystemMonitor.enabled == true)) ? "1" : "0";
            bitstring += ((misfireMonitor.supported == true) && (misfireMonitor.enabled == true)) ? "1" : "0";

            //second byte
            if (compressionSupported == false)
            {
                // Second byte: supported and enabled, in the same order as the spark-ignition
                // branch of GetPID01DataBits.
                bitstring += ((EGRMonitor.supported == true) && (EGRMonitor.enabled == true)) ? "1" : "0";
                bitstring += ((oxygenSensorHeaterMonitor.supported == true) && (oxygenSensorHeaterMonitor.enabled == true)) ? "1" : "0";
                bitstring += ((oxygenSensorMonitor.supported == true) && (oxygenSensorMonitor.enabled == true)) ? "1" : "0";
                bitstring += "0"; //ac refrigerant... not used
                bitstring += ((secondaryAirSystemMonitor.supported == true) && (secondaryAirSystemMonitor.enabled == true)) ? "1" : "0";
                bitstring += ((EVAPSystemMonitor.supported == true) && (EVAPSystemMonitor.enabled == true)) ? "1" : "0";
                bitstring += ((heatedCatalystMonitor.supported == true) && (heatedCatalystMonitor.enabled == true)) ? "1" : "0";
                bitstring += ((catalystMonitor.supported == true) && (catalystMonitor.enabled == true)) ? "1" : "0";

                // Third byte: supported, enabled and not complete, in the same order.
                bitstring += ((EGRMonitor.supported == true) && (EGRMonitor.complete == false) && (EGRMonitor.enabled == true)) ? "1" : "0";
                bitstring += ((oxygenSensorHeaterMonitor.supported == true) && (oxygenSensorHeaterMonitor.complete == false) && (oxygenSensorHeaterMonitor.enabled == true)) ? "1" : "0";
                bitstring += ((oxygenSensorMonitor.supported == true) && (oxygenSensorMonitor.complete == false) && (oxygenSensorMonitor.enabled == true)) ? "1" : "0";
                bitstring += "0"; //ac refrigerant... not used
                bitstring += ((secondaryAirSystemMonitor.supported == true) && (secondaryAirSystemMonitor.complete == false) && (secondaryAirSystemMonitor.enabled == true)) ? "1" : "0";
                bitstring += ((EVAPSystemMonitor.supported == true) && (EVAPSystemMonitor.complete == false) && (EVAPSystemMonitor.enabled == true)) ? "1" : "0";
                bitstring += ((heatedCatalystMonitor.supported == true) && (heatedCatalystMonitor.complete == false) && (heatedCatalystMonitor.enabled == true)) ? "1" : "0";
                bitstring += ((catalystMonitor.supported == true) && (catalystMonitor.complete == false) && (catalystMonitor.enabled == true)) ? "1" : "0";
            }
            else
            {
                // Compression layout with the enabled condition added. The two fixed '0' positions
                // stay as in PID 01.
                bitstring += ((EGRMonitor.supported == true) && (EGRMonitor.enabled == true)) ? "1" : "0";
                bitstring += ((PMFilterMonitor.supported == true) && (PMFilterMonitor.enabled == true)) ? "1" : "0";
                bitstring += ((exhaustGasMonitor.supported == true) && (exhaustGasMonitor.enabled == true)) ? "1" : "0";
                bitstring += "0"; //boost pressure status... not used
                bitstring += ((boostPressureMonitor.supported == true) && (boostPressureMonitor.enabled == true)) ? "1" : "0";
                bitstring += "0"; //Not Used
                bitstring += ((NOxAftertreatmentMonitor.supported == true) && (NOxAftertreatmentMonitor.enabled == true)) ? "1" : "0";
                bitstring += ((NMHCCatalystMonitor.supported == true) && (NMHCCatalystMonitor.enabled == true)) ? "1" : "0";

                // Pending bits for compression monitors, which also require enabled.
                bitstring += (EGRMonitor.supported == true) && (EGRMonitor.complete == false) && (EGRMonitor.enabled == true) ? "1" : "0";
                bitstring += (PMFilterMonitor.supported == true) && (PMFilterMonitor.complete == false) && (PMFilterMonitor.enabled == true) ? "1" : "0";
                bitstring += (exhaustGasMonitor.supported == true) && (exhaustGasMonitor.complete == false) && (exhaustGasMonitor.enabled == true) ? "1" : "0";
                bitstring += "0"; //boost pressure status... not used
                bitstring += (boostPressureMonitor.supported == true) && (boostPressureMonitor.complete == false) && (boostPressureMonitor.enabled == true) ? "1" : "0";
                bitstring += "0"; //Not Used
                bitstring += (NOxAftertreatmentMonitor.supported == true) && (NOxAftertreatmentMonitor.complete == false) && (NOxAftertreatmentMonitor.enabled == true) ? "1" : "0";
                bitstring += (NMHCCatalystMonitor.supported == true) && (NMHCCatalystMonitor.complete == false) && (NMHCCatalystMonitor.enabled == true) ? "1" : "0";
            }

            return bitstring;
        }

        /// <summary>
        /// Sets supported and complete from six hex digits, 24 bits. It reads compressionSupported
        /// from the data to choose which monitors the second and third bytes describe. Monitors of
        /// the other layout keep whatever values they held before.
        /// </summary>
        public void SetFromPID01(string bytes)
        {
            //strip off the two character prefix
            string bstr = bytes;
            // Input shorter than six characters returns without changing any state.
            if (bstr.Length < 6)
                return;
            // Longer input drops two leading characters and keeps the next six, so "41E00000"
            // becomes "E00000". Input of exactly seven characters throws
            // ArgumentOutOfRangeException from Substring, and non-hex digits throw FormatException
            // from Convert.ToInt32.
            if (bstr.Length > 6)
            {
                bstr = bstr.Substring(2, 6);
            }

            //here we get a 6 character string denoting the 24 bits returned indicating emissions system status
            //split the character, parse it to binary then store it in a right justified binary string with 24 spaces
            string bitstring = Convert.ToString(Convert.ToInt32(bstr, 16), 2).PadLeft(24, '0');

            //set the basic monitors
            misfireMonitor.supported = bitstring[0] == '1';
            // Six hex digits give at most 0xFFFFFF, which fits in an int. After conversion to
            // binary and left-padding to 24, index 0 is the most significant bit of the first
            // byte. For "E00000" the string is "111" followed by 21 zeros, so misfire, fuel system
            // and components are supported and compressionSupported is false.
            fuelSystemMonitor.supported = bitstring[1] == '1';
            componentsMonitor.supported = bitstring[2] == '1';
            // This flag decides the branch below, so the layout choice comes from the same data
            // that is being parsed.
            compressionSupported = bitstring[3] == '1'; //for all monitors below: implied to be both ignition type (compress or SI)

            // A '0' in the test bit means complete, but only for a supported monitor. Unsupported
            // monitors are forced to false. With "E00000", bits 4 to 6 are '0', so all three basic
            // monitors become complete.
            misfireMonitor.complete = (misfireMonitor.supported == true) && (bitstring[4] == '0');
            fuelSystemMonitor.complete = (fuelSystemMonitor.supported == true) && (bitstring[5] == '0');
            componentsMonitor.complete = (componentsMonitor.supported == true) && (bitstring[6] == '0');

            //gas (SI) computed monitors
            if (compressionSupported == false)
            {
                //for a gasoline monitor, only the following are supported or complete:
                catalystMonitor.supported = bitstring[8] == '1';
                // In this branch, supported flags come from indices 8 to 15, and index 12 is
                // skipped.
                heatedCatalystMonitor.supported = bitstring[9] == '1';
                EVAPSystemMonitor.supported = bitstring[10] == '1';
                secondaryAirSystemMonitor.supported = bitstring[11] == '1';
                //12:(not used)
                oxygenSensorMonitor.supported = bitstring[13] == '1';
                oxygenSensorHeaterMonitor.supported = bitstring[14] == '1';
                EGRMonitor.supported = bitstring[15] == '1';

                // Complete flags read indices 16 to 23, each eight places after its supported bit.
                // Indices 7, 12 and 20 are never read in this branch.
                catalystMonitor.complete = (catalystMonitor.supported == true) && (bitstring[16] == '0');
                heatedCatalystMonitor.complete = (heatedCatalystMonitor.supported == true) && (bitstring[17] == '0');
                EVAPSystemMonitor.complete = (EVAPSystemMonitor.supported == true) && (bitstring[18] == '0');
                secondaryAirSystemMonitor.complete = (secondaryAirSystemMonitor.supported == true) && (bitstring[19] == '0');
                oxygenSensorMonitor.complete = (oxygenSensorMonitor.supported == true) && (bitstring[21] == '0');
                oxygenSensorHeaterMonitor.complete = (oxygenSensorHeaterMonitor.supported == true) && (bitstring[22] == '0');
                EGRMonitor.complete = (EGRMonitor.supported == true) && (bitstring[23] == '0');
            }
            else
            {
                //for a diesel monitor, only the following are supported or complete:
                NMHCCatalystMonitor.supported = bitstring[8] == '1';
                // In the compression layout, indices 10 and 12 are skipped, and each of the six
                // monitors keeps its index from the shared bit positions.
                NOxAftertreatmentMonitor.supported = bitstring[9] == '1';
                boostPressureMonitor.supported = bitstring[11] == '1';
                exhaustGasMonitor.supported = bitstring[13] == '1';
                PMFilterMonitor.supported = bitstring[14] == '1';
                EGRMonitor.supported = bitstring[15] == '1';

                // Complete bits again sit eight places after the supported bits. Indices 18 and 20
                // are not read.
                NMHCCatalystMonitor.complete = (NMHCCatalystMonitor.supported == true) && (bitstring[16] == '0');
                NOxAftertreatmentMonitor.complete = (NOxAftertreatmentMonitor.supported == true) && (bitstring[17] == '0');
                boostPressureMonitor.complete = (boostPressureMonitor.supported == true) && (bitstring[19] == '0');
                exhaustGasMonitor.complete = (exhaustGasMonitor.supported == true) && (bitstring[21] == '0');
                PMFilterMonitor.complete = (PMFilterMonitor.supported == true) && (bitstring[22] == '0');
                EGRMonitor.complete = (EGRMonitor.supported == true) && (bitstring[23] == '0');
            }
        }

        /// <summary>
        /// Parses the same 24-bit layout as SetFromPID01 but writes enabled instead of supported,
        /// and recomputes complete. It depends on supported flags already set by SetFromPID01; if
        /// that has not run, every basic enabled flag and every complete flag comes out false.
        /// </summary>
        public void SetFromPID41(string bytes)
        {
            //strip off the two character prefix
            string bstr = bytes;
            // Same length handling and the same exceptions as SetFromPID01.
            if (bstr.Length < 6)
                return;
            if (bstr.Length > 6)
            {
                bstr = bstr.Substring(2, 6);
            }

            //here we get a 6 character string denoting the 24 bits returned indicating emissions system status
            //split the character, parse it to binary then store it in a right justified binary string with 24 spaces
            string bitstring = Convert.ToString(Convert.ToInt32(bstr, 16), 2).PadLeft(24, '0');
            //set the basic monitors
            misfireMonitor.enabled = (misfireMonitor.supported == true) && bitstring[0] == '1';
            // Basic enabled flags count only for monitors already marked supported. A '1' bit for
            // an unsupported monitor gives false.
            fuelSystemMonitor.enabled = (fuelSystemMonitor.supported == true) && bitstring[1] == '1';
            componentsMonitor.enabled = (componentsMonitor.supported == true) && bitstring[2] == '1';
            // Overwrites the ignition type found by SetFromPID01, so the branch below follows this
            // response's own bit 3.
            compressionSupported = bitstring[3] == '1'; //for all monitors below: implied to be both ignition type (compress or SI)

            // Complete uses the same rule as in SetFromPID01: supported and a '0' test bit.
            misfireMonitor.complete = (misfireMonitor.supported == true) && (bitstring[4] == '0');
            fuelSystemMonitor.complete = (fuelSystemMonitor.supported == true) && (bitstring[5] == '0');
            componentsMonitor.complete = (componentsMonitor.supported == true) && (bitstring[6] == '0');

            //gas (SI) computed monitors
            if (compressionSupported == false)
            {
                //for a gasoline monitor, only the following are supported or complete:
                catalystMonitor.enabled = (bitstring[8] == '1');
                // Enabled flags in this branch take the bit directly, with no supported check.
                // GetPID41DataBits still combines them with supported when generating output.
                heatedCatalystMonitor.enabled = (bitstring[9] == '1');
                EVAPSystemMonitor.enabled = (bitstring[10] == '1');
                secondaryAirSystemMonitor.enabled = (bitstring[11] == '1');
                //12:(not used)
                oxygenSensorMonitor.enabled = (bitstring[13] == '1');
                oxygenSensorHeaterMonitor.enabled = (bitstring[14] == '1');
                EGRMonitor.enabled = (bitstring[15] == '1');

                // Same index pairs as in SetFromPID01's spark-ignition branch, so a monitor's
                // complete flag can change between PID 01 and PID 41 parsing.
                catalystMonitor.complete = (catalystMonitor.supported == true) && (bitstring[16] == '0');
                heatedCatalystMonitor.complete = (heatedCatalystMonitor.supported == true) && (bitstring[17] == '0');
                EVAPSystemMonitor.complete = (EVAPSystemMonitor.supported == true) && (bitstring[18] == '0');
                secondaryAirSystemMonitor.complete = (secondaryAirSystemMonitor.supported == true) && (bitstring[19] == '0');
                oxygenSensorMonitor.complete = (oxygenSensorMonitor.supported == true) && (bitstring[21] == '0');
                oxygenSensorHeaterMonitor.complete = (oxygenSensorHeaterMonitor.supported == true) && (bitstring[22] == '0');
                EGRMonitor.complete = (EGRMonitor.supported == true) && (bitstring[23] == '0');
            }
            else
            {
                //for a diesel monitor, only the following are supported or complete:
                NMHCCatalystMonitor.enabled = (bitstring[8] == '1');
                // Compression-layout enabled flags, also taken directly from the bits at the same
                // indices PID 01 uses for supported.
                NOxAftertreatmentMonitor.enabled = (bitstring[9] == '1');
                boostPressureMonitor.enabled = (bitstring[11] == '1');
                exhaustGasMonitor.enabled = (bitstring[13] == '1');
                PMFilterMonitor.enabled = (bitstring[14] == '1');
                EGRMonitor.enabled = (bitstring[15] == '1');

                // Complete flags for the compression layout, recomputed from this response.
                NMHCCatalystMonitor.complete = (NMHCCatalystMonitor.supported == true) && (bitstring[16] == '0');
                NOxAftertreatmentMonitor.complete = (NOxAftertreatmentMonitor.supported == true) && (bitstring[17] == '0');
                boostPressureMonitor.complete = (boostPressureMonitor.supported == true) && (bitstring[19] == '0');
                exhaustGasMonitor.complete = (exhaustGasMonitor.supported == true) && (bitstring[21] == '0');
                PMFilterMonitor.complete = (PMFilterMonitor.supported == true) && (bitstring[22] == '0');
                EGRMonitor.complete = (EGRMonitor.supported == true) && (bitstring[23] == '0');
            }
        }
        
        /// <summary>
        /// Clears only complete. The supported and enabled flags stay as they are, so afterwards
        /// every supported monitor reads as pending in both generators. Both layouts are cleared,
        /// whichever one is active.
        /// </summary>
        public void ResetMonitors()
        {
            misfireMonitor.complete = false;
            fuelSystemMonitor.complete = false;
            componentsMonitor.complete = false;
            catalystMonitor.complete = false;
            heatedCatalystMonitor.complete = false;
            EVAPSystemMonitor.complete = false;
            secondaryAirSystemMonitor.complete = false;
            oxygenSensorMonitor.complete = false;
            oxygenSensorHeaterMonitor.complete = false;
            EGRMonitor.complete = false;
            NMHCCatalystMonitor.complete = false;
            NOxAftertreatmentMonitor.complete = false;
            boostPressureMonitor.complete = false;
            exhaustGasMonitor.complete = false;
            PMFilterMonitor.complete = false;

            // The handler is started asynchronously on the thread pool, so listeners run after this
            // method returns and on another thread. Their exceptions do not reach the caller here.
            if (monitorsResetHandler != null)
                System.Threading.Tasks.Task.Run(() => monitorsResetHandler());

        }

        /// <summary>
        /// Sets complete on every monitor, including unsupported ones. This has no effect on
        /// output, because the generators check supported first. No event is raised here.
        /// </summary>
        public void CompleteMonitors()
        {
            misfireMonitor.complete = true;
            fuelSystemMonitor.complete = true;
            componentsMonitor.complete = true;
            catalystMonitor.complete = true;
            heatedCatalystMonitor.complete = true;
            EVAPSystemMonitor.complete = true;
            secondaryAirSystemMonitor.complete = true;
            oxygenSensorMonitor.complete = true;
            oxygenSensorHeaterMonitor.complete = true;
            EGRMonitor.complete = true;
            NMHCCatalystMonitor.complete = true;
            NOxAftertreatmentMonitor.complete = true;
            boostPressureMonitor.complete = true;
            exhaustGasMonitor.complete = true;
            PMFilterMonitor.complete = true;
        }

        /// <summary>
        /// Changes only enabled. It affects GetPID41DataBits alone, and only for supported
        /// monitors, and the next SetFromPID41 overwrites it.
        /// </summary>
        public void SetMonitorsEnabled(bool enable)
        {
            misfireMonitor.enabled = enable;
            fuelSystemMonitor.enabled = enable;
            componentsMonitor.enabled = enable;
            catalystMonitor.enabled = enable;
            heatedCatalystMonitor.enabled = enable;
            EVAPSystemMonitor.enabled = enable;
            secondaryAirSystemMonitor.enabled = enable;
            oxygenSensorMonitor.enabled = enable;
            oxygenSensorHeaterMonitor.enabled = enable;
            EGRMonitor.enabled = enable;
            NMHCCatalystMonitor.enabled = enable;
            NOxAftertreatmentMonitor.enabled = enable;
            boostPressureMonitor.enabled = enable;
            exhaustGasMonitor.enabled = enable;
            PMFilterMonitor.enabled = enable;
        }

    }
}
