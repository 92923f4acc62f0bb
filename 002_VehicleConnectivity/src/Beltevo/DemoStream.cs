using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Globalization;

namespace VehicleConnectivity.Beltevo
{
    /// <summary>
    /// Demo stream that simulates a serial resource that an ELM327 interface would be connected to on a vehicle.
    /// This class derives from the Stream class.
    /// </summary>
    public class DemoStream : Stream
    {
        private long readPosition;
        // Set when a reply (even an empty one) is made, cleared when its prompt is read.
        private bool replyReady;
        private List<byte> readBuffer;
        private List<byte> writeBuffer;
        private Random rand;
        private string vinData;
        private string vinDataCAN;
        private string pendingDTCsData;
        private string storedDTCsData;
        private string pendingDTCsDataCAN;
        private string storedDTCsDataCAN;
        private List<string> pendingDTCs;
        private List<string> storedDTCs;
        private string[] supportedPIDs = { "FFFFE1F7", "FE1FFE1F", "FFFFFFFF", "FFFFFFFF", "FE000000" };
        private string[] supportedFF = { "DFFFB9F3", "01F67E01", "FFF30000", "00000000", "00000000" };
        private Dictionary<int, string> statusPids;
        private List<Dictionary<int, string>> freezeFrameData;
        private Dictionary<int, float> scaling;
        private delegate void MILStatusChange(bool status);
        private DateTime startTime;

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override bool CanTimeout
        {
            get
            {
                return true;
            }
        }

        public override bool CanSeek
        {
            get
            {
                return true;
            }
        }

        public bool Sinusoidal { get; set; }

        public bool IsCan { get; set; }

        private bool _milStatus;
        public bool MILStatus
        {
            get
            {
                return _milStatus;
            }
            set
            {
                if (_milStatus != value)
                {
                    _milStatus = value;
                    // Handlers run asynchronously on the thread pool, so the delayed restore does
                    // not block the caller.
                    if (OnMILStatusChange != null)
                        System.Threading.Tasks.Task.Run(() => OnMILStatusChange(_milStatus));
                }
            }
        }

        public int MILStatusChangeTime { get; set; }

        private event MILStatusChange OnMILStatusChange;

        public override long Length
        {
            // The count leaves out one byte at the current position, so a full unread buffer of n
            // bytes reports n - 1.
            get { return readBuffer.Count - (readPosition + 1); }
        }

        public override long Position
        {
            get
            {
                return readPosition;
            }
            set
            {
                if (value < readBuffer.Count)
                    readPosition = value;
            }
        }

        private int _readTimeout;
        private int _writeTimeout;

        public override int ReadTimeout
        {
            get
            {
                if (CanTimeout)
                    return _readTimeout;

                throw new InvalidOperationException("Timeouts are not supported on this stream.");
            }
            set
            {
                if (CanTimeout)
                    _readTimeout = value;
                else
                    throw new InvalidOperationException("Timeouts are not supported on this stream.");
            }
        }

        public override int WriteTimeout
        {
            get
            {
                if (CanTimeout)
                    return _writeTimeout;

                throw new InvalidOperationException("Timeouts are not supported on this stream.");
            }
            set
            {
                if (CanTimeout)
                    _writeTimeout = value;
                else
                    throw new InvalidOperationException("Timeouts are not supported on this stream.");
            }
        }

        public EmissionsData emissionsData;

        public DemoStream()
        {
            readBuffer = new List<byte>();
            writeBuffer = new List<byte>();
            rand = new Random();
            pendingDTCs = new List<string>();
            storedDTCs = new List<string>();
            statusPids = new Dictionary<int, string>();
            freezeFrameData = new List<Dictionary<int, string>>();
            emissionsData = new EmissionsData();
            scaling = new Dictionary<int, float>();
            startTime = System.DateTime.Now;

            ReadTimeout = 200;
        }

        public void LoadDefaults()
        {
            scaling = new Dictionary<int, float>
            {
                { 0x05, 64 },
                { 0x0F, 64 },
                { 0x43, 384 },
                { 0x46, 64 },
                { 0x0C, 16384 },
                { 0x10, 8192 }
            };
            IsCan = true;
            // The field is set directly so that loading the defaults does not fire the change
            // event.
            _milStatus = true;
            MILStatusChangeTime = 15000;
            SetVin("1G1ZD5E07CF000000");
            pendingDTCs = new List<string>
		    {
			    EncodeDTC("P0107"), EncodeDTC("P2A00"), EncodeDTC("P0300")
		    };
            storedDTCs = new List<string>
		    {
			    EncodeDTC("P0011"), EncodeDTC("P0101"), EncodeDTC("U0100")
		    };
            // Both reply caches must be built before the freeze frames, which read storedDTCs.
            RefreshDTCData(false);
            RefreshDTCData(true);
            statusPids = DefaultStatusPIDs();
            freezeFrameData = new List<Dictionary<int, string>>();
            freezeFrameData.Add(GenerateFreezeFrame());
            freezeFrameData.Add(GenerateFreezeFrame("P0101"));
            // default emissions data
            emissionsData.SetFromPID01("EFFFFF");
            emissionsData.SetMonitorsEnabled(true);
            emissionsData.CompleteMonitors();
            emissionsData.EGRMonitor.supported = false;
            emissionsData.secondaryAirSystemMonitor.enabled = false;
            emissionsData.PMFilterMonitor.enabled = false;
            // events
            emissionsData.OnMonitorsReset += emissionsData_OnMonitorsReset;
            OnMILStatusChange += DemoStream_OnMILStatusChange;
        }

        void DemoStream_OnMILStatusChange(bool status)
        {
            // After MILStatusChangeTime ms, the MIL and the default DTCs come back. A value of 0
            // turns the restore off.
            if (!status && MILStatusChangeTime != 0)
            {
                Task.Delay(MILStatusChangeTime).Wait();
                // The backing field is set directly so the change event does not fire again.
                _milStatus = true;
                pendingDTCs = new List<string>
        		{
        			EncodeDTC("P0107"), EncodeDTC("P2A00"), EncodeDTC("P0300")
        		};
                storedDTCs = new List<string>
        		{
        			EncodeDTC("P0011"), EncodeDTC("P0101"), EncodeDTC("U0100")
        		};
                RefreshDTCData(false);
                RefreshDTCData(true);
                freezeFrameData.Add(GenerateFreezeFrame("P0011"));
                freezeFrameData.Add(GenerateFreezeFrame("P0101"));
                emissionsData.CompleteMonitors();
            }
        }

