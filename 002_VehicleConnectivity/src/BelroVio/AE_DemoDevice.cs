/*
 * Emulates a diagnostic interface as an in-memory Stream: each Write call delivers one JSON
 * command, CreateResponse parses it with Newtonsoft.Json, builds a canned reply from the fixed
 * vehicle profile and queues it as a text line, and Read hands queued lines back in chunks that
 * fit the caller's buffer. A connect-to-vehicle command runs InitSystem, which replaces the
 * trouble-code list and picks the actuation and sensor definitions for the named system.
 * retrieve-dtcs reports those codes only while milActive is set, and clear-dtcs hides them for ten
 * seconds. Freeze-frame units are fixed at connect time, so set-units must come first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json;

namespace VehicleConnectivity.BelroVio
{
    /// <summary>
    /// Simulates an Belrovio interface connected to a Honda vehicle, answering commands with canned data
    /// </summary>
    public class AE_DemoDevice : Stream
    {
        /// <summary>
        /// Selects metric wording for the freeze-frame strings that InitSystem builds. A set-units
        /// command sets it only when its Units value is exactly "Metric"; any other value,
        /// including "metric" in lower case, clears it. It is read only while InitSystem runs, so
        /// changing it afterwards leaves the text already stored in _vehCodes as it was until the
        /// next connect-to-vehicle. Because the field is public, a host can also set it directly
        /// before connecting.
        /// </summary>
        public bool useMetric;
        /// <summary>
        /// Gates retrieve-dtcs: while true the reply carries the live _vehCodes list, and while
        /// false it carries a new empty list. InitSystem sets it for each known system, false for
        /// the two profiles that define no codes and true for the rest. clear-dtcs drops it to
        /// false and EnableMIL raises it again ten seconds later. The cleared codes then reappear,
        /// because clear-dtcs never empties _vehCodes itself.
        /// </summary>
        public bool milActive;

        /// <summary>
        /// Fixed vehicle description built in the constructor and echoed field by field in every
        /// settings reply. At run time only its System property changes, and only through
        /// InitSystem when the requested name is one of SystemList's entries. The set-vehicle-* and
        /// set-units commands leave it untouched, so Units keeps reporting "English" even after
        /// metric wording has been chosen.
        /// </summary>
        protected AllInfo _vehInfo;
        /// <summary>
        /// Trouble codes of the most recently connected system, in the order stored, then pending,
        /// then permanent, each carrying any freeze frames attached to it. The field stays null
        /// until the first connect-to-vehicle. InitSystem replaces it with a fresh list on every
        /// connect rather than appending, so switching systems discards the previous system's
        /// codes.
        /// </summary>
        protected List<ResponseDTC> _vehCodes;
        /// <summary>
        /// Raw command bytes collected by Write and WriteByte under _writeLock. CreateResponse
        /// decodes everything gathered so far as one UTF-8 JSON text and then clears the list.
        /// Bytes sent with WriteByte are therefore joined to the front of the next Write call's
        /// command.
        /// </summary>
        protected List<byte> _writeBuffer;
        /// <summary>
        /// Queue of reply lines waiting to be read, oldest at index 0. CreateResponse appends one
        /// entry per parsed command. Read consumes from the front, removing an entry whole or
        /// shortening it in place when the caller's buffer is too small for the rest of it.
        /// </summary>
        protected List<string> _readBuffer;
        /// <summary>
        /// Guards _writeBuffer. CreateResponse runs while Write holds this lock and takes _readLock
        /// inside it, so code that needs both locks has to take this one first to keep the same
        /// order.
        /// </summary>
        protected object _writeLock;
        /// <summary>
        /// Guards _readBuffer for Read, Length, Dispose and the final enqueue in CreateResponse.
        /// Read holds it for one poll at a time and releases it during its 10 ms sleeps. A
        /// concurrent Write can therefore queue a reply that an already waiting Read then picks up.
        /// </summary>
        protected object _readLock;

        /// <summary>
        /// Total milliseconds Read keeps polling an empty queue, counted down in 10 ms steps. It
        /// starts at 0, which gives one check followed by one 10 ms wait. A negative value makes
        /// Read return 0 without checking at all.
        /// </summary>
        protected int _readTimeout;
        /// <summary>
        /// Stored and returned through WriteTimeout only; Write completes synchronously and does
        /// not consult it.
        /// </summary>
        protected int _writeTimeout;

        #region Public Stream Methods

        /// <summary>
        /// True because replies are served from _readBuffer, so Stream consumers may call Read.
        /// </summary>
        public override bool CanRead
        {
            get { return true; }
        }

        /// <summary>
        /// False because the device is a pair of queues with no addressable position; Seek,
        /// SetLength and the Position setter ignore their arguments to match.
        /// </summary>
        public override bool CanSeek
        {
            get { return false; }
        }

        /// <summary>
        /// True; every Write call is taken as one complete command and answered before it returns.
        /// </summary>
        public override bool CanWrite
        {
            get { return true; }
        }

        /// <summary>
        /// Sums the UTF-8 byte counts of the lines still queued for reading, taken under _readLock
        /// so the total comes from one consistent snapshot. The value shrinks as Read consumes data
        /// and grows as commands are answered. It does not include the extra "\r\n" that Read adds
        /// to the head line when it hands that line out.
        /// </summary>
        public override long Length
        {
            get 
            {
                // Held as long because the queue can hold any number of lines; an empty queue
                // yields 0.
                long len = 0;
                lock (_readLock)
                {
                    // Example: a queued entry "{}\r\n" adds 4 bytes. A non-ASCII character inside
                    // a line would count as 2 to 4 bytes rather than 1.
                    foreach (string line in _readBuffer)
                        len += System.Text.Encoding.UTF8.GetByteCount(line);
                }
                return len;
            }
        }

        /// <summary>
        /// Always reads as 0 and ignores assignments, matching CanSeek being false, so callers
        /// cannot use it to track how much has been read.
        /// </summary>
        public override long Position
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// Backs _readTimeout. Read copies the value once when it starts, so changing it has no
        /// effect on a Read that is already waiting.
        /// </summary>
        public override int ReadTimeout
        {
            get { return _readTimeout; }
            set { _readTimeout = value; }
        }

        /// <summary>
        /// Backs _writeTimeout; the value is kept only so Stream callers can read back what they
        /// set.
        /// </summary>
        public override int WriteTimeout
        {
            get { return _writeTimeout; }
            set { _writeTimeout = value; }
        }

        /// <summary>
        /// Creates the empty buffers and their locks and fills _vehInfo with one fixed vehicle
        /// profile. Each selection list offers the values the replies will echo, and System starts
        /// as "Enhanced Powertrain". _vehCodes is left null and milActive false, so a retrieve-dtcs
        /// sent before any connect-to-vehicle returns an empty code list.
        /// </summary>
        public AE_DemoDevice()
        {
            // The write queue holds bytes and the read queue holds whole text lines, so input is
            // parsed as bytes while output stays framed as strings until Read encodes it.
            _writeBuffer = new List<byte>();
            _readBuffer = new List<string>();

            // Separate locks let a reader poll while a writer appends bytes; the two are nested
            // only inside CreateResponse, write lock outside, read lock inside.
            _writeLock = new object();
            _readLock = new object();

            // Each list here is what a client is offered, and the matching single property is the
            // current selection. SystemList's names are also the only values InitSystem accepts
            // when updating System, and every one of its eight names has a matching case in
            // InitSystem's switch.
            _vehInfo = new AllInfo()
            {
                ProtocolVersion = "N/A",
                ServerVersion = "N/A",
                ScanToolVersion = "Demo Device",

                Units = "English",
                UnitList = new List<string>() { "English", "Metric" },

                InterfaceType = "Auto Detect",
                InterfaceTypeList = new List<string>() { "Auto Detect", "CAN" },

                InitializationType = "OBD-II Compliant",
                InitializationsTypeList = new List<string>() { "OBD-II Compliant", "CAN Physical Addressing" },
                Year = "2012",
                YearList = new List<string>() { "2012" },
                Make = "Honda",
                MakeList = new List<string>() { "Honda" },
                Model = "Civic",
                ModelList = new List<string>() { "Civic" },

                UseEngine = true,
                Engine = "All",
                EngineList = new List<string>() { "All" },

                UseTransmission = true,
                Transmission = "Automatic",
                TransmissionList = new List<string>() { "Automatic", "Manual" },

                UseProductLine = false,
                ProductLine = "All",
                ProductLineList = new List<string>() { "All" },

                UseTransferCase = false,
                TransferCase = "All",
                TransferCaseList = new List<string>() { "All" },

                System = "Enhanced Powertrain",
                SystemList = new List<string>()
                {
                     "Anti-Lock Brakes System"
                    ,"Auto Light System"
                    ,"Electronic Power Steering System"
                    ,"Enhanced Powertrain"
                    ,"Multi-Information Display Module"
                    ,"Multiplex Integrated Control Unit System"
                    ,"Occupant Position Detection System"
                    ,"Seat Weight Sensor System"
                },

                VIN = "2HGFG4A55CH000000"
            };
        }

        /// <summary>
        /// Polls _readBuffer until a line is available or the timeout runs out. It then copies at
        /// most one queued entry, or the leading part of it, into buffer at offset and returns the
        /// number of bytes copied; 0 means nothing arrived in time. One call never combines two
        /// entries, so a caller wanting a whole reply keeps reading until it sees the line
        /// terminator.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            // Stays 0 on timeout or when an exception is swallowed; callers see both as "no data".
            int size = 0;
            // Local countdown copied from _readTimeout. Example: a ReadTimeout of 100 gives checks
            // with 100, 90 and so on down to 0 remaining, eleven checks and about 110 ms before
            // Read returns 0.
            int time = _readTimeout;
            // A failure while copying, such as a destination buffer too small for the encoded
            // bytes at offset, is caught below and turns into a 0-byte result instead of an
            // exception.
            try
            {
                // The >= test lets a timeout of 0 still get exactly one check, while a negative
                // timeout skips the loop and returns 0 immediately.
                while (time >= 0)
                {
                    // Held only for the check and the copy, never during the delay, so Write can
                    // queue a reply between polls.
                    lock (_readLock)
                    {
                        // A null queue reads as end of data at once, without waiting out the
                        // timeout.
                        if (_readBuffer == null)
                            return 0;
                        else if (_readBuffer.Count > 0)
                        {
                            // The head entry plus a line terminator. CreateResponse already ended
                            // the entry with "\r\n", so a reply read in one piece arrives followed
                            // by two terminators, and readers splitting on lines should expect an
                            // empty line after each reply. A tail left by a partial read also gets
                            // a terminator added on the next call.
                            string msg = _readBuffer[0] + "\r\n";

                            // The fit test compares characters with the byte count the caller
                            // allows; the canned text in this class is plain ASCII, where the two
                            // agree. Example: a 60-character msg with count 64 goes out whole.
                            if (msg.Length <= count)
                            {
                                byte[] data = System.Text.Encoding.UTF8.GetBytes(msg);
                                // CopyTo writes the whole encoded array starting at offset and
                                // throws if it does not fit, which the catch turns into a 0
                                // return.
                                data.CopyTo(buffer, offset);
                                size = data.Length;

                                // Only a fully delivered entry is removed, so the head of the
                                // queue is always the next data to read.
                                _readBuffer.RemoveAt(0);
                            }
                            else
                            {
                                // Partial read: only the first count characters are sent. Example:
                                // with a 100-character msg and count 64, 64 characters go out and
                                // the last 36 stay queued for the next call.
                                byte[] data = System.Text.Encoding.UTF8.GetBytes(msg.Substring(0, count));
                                data.CopyTo(buffer, offset);
                                size = data.Length;

                                // Replaces the head with the unsent tail, which keeps the order of
                                // output; the tail already contains the terminator that was
                                // appended above.
                                _readBuffer[0] = msg.Substring(count);
                            }
                            // Returns as soon as anything was copied, even if more entries are
                            // waiting behind this one.
                            return size;
                        }
                    }

                    // Blocking 10 ms sleep on the calling thread between polls; the countdown
                    // below uses the same step size.
                    Task.Delay(10).Wait();
                    time -= 10;
                }
            }
            catch (Exception)
            {
                // Swallows the exception so callers see an empty read rather than a failure.
                size = 0;
            }
            return size;
        }

        /// <summary>
        /// Ignores offset and origin and reports position 0, consistent with Position; the queues
        /// offer no random access.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {
            return 0;
        }

        /// <summary>
        /// Ignored; queue sizes change only through Write, Read and Dispose.
        /// </summary>
        public override void SetLength(long value)
        {

        }

        /// <summary>
        /// Appends buffer[offset] to buffer[offset + count - 1] to _writeBuffer and answers it at
        /// once through CreateResponse, all under _writeLock. Each call therefore has to carry one
        /// complete JSON command: a command split over two Write calls would be parsed
        /// half-finished on the first call. The reply is queued for Read before Write returns.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            // Nothing is recorded or answered when the buffer reference is null.
            if (_writeBuffer == null)
                return;

            // Held across CreateResponse as well, so two threads writing at once cannot interleave
            // bytes of different commands or parse each other's input.
            lock (_writeLock)
            {
                // Example: offset 2 and count 3 copies buffer[2], buffer[3] and buffer[4]. A count
                // of 0 copies nothing but still runs CreateResponse on whatever earlier WriteByte
                // calls left behind.
                for (int i = offset; i < (offset + count); i++)
                {
                    if ((offset >= 0) && (offset < buffer.Length))
                        _writeBuffer.Add(buffer[i]);
                }
                // Called once per Write, after every byte is in, so the JSON text is complete when
                // parsed; a parse exception from Newtonsoft.Json propagates out of Write.
                CreateResponse();
            }
        }

        /// <summary>
        /// Appends one byte without producing a reply. The byte becomes the start of the text that
        /// the next Write call hands to CreateResponse, so a command sent only through this method
        /// never gets an answer.
        /// </summary>
        public override void WriteByte(byte value)
        {
            if (_writeBuffer == null)
                return;

            // The lock keeps this append from interleaving with a concurrent Write's copy and
            // parse.
            lock (_writeLock)
                _writeBuffer.Add(value);
        }

        /// <summary>
        /// Nothing to flush: Write has already turned its bytes into a queued reply before
        /// returning.
        /// </summary>
        public override void Flush()
        {
        }

        /// <summary>
        /// Clears both queues, each under its own lock, taken one after the other rather than
        /// nested, then lets Stream finish disposing. The lists stay allocated, so a later Read
        /// waits out its timeout on an empty queue and a later Write is still answered.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            lock (_writeLock)
            {
                // Pending bytes from WriteByte calls that no Write submitted are discarded here.
                if (_writeBuffer != null)
                    _writeBuffer.Clear();
            }
            lock (_readLock)
            {
                // Unread replies are dropped, so a Read after this point returns 0 once its
                // timeout has run out.
                if (_readBuffer != null)
                    _readBuffer.Clear();
            }

            // Runs last, so the base Stream's disposal follows the emptying of both queues.
            base.Dispose(disposing);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Turns the bytes gathered in _writeBuffer into one reply line. It decodes them as UTF-8,
        /// reads the command name, re-reads the same text as a more specific type where a command
        /// has extra fields, builds a reply object, serializes it and queues it with a "\r\n"
        /// terminator. It runs with _writeLock already held by Write and takes _readLock only for
        /// the final enqueue. A command name with no matching case still queues a line that holds
        /// only the terminator.
        /// </summary>
        protected void CreateResponse()
        {
            // Returns without queuing anything, so a waiting Read times out.
            if (_writeBuffer == null)
                return;

            // Decodes the whole buffer as one string; any bytes left by earlier WriteByte calls
            // end up in front of the text from the current Write.
            string json = System.Text.Encoding.UTF8.GetString(_writeBuffer.ToArray(), 0, _writeBuffer.Count);
            // Cleared before parsing, so even when deserialization throws, the next command starts
            // from an empty buffer.
            _writeBuffer.Clear();
            // Stays empty when the command name matches no case, which queues a line containing
            // only "\r\n".
            string data = "";

            // The first pass reads only the fields shared by all commands; cases that need more
            // re-parse the same json string as their own type.
            AE_Command cmd = JsonConvert.DeserializeObject<AE_Command>(json);
            // A null result, as the JSON text null produces, ends processing without queuing a
            // reply, so a reader times out.
            if (cmd == null)
                return;

            // Command names are compared exactly, including letter case; an unknown or null name
            // falls through the switch with data still empty.
            switch (cmd.Command)
            {
                // All six commands share one reply, the complete settings snapshot from _vehInfo,
                // with Command echoing the name that was received. The set-* names in this group
                // read no payload and change nothing, so the selections returned are always the
                // constructor's values.
                case "default-settings":
                case "retrieve-vin":
                case "set-vehicle-make":
                case "set-vehicle-model":
                case "set-vehicle-year":
                case "set-engine-type":
                    // Boolean flags travel as the strings "true" and "false" in the *Text
                    // properties, and ResultText is likewise the string "true". The list
                    // properties are the same List objects that _vehInfo holds, passed straight to
                    // the serializer.
                    DefaultSettingsResponse defRsp = new DefaultSettingsResponse()
                    {
                        Command = cmd.Command,
                        ResultText = "true",
                        Message = "",

                        ProtocolVersion = _vehInfo.ProtocolVersion,
                        ServerVersion = _vehInfo.ServerVersion,
                        ScanToolVersion = _vehInfo.ScanToolVersion,
                        Units = _vehInfo.Units,
                        UnitsList = _vehInfo.UnitList,
                        InterfaceType = _vehInfo.InterfaceType,
                        InterfaceList = _vehInfo.InterfaceTypeList,
                        InitializationType = _vehInfo.InitializationType,
                        InitializationList = _vehInfo.InitializationsTypeList,
                        Year = _vehInfo.Year,
                        YearList = _vehInfo.YearList,
                        Make = _vehInfo.Make,
                        MakeList = _vehInfo.MakeList,
                        Model = _vehInfo.Model,
                        ModelList = _vehInfo.ModelList,

                        UseEngineText = _vehInfo.UseEngine ? "true" : "false",
                        Engine = _vehInfo.Engine,
                        EngineList = _vehInfo.EngineList,
                        UseTransmissionText = _vehInfo.UseTransmission ? "true" : "false",
                        Transmission = _vehInfo.Transmission,
                        TransmissionList = _vehInfo.TransmissionList,
                        UseProductLineText = _vehInfo.UseProductLine ? "true" : "false",
                        ProductLine = _vehInfo.ProductLine,
                        ProductLineList = _vehInfo.ProductLineList,
                        UseTransferCaseText = _vehInfo.UseTransferCase ? "true" : "false",
                        TransferCase = _vehInfo.TransferCase,
                        TransferCaseList = _vehInfo.TransferCaseList,

                        System = _vehInfo.System,
                        SystemList = _vehInfo.SystemList,
                        VIN = _vehInfo.VIN
                    };
                    data = JsonConvert.SerializeObject(defRsp);
                    break;

                // Reads Units from the payload; only the exact string "Metric" turns metric
                // wording on, and any other value turns it off. The reply carries the generic name
                // command-result instead of echoing set-units.
                case "set-units":
                    // Parses the same json a second time as SetUnitType; other payload fields are
                    // ignored.
                    SetUnitType type = JsonConvert.DeserializeObject<SetUnitType>(json);
                    useMetric = (type.Units == "Metric");

                    data = JsonConvert.SerializeObject(new AE_Response() { Command = "command-result", ResultText = "true" });
                    break;

                // Accepted without reading their payload or changing any state, and answered with
                // the generic command-result reply.
                case "set-interface-type":
                case "set-initialization-type":
                case "set-vin":
                    // ResultText is the string "true" for every command this switch handles; no
                    // path reports a failure.
                    data = JsonConvert.SerializeObject(new AE_Response() { Command = "command-result", ResultText = "true" });
                    break;

                // Re-parses the json to read the target system name and hands it to InitSystem,
                // which rebuilds _vehCodes and milActive and returns the actuation and sensor
                // lists. Freeze-frame text uses useMetric as it stands at this moment, so a
                // set-units sent later does not change it.
                case "connect-to-vehicle":
                    AESystemCommand sys = JsonConvert.DeserializeObject<AESystemCommand>(json);

                    // Runs before serialization so the reply reflects the new system; InitSystem
                    // fills only Actuations and Sensors, which is why Command and ResultText are
                    // set on the next lines.
                    ConnectVehicleResponse conn = InitSystem(sys.System);
                    conn.Command = cmd.Command;
                    conn.ResultText = "true";
                    data = JsonConvert.SerializeObject(conn);
                    break;

                // Reports exactly one system entry, named by _vehInfo.System, which is the last
                // accepted connect target or the constructor default. Its DTC list is the live
                // _vehCodes list while milActive is true and a new empty list otherwise. Before
                // any connect-to-vehicle _vehCodes is null, so a milActive that is already true at
                // that point serializes a null list.
                case "retrieve-dtcs":
                    RetrieveDtcsResponse dtcs = new RetrieveDtcsResponse() 
                    {
                        Command = cmd.Command, 
                        ResultText = "true",
                        
                        SystemList = new List<ResponseSystem>()
                    };
                    // Status is left as an empty string; only Name and DtcList carry data.
                    dtcs.SystemList.Add(new ResponseSystem());
                    // Named from _vehInfo.System rather than from the last requested name, so an
                    // unlisted connect target still reports the previously selected system here.
                    dtcs.SystemList[0].Name = _vehInfo.System;
                    dtcs.SystemList[0].Status = "";
                    // The true branch passes the list object itself, so each code carries the
                    // freeze frames InitSystem attached; the false branch builds a new empty list
                    // on every call.
                    dtcs.SystemList[0].DtcList = (milActive) ? _vehCodes : new List<ResponseDTC>();

                    data = JsonConvert.SerializeObject(dtcs);
                    break;

                // Replies first, then hides the codes: milActive becomes false at once, and
                // EnableMIL, which is not awaited, sets it true again after ten seconds. _vehCodes
                // is kept, so a retrieve-dtcs inside that window returns no codes and a later one
                // returns the same codes as before the clear.
                case "clear-dtcs":
                    data = JsonConvert.SerializeObject(new AE_Response() { Command = cmd.Command, ResultText = "true" });
                    // Set after the reply object is built, so the clear reply itself does not
                    // depend on it.
                    milActive = false;
                    EnableMIL();
                    break;
            }

            // The only step that touches _readBuffer; the terminator added here marks the end of
            // the reply for readers.
            lock (_readLock)
            {
                // Each command that got past the null check adds exactly one entry here, whether
                // or not its name matched a case.
                if (_readBuffer != null)
                    _readBuffer.Add(data + "\r\n");
            }
        }

        /// <summary>
        /// Fire-and-forget timer: the caller continues at once, and ten seconds later the
        /// continuation sets milActive true regardless of which system is connected by then.
        /// Example: after a clear-dtcs on a system with codes, a retrieve-dtcs at 5 s gets an empty
        /// list and one at 11 s gets the full list. Several clears in a row each start their own
        /// timer.
        /// </summary>
        protected async void EnableMIL()
        {
            // Ten seconds, counted from the clear-dtcs call that started this timer.
            await Task.Delay(10000);
            milActive = true;
        }

        /// <summary>
        /// Rebuilds the simulated state for one named system. It records the name in
        /// _vehInfo.System when the name is listed, sets milActive, fills fresh stored, pending and
        /// permanent code tables plus freeze frames, and returns a reply carrying that system's
        /// actuation tests and sensor definitions. AddCodes flattens the tables into _vehCodes, and
        /// each freeze frame is attached by its index in that list. An unrecognised name leaves
        /// System and milActive unchanged and produces empty lists and no codes.
        /// </summary>
        protected ConnectVehicleResponse InitSystem(string system)
        {
            // Contains is an exact, case-sensitive match against the constructor's SystemList, so
            // a mistyped name leaves the reported system unchanged; the switch below then matches
            // nothing either.
            if (_vehInfo.SystemList.Contains(system))
                _vehInfo.System = system;

            // Both lists start empty so that systems without actuations or sensors still serialize
            // empty arrays; cases either replace a list or, as Auto Light System does, add to the
            // initial one.
            ConnectVehicleResponse vehSys = new ConnectVehicleResponse() { Actuations = new List<ResponseActuation>(), Sensors = new List<ResponseSensor>() };
            // Replaced on every connect, so codes from a previously connected system never carry
            // over; codes are added only after the switch, in the fixed order stored, pending,
            // permanent.
            _vehCodes = new List<ResponseDTC>();

            // Empty defaults let each case fill only the categories it has; AddCodes on an empty
            // table adds nothing.
            Dictionary<string, string> storedCode = new Dictionary<string, string>();
            Dictionary<string, string> pendingCode = new Dictionary<string, string>();
            Dictionary<string, string> permanentCode = new Dictionary<string, string>();
            // Maps an index into _vehCodes to a freeze frame for the code at that index. Every
            // case here uses index 0, the first entry AddCodes appends, which comes from the
            // stored table.
            Dictionary<int, ResponseFreezeFrame> freezeFramesAdv = new Dictionary<int, ResponseFreezeFrame>();
            // Case labels must match SystemList's spellings exactly; a listed system without a
            // case here would be accepted as _vehInfo.System but would return no codes and no
            // lists.
            switch (system)
            {
                #region Enhanced Powertrain
                // Powertrain profile: codes are present, so milActive is set and retrieve-dtcs
                // will report them; this case supplies actuations but no sensor list.
                case "Enhanced Powertrain":
                    // Set before the tables are built; its value here does not depend on how many
                    // codes the case defines.
                    milActive = true;
                    // Six stored codes; with the eight pending and five permanent codes below,
                    // _vehCodes ends up with 19 entries, stored ones first at indexes 0 to 5.
                    storedCode = new Dictionary<string, string>() 
                    { 
                         { "P1009", "VTC Advance Malfunction" }
                        ,{ "P1116", "ECT Sensor 1 Circuit Range/Performance Problem" }
                        ,{ "P1128", "MAP Sensor Signal Lower Than Expected" }
                        ,{ "P1157", "A/F Sensor (Sensor 1) AFS Circuit High Voltage" }
                        ,{ "P1458", "FTP Sensor Circuit Range/Performance Problem" }
                        ,{ "P1658", "ETCS Control Relay ON Malfunction" }
                    };

                    // Pending codes are added second, so in this profile they occupy _vehCodes
                    // indexes 6 to 13.
                    pendingCode = new Dictionary<string, string>() 
                    { 
                         { "B1036", "IG1 Power Supply Circuit Malfunction" }
                        ,{ "P16BB", "Alternator B Terminal Circuit Low Voltage" }
                        ,{ "P16E2", "PGM-FI-ACG LIN Communication Error" }
                        ,{ "P16E3", "PGM_FI_Battery Sensor LIN COmmunication Error" }
                        ,{ "P16E4", "ACG Hight-temperature" }
                        ,{ "P1297", "ELD Circuit Low Voltage" }
                        ,{ "P1549", "Charging System High Voltage" }
                        ,{ "P154A", "Battery Sensor Internal Failure" }
                    };

                    // Permanent codes are added last, at indexes 14 to 18 in this profile, and
                    // their status line reads "Status: " with nothing after it.
                    permanentCode = new Dictionary<string, string>()
                    {
                         { "P1683", "Throttle Valve Default Position Spring Performance Problem" }
                        ,{ "P1684", "Throttle Valve Return Spring Performance Problem" }
                        ,{ "P1717", "Transmission Range Switch ATP RVS Switch (Open or Short)" }
                        ,{ "P1746", "Hydraulic Control System (Cut A Valve Stuck OFF or Cut B Valve Stuck ON)" }
                        ,{ "P1780", "Shift Control System (Transmission Default Mode)" }
                    };

                    // Reset to a new empty map although it is already empty; the single frame goes
                    // in at key 0.
                    freezeFramesAdv = new Dictionary<int, ResponseFreezeFrame>();
                    // Unit-dependent readings are chosen from useMetric at connect time. Example:
                    // with metric selected the coolant line reads "Engine Coolant Temperature: 53
                    // C", otherwise it reads "128 F". Readings such as RPM, percentages and
                    // voltage are the same text either way, and no value is converted at run time.
                    ResponseFreezeFrame frameP1009 = new ResponseFreezeFrame()
                    {
                        Title = "Freeze Frame for DTC P1009",
                        Sensors = new List<string>()
                        {
                            "Engine Speed: 2500 RPM",
                            "Throttle Position: 32 %",
                            "Throttle Position: 1.60 V",
                            "Engine Coolant Temperature: " + (useMetric ? "53 C" : "128 F"),
                            "Intake Air Temperature: " + (useMetric ? "27 C" : "80 F"),
                            "Manifold Absolute Pressure: " + (useMetric ? "38 kPa" : "5.5 PSI"),
                            "Barometric Air Pressure: " + (useMetric ? "101 kPa" : "14.6 PSI"),
                            "Vehicle Speed: " + (useMetric ? "48 KPH" : "30 MPH"),
                            "Calculated Load Value: 34 %",
                            "MAF Sensor: 30" + (useMetric ? " gm/s" : " lb/min"),
                            "Fuel Level: 52 %"
                        },
                    };
                    // Key 0 attaches this frame to _vehCodes[0]; its title names P1009, the first
                    // key of the stored table above.
                    freezeFramesAdv.Add(0, frameP1009);

                    // Replaces the initially empty actuation list. Each entry gives a test name,
                    // an empty unit, an instruction text (empty for All Injector Deactivation) and
                    // the choices a client may offer; no command in this class acts on a chosen
                    // value.
                    vehSys.Actuations = new List<ResponseActuation>()
                    {
                         new ResponseActuation()
                         {
                             // Values lists the selectable states in display order; a one-entry
                             // list such as "Enable" describes a test with a single trigger.
                             Name = "Active Control Engine Mount", 
                             Unit = "", 
                             Instructions = "TEST CONDITIONS: Vehicle must be in park or neutral.", 
                             Values = new List<string>() { "Front Solenoid ON", "Rear Solenoid ON" }
                         }
                        ,new ResponseActuation()
                        {
                            Name = "Air Bypass Valve Solenoid", 
                            Unit = "", 
                            Instructions = "TEST CONDITIONS: Vehicle must be in park or neutral.", 
                            Values = new List<string>() { "Off", "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Air Conditioner Clutch", 
                            Unit = "", 
                            Instructions = "TEST CONDITIONS: Vehicle must be in park or neutral.", 
                            Values = new List<string>() { "Off", "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "All Cylinder Deactivation System", 
                            Unit = "", 
                            Instructions = "TEST CONDITIONS: Vehicle must be in park or neutral.", 
                            Values = new List<string>() { "Enable" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "All Injector Deactivation", 
                            Unit = "", 
                            Instructions = "", 
                            Values = new List<string>() { "Enable" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Cylinder Stop Solenoid", 
                            Unit = "", 
                            Instructions = "TEST CONDITIONS: Vehicle must be in park or neutral.", 
                            Values = new List<string>() { "Off", "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "EGR Solenoid Valve", 
                            Unit = "", 
                            Instructions = "TEST CONDITIONS: Vehicle must be in park or neutral and the engine coolant temperature needs to be between 85C - 100C.", 
                            Values = new List<string>() { "Enable" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "EVAP Test", 
                            Unit = "", 
                            Instructions = "TEST CONDITIONS: Vehicle must be in park or neutral. Fuel Tank Pressure -34 to 45 [mmHg]. PCS Duty Cycle <= 20%", 
                            Values = new List<string>()
                            {
                                "PCS [Valve Closed/Solenoid Off] - VSV [Valve Open/Solenoid Off]",
                                "PCS [Valve Closed/Solenoid Off] - VSV [Valve Closed/Solenoid On]",
                                "PCS [Valve Open/Solenoid On] - VSV [Valve Open/Solenoid Off]",
                                "PCS [Valve Open/Solenoid On] - VSV [Valve Closed/Solenoid On]"
                            }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Fuel Pump", 
                            Unit = "", 
                            Instructions = "TEST CONDITIONS: Vehicle must be in park or neutral and engine RPMs less than 1200rpm.", 
                            Values = new List<string>() { "Off", "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Injector Deativation", 
                            Unit = "", 
                            Instructions = "TEST CONDITIONS: Vehicle must be in park or neutral and engine RPMs less than 1200rpm. The engine coolant temperature needs to be between 85c - 100c.", 
                            Values = new List<string>() { "Cylinder #1", "Cylinder #2", "Cylinder #3", "Cylinder #4", "Cylinder #5", "Cylinder #6" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Purge Control Solenoid Valve", 
                            Unit = "", 
                            Instructions = "TEST CONDITIONS: Vehicle must be in park or neutral.", 
                            Values = new List<string>() { "Off", "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Radiator Fan", 
                            Unit = "", 
                            Instructions = "TEST CONDITIONS: Vehicle must be in park or neutral and air conditioner switch set to off.", 
                            Values = new List<string>() { "Off", "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Shutter Valve Solenoid", 
                            Unit = "", 
                            Instructions = "TEST CONDITIONS: Vehicle must be in park or neutral.", 
                            Values = new List<string>() { "Off", "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Turbo Charger Boost Control Solenoid", 
                            Unit = "", 
                            Instructions = "TEST CONDITIONS: Vehicle must be in park or neutral.", 
                            Values = new List<string>() { "VFT 0% - Off", "VFT 100% - On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Variable Cylinder Management", 
                            Unit = "", 
                            Instructions = "TEST CONDITIONS: Vehicle must be in park or neutral, ETC between 75C - 100C and Engine RPM between 2000-3500", 
                            Values = new List<string>() { "Cylinder 3", "Cylinder 4", "Cylinder 6" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Variable Speed Fuel Pump", 
                            Unit = "", 
                            Instructions = "TEST CONDITIONS: Vehicle must be in park or neutral. For FLR in the On position the engine must be at 0rpm. For the FLR in the Off position the engine must be less than 1200rpm.", 
                            Values = new List<string>()
                            {
                                "FLR - On / FPC - High Speed",
                                "FLR - On / FPC - Off",
                                "FLR - Off / FPC - High Speed",
                                "FLR - Off / FPC - Off"
                            }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Vent Shut Valve", 
                            Unit = "", 
                            Instructions = "TEST CONDITIONS: Vehicle must be in park or neutral.", 
                            Values = new List<string>() { "Off", "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "VTC Valve", 
                            Unit = "", 
                            Instructions = "TEST CONDITIONS: Vehicle must be in park or neutral.", 
                            Values = new List<string>() { "BDTC 0 deg", "BDTC 25 deg", " BDTC 50 deg", "Control at pre-determined duty" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Waste Gate Solenoid", 
                            Unit = "", 
                            Instructions = "TEST CONDITIONS: Vehicle must be in park or neutral.", 
                            Values = new List<string>() { "WGS 0% - Off", "WGS 100% - On" }
                        }
                    };
                    // Sensors stays the empty list created at the top of the method for this
                    // system.
                    break;
                #endregion

                #region Anti-Lock Brakes System
                // Brake profile: codes are present and milActive is set; this is the only case
                // that also supplies a sensor list.
                case "Anti-Lock Brakes System":
                    milActive = true;
                    // Four stored codes and one pending code give _vehCodes five entries; no
                    // permanent codes are defined here.
                    storedCode = new Dictionary<string, string>() 
                    { 
                         { "41-11", "No Signal From the Left Front Impact Sensor" }	
                        ,{ "42-11", "No Signal From the Right Front Impact Sensor" }	
                        ,{ "43-11", "No Signal From the Left Side Impact Sensor" }	
                        ,{ "44-11", "No Signal From the Right Side Impact Sensor" }	
                    };

                    // Added after the stored codes, so it lands at _vehCodes index 4.
                    pendingCode = new Dictionary<string, string>()
                    { 
                         { "158-01", "ECU Software Update Failure" }	
                    };

                    freezeFramesAdv = new Dictionary<int, ResponseFreezeFrame>();
                    // Wheel speeds swap between the labels KPH and MPH according to useMetric
                    // while the numbers 40, 39, 41 and 40 stay the same; the values are not
                    // converted.
                    ResponseFreezeFrame frame41 = new ResponseFreezeFrame()
                    {
                        Title = "Freeze Frame for 41-11",
                        Sensors = new List<string>()
                        {
                            "Left Front Wheel Speed: 40" + (useMetric ? " KPH" : " MPH"),
                            "Left Rear Wheel Speed: 39" + (useMetric ? " KPH" : " MPH"),
                            "Right Front Wheel Speed: 41" + (useMetric ? " KPH" : " MPH"),
                            "Right Rear Wheel Speed: 40" + (useMetric ? " KPH" : " MPH"),
                            "Solenoid Valves: 8 V",
                            "Engine SPeed: 2500 RPM"
                        },
                    };
                    // Attached to _vehCodes[0], the first stored code, whose key the title names.
                    freezeFramesAdv.Add(0, frame41);

                    // Sensor definitions describe what a live-data screen may list: each entry has
                    // a display Name, a Group shared by related entries, an English and a metric
                    // unit label, and a range given as strings. The device reports definitions
                    // only, never readings. Min and Max pass through as text, for example "0" to
                    // "255" for the ECU ID bytes and "-1125" to "1125" for steering angle.
                    vehSys.Sensors = new List<ResponseSensor>()
                    {
                        new ResponseSensor
                        {
                             // Entries are written group by group, from ECU ID through system
                             // information, basic diagnostics, CAN status and VSA parameters to
                             // the TSA additions, and the list serializes in this same order; unit
                             // labels go out exactly as written, not chosen by useMetric.
                             Name = "ECU ID 1"
                            ,Group = "ECU ID"
                            ,UnitEnglish = "HEX"
                            ,UnitMetric = "HEX"
                            ,MinValue = "0"
                            ,MaxValue = "255"
                        }
                        ,new ResponseSensor
                        {
                             Name = "ECU ID 2"
                            ,Group = "ECU ID"
                            ,UnitEnglish = "HEX"
                            ,UnitMetric = "HEX"
                            ,MinValue = "0"
                            ,MaxValue = "255"
                        }
                        ,new ResponseSensor
                        {
                             Name = "ECU ID 3"
                            ,Group = "ECU ID"
                            ,UnitEnglish = "HEX"
                            ,UnitMetric = "HEX"
                            ,MinValue = "0"
                            ,MaxValue = "255"
                        }
                        ,new ResponseSensor
                        {
                             Name = "ECU ID 4"
                            ,Group = "ECU ID"
                            ,UnitEnglish = "HEX"
                            ,UnitMetric = "HEX"
                            ,MinValue = "0"
                            ,MaxValue = "255"
                        }
                        ,new ResponseSensor
                        {
                             Name = "ECU ID 5"
                            ,Group = "ECU ID"
                            ,UnitEnglish = "HEX"
                            ,UnitMetric = "HEX"
                            ,MinValue = "0"
                            ,MaxValue = "255"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Actuation Support: ABS Left Front Wheel"
                            ,Group = "ABS/VSA System Information"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Actuation Support: ABS Left Rear Wheel"
                            ,Group = "ABS/VSA System Information"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Actuation Support: ABS Right Front Wheel"
                            ,Group = "ABS/VSA System Information"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Actuation Support: ABS Right Rear Wheel"
                            ,Group = "ABS/VSA System Information"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Actuation Support: VSA Left Front Wheel"
                            ,Group = "ABS/VSA System Information"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Actuation Support: VSA Left Rear Wheel"
                            ,Group = "ABS/VSA System Information"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Actuation Support: VSA Right Front Wheel"
                            ,Group = "ABS/VSA System Information"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Actuation Support: VSA Right Rear Wheel"
                            ,Group = "ABS/VSA System Information"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Air Bleeding Mode"
                            ,Group = "ABS/VSA System Information"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Brake Lamp Relay"
                            ,Group = "ABS/VSA System Information"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Not Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Calibration Support: All Sensors"
                            ,Group = "ABS/VSA System Information"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Not Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Calibration Support: Brake Pedal Pressure"
                            ,Group = "ABS/VSA System Information"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Not Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Calibration Support: Lateral Acceleration"
                            ,Group = "ABS/VSA System Information"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Not Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Calibration Support: Longitudinal Acceleration"
                            ,Group = "ABS/VSA System Information"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Not Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Calibration Support: Steering Wheel Angle"
                            ,Group = "ABS/VSA System Information"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Not Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "VSA CAS Function LF-RR"
                            ,Group = "ABS/VSA System Information"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Not Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "VSA CAS Function RF-LR"
                            ,Group = "ABS/VSA System Information"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Not Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "ABS Valves Feed-Back Signal Status: Left Front Inlet Valve"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "On"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "ABS Valves Feed-Back Signal Status: Left Front Output Valve"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "On"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "ABS Valves Feed-Back Signal Status: Left Rear Inlet Valve"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "On"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "ABS Valves Feed-Back Signal Status: Left Rear Output Valve"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "On"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "ABS Valves Feed-Back Signal Status: Right Front Inlet Valve"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "On"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "ABS Valves Feed-Back Signal Status: Right Front Output Valve"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "On"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "ABS Valves Feed-Back Signal Status: Right Rear Inlet Valve"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "On"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "ABS Valves Feed-Back Signal Status: Right Rear Output Valve"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "On"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "ABS Warning Status"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Battery Voltage"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "V"
                            ,UnitMetric = "V"
                            ,MinValue = "0.00"
                            ,MaxValue = "25.00"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Brake Lamp Switch Status"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Brake Warning Status"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Fail-Safe Relay Status"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Ignition 1 Voltage"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "V"
                            ,UnitMetric = "V"
                            ,MinValue = "0.00"
                            ,MaxValue = "25.00"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Left Front Inlet Solenoid Activation Command Status"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Left Front Output Solenoid Activation Command Status"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Left Front Wheel Speed"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "MPH"
                            ,UnitMetric = "KPH"
                            ,MinValue = "0.0"
                            ,MaxValue = "237.7"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Left Front Wheel Speed Pulse Counter"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Pulse"
                            ,UnitMetric = "Pulse"
                            ,MinValue = "0"
                            ,MaxValue = "255"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Left Front Wheel Speed Pulse Status"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Low"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Left Front Wheel Speed Status"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Normal"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Left Rear Inlet Solenoid Activation Command Status"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Left Rear Output Solenoid Activation Command Status"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Left Rear Wheel Speed"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "MPH"
                            ,UnitMetric = "KPH"
                            ,MinValue = "0.0"
                            ,MaxValue = "237.7"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Left Rear Wheel Speed Pulse Counter"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Pulse"
                            ,UnitMetric = "Pulse"
                            ,MinValue = "0"
                            ,MaxValue = "255"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Left Rear Wheel Speed Pulse Status"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Low"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Left Rear Wheel Speed Status"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Normal"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Motor Relay Status"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Right Front Inlet Solenoid Activation Command Status"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Right Front Output Solenoid Activation Command Status"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Right Front Wheel Speed"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "MPH"
                            ,UnitMetric = "KPH"
                            ,MinValue = "0.0"
                            ,MaxValue = "237.7"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Right Front Wheel Speed Pulse Counter"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Pulse"
                            ,UnitMetric = "Pulse"
                            ,MinValue = "0"
                            ,MaxValue = "255"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Right Front Wheel Speed Pulse Status"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Low"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Right Front Wheel Speed Status"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Normal"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Right Rear Inlet Solenoid Activation Command Status"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Right Rear Output Solenoid Activation Command Status"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Right Rear Wheel Speed"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "MPH"
                            ,UnitMetric = "KPH"
                            ,MinValue = "0.0"
                            ,MaxValue = "237.7"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Right Rear Wheel Speed Pulse Counter"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Pulse"
                            ,UnitMetric = "Pulse"
                            ,MinValue = "0"
                            ,MaxValue = "255"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Right Rear Wheel Speed Pulse Status"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Low"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Right Rear Wheel Speed Status"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Normal"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "SCS"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Solenoid Valves"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "V"
                            ,UnitMetric = "V"
                            ,MinValue = "0.00"
                            ,MaxValue = "25.00"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Supplied Voltage: Pump Motor"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "V"
                            ,UnitMetric = "V"
                            ,MinValue = "0.00"
                            ,MaxValue = "25.00"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Teeth Number Of Front Wheel Speed Sensor"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Pulse"
                            ,UnitMetric = "Pulse"
                            ,MinValue = "0"
                            ,MaxValue = "255"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Teeth Number Of Rear Wheel Speed Sensor"
                            ,Group = "ABS/VSA Basic Diagnostic Parameters"
                            ,UnitEnglish = "Pulse"
                            ,UnitMetric = "Pulse"
                            ,MinValue = "0"
                            ,MaxValue = "255"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With 4WD: CAN Communication Failure"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Normal"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With 4WD: ECU Connected To 4WD By CAN"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Not Connected"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With 4WD: Support Information"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Not Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With ACC: CAN Communication Failure"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Normal"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With ACC: ECU Connected To ACC By CAN"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Not Connected"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With ACC: Support Information"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Not Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With AHB: CAN Communication Failure"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Not Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With AHB: ECU Connected To AHB By CAN"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Not Connected"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With AHB: Support Information"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Normal"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With EPB: CAN Communication Failure"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Normal"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With EPB: ECU Connected To SAS By CAN"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Not Connected"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With EPB: Support Information"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Not Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With METER Module: CAN Communication Failure"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Normal"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With METER Module: ECU Connected To METER By CAN"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Connected"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With METER Module: Support Information"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With PCM: CAN Communication Failure"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Normal"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With PCM: ECU Connected To PCM By CAN"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Connected"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With PCM: Support Information"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With SAS: CAN Communication Failure"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Normal"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With SAS: ECU Connected To SAS By CAN"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Connected"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With SAS: Support Information"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With TCM: CAN Communication Failure"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Normal"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With TCM: ECU Connected To TCM By CAN"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Not Connected"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With TCM: Support Information"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Not Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With YGS: CAN Communication Failure"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Normal"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With YGS: ECU Connected To YGS By CAN"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Not Connected"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Communication Status With YGS: Support Information"
                            ,Group = "CAN Communication Status"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Not Supported"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "AT Shift Position"
                            ,Group = "VSA Diagnostic Parameters 1"
                            ,UnitEnglish = "State"
                            ,UnitMetric = "State"
                            ,MinValue = "0"
                            ,MaxValue = "255"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Brake Fluid Level Switch Status"
                            ,Group = "VSA Diagnostic Parameters 1"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Enough"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "CAN Communication Status From PCM"
                            ,Group = "VSA Diagnostic Parameters 1"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "CAN Communication Failure"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Command Status: VSA Valve Left Front Normally-Open"
                            ,Group = "VSA Diagnostic Parameters 1"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Command Status: VSA Valve Left Rear Normally-Open"
                            ,Group = "VSA Diagnostic Parameters 1"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Command Status: VSA Valve Right Front Normally-Open"
                            ,Group = "VSA Diagnostic Parameters 1"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Command Status: VSA Valve Right Rear Normally-Open"
                            ,Group = "VSA Diagnostic Parameters 1"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "CVT Shift Position"
                            ,Group = "VSA Diagnostic Parameters 1"
                            ,UnitEnglish = "State"
                            ,UnitMetric = "State"
                            ,MinValue = "0"
                            ,MaxValue = "255"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Engine Speed"
                            ,Group = "VSA Diagnostic Parameters 1"
                            ,UnitEnglish = "RPM"
                            ,UnitMetric = "RPM"
                            ,MinValue = "0"
                            ,MaxValue = "12240"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Engine Torque"
                            ,Group = "VSA Diagnostic Parameters 1"
                            ,UnitEnglish = "ft-lbs"
                            ,UnitMetric = "Nm"
                            ,MinValue = "-36.7"
                            ,MaxValue = "36.7"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Inhibit Flag Status From PCM"
                            ,Group = "VSA Diagnostic Parameters 1"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Normal"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Parking Brake Switch Status"
                            ,Group = "VSA Diagnostic Parameters 1"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "On"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Request Engine Torque"
                            ,Group = "VSA Diagnostic Parameters 1"
                            ,UnitEnglish = "ft-lbs"
                            ,UnitMetric = "Nm"
                            ,MinValue = "-36.7"
                            ,MaxValue = "36.7"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Self-Diagnosis Signal From Steering Wheel Angle Sensor"
                            ,Group = "VSA Diagnostic Parameters 1"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Normal"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Self-Diagnosis Signal From Yaw/G Combine Sensor"
                            ,Group = "VSA Diagnostic Parameters 1"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Normal"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Transmission Type"
                            ,Group = "VSA Diagnostic Parameters 1"
                            ,UnitEnglish = "State"
                            ,UnitMetric = "State"
                            ,MinValue = "0"
                            ,MaxValue = "255"
                        }
                        ,new ResponseSensor
                        {
                             Name = "VSA Commanding Status To PCM"
                            ,Group = "VSA Diagnostic Parameters 1"
                            ,UnitEnglish = "State"
                            ,UnitMetric = "State"
                            ,MinValue = "0"
                            ,MaxValue = "255"
                        }
                        ,new ResponseSensor
                        {
                             Name = "VSA OFF Switch Status"
                            ,Group = "VSA Diagnostic Parameters 1"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "VSA Valves Feed-Back Signal Status: Left Front Normally-Open"
                            ,Group = "VSA Diagnostic Parameters 1"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "VSA Valves Feed-Back Signal Status: Left Rear Normally-Open"
                            ,Group = "VSA Diagnostic Parameters 1"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "VSA Valves Feed-Back Signal Status: Right Front Normally-Open"
                            ,Group = "VSA Diagnostic Parameters 1"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "VSA Valves Feed-Back Signal Status: Right Rear Normally-Open"
                            ,Group = "VSA Diagnostic Parameters 1"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "VSA/TCS Activation Lamp Status / VSA Off Lamp Status"
                            ,Group = "VSA Diagnostic Parameters 1"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "VSA/TCS Warning Lamp Status"
                            ,Group = "VSA Diagnostic Parameters 1"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Adjustment Status Of Lateral Acceleration Sensor"
                            ,Group = "VSA Sensor Parameters 5"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Completed"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Adjustment Status Of Longitudinal Acceleration Sensor"
                            ,Group = "VSA Sensor Parameters 5"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Completed"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Adjustment Status Of M/C Pressure Sensor"
                            ,Group = "VSA Sensor Parameters 5"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Completed"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Adjustment Status Of Steering Angle Sensor"
                            ,Group = "VSA Sensor Parameters 5"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Completed"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Adjustment Status Of Yawrate Sensor"
                            ,Group = "VSA Sensor Parameters 5"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Completed"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Brake Pressure Sensor"
                            ,Group = "VSA Sensor Parameters 5"
                            ,UnitEnglish = "PSI"
                            ,UnitMetric = "Bar"
                            ,MinValue = "-363"
                            ,MaxValue = "3263"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Brake Pressure Sensor Offset"
                            ,Group = "VSA Sensor Parameters 5"
                            ,UnitEnglish = "PSI"
                            ,UnitMetric = "Bar"
                            ,MinValue = "-363"
                            ,MaxValue = "3263"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Lateral Acceleration Sensor"
                            ,Group = "VSA Sensor Parameters 5"
                            ,UnitEnglish = "G"
                            ,UnitMetric = "G"
                            ,MinValue = "-2.5"
                            ,MaxValue = "2.5"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Lateral Acceleration Sensor Offset"
                            ,Group = "VSA Sensor Parameters 5"
                            ,UnitEnglish = "G"
                            ,UnitMetric = "G"
                            ,MinValue = "-2.50"
                            ,MaxValue = "2.50"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Longitudinal Acceleration Sensor"
                            ,Group = "VSA Sensor Parameters 5"
                            ,UnitEnglish = "G"
                            ,UnitMetric = "G"
                            ,MinValue = "-2.5"
                            ,MaxValue = "2.5"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Longitudinal Acceleration Sensor Offset"
                            ,Group = "VSA Sensor Parameters 5"
                            ,UnitEnglish = "G"
                            ,UnitMetric = "G"
                            ,MinValue = "-2.50"
                            ,MaxValue = "2.50"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Steering Wheel Angle Sensor"
                            ,Group = "VSA Sensor Parameters 5"
                            ,UnitEnglish = "Deg"
                            ,UnitMetric = "Deg"
                            ,MinValue = "-1125"
                            ,MaxValue = "1125"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Steering Wheel Angle Sensor Offset - High Resolution"
                            ,Group = "VSA Sensor Parameters 5"
                            ,UnitEnglish = "Deg"
                            ,UnitMetric = "Deg"
                            ,MinValue = "-1125"
                            ,MaxValue = "1125"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Yawrate Sensor"
                            ,Group = "VSA Sensor Parameters 5"
                            ,UnitEnglish = "Deg"
                            ,UnitMetric = "Deg"
                            ,MinValue = "-125"
                            ,MaxValue = "125"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Yawrate Sensor Offset"
                            ,Group = "VSA Sensor Parameters 5"
                            ,UnitEnglish = "deg/S"
                            ,UnitMetric = "deg/S"
                            ,MinValue = "-125"
                            ,MaxValue = "125"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Back-Up Light Switch"
                            ,Group = "TSA Addition Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Back-Up Light Switch Status +If Supported"
                            ,Group = "TSA Addition Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Cruise Cancel Clutch Switch Status +If Supported"
                            ,Group = "TSA Addition Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "Neutral Switch Status +If Supported"
                            ,Group = "TSA Addition Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "TSA Brake Diagnostic Signal Status +If Supported"
                            ,Group = "TSA Addition Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Low"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "TSA Brake Lamp Relay Status +If Supported"
                            ,Group = "TSA Addition Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                        ,new ResponseSensor
                        {
                             Name = "TSA Warning Lamp Status +If Supported"
                            ,Group = "TSA Addition Parameters"
                            ,UnitEnglish = "Bit"
                            ,UnitMetric = "Off"
                            ,MinValue = "0"
                            ,MaxValue = "1"
                        }
                    };

                    // Brake actuation tests: most share one instruction text, the three
                    // air-bleeding entries have none, and every entry offers the single choice
                    // "Enable".
                    vehSys.Actuations = new List<ResponseActuation>()
                    {
                         new ResponseActuation()
                         {
                             Name = "Activates Front Left Apply and Damper Solenoid Valves" , 
                             Unit = "", 
                             Instructions = "Press brake pedal and check kickback while the command is active.", 
                             Values = new List<string>() { "Enable" }
                         }
                        ,new ResponseActuation()
                        {
                            Name = "Activates Front Left Solenoid Valves", 
                            Unit = "", 
                            Instructions = "Press brake pedal and check kickback while the command is active.", 
                            Values = new List<string>() { "Enable" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Activates Front Left TCS Solenoid Valves", 
                            Unit = "", 
                            Instructions = "Press brake pedal and check kickback while the command is active.", 
                            Values = new List<string>() { "Enable" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Activates Front Left VSA Solenoid and Rear Right IN Valves", 
                            Unit = "", 
                            Instructions = "Press brake pedal and check kickback while the command is active.", 
                            Values = new List<string>() { "Enable" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Activates Front Right Apply and Damper Solenoid Valves", 
                            Unit = "", 
                            Instructions = "Press brake pedal and check kickback while the command is active.", 
                            Values = new List<string>() { "Enable" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Activates Front Right Solenoid Valves", 
                            Unit = "", 
                            Instructions = "Press brake pedal and check kickback while the command is active.", 
                            Values = new List<string>() { "Enable" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Activates Front Right TCS Solenoid Valves", 
                            Unit = "", 
                            Instructions = "Press brake pedal and check kickback while the command is active.", 
                            Values = new List<string>() { "Enable" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Activates Front Right VSA Solenoid and Rear Left IN Valves", 
                            Unit = "", 
                            Instructions = "Press brake pedal and check kickback while the command is active.", 
                            Values = new List<string>() { "Enable" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Activates Rear Left Solenoid Valves", 
                            Unit = "", 
                            Instructions = "Press brake pedal and check kickback while the command is active.", 
                            Values = new List<string>() { "Enable" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Activates Rear Left VSA Solenoid and Front Right IN Valves", 
                            Unit = "", 
                            Instructions = "Press brake pedal and check kickback while the command is active.", 
                            Values = new List<string>() { "Enable" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Activates Rear Right Solenoid Valves", 
                            Unit = "", 
                            Instructions = "Press brake pedal and check kickback while the command is active.", 
                            Values = new List<string>() { "Enable" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Activates Rear Right VSA Solenoid and Front Left IN Valves",  
                            Unit = "", 
                            Instructions = "Press brake pedal and check kickback while the command is active.", 
                            Values = new List<string>() { "Enable" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Activates Sub Throttle Valve", 
                            Unit = "", 
                            Instructions = "Press brake pedal and check kickback while the command is active.", 
                            Values = new List<string>() { "Enable" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Air Bleeding For Repair - ABS", 
                            Unit = "", 
                            Instructions = "", 
                            Values = new List<string>() { "Enable" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Air Bleeding For Repair - TCS", 
                            Unit = "", 
                            Instructions = "", 
                            Values = new List<string>() { "Enable" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Air Bleeding For Repair - VSA", 
                            Unit = "", 
                            Instructions = "", 
                            Values = new List<string>() { "Enable" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Forced execution of ESS system by deceleration mode", 
                            Unit = "", 
                            Instructions = "Supported By Honda Accord 2013+", 
                            Values = new List<string>() { "Enable" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Forced execution of ESS system by ABS full cycling mode", 
                            Unit = "", 
                            Instructions = "Supported By Honda Accord 2013+", 
                            Values = new List<string>() { "Enable" }
                        }
                    };
                    // The brake case ends with both lists filled; no permanent table was set, so
                    // it stays empty.
                    break;
                #endregion

                #region Auto Light System
                // Single stored code, one freeze frame and one actuation; milActive is set, so
                // retrieve-dtcs reports that one code.
                case "Auto Light System":
                    milActive = true;
                    storedCode = new Dictionary<string, string>() 
                    { 
                         { "B1275", "Headlight Switch OFF Position Circuit Malfunction" }	
                    };

                    freezeFramesAdv = new Dictionary<int, ResponseFreezeFrame>();

                    // The frame's one reading carries no unit variant, so useMetric has no effect
                    // on it.
                    ResponseFreezeFrame frameB1275 = new ResponseFreezeFrame()
                    {
                        Title = "Freeze Frame for B1275",
                        Sensors = new List<string>()
                        {
                            "Auto Light Sensor Outputs: 0 V"
                        },
                    };
                    // Index 0 is the only code in _vehCodes for this system, so the frame always
                    // finds its target.
                    freezeFramesAdv.Add(0, frameB1275);

                    // Adds to the empty list created at the top of the method instead of replacing
                    // it; the result is a one-entry actuation list.
                    vehSys.Actuations.Add(new ResponseActuation()
                        {
                            Name = "Head Light", 
                            Unit = "", 
                            Instructions = "Lights ON for 15 seconds using backup line", 
                            Values = new List<string>() { "On" }
                        });
                    break;
                #endregion

                #region Electronic Power Steering System
                // Power steering profile: eleven stored and eight pending codes give 19 entries in
                // _vehCodes, plus one freeze frame, and no actuation or sensor lists.
                case "Electronic Power Steering System":
                    milActive = true;
                    // Several entries share the same description text, which is allowed because
                    // only keys must be unique; a repeated key in a Dictionary initializer would
                    // throw while the table is built.
                    storedCode = new Dictionary<string, string>() 
                    { 
                         { "30-01", "ECU Software Reprogramming Failure" }	
                        ,{ "32-01", "Unknown Trouble Code Description" }
                        ,{ "32-02", "Unknown Trouble Code Description" }
                        ,{ "32-08", "Unknown Trouble Code Description" }
                        ,{ "32-09", "Unknown Trouble Code Description" }
                        ,{ "33-01", "Lower FET Stuck ON" }
                        ,{ "33-07", "Upper FET Stuck ON" }
                        ,{ "34-01", "Power Relay" }
                        ,{ "34-02", "Fail-Safe Relay" }
                        ,{ "34-03", "Short in EPS Motor Harness" }
                        ,{ "34-05", "Power Relay Stuck OFF" }
                    };

                    // Pending codes follow the stored ones, at _vehCodes indexes 11 to 18.
                    pendingCode = new Dictionary<string, string>() 
                    { 
                         { "35-01", "Unknown Trouble Code Description" }
                        ,{ "35-02", "Unknown Trouble Code Description" }
                        ,{ "35-04", "Unknown Trouble Code Description" }
                        ,{ "35-05", "Unknown Trouble Code Description" }
                        ,{ "35-07", "Unknown Trouble Code Description" }
                        ,{ "36-02", "Unknown Trouble Code Description" }
                        ,{ "51-01", "Torque Sensor (VT1, VT2 Low/High Check)" }
                        ,{ "51-04", "Torque Sensor (Temperature)" }
                    };

                    freezeFramesAdv = new Dictionary<int, ResponseFreezeFrame>();
                    // Voltages only, so there are no useMetric variants; attached at index 0 to
                    // the first stored code, 30-01.
                    ResponseFreezeFrame frame30 = new ResponseFreezeFrame()
                    {
                        Title = "Freeze Frame for 30-01",
                        Sensors = new List<string>()
                        {
                            "ADVT1: 2 V",
                            "ADVT2: 1.5 V",
                            "Battery: 11.98 V"
                        },
                    };
                    freezeFramesAdv.Add(0, frame30);

                    // Actuations and Sensors stay the empty lists created at the top of the
                    // method.
                    break;
                #endregion

                #region Multi-Information Display Module
                // No codes, frames or tests: milActive is false and every table stays empty, so
                // retrieve-dtcs returns an empty list and connect-to-vehicle returns empty arrays.
                // After a clear-dtcs the timer sets milActive true, but _vehCodes is still empty
                // for this system.
                case "Multi-Information Display Module":
                    milActive = false;
                    break;
                #endregion

                #region Multiplex Integrated Control Unit System
                // Body control profile: five stored, three pending and three permanent codes,
                // eleven entries in all, plus a long actuation list but no freeze frame, so every
                // code keeps an empty FreezeFrames list.
                case "Multiplex Integrated Control Unit System":
                    milActive = true;
                    storedCode = new Dictionary<string, string>() 
                    { 
                         { "B1002", "MICU Internal (EEPROM) Error" }	
                        ,{ "B1026", "Passenger's Door Lock Switch Malfunction" }	
                        ,{ "B1280", "Turn Signal Switch Circuit Malfunction" }	
                        ,{ "U128D", "MICU Lost Communication Gauge Control Module" }	
                        ,{ "U1280", "Communication Bus Line Error (BUS-OFF)" }	
                    };

                    pendingCode = new Dictionary<string, string>() 
                    { 
                         { "B1077", "Wiper Switch Malfunction" }	
                        ,{ "B1281", "Front Wiper MIST Position Circuit Malfunction" }
                        ,{ "U1281", "Automatic Lighting Control Unit Lost Communication With MICU" }
                    };

                    // Permanent codes occupy _vehCodes indexes 8 to 10 and carry the bare "Status:
                    // " line.
                    permanentCode = new Dictionary<string, string>()
                    {
                         { "B1127", "Driver's Door Key Cylinder Switch Input Circuit Malfunction" }	
                        ,{ "B1128", "Driver's Door Remote Switch Input Circuit Malfunction" }	
                        ,{ "B1129", "Driver's Door Lock Knob Switch Input Circuit Malfunction" }	
                    };

                    // Each entry's Instructions text describes what the output would do, such as
                    // how long it runs; selecting a test starts no timer and changes no state in
                    // this class.
                    vehSys.Actuations = new List<ResponseActuation>()
                    {
                         new ResponseActuation()
                         {
                             Name = "Cargo Light" , 
                             Unit = "", 
                             Instructions = "Illuminates for 30 seconds", 
                             Values = new List<string>() { "Illuminate" }
                         }
                        ,new ResponseActuation()
                        {
                            Name = "Cargo Light Relay", 
                            Unit = "", 
                            Instructions = "Outputs for 30 seconds", 
                            Values = new List<string>() { "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Courtesy Light - AS", 
                            Unit = "", 
                            Instructions = "Illuminates for 30 seconds", 
                            Values = new List<string>() { "Illuminate" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Courtesy Light - DR", 
                            Unit = "", 
                            Instructions = "Illuminates for 30 seconds", 
                            Values = new List<string>() { "Illuminate" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Courtesy Light - RA", 
                            Unit = "", 
                            Instructions = "Illuminates for 30 seconds", 
                            Values = new List<string>() { "Illuminate" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Courtesy Light - RD", 
                            Unit = "", 
                            Instructions = "Illuminates for 30 seconds", 
                            Values = new List<string>() { "Illuminate" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Daytime Running Light Relay", 
                            Unit = "", 
                            Instructions = "", 
                            Values = new List<string>() { "On", "Off" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Door Lock - Lock Actuator", 
                            Unit = "", 
                            Instructions = "Outputs LOCK signal 1 time (for 0.6 seconds) to all doors", 
                            Values = new List<string>() { "Enable" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Door Lock - Unlock Actuator", 
                            Unit = "", 
                            Instructions = "Outputs UNLOCK signal 1 time (for 0.6 seconds) to all doors", 
                            Values = new List<string>() { "Enable" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "DRL Output", 
                            Unit = "", 
                            Instructions = "", 
                            Values = new List<string>() { "On" , "Off" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Floor Light", 
                            Unit = "", 
                            Instructions = "Illuminates for 30 seconds", 
                            Values = new List<string>() { "Illuminate" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Foot Light", 
                            Unit = "", 
                            Instructions = "Illuminates for 30 seconds", 
                            Values = new List<string>() { "Illuminate" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Front Defrost Relay", 
                            Unit = "", 
                            Instructions = "Outputs for 30 seconds", 
                            Values = new List<string>() { "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Front Defroster", 
                            Unit = "", 
                            Instructions = "Outputs for 30 seconds", 
                            Values = new List<string>() { "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Front Fog Light", 
                            Unit = "", 
                            Instructions = "Operates a relay of Front fog light for 15seconds", 
                            Values = new List<string>() { "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Front Washer Motor", 
                            Unit = "", 
                            Instructions = "Operates Front washer for 5 seconds", 
                            Values = new List<string>() { "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Front Wiper Motor - High", 
                            Unit = "", 
                            Instructions = "Operates Front wiper for 5 seconds (high speed)", 
                            Values = new List<string>() { "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Front Wiper Motor - Low", 
                            Unit = "", 
                            Instructions = "Operates Front wiper for 5 seconds (low speed)", 
                            Values = new List<string>() { "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Fuel Lid", 
                            Unit = "", 
                            Instructions = "Outputs open signal 1 time (for 0.6 seconds) to fuel lid", 
                            Values = new List<string>() { "Open" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Glass Hatch Actuator", 
                            Unit = "", 
                            Instructions = "Outputs G/H signal 1 time (for 0.6 seconds) to a G/H actuator", 
                            Values = new List<string>() { "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Hazard Flasher - For Security", 
                            Unit = "", 
                            Instructions = "Illuminates hazard flasher for 5 seconds", 
                            Values = new List<string>() { "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Hazard Flasher - Turn Left And Right", 
                            Unit = "", 
                            Instructions = "Blinks turn signal (left and right) for 15 seconds", 
                            Values = new List<string>() { "Blink" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Head Light - High",  
                            Unit = "", 
                            Instructions = "", 
                            Values = new List<string>() { "On" , "Off" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Head Light - Low", 
                            Unit = "", 
                            Instructions = "", 
                            Values = new List<string>() { "On" , "Off" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Head Light Backup", 
                            Unit = "", 
                            Instructions = "Outputs for 15 milliseconds", 
                            Values = new List<string>() { "Blink" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Head Light Cleaner", 
                            Unit = "", 
                            Instructions = "Outputs operation 1 time (for 750 milliseconds) to Head light Cleaner", 
                            Values = new List<string>() { "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Horn", 
                            Unit = "", 
                            Instructions = "Operates Horn for 1 second", 
                            Values = new List<string>() { "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Ignition Key Light", 
                            Unit = "", 
                            Instructions = "Illuminates for 30 seconds", 
                            Values = new List<string>() { "Illuminate" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Interior Light", 
                            Unit = "", 
                            Instructions = "Illuminates for 30 seconds", 
                            Values = new List<string>() { "Illuminate" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Keyless Buzzer", 
                            Unit = "", 
                            Instructions = "Outputs for 2 seconds", 
                            Values = new List<string>() { "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Left Turn Signal", 
                            Unit = "", 
                            Instructions = "Blinks turn signal left for 5 seconds", 
                            Values = new List<string>() { "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Map Light Off", 
                            Unit = "", 
                            Instructions = "Outputs for 100 milliseconds", 
                            Values = new List<string>() { "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Power Window Relay", 
                            Unit = "", 
                            Instructions = "Illuminates for 30 seconds", 
                            Values = new List<string>() { "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Rear Defroster Relay", 
                            Unit = "", 
                            Instructions = "Illuminates for 60 seconds", 
                            Values = new List<string>() { "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Rear Fog Light", 
                            Unit = "", 
                            Instructions = "Illuminates for 30 seconds", 
                            Values = new List<string>() { "Illuminate" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Rear Washer Motor", 
                            Unit = "", 
                            Instructions = "Operates for 5 seconds", 
                            Values = new List<string>() { "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Rear Wiper Motor", 
                            Unit = "", 
                            Instructions = "Operates for 5 seconds", 
                            Values = new List<string>() { "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Right Turn Signal", 
                            Unit = "", 
                            Instructions = "Blinks turn signal right for 5 seconds", 
                            Values = new List<string>() { "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Small Light", 
                            Unit = "", 
                            Instructions = "Operates Small light for 15 seconds", 
                            Values = new List<string>() { "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Starter Switch Light", 
                            Unit = "", 
                            Instructions = "Illuminates for 30 seconds", 
                            Values = new List<string>() { "On" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Trunk Unlock Actuator", 
                            Unit = "", 
                            Instructions = "Outputs UNLOCK signal 1 time (for 0.9 seconds) to a trunk", 
                            Values = new List<string>() { "Unlock" }
                        }
                        ,new ResponseActuation()
                        {
                            Name = "Ultrasonic Check", 
                            Unit = "", 
                            Instructions = "Outputs System Diagnostic command 1 time", 
                            Values = new List<string>() { "On" }
                        }
                    };
                    // The freeze-frame map stays empty, so the attach loop after the switch does
                    // nothing for this system.
                    break;
                #endregion

                #region Occupant Position Detection System
                // Same empty profile as the display module case: no codes, no lists, and milActive
                // false.
                case "Occupant Position Detection System":
                    milActive = false;
                    break;
                #endregion

                #region Seat Weight Sensor System
                // Seat weight profile: four stored and two pending codes, one freeze frame on the
                // first stored code, and no tests or sensors.
                case "Seat Weight Sensor System":
                    milActive = true;
                    storedCode = new Dictionary<string, string>() 
                    { 
                         { "24-11", "Right-Front Magnetic Encoder Malfunction" }	
                        ,{ "24-12", "Left-Front Magnetic Encoder Malfunction" }	
                        ,{ "24-13", "Right-Rear Magnetic Encoder Malfunction" }	
                        ,{ "24-14", "Left-Rear Magnetic Encoder Malfunction" }	
                    };

                    // The second pending entry has an empty description, so its Title is the code
                    // followed by the five-space separator and nothing else.
                    pendingCode = new Dictionary<string, string>() 
                    { 
                         { "26-12", "Short to Ground in the Front Passenger's Weight Sensor Power Circuit" }	
                        ,{ "43-0A", "" }
                    };

                    freezeFramesAdv = new Dictionary<int, ResponseFreezeFrame>();
                    // Only the weight line depends on useMetric: "80 kg" when metric, "200 lb"
                    // otherwise; both are fixed text, not a conversion.
                    ResponseFreezeFrame frame24 = new ResponseFreezeFrame()
                    {
                        Title = "Freeze Frame for 24-11",
                        Sensors = new List<string>()
                        {
                            "Average Total Weight: " + (useMetric ? "80 kg" : "200 lb"),
                            "Ignition Voltage: 7 V",
                            "Number of DTCs: 4",
                            "Trouble Code Present - Stored: Yes"
                        },
                    };
                    freezeFramesAdv.Add(0, frame24);

                    break;
                #endregion
            }

            // Order matters: stored codes are appended first, then pending, then permanent, which
            // is what makes freeze-frame key 0 land on the first stored code. Reordering these
            // calls would attach each frame to a different code.
            AddCodes(storedCode, "Status: Stored");
            AddCodes(pendingCode, "Status: Pending");
            // Permanent codes receive the status text "Status: " with nothing after it.
            AddCodes(permanentCode, "Status: ");
            
            // Attaches each frame to the code at its index, and keys at or beyond the list's end
            // are skipped, so a system without codes adds nothing here. Example: Seat Weight
            // Sensor System has 6 codes, key 0 is below 6, and the frame joins the list of 24-11.
            foreach (KeyValuePair<int, ResponseFreezeFrame> kvp in freezeFramesAdv)
            {
                if (kvp.Key < _vehCodes.Count)
                    _vehCodes[kvp.Key].FreezeFrames.Add(kvp.Value);
            }
            // The returned object carries only the actuation and sensor lists, and the caller
            // fills in Command and ResultText; changes to _vehCodes, milActive and _vehInfo.System
            // have already been made.
            return vehSys;
        }

        /// <summary>
        /// Appends one ResponseDTC per table entry to _vehCodes, all with the given status text.
        /// Title joins code and description with five spaces, so "P1009" and "VTC Advance
        /// Malfunction" become "P1009     VTC Advance Malfunction". StatusList always has two
        /// lines, the fixed module line followed by status. Each code gets its own empty
        /// FreezeFrames list for InitSystem to fill. Expects _vehCodes to be non-null, which
        /// InitSystem ensures by creating it before calling.
        /// </summary>
        private void AddCodes(Dictionary<string, string> codes, string status)
        {
            // Appends entries in the table's enumeration order; an empty table adds nothing.
            foreach (KeyValuePair<string, string> kvp in codes)
            {
                // The key serves both as Code and as the start of Title, and the value serves as
                // Description and as the rest of Title.
                _vehCodes.Add(new ResponseDTC()
                {
                    Title = kvp.Key + "     " + kvp.Value,
                    Code = kvp.Key,
                    Description = kvp.Value,
                    StatusList = new List<string>()
                    {
                        "Module: Manufacturer Specific", 
                        status
                    },
                    FreezeFrames = new List<ResponseFreezeFrame>()
                });
            }
        }

        #endregion
    }
}