        void emissionsData_OnMonitorsReset()
        {
            // Each monitor completes after MILStatusChangeTime / 12 ms. At 15000 ms this is 1250
            // ms per step, so all 10 steps take 12.5 s, before the 15 s restore.
            Task.Delay(MILStatusChangeTime / 12).Wait();
            emissionsData.misfireMonitor.complete = true;
            Task.Delay(MILStatusChangeTime / 12).Wait();
            emissionsData.fuelSystemMonitor.complete = true;
            Task.Delay(MILStatusChangeTime / 12).Wait();
            emissionsData.componentsMonitor.complete = true;
            // Spark-ignition and compression-ignition engines have different monitor sets. EGR
            // completes last in both cases.
            if (!emissionsData.compressionSupported)
            {
                Task.Delay(MILStatusChangeTime / 12).Wait();
                emissionsData.catalystMonitor.complete = true;
                Task.Delay(MILStatusChangeTime / 12).Wait();
                emissionsData.heatedCatalystMonitor.complete = true;
                Task.Delay(MILStatusChangeTime / 12).Wait();
                emissionsData.EVAPSystemMonitor.complete = true;
                Task.Delay(MILStatusChangeTime / 12).Wait();
                emissionsData.secondaryAirSystemMonitor.complete = true;
                Task.Delay(MILStatusChangeTime / 12).Wait();
                emissionsData.oxygenSensorMonitor.complete = true;
                Task.Delay(MILStatusChangeTime / 12).Wait();
                emissionsData.oxygenSensorHeaterMonitor.complete = true;
            }
            else
            {
                Task.Delay(MILStatusChangeTime / 12).Wait();
                emissionsData.NMHCCatalystMonitor.complete = true;
                Task.Delay(MILStatusChangeTime / 12).Wait();
                emissionsData.NOxAftertreatmentMonitor.complete = true;
                Task.Delay(MILStatusChangeTime / 12).Wait();
                emissionsData.boostPressureMonitor.complete = true;
                Task.Delay(MILStatusChangeTime / 12).Wait();
                emissionsData.exhaustGasMonitor.complete = true;
                Task.Delay(MILStatusChangeTime / 12).Wait();
                emissionsData.PMFilterMonitor.complete = true;
            }
            Task.Delay(MILStatusChangeTime / 12).Wait();
            emissionsData.EGRMonitor.complete = true;
        }

        public void SetVin(string vin)
        {
            // An empty VIN makes mode 09 PID 02 answer NODATA.
            if (vin == "")
            {
                vinData = vinDataCAN = "";
                return;
            }
            // The VIN is always worked with as 17 characters. It is cut down to 17 if longer, or
            // padded with NUL characters, so the frame layout is fixed. Each char is cast to one
            // byte, so characters above 0xFF are truncated.
            if (vin.Length > 17)
                vin = vin.Substring(0, 17);
            else
                vin = vin.PadRight(17, '\0');
            string buffer = "";
            string dataCAN = "";
            string line = "";
            List<byte> vinChars = new List<byte>();
            List<string> vinLines = new List<string>();
            foreach (var c in vin)
                vinChars.Add((byte)c);
            for (int i = 0; i < vinChars.Count; i++)
            {
                // For CAN, the first line takes the first 3 VIN bytes after the "490201" header,
                // and later lines take 7 bytes each. The header line holds the length, 0x014 = 20
                // bytes, which is 3 + 17.
                if (i == 3)
                {
                    dataCAN = "014\r0:490201" + line;
                    line = "";
                }
                else if (i == 10)
                {
                    dataCAN += "\r1:" + line;
                    line = "";
                }
                line += vinChars[i].ToString("X2");
            }
            dataCAN += "\r2:" + line;
            // Non-CAN VIN frames are built from the end of the VIN, 4 bytes per frame. Because of
            // this, the first frame is the short one, zero-padded to 8 hex digits, and a
            // 17-character VIN gives 5 frames, "490201" to "490205".
            vinChars.Reverse();
            line = "";
            for (int j = 0; j < vinChars.Count; j++)
            {
                if(j % 4 == 0 && j != 0){
                    vinLines.Insert(0, line);
                    line = "";
                }
                line = vinChars[j].ToString("X2") + line;
            }
            vinLines.Insert(0, line);

            for (int i = 0; i < vinLines.Count; i++)
                buffer += "4902" + (i + 1).ToString().PadLeft(2, '0') + vinLines[i].PadLeft(8, '0') + "\r";
            buffer = buffer.TrimEnd('\r');
            vinData = buffer;
            vinDataCAN = dataCAN;
        }

        // uses a dtc in readable form like "P0101", encodes it to the 2 byte code
        public string EncodeDTC(string dtc)
        {
            if (dtc.Length != 5)
                return ""; // invalid dtc

            string DTCCode = "";
            switch (dtc[0])
            {
                case 'P': // Powertrain = 00
                    DTCCode = "00";
                    break;
                case 'C': // Chassis = 01
                    DTCCode = "01";
                    break;
                case 'B': // Body = 10
                    DTCCode = "10";
                    break;
                case 'U': // Network = 11
                    DTCCode = "11";
                    break;
                default:
                    return ""; // invalid dtc
            }
            // The 4 hex digits after the letter give 16 bits, and padding to 14 binary digits
            // keeps the two category bits at the top. For example, "P0101" is "00" +
            // "00000100000001" = 0x0101, and "U0100" is 0xC100. A digit of 4 or more in the first
            // position gives more than 14 bits, so the code overflows the 2 bytes.
            DTCCode += Convert.ToString(Convert.ToInt32(dtc.Substring(1), 16), 2).PadLeft(14, '0');
            string retVal = Convert.ToInt32(DTCCode, 2).ToString("X2");
            // X2 is only a minimum width, so values of 0x100 or more already have 3 or 4 digits.
            // The left pad makes every code exactly 4 hex characters.
            return retVal.PadLeft(4, '0');
        }

        // adds DTC to list if it's not already there
        // basically a wrapper around RefreshDTCData
        public void AddDTC(string dtc, bool isPending = false)
        {
            string encodedDTC = EncodeDTC(dtc);
            // An invalid DTC encodes to "". The duplicate check compares encoded forms, so "p0101"
            // and other spellings that encode the same way count as duplicates.
            if ((isPending ? pendingDTCs.Contains(encodedDTC) : storedDTCs.Contains(encodedDTC)) || encodedDTC == "")
                return;
            if (isPending)
                pendingDTCs.Add(encodedDTC);
            else
                storedDTCs.Add(encodedDTC);
            RefreshDTCData(isPending);
        }

        // removes a DTC from the list.
        // EncodeDTC(dtc) therefore should return the same value that was added in AddDTC.
        public void RemoveDTC(string dtc, bool isPending = false)
        {
            string encodedDTC = EncodeDTC(dtc);
            if (isPending && pendingDTCs.Contains(encodedDTC))
            {
                pendingDTCs.Remove(encodedDTC);
                RefreshDTCData(isPending);
            }
            if (!isPending && storedDTCs.Contains(encodedDTC))
            {
                storedDTCs.Remove(encodedDTC);
                RefreshDTCData(isPending);
            }
        }

        // takes the list of DTC byte pairs (encoded DTCs) and builds the well-formed
        // response strings that the ELM should return.
        protected void RefreshDTCData(bool isPending)
        {
            string buffer = "";
            string dataCAN = "";
            List<string> storedDTCs = isPending ? this.pendingDTCs : this.storedDTCs;
            if (storedDTCs.Count == 0)
                buffer = dataCAN = "NODATA";
            else
            {
                // Up to 2 DTCs fit in one frame. In non-CAN form the reply is padded to mode + 3
                // codes = 14 hex characters, for example "430011010100" becomes "43001101010000".
                if (storedDTCs.Count <= 2) // single-frame.
                {
                    buffer = isPending ? "47" : "43";
                    dataCAN = (isPending ? "47" : "43") + storedDTCs.Count.ToString("X2");
                    foreach (var dtc in storedDTCs)
                    {
                        buffer += dtc;
                        dataCAN += dtc;
                    }
                    buffer = buffer.PadRight(14, '0');
                }
                else // multi-frame.
                {
                    // The header value counts the data bytes after it, and each DTC is two bytes.
                    // With 3 DTCs it is 2 + 6 = 8, sent as "008".
                    var totalLines = 2 + 2 * storedDTCs.Count; // don't count the initial status line.
                    dataCAN = totalLines.ToString("X2").PadLeft(3, '0') + "\r";
                    dataCAN += "0: " + (isPending ? "47" : "43") + storedDTCs.Count.ToString("X2");
                    string dataCANLine = "";
                    for (int i = 0; i < storedDTCs.Count; i++)
                    {
                        if (i < 2) // first 2 dtcs are appended to first line.
                        {
                            dataCAN += storedDTCs[i];
                            if (i == 1)
                                dataCAN += "\r";
                        }
                        else
                        {
                            if (dataCANLine == "")
                            {
                                // The line number is taken from the count of '\r' separators so
                                // far. The header counts as one segment and the unfinished line
                                // counts as another, so two are taken off. After the header and
                                // line "0:", this gives 1.
                                int lineNum = dataCAN.Split('\r').Length - 2;
                                dataCANLine = lineNum.ToString() + ": ";
                            }
                            dataCANLine += storedDTCs[i].Substring(0, 2);
                            // A CAN continuation line is "N: " plus 7 bytes, which is 3 + 14 = 17
                            // characters. A DTC's two bytes can be split across lines, which is
                            // why each byte is checked separately.
                            if (dataCANLine.Length == 17)
                            {
                                dataCAN += dataCANLine + "\r";
                                int lineNum = dataCAN.Split('\r').Length - 2;
                                dataCANLine = lineNum.ToString() + ": ";
                            }
                            dataCANLine += storedDTCs[i].Substring(2, 2);
                            if (dataCANLine.Length == 17)
                            {
                                dataCAN += dataCANLine + "\r";
                                // Same line-number calculation as above, so the next line number
                                // follows straight on from the last one written.
                                dataCANLine = (dataCAN.Split('\r').Length - 2).ToString() + ": ";
                            }
                        }
                    }
                    // The last partial line is padded with '0' to the full 17 characters, so every
                    // frame has 7 data bytes.
                    if (dataCANLine != "")
                        dataCAN += dataCANLine.PadRight(17, '0');
                    dataCANLine = "";
                    for (int i = 0; i < storedDTCs.Count; i++)
                    {
                        // Non-CAN replies hold up to 3 DTCs per line, and each line starts again
                        // with the mode byte. A new line starts at every third code (i = 0, 3,
                        // 6...).
                        if ((i + 3) % 3 == 0)
                        {
                            if (dataCANLine != "")
                                buffer += dataCANLine + "\r";
                            dataCANLine = isPending ? "47" : "43";
                        }
                        dataCANLine += storedDTCs[i];
                    }
                    // The last line is padded with zeros after its codes, as in the single-frame
                    // branch.
                    buffer += dataCANLine.PadRight(14, '0');
                }
                buffer = buffer.TrimEnd('\r');
                dataCAN = dataCAN.TrimEnd('\r');
            }
            if (isPending)
            {
                pendingDTCsData = buffer;
                pendingDTCsDataCAN = dataCAN;
            }
            else
            {
                storedDTCsData = buffer;
                storedDTCsDataCAN = dataCAN;
            }
        }

        public Dictionary<int, string> DefaultStatusPIDs()
        {
            return new Dictionary<int,string>
            {
                { 0x03, "0202" }, // status of fuel control
                { 0x12, "01" }, // secondary air status
                { 0x1C, "01" }, // OBD compliance (CARB)
                { 0x1E, "00" }, // auxillary input status
                { 0x51, "01" }, // fuel type
                { 0x65, "0B02" }, // Monitor status this drive cycle Compression ignition C3B3F C1BF C0FF, Spark ignition 7FF FFB-FF 97FF
                { 0x66, "03" }, // fuel system rate of EGR or VVT
                { 0x67, "03" }, // system rich / lean faults
                { 0x68, "3F" }, // secondary O2 sensor
                { 0x69, "3F" }, // EGR and/or VVT system status
                { 0x6A, "0F" }, // AFR sensor status
                { 0x6B, "0F" }, // Oxygen sensor heater status
                { 0x6C, "0F" }, // system rich / lean status
                { 0x6D, "3F" }, // EGR and/or VVT error status
                { 0x6E, "0F" }, // AFR sensor circuit status
                { 0x6F, "03" }, // Oxygen sensor heater circuit status
                { 0x70, "3F" }, // boost pressure control info?
                { 0x71, "3F" }, // variable geometry turbo status
                { 0x72, "0F" }, // wastegate control status
                { 0x73, "03" }, // exhaust pressure sensor status
                { 0x74, "03" }, // turbo/supercharger RPM status
                { 0x75, "0F" }, // turbo/supercharger temp status
                { 0x76, "0F" }, // charge air cooler status
                { 0x77, "0F" }, // charge air cooler temp status
                { 0x78, "0F" }, // EGT sensor bank 1
                { 0x79, "0F" }, // EGT sensor bank 2
                { 0x7A, "07" }, // DPF status
                { 0x7B, "07" }, // DPF status bank 2
                { 0x7C, "0F" }, // DPF temperature status
                { 0x7D, "01" }, // NOx status
                { 0x7E, "01" }, // PM Filter status
                { 0x7F, "07" }, // engine run time status
                { 0x81, "1F" }, // engine run time for AECD?
                { 0x82, "1F" }, // engine run time for AECD #2?
                { 0x83, "03" }, // NOx warning light/inducement system
                { 0x85, "0F" }, // NOx reagent system status
                { 0x86, "03" }, // particulate control system status
                { 0x87, "03" }, // particulate control system insufficient soot
            };
        }

        public Dictionary<int, string> GenerateFreezeFrame(string dtc = "")
        {
            var freezeSet = new Dictionary<int, string>();
            // Entries 0x00, 0x20 ... 0xE0 hold the freeze-frame support bitmaps, and "NODATA" is
            // used past the end of supportedFF. The loop below skips these keys because
            // ContainsKey is already true for them.
            for (int i = 0; i <= 0x07; i++)
            {
                if(i < supportedFF.Length)
                    freezeSet.Add(i * 0x20, supportedFF[i]);
                else
                    freezeSet.Add(i * 0x20, "NODATA");
            }
            for (int i = 0x01; i < 0x87; i++)
            {
                if (i == 0x02)
                {
                    // With no DTC given, the frame uses the first stored DTC. A DTC that will not
                    // encode falls back to P0100.
                    if (dtc == "" && storedDTCs.Count > 0)
                        freezeSet.Add(0x02, storedDTCs[0]);
                    else if (EncodeDTC(dtc) != "")
                        freezeSet.Add(0x02, EncodeDTC(dtc));
                    else
                        freezeSet.Add(0x02, EncodeDTC("P0100"));
                }
                else if (!freezeSet.ContainsKey(i))
                    freezeSet.Add(i, CreateOBDPidResponse(i, true));
            }
            // Sensor values in a freeze frame are random and fixed when the frame is created, so
            // they never change while it is read.
            return freezeSet;
        }

        public override int ReadByte()
        {
            int retVal = -1;
            if (readPosition < readBuffer.Count)
            {
                retVal = readBuffer[(int)readPosition];
                readPosition++;
            }
            else if (readPosition == readBuffer.Count)
            {
                // The byte after the last reply byte is the ELM '>' prompt. After that, ReadByte
                // returns -1 until a new reply is created.
                retVal = BitConverter.GetBytes('>')[0];
                readPosition++;
            }
            else
            {
                retVal = -1;
            }
            return retVal;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int retVal = 0;
            int currTimeout = _readTimeout;
            try
            {
                // Fill the buffer with a byte from the readBuffer until we run out of bytes to give.
                // Move the readPosition to start at the first unread value.
                // If we reach the end of the buffer, clear it all out and move readPosition to 0
                for (int i = 0; i < count; i++)
                {
                    if (offset + i < buffer.Length)
                    {
                        if (readPosition < readBuffer.Count)
                        {
                            buffer[offset + i] = readBuffer[(int)readPosition];
                            readPosition++;
                            retVal++;
                        }
                        else
                        {
                            // force a 10ms delay if we're reloading the read buffer.
                            // we don't want to clear it out too fast!
                            // An empty reply that is ready goes straight to its prompt.
                            if (readPosition == 0 && !(replyReady && readBuffer.Count == 0))
                            {
                                Task.Delay(10).Wait();
                                currTimeout -= 10;
                                i--; // don't iterate
                                if (currTimeout > 0)
                                    continue; // try again
                                else
                                    break; // return when it reaches this
                            }
                            // At the end of the reply, '>' is written and the buffer is reset, so
                            // each reply ends with exactly one prompt and the Read call ends
                            // there.
                            if (readPosition == readBuffer.Count)
                            {
                                buffer[offset + i] = BitConverter.GetBytes('>')[0];
                                retVal++;
                                readBuffer.Clear();
                                readPosition = 0;
                                replyReady = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return 0;
            }
            return retVal;
        }

        public override void WriteByte(byte value)
        {
            writeBuffer.Add(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            for(int i = offset; i < offset + count; i++)
            {
                if (i >= buffer.Length)
                    break;
                writeBuffer.Add(buffer[i]);
            }
            CreateResponse();
        }

        public override void Flush()
        {
            CreateResponse();
        }

        public override void SetLength(long value)
        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            switch (origin)
            {
                case SeekOrigin.Begin:
                    if (offset < readBuffer.Count)
                        readPosition = offset;
                    break;
                case SeekOrigin.Current:
                    if (readPosition + offset < readBuffer.Count)
                        readPosition += offset;
                    break;
                case SeekOrigin.End:
                    // SeekOrigin.End moves back from the current position, not from the end of the
                    // buffer.
                    if (offset <= readPosition)
                        readPosition -= offset;
                    break;
            }

            // Normalize position range
            if (readPosition < 0)
                readPosition = 0;
            else if (readPosition > readBuffer.Count)
                readPosition = readBuffer.Count;
            return readPosition;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            readBuffer = null;
            writeBuffer = null;
            pendingDTCs = null;
            storedDTCs = null;
            statusPids = null;
            freezeFrameData = null;
            scaling = null;
            OnMILStatusChange = null;
        }

        #region Requests and Responses

        // Use the writeBuffer info to write data to the readBuffer
        // Check the command and see how the receiving ELM327 device would react
        // to the command being sent. (simplistic demo mode)
        private void CreateResponse()
        {
            // The request is only handled once there are bytes waiting. Flush with an empty write
            // buffer leaves the last reply in the read buffer.
            string com = System.Text.Encoding.UTF8.GetString(writeBuffer.ToArray(), 0, writeBuffer.Count);
            if (string.IsNullOrEmpty(com))
                return;
            writeBuffer.Clear();
            replyReady = false;
            readBuffer.Clear();
            readPosition = 0;

            #region com check
            // An empty read buffer means the next read returns only the '>' prompt.
            if (com.Length <= 1)
            {
                // '\r' or other unrecognized single character input
                readBuffer.Clear();
                replyReady = true;
                return;
            }
            #endregion check
            // The command is cut at the first '\r'.
            com = com.Replace(" ", "");
            if (com.IndexOf('\r') > -1)
                com = com.Remove(com.IndexOf('\r'));
            var response = GetCommandResult(com);
            readBuffer = new List<byte>(Encoding.UTF8.GetBytes(response));
            replyReady = true;
        }

        // returns the response the ELM327 would give to a command.
        private string GetCommandResult(string command)
        {
            if (command.Length < 1)
                return "?";
            else if (command.Length == 1) // "\r" or similar
                return "OK";
            int mode = -1;
            int pid = -1;
            string retVal = "";

            // Every command that starts with two hex digits is taken as an OBD mode. AT commands
            // do not parse as hex ("AT" is not valid hex), so they reach the checks below.
            if (Int32.TryParse(command.Substring(0, 2), NumberStyles.HexNumber, CultureInfo.CurrentCulture, out mode))
            {
                switch (mode)
                {
                    #region Mode 1
                    case 0x01:
                        if (command.Length > 3 && Int32.TryParse(command.Substring(2, 2), NumberStyles.HexNumber, CultureInfo.CurrentCulture, out pid))
                        {
                            retVal = "41" + pid.ToString("X2");
                            retVal += CreateOBDPidResponse(pid);
                        }
                        else
                            retVal = "NODATA";
                        break;
                    #endregion
                    #region Mode 2
                    case 0x02:
                        int frame = -1;
                        if (command.Length > 5 && Int32.TryParse(command.Substring(2, 2), NumberStyles.HexNumber, CultureInfo.CurrentCulture, out pid) && Int32.TryParse(command.Substring(4, 2), NumberStyles.HexNumber, CultureInfo.CurrentCulture, out frame))
                        {
                            // Freeze frames are indexed by their list position. After a mode 04
                            // clear the list is empty, so every mode 02 request answers NODATA
                            // until the frames are restored.
                            if(frame < freezeFrameData.Count && freezeFrameData[frame].ContainsKey(pid))
                            {
                                retVal = "42" + pid.ToString("X2") + frame.ToString("X2");
                                retVal += freezeFrameData[frame][pid];
                            }
                            else
                                retVal = "NODATA";
                        }
                        else
                            retVal = "NODATA";
                        break;
                    #endregion
                    #region Mode 3
                    case 0x03:
                        if (IsCan)
                            retVal = storedDTCsDataCAN.Length > 0 ? storedDTCsDataCAN : "NODATA";
                        else
                            retVal = storedDTCsData.Length > 0 ? storedDTCsData : "NODATA";
                        break;
                    #endregion
                    #region Mode 4
                    case 0x04:
                        // A clear is only done while the MIL is on. Otherwise retVal stays "" and
                        // the reply is only the prompt.
                        if(MILStatus)
                        {
                            pendingDTCs.Clear();
                            storedDTCs.Clear();
                            RefreshDTCData(true);
                            RefreshDTCData(false);
                            freezeFrameData.Clear();
                            // Turning the MIL off triggers the delayed restore handler.
                            // ResetMonitors then starts the step-by-step monitor completion.
                            MILStatus = false;
                            emissionsData.ResetMonitors();
                            retVal = "4400";
                        }
                        break;
                    #endregion
                    #region Mode 7
                    case 0x07:
                        if (IsCan)
                            retVal = pendingDTCsDataCAN.Length > 0 ? pendingDTCsDataCAN : "NODATA";
                        else
                            retVal = pendingDTCsData.Length > 0 ? pendingDTCsData : "NODATA";
                        break;
                    #endregion
                    #region Mode 9
                    case 0x09:
                        if (command.Length > 3 && Int32.TryParse(command.Substring(2, 2), NumberStyles.HexNumber, CultureInfo.CurrentCulture, out pid))
                        {
                            switch (pid)
                            {
                                case 0x02: // VIN
                                    if (IsCan)
                                        retVal = vinDataCAN.Length > 0 ? vinDataCAN : "NODATA";
                                    else
                                        retVal = vinData.Length > 0 ? vinData : "NODATA";
                                    break;
                                default:
                                    retVal = "NODATA";
                                    break;
                            }
                        }
                        else
                            retVal = "NODATA";                        
                        break;
                    #endregion
                    default:
                        retVal = "NODATA";
                        break;
                }
            }
            else if (command.ToUpper() == "ATZ")
            {
                retVal = "ELM327 v1.3a";
            }
            else if (command.ToUpper() == "ATDPN")
            {
                retVal = "A7";
            }
            else if (command.ToUpper().StartsWith("AT"))
            {
                retVal = "OK";
            }
            else
            {
                retVal = "?";
            }
            // Any reply that contains NODATA, including a composite PID reply built from several
            // parts, becomes just "NODATA".
            if (retVal.Contains("NODATA"))
                retVal = "NODATA";

            return retVal;
        }

        private double GetSinusoidalValue(float multiplier)
        {
            var currentSeconds = System.DateTime.Now.Subtract(startTime).TotalSeconds;
            if (currentSeconds > (Math.PI * 10))
                startTime = DateTime.Now;
            // The value is multiplier * (sin(t) + 1), so it runs from 0 to 2 * multiplier with a
            // period of 2π seconds. For example, scaling 64 gives 0 to 128. The clock is reset
            // after 10π seconds, which is five whole periods, so the wave picks up again from the
            // same phase.
            return multiplier * (Math.Sin(currentSeconds) + 1);
        }

        private string CreateOBDPidResponse(int pid, bool random = false)
        {
            string retVal = "NODATA";
            switch (pid)
            {
                case 0x00:
                case 0x20:
                case 0x40:
                case 0x60:
                case 0x80:
                case 0xA0:
                case 0xC0:
                case 0xE0:
                    // Support bitmaps come from supportedPIDs, indexed by pid / 32, so 0x00 maps
                    // to entry 0 and 0xA0 (index 5) falls past the end.
                    if (pid / 32 >= supportedPIDs.Length)
                        retVal = "NODATA";
                    else
                        retVal = supportedPIDs[pid / 32];
                    break;
                case 0x01: // monitor status for drive cycle
                    // The first byte is the MIL bit followed by the 7-bit stored-DTC count. With
                    // the MIL on and 3 DTCs, this is "1" + "0000011" = 0x83. Counts of 128 or more
                    // keep only their lowest 7 bits.
                    string stat = _milStatus ? '1' + Convert.ToString(storedDTCs.Count, 2).PadLeft(8,'0').Substring(1) : "00000000";
                    retVal = Convert.ToInt32(stat, 2).ToString("X2");
                    retVal += Convert.ToInt32(emissionsData.GetPID01DataBits(), 2).ToString("X6");
                    break;
                case 0x02: // dtc that caused required freeze frame data
                    if(freezeFrameData.Count > 0 && freezeFrameData[0].ContainsKey(0x02))
                        retVal = freezeFrameData[0][0x02];
                    else
                        retVal = "NODATA";
                    break;
                // single byte pid, steadily increasing between 0 and 255
                case 0x04: // calc load spark
                case 0x05: // coolant temp
                case 0x0A: // fuel pressure
                case 0x0B: // MAP
                case 0x0D: // vehicle speed
                case 0x0E: // Timing adv.
                case 0x0F: // intake air temp
                case 0x11: // throttle
                case 0x2C: // EGR
                case 0x2D: // EGR error
                case 0x2E: // EVAP Purge
                case 0x2F: // fuel tank level
                case 0x33: // barometric pressure
                case 0x45: // relative throttle pos
                case 0x46: // ambient air temp
                case 0x47: // AbsThrottle B
                case 0x48: //AbsThrottle C
                case 0x49: //acc pedal pos D
                case 0x4A: //acc pedal pos E
                case 0x4B: //acc pedal pos F
                case 0x4C: //commanded throttle actuator
                case 0x52: // ethanol fuel %
                case 0x5A: // Relative acc pedal pos
                case 0x5B: // Hybrid battery pack remaining
                case 0x5C: // Engine oil temp
                case 0x61: // driver's demand torque
                case 0x62: // engine actual torque
                case 0x84: // EGT1
                    if (random)
                    {
                        int max = rand.Next(0, 255);
                        retVal = max.ToString("X2");
                    }
                    else
                    {
                        // Scaling sets half the peak. Without an entry, the peak 2 * 128 = 256
                        // just reaches X2's two digits at the very top of the wave.
                        var sine = GetSinusoidalValue(scaling.ContainsKey(pid) ? scaling[pid] : 128);
                        int max = (int)sine;
                        retVal = max.ToString("X2");
                    }
                    break;
                // double byte here, like rpm, catalyst temp b1s1, sensor current (b1s1 - b2s4), AFR, cat temp b1/2-s1/2
                case 0x0C: // RPM
                case 0x10: // MAF sensor (air flow rate)
                case 0x1F: // time run since start
                case 0x22: // fuel rail pressure rel to manifold vac
                case 0x23: // fuel rail pressure
                case 0x3C: // catalyst temp B1S1
                case 0x3D: // catalyst temp B2S1
                case 0x3E: // catalyst temp B1S2
                case 0x3F: // catalyst temp B2S2
                case 0x42: // ECU voltage
                case 0x43: // absolute load value
                case 0x44: // fuel air cmd equiv ratio
                case 0x53: // abs evap sys vapor pressure
                case 0x59: // abs fuel rail pressure
                case 0x5D: // fuel injection timing
                case 0x5E: // engine fuel rate
                case 0x63:  // engine reference torque
                    if (random)
                    {
                        int max = rand.Next(0, 65535); // 2 bytes
                        retVal = max.ToString("X4");
                    }
                    else
                    {
                        var sine = GetSinusoidalValue(scaling.ContainsKey(pid) ? scaling[pid] : 32768);
                        int max = (int)sine;
                        retVal = max.ToString("X4");
                    }
                    break;
                // seconds since MIL was activated. 0000 if MIL was not activated.
                case 0x4D:
                    if (!_milStatus)
                        retVal = "0000";
                    else
                    {
                        // this just uses the seconds on the clock + 1 on demand
                        var currTime = DateTime.Now;
                        int min = currTime.Second + 1;
                        retVal = min.ToString("X4");
                    }
                    break;
                // seconds since ALL dtc were cleared. 0000 if DTCs were never cleared or were cleared after a power off.
                case 0x4E:
                    if (!_milStatus)
                        retVal = "0000";
                    else
                    {
                        var currTime = DateTime.Now;
                        int min = currTime.Second + 1;
                        retVal = min.ToString("X4");
                    }
                    break;
                case 0x32: // rel evap sys vapor pres, abs barometric pressure
                case 0x54: // abs load value?
                    {
                        double retValMin = 0;
                        if (random)
                        {
                            retValMin = rand.Next(0, 65535); // 2 bytes
                        }
                        else
                        {
                            retValMin = (int)GetSinusoidalValue(32768);
                        }
                        // This swaps the two halves of the 16-bit range, so a reading centred on 0
                        // becomes a value around 0x8000, in the form of a signed offset.
                        if (retValMin > 32767)
                            retValMin -= 32768;
                        else
                            retValMin += 32768;
                        int val = (int)retValMin;
                        retVal = val.ToString("X4");
                        break;
                    }
                // 2 bytes each, var between 0 and 255.
                case 0x06: // STFT-B1
                case 0x07: // LTFT-B1
                case 0x08: // STFT-B2
                case 0x09: // LTFT-B2
                case 0x14: // O2 S1 WR V
                case 0x15: // O2 S2 WR V
                case 0x16: // O2 S3 WR V
                case 0x17: // O2 S4 WR V
                case 0x18: // O2 S5 WR V
                case 0x19: // O2 S6 WR V
                case 0x1A: // O2 S7 WR V
                case 0x1B: // O2 S8 WR V
                case 0x55: // seco O2 sensor 1
                case 0x56: // seco O2 sensor 2
                case 0x57: // seco O2 sensor 3
                case 0x58: // seco O2 sensor 4
                    if (random)
                    {
                        int max = rand.Next(0, 255);
                        int max2 = rand.Next(0, 255);
                        retVal = max.ToString("X2") + max2.ToString("X2");
                    }
                    else
                    {
                        int max = (int)GetSinusoidalValue(128);
                        int max2 = (int)GetSinusoidalValue(128);
                        retVal = max.ToString("X2") + max2.ToString("X2");
                    }
                    break;
                // 8 bytes each, vary between 0 and 65535 but need to decide which is short, int, float
                case 0x24: // O2 WR V B1 S1
                case 0x25: // O2 WR V B2 S1
                case 0x26: // O2 WR V B3 S1
                case 0x27: // O2 WR V B4 S1
                case 0x28: // O2 WR V B1 S2
                case 0x29: // O2 WR V B2 S2
                case 0x2A: // O2 WR V B3 S2
                case 0x2B: // O2 WR V B4 S2
                    if (random)
                    {
                        int max = rand.Next(0, 65535);
                        int max2 = rand.Next(0, 65535);
                        retVal = max.ToString("X4") + max2.ToString("X4");
                    }
                    else
                    {
                        int max = (int)GetSinusoidalValue(32768);
                        int max2 = (int)GetSinusoidalValue(20480);
                        retVal = max.ToString("X4") + max2.ToString("X4");
                    }
                    break;
                case 0x34: // O2 S1 WR I
                case 0x35: // O2 S2 WR I
                case 0x36: // O2 S3 WR I
                case 0x37: // O2 S4 WR I
                case 0x38: // O2 S5 WR I
                case 0x39: // O2 S6 WR I
                case 0x3A: // O2 S7 WR I
                case 0x3B: // O2 S8 WR I
                    if (random)
                    {
                        int max = rand.Next(0, 65535);
                        int max2 = rand.Next(0, 65535);
                        retVal = max.ToString("X4") + max2.ToString("X4");
                    }
                    else
                    {
                        int max = (int)GetSinusoidalValue(32768);
                        int max2 = (int)GetSinusoidalValue(32768);
                        retVal = max.ToString("X4") + max2.ToString("X4");
                    }
                    break;
                case 0x13: // O2 sensor locations
                case 0x1D: // O2 sens locations (alt)
                    int availO2 = 0;
                    int availO2_2 = 0;
                    int availO2_3 = 0;
                    int availO2algn = 0;
                    if (supportedPIDs.Length > 0)
                        availO2 = (Convert.ToInt32(supportedPIDs[0].Substring(4, 3), 16) >> 1) & 0xFF;
                    if (supportedPIDs.Length > 1)
                        availO2_2 = (Convert.ToInt32(supportedPIDs[1].Substring(0, 3), 16) >> 1) & 0xFF;
                    if (supportedPIDs.Length > 2)
                        availO2_3 = (Convert.ToInt32(supportedPIDs[1].Substring(4, 3), 16) >> 1) & 0xFF;
                    availO2algn = availO2 | availO2_2 | availO2_3;
                    retVal = availO2algn.ToString("X2");
                    break;
                case 0x03: // fuel system status
                case 0x12: // secondary air
                case 0x1C: // OBD Specification
                case 0x1E: // Auxillary Input
                case 0x51: // fuel type
                case 0x5F: // emission requirements supported
                case 0x65: // Status of catalyst preconditioning
                case 0x7D: // NOx status
                case 0x7E: // PM Filter
                    if (statusPids.ContainsKey(pid))
                        retVal = statusPids[pid];
                    else
                        retVal = "NODATA";
                    break;
                case 0x41:
                    {
                        int monitorBits = Convert.ToInt32(emissionsData.GetPID41DataBits(), 2);
                        // This turns the monitor bit string into a number and left-pads it to 4
                        // bytes (8 hex digits).
                        retVal = monitorBits.ToString("X2").PadLeft(8,'0');
                        break;
                    }
                case 0x30: // warmups since last code cleared
                    if (_milStatus)
                        retVal = "00";
                    else // 0-255
                    {
                        // this just uses the seconds on clock / 10 to represent warmups since code clear
                        var currTime = DateTime.Now;
                        int min = currTime.Second / 10 + 1; // should not return 0 if MIL is off.
                        retVal = min.ToString("X2");
                    }
                    break;
                case 0x31: // distance since code clear
                    if (_milStatus)
                        retVal = "0000";
                    else
                    {
                        // this just uses the seconds on clock / 2 to represent distance since code clear
                        var currTime = DateTime.Now;
                        int min = currTime.Second / 2 + 1;
                        retVal = min.ToString("X4");
                    }
                    break;
                case 0x21: // distance travelled with MIL
                    if (_milStatus)
                    {
                        var currTime = DateTime.Now;
                        int min = currTime.Second / 2 + 1;
                        retVal = min.ToString("X4");
                    }
                    else
                        retVal = "0000";
                    break;
                // these pigheadedly refuse to reply at all despite replying to other Mode 0x01 requests
                case 0x4F:
                case 0x50:
                    retVal = "NODATA";
                    break;
                case 0x64:
                    // These are built from smaller PID replies: the 0x06 part gives 2 bytes and
                    // the 0x04 part gives 1, so this reply is 5 bytes long.
                    retVal = CreateOBDPidResponse(0x06, random) + CreateOBDPidResponse(0x06, random) + CreateOBDPidResponse(0x04, random);
                    break;
                case 0x66:
                case 0x73: // exhaust pressure sensor status
                case 0x74: // turbo/supercharger RPM sensor status
                case 0x83: // NOx sensor
                case 0x86: // particulate control system
                case 0x87: // particulate control: regen incomplete
                    if (statusPids.ContainsKey(pid))
                        retVal = statusPids[pid] + CreateOBDPidResponse(0x24, random);
                    else
                        retVal = "NODATA";
                    break;
                case 0x67:
                case 0x6F:
                    if (statusPids.ContainsKey(pid))
                        retVal = statusPids[pid] + CreateOBDPidResponse(0x06, random);
                    else
                        retVal = "NODATA";
                    break;
                case 0x68:
                    if (statusPids.ContainsKey(pid))
                        retVal = statusPids[pid] + CreateOBDPidResponse(0x64, random) + CreateOBDPidResponse(0x04, random);
                    else
                        retVal = "NODATA";
                    break;
                case 0x69:
                    if (statusPids.ContainsKey(pid))
                        retVal = statusPids[pid] + CreateOBDPidResponse(0x64, random);
                    else
                        retVal = "NODATA";
                    break;
                case 0x6A:
                case 0x6B:
                case 0x6C:
                case 0x72:
                case 0x77:
                    if (statusPids.ContainsKey(pid))
                        retVal = statusPids[pid] + CreateOBDPidResponse(0x06, random) + CreateOBDPidResponse(0x06, random);
                    else
                        retVal = "NODATA";
                    break;
                case 0x6D:
                    if (statusPids.ContainsKey(pid))
                        retVal = statusPids[pid] + CreateOBDPidResponse(0x24, random) + CreateOBDPidResponse(0x04, random) + CreateOBDPidResponse(0x24, random) + CreateOBDPidResponse(0x04, random);
                    else
                        retVal = "NODATA";
                    break;
                case 0x6E:
                case 0x78:
                case 0x79:
                case 0x7C:
                    if (statusPids.ContainsKey(pid))
                        retVal = statusPids[pid] + CreateOBDPidResponse(0x24, random) + CreateOBDPidResponse(0x24, random);
                    else
                        retVal = "NODATA";
                    break;
                case 0x70:
                    if (statusPids.ContainsKey(pid))
                        retVal = statusPids[pid] + CreateOBDPidResponse(0x24, random) + CreateOBDPidResponse(0x24, random) + CreateOBDPidResponse(0x03, random) + CreateOBDPidResponse(0x03, random);
                    else
                        retVal = "NODATA";
                    break;
                case 0x71:
                    if (statusPids.ContainsKey(pid))
                        retVal = statusPids[pid] + CreateOBDPidResponse(0x06, random) + CreateOBDPidResponse(0x06, random) + CreateOBDPidResponse(0x03, random) + CreateOBDPidResponse(0x03, random);
                    else
                        retVal = "NODATA";
                    break;
                case 0x75:
                case 0x76:
                    if (statusPids.ContainsKey(pid))
                        retVal = statusPids[pid] + CreateOBDPidResponse(0x06, random) + CreateOBDPidResponse(0x24, random);
                    else
                        retVal = "NODATA";
                    break;
                case 0x7A:
                case 0x7B:
                    if (statusPids.ContainsKey(pid))
                        retVal = statusPids[pid] + CreateOBDPidResponse(0x24, random) + CreateOBDPidResponse(0x32, random);
                    else
                        retVal = "NODATA";
                    break;
                case 0x7f:
                    if (statusPids.ContainsKey(pid))
                        retVal = statusPids[pid] + ((int)System.DateTime.Now.Subtract(startTime).TotalSeconds + 100).ToString("X8") + ((int)System.DateTime.Now.Subtract(startTime).TotalSeconds + 1).ToString("X8") + ((int)System.DateTime.Now.Subtract(startTime).TotalSeconds / 2).ToString("X8");
                    else
                        retVal = "NODATA";
                    break;
                case 0x81:
                case 0x82:
                    if (statusPids.ContainsKey(pid))
                        retVal = statusPids[pid] + ((int)System.DateTime.Now.Subtract(startTime).TotalSeconds / 2).ToString("X8") + ((int)System.DateTime.Now.Subtract(startTime).TotalSeconds / 3).ToString("X8") + ((int)System.DateTime.Now.Subtract(startTime).TotalSeconds / 4).ToString("X8") + ((int)System.DateTime.Now.Subtract(startTime).TotalSeconds / 5).ToString("X8") + ((int)System.DateTime.Now.Subtract(startTime).TotalSeconds / 6).ToString("X8");
                    else
                        retVal = "NODATA";
                    break;
                case 0x85:
                    if (statusPids.ContainsKey(pid))
                    {
                        var tempPidResponseChunk = CreateOBDPidResponse(0x24, random);
                        var tempPidBitReply = CreateOBDPidResponse(0x0C, random);
                        // int.MaxValue * 2 goes past the int range, so values past the peak make
                        // the cast to int overflow.
                        var tempPidTempReply = (int)GetSinusoidalValue(int.MaxValue);
                        retVal = statusPids[pid] + tempPidResponseChunk + tempPidBitReply + tempPidTempReply.ToString("X8");
                    }
                    else
                        retVal = "NODATA";
                    break;
                default:
                    retVal = "NODATA";
                    break;
            }
            return retVal;
        }

        #endregion
    }
}
