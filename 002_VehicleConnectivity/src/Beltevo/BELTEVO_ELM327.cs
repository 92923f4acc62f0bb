using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using VehicleConnectivity.Defines;
using VehicleConnectivity.Util;
using Error = VehicleConnectivity.Defines.Error;

namespace VehicleConnectivity.Beltevo
{
    /// <summary>
    /// Base abstract class for the Elm 327 based VCI. Implements most functionality as defined in the Elm 327 specification
    /// and includes additional generic functionality as needed by the VCI. Every device derives this class.
    /// </summary>
    public abstract class BELTEVO_ELM327 : IBeltevo
    {
        protected AsyncReader asReader;
        protected ILogger logger;
        protected bool bShowHeadersFlag;
        protected bool bAddHeadersFlag;
        private List<MsgFilter> filterList;

        protected char[] asEndChars = new char[] { '>' };

        /// <summary>
        /// Buffer for holding the received messages. This is refreshed after every successful
        /// read message request.
        /// </summary>
        protected BlockingCollection<string> ReceivedMsgsBuffer;

        protected Task readMsgsTask;
        protected CancellationTokenSource readMsgsCTS;
        protected object beltevoLock;
        protected bool bFlushBuffer;
        protected StringBuilder responseMessage;
        protected int numReadMessagesRetries;

        #region properties

        /// <summary>
        /// VCI input stream
        /// </summary>
        public Stream InputStream { get; set; }

        /// <summary>
        /// VCI output stream
        /// </summary>
        public Stream OutputStream { get; set; }

        /// <summary>
        /// Constructor, initializes all the private variables and members to default values.
        /// All the derived classes have to call this base constructor as part of their initialization.
        /// </summary>
        /// <param name="inputStream">stream to the VCI</param>
        /// <param name="outputStream">stream from the VCI</param>
        /// <param name="_logger">Logger</param>
        /// <param name="deviceName">Name of the VCI</param>
        /// <param name="_interface">VCI Interface</param>
        public BELTEVO_ELM327(Stream inputStream, Stream outputStream, ILogger _logger = null, string deviceName = "Elm327", string _interface = "WiFi")
        {
            this.InputStream = inputStream;
            this.OutputStream = outputStream;
            this.logger = _logger;
            logger = _logger ?? new NativeLogger(deviceName);
            this.ReceivedMsgsBuffer = new BlockingCollection<string>();
            this.beltevoLock = new Object();
            this.readMsgsTask = null;
            this.readMsgsCTS = null;
            this.bFlushBuffer = false;
            this.numReadMessagesRetries = 0;
            this.responseMessage = new StringBuilder();

            //Init all the default variables. If any parameter
            //use a non-default value, then it has to be set using Write parameter function.

            DeviceName = deviceName;
            InterfaceType = _interface;
            HardwareId = null;
            FirmwareId = null;
            Manufacturer = null;
            SerialNumber = null;

            IsAutoDetectProtocol = false;
            IsCanProtocol = false;
            Is11BitCanId = true;

            ReadTimeout = 10000;
            BeltevoReadTimeout = 10000;
            CancelAction = false;
            this.TerminationChar = '>';

            bShowHeadersFlag = false;
            bAddHeadersFlag = false;

            this.filterList = new List<MsgFilter>();

            // The reader starts from the constructor, before a derived constructor has run.
            if (this.InputStream != null)
            {
                //Start the Read Messages thread
                StartReadMessages();
            }
        }

        /// <summary>
        /// VCI device name
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Interface supported by this VCI. For e.g. "WiFi"
        /// </summary>
        public string InterfaceType { get; set; }

        /// <summary>
        /// Hardware version identifier of this VCI
        /// </summary>
        public string HardwareId { get; set; }

        /// <summary>
        /// Firmware version identifier of this VCI
        /// </summary>
        public string FirmwareId { get; set; }

        /// <summary>
        /// Manufacturer of this VCI
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// Serial number of this VCI
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// The current automatically determined bus protocol uses protocol auto search (e.g. ATSPA8).
        /// This value is determined during interrogate procedure.
        /// </summary>
        public bool IsAutoDetectProtocol { get; set; }

        /// <summary>
        /// Is the automatically determined bus protocol a CAN protocol
        /// This value is determined during interrogate procedure.
        /// </summary>
        public bool IsCanProtocol { get; set; }

        /// <summary>
        /// Is the automatically determined protocol an 11 bit protocol
        /// This value is determined during interrogate procedure.
        /// </summary>
        public bool Is11BitCanId { get; set; }

        /// <summary>
        /// Whether MCU Header is displayed or not.
        /// Set via WriteConfigurationParameter(ConfigurationParameters.SHOW_HEADERS, On_Off.On/OFF)
        /// </summary>
        public bool ShowHeader
        {
            get
            {
                return bShowHeadersFlag;
            }
        }

        /// <summary>
        /// Commands set by the VCI to run at startup
        /// </summary>
        public string[] StartupCommands { get; set; }

        /// <summary>
        /// Maximum duration in milliseconds to allow the library to wait for response from the VCI.
        /// </summary>
        public int ReadTimeout { get; set; }

        /// <summary>
        /// Cumulative maximum length of time to allow the library to wait for ReadBeltevoMsgs() responses. In this
        /// amount of time, the library will wait for SourceMaximumResponses messages from the VCI. Default value is 10 Seconds.
        /// </summary>
        public int BeltevoReadTimeout { get; set; }

        /// <summary>
        /// Cancel the ongoing communication action
        /// </summary>
        public bool CancelAction { get; set; }

        /// <summary>
        /// Character signifying the end of a full command and response
        /// VCI
        /// </summary>
        public char TerminationChar { get; protected set; }
        #endregion

        #region General purpose functions

        /// <summary>
        /// Function to determine bus protocol used by the OBD module to Bus initialization, preferably by looking
        /// for answer to "0100" PID command sent via ELM 327 to Vehicle exactly mimiing the behaviour of ISO 15031
        /// mandated scan tools.
        /// This function also automatically sets the IsAutoDetectProtocol and IsCanProtocol members as part of determining
        /// the Bus Protocols.
        /// </summary>
        /// <returns>Error code</returns>
        public int DetermineBusProtocol()
        {
            int ret = Error.ERR_INIT_FAILED.Code;
            int retryCount = 2;
            bool found = false;

            // There are two outer attempts, each resending 0100 and reading up to twice.
            for (int busInitializationCount = 0; busInitializationCount < 2; busInitializationCount++)
            {
                retryCount = 2;
                try
                {
                    ret = WriteBeltevoMsg(new BELTEVO_Msg("0100"), 0); //Send PID 0100 Request
                    //Wait for the Multicast Response - Bus Intialization can take a while (10 Seconds)
                    List<BELTEVO_Msg> recvMsgs = new List<BELTEVO_Msg>();

                    //Wait until all the expected responses are received or timeout happens
                    while (retryCount-- > 0)
                    {
                        // Each read waits up to 6000 ms. A "SEARCHING..." reply followed by data
                        // still counts as a single response.
                        ret = ReadBeltevoMsgs(recvMsgs, 6000);
                        if (ret != Error.SUCCESS.Code || recvMsgs.Count == 0)
                        {
                            ret = Error.ERR_INIT_FAILED.Code;
                        }
                        else
                        {
                            found = true;
                            break;
                        }
                    }
                }
                catch (BusInitException)
                {
                    ret = Error.ERR_INIT_FAILED.Code;
                }
                catch (CanError)
                {
                    ret = Error.ERR_INIT_FAILED.Code;
                }
                catch (BusError)
                {
                    ret = Error.ERR_INIT_FAILED.Code;
                }
                catch (Exception)
                {
                    ret = Error.ERR_FAILED.Code;
                }

                if (found)
                {
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Identifies the bus protocol the VCI is using by interrogating it with the "ATDPN" AT command.
        /// Further, this call sets IsAutoDetectProtocol, IsCanProtocol and Is11BitCanId parameters.
        /// IsCanProtocol is set to false, if OBD over NON-CAN protocol is identified.
        /// Is11BitCanId is set to true when 11 bit CAN ID protocol is identified and set 29 bit CAN ID protocol is identified.
        /// </summary>
        /// <returns>Identified bus protocol, or null if none was reported</returns>
        public BusProtocols GetBusProtocol()
        {
            int ret = Error.ERR_FAILED.Code;
            String receiveDPN = null;

            //Get the bus protocol number in ASCII
            WriteMessageReadResp("ATDPN\r", out receiveDPN);
            {
                // This throws if no response was read, because WriteMessageReadResp throws on
                // failure rather than returning null.
                receiveDPN = receiveDPN.TrimEnd('\r', '>');
                if(receiveDPN.Length == 0)
                {
                    return null;
                }
                // An "A" prefix marks a protocol found by auto search, for example "A6" becomes 6.
                // The flag is only ever set true here and never cleared by this method.
                if (receiveDPN.ToUpper().Contains("A"))
                {
                    IsAutoDetectProtocol = true;
                    receiveDPN = receiveDPN.TrimStart('a', 'A');
                }
                // UInt32.Parse throws on text that is not a number, such as a multi-line reply.
                // Those exceptions are not caught here.
                BusProtocols busProtocol = BusProtocols.GetBusProtocol(UInt32.Parse(receiveDPN));
                if (busProtocol != null)
                {
                    IsCanProtocol = busProtocol.IsCAN;
                    Is11BitCanId = busProtocol.Is11BitCanId;
                    // This waits 2000 ms so that late output from the protocol search can arrive
                    // before the receive buffer is replaced.
                    Task.Delay(2000).Wait();
                    clearRxBuffer();
                }

                return busProtocol;
            }
        }

        public string ReadIgnitionStatus()
        {
            string resp;
            WriteMessageReadResp("ATIGN\r", out resp);
            return resp.TrimEnd('\r', '>');
        }

        public string ReadBatteryVoltage()
        {
            string resp;
            WriteMessageReadResp("ATRV\r", out resp);
            return resp.TrimEnd('\r', '>');
        }

        #endregion

        #region Read/Write VCI Diag messages

        /// <summary>
        /// Sends a message to the VCI, using OBD - CAN/ISO15031 (OBD over a CAN/NON-CAN Bus)
        /// </summary>
        /// <param name="msg">Message to send</param>
        /// <param name="numExpectedResponses">Number of responses to receive before giving up.
        /// 0 or -1 indicates unlimited.
        /// </param>
        /// <returns>Error code</returns>
        public int WriteBeltevoMsg(BELTEVO_Msg msg, int numExpectedResponses = 0)
        {
            int ret = Error.ERR_FAILED.Code;
            StringBuilder expResponse = new StringBuilder(msg.MsgDataString);

            //For Bus type 6, 7, 8 - append the expected response character count
            if (numExpectedResponses != 0 && numExpectedResponses != -1)
            {
                // The count is appended in hex. For example, 10 expected responses turns "0100"
                // into "0100A\r".
                expResponse.Append(string.Format("{0:X}\r", numExpectedResponses)); //Set Ecu to max number of responses
            }
            else
            {
                expResponse.Append("\r");
            }

            //Write the message
            ret = WriteMessage(expResponse.ToString());

            // Every write failure turns into LossCommVCI, so callers never see a non-success
            // return from here.
            if (ret != Error.SUCCESS.Code)
            {
                if (ret == Error.ERR_DEVICE_NOT_CONNECTED.Code)
                {
                    throw new LossCommVCI(Error.ERR_DEVICE_NOT_CONNECTED.Message);
                }
                else
                {
                    throw new LossCommVCI(Error.ERR_DEVICE_NOT_CONNECTED.Message);
                }
            }

            return ret;
        }

        // a receive message buffer, as all responses from the VCI will be received in this buffer, 
        //in this apps case these need to be filtered and sent to the correct diag handler via the Beltevo library

        /// <summary>
        /// Implements blocking read for reading response messages from VCI. This Blocking call
        /// waits, for readtimeout duraton, for messages to be received and placed in the CommMsgs
        /// buffer. If it times out or receives the specified number of messages, then it returns
        /// with whatever ever messages could be received.
        /// </summary>
        /// <param name="recvMsgs">List of returned VCI messages</param>
        /// <param name="readTimeout">Wait till thie timeout in msec</param>
        /// <returns>Error code</returns>
        public int ReadBeltevoMsgs(List<BELTEVO_Msg> recvMsgs, int? readTimeout = null)
        {
            string msgString;
            int error = Error.ERR_FAILED.Code;

            msgString = null;

            // read timeout
            readTimeout = readTimeout == null ? BeltevoReadTimeout : readTimeout;

            numReadMessagesRetries = 0;

            if (recvMsgs == null)
            {
                return error;
            }

            // This makes up to two waits of readTimeout each. numReadMessagesRetries is shared
            // with the reader thread.
            while ((Interlocked.Increment(ref numReadMessagesRetries) <= 2) && (error != Error.SUCCESS.Code))
            {
                error = ReadMessage(out msgString, readTimeout);
            }

            //If the command returned successfully then parse the respString and extract the string,
            //embed it into the respMsg object and add it to the beltevoMessages List.
            if (error == Error.SUCCESS.Code && msgString != null)
            {
                parseBeltevoResponses(msgString, recvMsgs);
            }
            else
            {
                // A timeout leaves msgString null, so a timeout is reported as loss of connection,
                // not as a distinct error.
                if (error == Error.ERR_DEVICE_NOT_CONNECTED.Code || msgString == null)
                {
                    throw new LossCommVCI(Error.ERR_DEVICE_NOT_CONNECTED.Message);
                }
                else
                {
                    throw new BeltevoException(Error.getErrorMessage(error));
                }
            }

            //If header is enabled, remove non-OBD messages
            if (filterList.Count > 0 && bShowHeadersFlag)
            {
                recvMsgs.RemoveAll(resp => !compareAllReceiveMsgFilters(resp));
            }

            return error;
        }

        /// <summary>
        /// This returns true on the first filter that matches, so the filters are ORed together. An
        /// empty list gives false.
        /// </summary>
        protected bool compareAllReceiveMsgFilters(BELTEVO_Msg recvMsg)
        {
            bool ret = false;
            foreach (MsgFilter filter in filterList)
            {
                ret = filter.ApplyFilter(recvMsg.MsgData);
                if (ret)
                {
                    //Handle Message
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Execute diag service.
        /// </summary>
        /// <param name="service">Diag Service to execute</param>
        /// <returns>Error code</returns>
        public int ExecuteDiagService(IService service)
        {
            int ret = Error.ERR_FAILED.Code;

            //Transmit the service request message
            ret = WriteBeltevoMsg(service.ReqMsg, 0);
            if (ret != Error.SUCCESS.Code)
            {
                return ret;
            }

            //Begin the blocking call waiting for the response
            ret = ReadBeltevoMsgs(service.RespMsgs);

            return ret;
        }

        #endregion

        #region Receive Filter functions

        protected int clearRxBuffer()
        {
            int ret = Error.SUCCESS.Code;
            try
            {
                if (this.InputStream != null)
                {
                    // Flushing an input stream does not throw away bytes that are unread. Stale
                    // replies are dropped only by replacing the received buffer below.
                    InputStream.Flush();
                }
            }
            catch (Exception ex)
            {
                if (ex != null)
                {
                    logger.LogError(ex.Message);
                }
                else
                {
                    logger.LogError("Exception flusing Rx buffer");
                }
                ret = Error.COM_DEVICE_SOCKET_NOT_CONNECTED.Code;
            }

            if (ret == Error.SUCCESS.Code)
            {
                // A stopped or missing reader task counts as unavailable even though the stream
                // flush worked. The same status check also lets a faulted or cancelled task
                // through.
                if ((readMsgsTask != null) &&
                    (readMsgsTask.Status != TaskStatus.RanToCompletion))
                {
                    lock (beltevoLock)
                    {
                        // The queue is replaced instead of drained. Responses already queued are
                        // dropped, and the reader thread adds to the new instance from then on.
                        ReceivedMsgsBuffer = new BlockingCollection<string>();
                    }
                }
                else
                {
                    ret = Error.ERR_RESOURCE_NOT_AVAILABLE.Code;
                }
            }

            return ret;
        }

        protected int clearTxBuffer()
        {
            int ret = Error.SUCCESS.Code;
            try
            {
                if (this.OutputStream != null)
                {
                    OutputStream.Flush();
                }
            }
            catch (Exception ex)
            {
                if (ex != null)
                {
                    logger.LogError(ex.Message);
                }
                ret = Error.COM_DEVICE_SOCKET_NOT_CONNECTED.Code;
            }
            return ret;
        }

        /// <summary>
        /// Adds a ReceiveMessage filter to the list of filters. If a message filter is added, only messages whose
        /// CAN_ID match the filter criteria will be added to the received messages buffer to be retrieved via
        /// ReadBeltevoMsgs method. For CAN protocols the filter pattern is written to the VCI as receive address.
        /// </summary>
        /// <param name="filter">Message Filter</param>
        /// <returns>Error code</returns>
        public int SetFilter(MsgFilter filter)
        {
            int ret = Error.ERR_FAILED.Code;

            // for CAN protocol, changing the pattern, calculated on gathered ID, decreases 
            // I/O traffic (don't need to add each raw message anymore)
            if (IsCanProtocol)
            {
                // A null filter on CAN leaves ret as ERR_FAILED. On non-CAN a null filter is
                // appended to the list as is.
                if (filter != null)
                {
                    ret = WriteConfigurationParameter(ConfigurationParameters.CAN_RECV_ADDRESS, filter.FilterPattern);
                }
            }
            else
            {
                // For CAN the pattern goes to the adapter and nothing is kept in filterList, so
                // ReadBeltevoMsgs does no local filtering for CAN.
                filterList.Add(filter);
                ret = Error.SUCCESS.Code;
            }

            return ret;
        }

        /// <summary>
        /// Deletes all message filters from the filter list.
        /// </summary>
        /// <returns>Error code</returns>
        public int ClearFilters()
        {
            int ret = Error.ERR_FAILED.Code;
            filterList.Clear();
            if (IsCanProtocol)
            {
                // For non-CAN, ret stays ERR_FAILED even though the list was cleared.
                ret = SetAutoSetRecvAddress();
            }
            return ret;
        }

        public int SetCAN_ExtendedAddr(byte address)
        {
            // The address is written in hex, as the adapter reads it. For example, 18 becomes "ATCEA12".
            string extendAddr = "ATCEA" + address.ToString("X2") + '\r';
            return executeIOCTLCommand(extendAddr);
        }

        public int SetAutoSetRecvAddress()
        {
            return executeIOCTLCommand("ATAR" + '\r');
        }
        #endregion

        #region Configuration Functions

        protected int resetVci(string command = "ATZ\r")
        {
            int ret = Error.ERR_FAILED.Code;

            string respString;
            WriteMessageReadResp(command, out respString, 3000);

            // The reset reply may begin with a BEL character and may echo the command. The first
            // line that is not an echo, "?", "OK" or empty is taken as the banner.
            respString = respString.TrimEnd('\r', '>');
            respString = respString.TrimStart('\a');

            string[] endRespStrings = respString.Split('\r');
            foreach (string endRespString in endRespStrings)
            {
                if (!endRespString.ToUpper().Equals("ATZ") &&
                    !endRespString.Equals("?") &&
                    !endRespString.ToUpper().Equals("OK") &&
                    !endRespString.Equals(""))
                {
                    string[] responseTokens = endRespString.Split();
                    // The second token of the banner is the firmware id. For example, "ELM327
                    // v1.5" gives "v1.5".
                    FirmwareId = (responseTokens.Length >= 2) ? responseTokens[1] : "Unknown";
                    ret = Error.SUCCESS.Code;
                    break;
                }
            }
            // This drains any extra responses the reset produced, so that they are not taken as
            // replies to later requests.
            while (ReceivedMsgsBuffer.Count > 0)
            {
                string resp=null;
                if (!ReceivedMsgsBuffer.TryTake(out resp))
                    break;
            } 
            return ret;
        }

        /// <summary>
        /// Write Configuration parameter that need a string value. For e.g. ATSH AA FF 61. setting parameter ID as SET_HEADER, value as { 0xAA, 0xFF, 0x61 }
        /// </summary>
        /// <param name="parameter">Parameter Id</param>
        /// <param name="value">parameter value</param>
        /// <returns>Error code</returns>
        public int WriteConfigurationParameter(ConfigurationParameters parameter, object value = null)
        {
            int ret = Error.ERR_FAILED.Code;
            if (value == null)
            {
                ret = writeConfigurationParameter(parameter);
            }
            else
            {
                byte val;
                int valInt;
                string valString;
                switch (parameter)
                {
                    case ConfigurationParameters.LINE_FEED:
                    case ConfigurationParameters.LOOPBACK:
                    case ConfigurationParameters.ALLOW_LONG_MESSAGES:
                    case ConfigurationParameters.SHOW_HEADERS:
                    case ConfigurationParameters.CAN_AUTO_FORMAT:
                    case ConfigurationParameters.FLOW_CONTROL_ON_OFF:
                        ret = writeConfigurationParameter(parameter, (On_Off)value);
                        break;

                    case ConfigurationParameters.CAN_ID_FILTER:
                    case ConfigurationParameters.CAN_ID_MASK:
                    case ConfigurationParameters.FLOW_CONTROL_MSG:
                    case ConfigurationParameters.FLOW_CONTROL_HEADER:
                    case ConfigurationParameters.SET_BAUD_RATE:
                    case ConfigurationParameters.SET_KEEP_ALIVE_MSG:
                        valString = (string)value;
                        ret = writeConfigurationParameter(parameter, valString);
                        break;

                    case ConfigurationParameters.CAN_RECV_ADDRESS:
                    case ConfigurationParameters.RECV_ADDRESS:
                    case ConfigurationParameters.SET_HEADER:
                        valString = System.BitConverter.ToString((byte[])value);
                        valString = valString.Replace("-", " ");
                        //Logic - Removing spaces and trimming leading 0 - Since Elm327 ATSH taken last 8 hex chars for CAN - 29 bit, last 3 hex chars for CAN - 11 bit,
                        // last 2 hex chars for non CAN
                        valString = valString.Replace(" ", "").TrimStart('0');
                        ret = writeConfigurationParameter(parameter, valString);
                        break;

                    case ConfigurationParameters.TESTER_ADDRESS:
                    case ConfigurationParameters.ADAPTIVE_TIMING:
                    case ConfigurationParameters.CAN_PRIORITY:
                    case ConfigurationParameters.FLOW_CONTROL_MODE:
                    case ConfigurationParameters.SET_PROTOCOL:
                    case ConfigurationParameters.SET_INIT_ADDR:
                        val = (byte)value;
                        ret = writeConfigurationParameter(parameter, val);
                        break;

                    case ConfigurationParameters.TIMEOUT_MS:
                        // The adapter timeout counts in 4 ms steps. 200 ms gives 50 = 0x32, and
                        // values above 1020 ms wrap because only the low byte is kept.
                        valInt = (int)value / 4;
                        ret = writeConfigurationParameter(parameter, (byte)(valInt & 0xFF));
                        break;

                    default:
                        ret = Error.ERR_INVALID_PARAMETERS.Code;
                        break;
                }
            }

            return ret;

        }

        protected int writeConfigurationParameter(ConfigurationParameters parameter, string value)
        {
            int ret = Error.ERR_FAILED.Code;
            string configName = null;

            switch (parameter)
            {
                case ConfigurationParameters.SET_HEADER:
                    configName = "ATSH";
                    break;

                case ConfigurationParameters.SET_KEEP_ALIVE_MSG:
                    configName = "ATWM";
                    break;

                case ConfigurationParameters.SET_BAUD_RATE:
                    configName = "ATIB";
                    break;

                case ConfigurationParameters.CAN_ID_FILTER:
                    configName = "ATCF";
                    break;

                case ConfigurationParameters.CAN_ID_MASK:
                    configName = "ATCM";
                    break;

                case ConfigurationParameters.CAN_RECV_ADDRESS:
                    configName = "ATCRA";
                    break;

                case ConfigurationParameters.RECV_ADDRESS:
                    configName = "ATSR";
                    break;

                case ConfigurationParameters.FLOW_CONTROL_MSG:
                    configName = "ATFCSD";
                    break;

                case ConfigurationParameters.FLOW_CONTROL_HEADER:
                    configName = "ATFCSH";
                    break;

                default:
                    ret = Error.ERR_INVALID_PARAMETERS.Code;
                    break;
            }

            if (configName != null)
            {
                ret = executeIOCTLCommand(configName + value + '\r');
            }

            return ret;
        }

        protected int writeConfigurationParameter(ConfigurationParameters parameter)
        {
            int ret = Error.ERR_FAILED.Code;
            switch (parameter)
            {
                case ConfigurationParameters.RESET_VCI:
                    ret = resetVci();
                    break;

                case ConfigurationParameters.WARM_RESET:
                    ret = resetVci("ATWS\r");
                    break;

                case ConfigurationParameters.CLEAR_RX_BUFFER:
                    ret = clearRxBuffer();
                    break;

                case ConfigurationParameters.CLEAR_TX_BUFFER:
                    ret = clearTxBuffer();
                    break;

                default:
                    ret = Error.ERR_INVALID_PARAMETERS.Code;
                    break;
            }

            return ret;
        }

        //Use it only for byte values
        protected int writeConfigurationParameter(ConfigurationParameters parameter, byte value)
        {
            int ret = Error.ERR_FAILED.Code;
            string configName = null;
            // The hex text has no padding. For example, 5 gives "5", so "ATSP5".
            string instance = string.Format("{0:X}", value);

            switch (parameter)
            {
                case ConfigurationParameters.TESTER_ADDRESS:
                    configName = "ATTA";
                    break;

                case ConfigurationParameters.SET_PROTOCOL:
                    // When auto detect was seen, SET_PROTOCOL sends ATSPA, letting the adapter
                    // fall back to searching if the given protocol fails.
                    if (IsAutoDetectProtocol)
                    {
                        configName = "ATSPA";
                    }
                    else
                    {
                        configName = "ATSP";
                    }
                    break;

                case ConfigurationParameters.TIMEOUT_MS:
                    configName = "ATST";
                    instance = value.ToString("X");
                    // Zero must be sent as two digits, "ATST00", unlike the other byte parameters.
                    if (instance.Equals("0")) instance = "00";
                    break;

                case ConfigurationParameters.SET_INIT_ADDR:
                    configName = "ATIIA";
                    break;

                case ConfigurationParameters.CAN_PRIORITY:
                    configName = "ATCP";
                    break;

                case ConfigurationParameters.ADAPTIVE_TIMING:
                    // The lower bound is always true for a byte. Only values above 2 are rejected.
                    if ((value >= (byte)0) && (value <= (byte)2))
                    {
                        configName = "ATAT";
                    }
                    else
                    {
                        ret = Error.ERR_VALUE_OUT_OF_RANGE.Code;
                    }
                    break;

                case ConfigurationParameters.FLOW_CONTROL_MODE:
                    if ((value >= (byte)0) && (value <= (byte)2))
                    {
                        configName = "ATFCSM";
                    }
                    else
                    {
                        ret = Error.ERR_VALUE_OUT_OF_RANGE.Code;
                    }
                    break;

                case ConfigurationParameters.FLOW_CONTROL_MSG:
                    // FLOW_CONTROL_MSG and FLOW_CONTROL_HEADER are string parameters, so here they
                    // fall through to ERR_FAILED.
                    break;

                case ConfigurationParameters.FLOW_CONTROL_HEADER:
                    break;
            }

            if (configName != null)
            {
                ret = executeIOCTLCommand(configName + instance + '\r');
            }

            return ret;
        }

        protected int writeConfigurationParameter(ConfigurationParameters parameter, On_Off value)
        {
            int ret = Error.ERR_FAILED.Code;
            string configName = null;

            switch (parameter)
            {
                case ConfigurationParameters.LINE_FEED:
                    if (value == On_Off.On)
                    {
                        configName = "ATL1\r";
                    }
                    else
                    {
                        configName = "ATL0\r";
                    }
                    break;

                case ConfigurationParameters.LOOPBACK:
                    if (value == On_Off.On)
                    {
                        configName = "ATE1\r";
                    }
                    else
                    {
                        configName = "ATE0\r";
                    }
                    break;

                case ConfigurationParameters.ALLOW_LONG_MESSAGES:
                    if (value == On_Off.On)
                    {
                        configName = "ATAL\r";
                    }
                    else
                    {
                        configName = "ATNL\r";
                    }
                    break;

                //Show HEADERS
                case ConfigurationParameters.SHOW_HEADERS:
                    if (value == On_Off.On)
                    {
                        configName = "ATH1\r";
                        // The header flag is updated before the command is confirmed. It changes
                        // how CAN replies are parsed and whether filters apply.
                        bShowHeadersFlag = true;
                    }
                    else
                    {
                        //ATH0 - Switch headers off for standard compliant ECUs
                        configName = "ATH0\r";
                        bShowHeadersFlag = false;
                    }
                    break;

                case ConfigurationParameters.CAN_AUTO_FORMAT:
                    if (value == On_Off.On)
                    {
                        configName = "ATCAF1\r";
                    }
                    else
                    {
                        configName = "ATCAF0\r";
                    }
                    break;

                case ConfigurationParameters.FLOW_CONTROL_ON_OFF:
                    if (value == On_Off.On)
                    {
                        configName = "ATCFC1\r";
                    }
                    else
                    {
                        configName = "ATCFC0\r";
                    }
                    break;

                default:
                    ret = Error.ERR_INVALID_PARAMETERS.Code;
                    break;
            }

            if (configName != null)
            {
                ret = executeIOCTLCommand(configName);
            }

            return ret;
        }
        #endregion

        #region MCU Commands management functions

        /// <summary>
        /// Send MCU command and make sure it executed OK (when no response expected)
        /// </summary>
        /// <returns>Error Code</returns>
        protected int executeIOCTLCommand(string configRequest, string expectedResp = "OK")
        {
            int ret = Error.ERR_FAILED.Code;
            string responseString = null;
            bool configSent = false;
            bool starSet = false;

            ret = WriteMessage(configRequest);
            if (ret != Error.SUCCESS.Code)
            {
                return ret;
            }

            //MCU can send ATWM and return "STOPPED" then "OK" (so "OK" is not the end unless it's last command in message)
            do
            {
                ret = ReadMessage(out responseString, ReadTimeout);
                if (ret == Error.SUCCESS.Code)
                {
                    starSet = true;
                    if (responseString.ToUpper().Contains(expectedResp.ToUpper()))
                    {
                        ret = Error.SUCCESS.Code;
                        break;
                    }
                    else if (responseString.ToUpper().Contains("?") || responseString.ToUpper().Contains("STOPPED"))
                    {
                        ret = Error.ERR_TRANSMIT_ERROR.Code;
                        break;
                    }
                    else
                    {
                        ret = Error.ERR_FAILED.Code;
                    }
                }
                else // Command timed out without getting the response
                {
                    // A timeout before any reply keeps the read's own error code. A timeout after
                    // a non-matching reply gives ERR_FAILED.
                    if (starSet)
                    {
                        ret = Error.ERR_FAILED.Code;
                    }
                    break;
                }
            }
            while (!configSent);

            return ret;
        }

        /// <summary>
        /// Parse the Beltevo responses and form the message object from it.
        /// </summary>
        /// <param name="rawBytes">Raw response string from the VCI</param>
        /// <param name="recvMsgs">List the parsed messages are added to</param>
        protected void parseBeltevoResponses(string rawBytes, List<BELTEVO_Msg> recvMsgs)
        {
            if (rawBytes.ToUpper().Contains("NO DATA"))
            {
                throw new NoRespEcu(null, "No response ECU");
            }
            if (rawBytes.ToUpper().Contains("CAN ERROR"))
            {
                throw new CanError("Vehicle CAN Bus Error");
            }
            if (rawBytes.ToUpper().Contains("BUS INIT"))
            {
                if (!rawBytes.ToUpper().Contains("OK"))
                {
                    throw new BusInitException("Bus Init Error");
                }
                // After a successful "BUS INIT: ...OK", the status text is removed so that only
                // the data lines are left. The OK check is skipped on this path.
                rawBytes = rawBytes.Replace("BUS INIT:", "").Replace("...OK\r", "").Replace("OK\r", "");
            }
            else
            {
                if (rawBytes.ToUpper().Contains("BUS ERROR"))
                {
                    throw new BusError("Vehicle Bus Error");
                }

                // Any "OK" or "ERR" in an ordinary reply is treated as an invalid ECU response.
                // The letters "ERR" are matched even inside other words.
                if (rawBytes.ToUpper().Contains("?") || rawBytes.ToUpper().Contains("STOPPED") || rawBytes.ToUpper().Contains("DATA ERROR")
                    || rawBytes.ToUpper().Contains("ERR") || rawBytes.ToUpper().Contains("OK"))
                {
                    throw new InvalidEcuResponseError(rawBytes);
                }
            }

            // Spaces are removed, so each line becomes one continuous hex string before it is
            // split on carriage returns.
            string cleanStr = rawBytes.Replace("SEARCHING...\r", "").Replace(">", "").Replace(" ", "").TrimEnd('\r');
            string[] responses = cleanStr.Split('\r');

            if (IsCanProtocol)
            {
                parseBeltevoResponsesCAN(responses, recvMsgs);
            }
            else
            {
                parseBeltevoResponsesNonCAN(responses, recvMsgs);
            }
        }

        protected int parseBeltevoResponsesCAN(string[] responses, List<BELTEVO_Msg> recvMsgs)
        {
            int ret = Error.ERR_FAILED.Code;
            int dlc = 0;
            StringBuilder receivedMsg = null;

            if (responses.Length > 0)
            {
                ret = Error.SUCCESS.Code;
            }

            // Only the millisecond part of the current time, 0 to 999, is used, so timestamps are
            // not monotonic.
            int timestamp = DateTime.Now.Millisecond;
            try
            {
                foreach (string str in responses)
                {
                    // A three-character line is an ISO-TP byte count. For example, "014" means
                    // 0x14 = 20 bytes, which is 40 hex chars. The indexed frames that follow, such
                    // as "0:...", are appended until the full length is reached.
                    if (str.Length == 3)
                    {
                        dlc = int.Parse(str, NumberStyles.HexNumber) * 2; //Get the number of bytes
                        receivedMsg = new StringBuilder();
                    }
                    else
                    {
                        if (str.Contains(":"))
                        {
                            // A frame line that comes without a preceding length line hits a null
                            // builder. The catch below logs it and stops parsing the rest of the
                            // lines.
                            receivedMsg.Append(str.Substring(str.IndexOf(':') + 1));
                        }
                        else
                        {
                            dlc = str.Length;
                            receivedMsg = new StringBuilder(str);
                            // For 11-bit IDs the 3-char header is padded to 8 chars. For example,
                            // "7E8..." becomes "000007E8...", so that it lines up with 29-bit
                            // headers.
                            if (bShowHeadersFlag && Is11BitCanId)
                            {
                                //Insert five 0 dummy PCI bytes to make the CAN (11) header 8 bytes.
                                receivedMsg.Insert(0, "00000");
                                dlc += 5;
                            }
                        }

                        //Construct the Received message
                        if (receivedMsg.Length >= dlc)
                        {
                            BELTEVO_Msg curResp = new BELTEVO_Msg(receivedMsg.ToString(), (uint)timestamp);
                            recvMsgs.Add(curResp);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                if (ex != null)
                {
                    logger.LogError(ex.Message);
                }
                else
                {
                    logger.LogError("Exception parsing beltevo messages");
                }
            }

            return ret;
        }

        protected int parseBeltevoResponsesNonCAN(string[] responses, List<BELTEVO_Msg> recvMsgs)
        {
            int ret = Error.ERR_FAILED.Code;

            if (responses.Length > 0)
            {
                ret = Error.SUCCESS.Code;
            }

            int timestamp = DateTime.Now.Millisecond;
            foreach (string str in responses)
            {
                BELTEVO_Msg curResp = new BELTEVO_Msg(str, (uint)timestamp);
                recvMsgs.Add(curResp);
            }

            return ret;
        }
        #endregion

        #region Low Level socket read/write functions
        protected int WriteMessage(string txMsg)
        {
            int ret = Error.ERR_FAILED.Code;
            BinaryWriter sw = null;

            try
            {
                try
                {
                    // The writer leaves the stream open when disposed, so disposing it each call
                    // does not close the connection.
                    sw = new BinaryWriter(OutputStream, Encoding.UTF8, true);
                    //In dot-net sockets are synchronous i.e blocking async, since they could fill up the output buffer.
                    lock (beltevoLock)
                    {
                        // Writing a char array encodes it as UTF-8 text with no length prefix,
                        // which is what the adapter expects.
                        sw.Write(txMsg.ToCharArray());
                    }
                    logger.LogInfo("txMsg:" + txMsg);

                    ret = Error.SUCCESS.Code;
                }
                catch (System.ArgumentException argException)
                {
                    if (logger != null)
                    {
                        if (argException != null)
                        {
                            logger.LogError(argException.Message);
                        }
                        else
                        {
                            logger.LogError("ArgumentException writing message!");
                        }
                    }
                    ret = Error.ERR_INVALID_PARAMETERS.Code;
                }
                catch (System.IO.IOException ioException)
                {
                    if (ioException != null)
                    {
                        logger.LogError(ioException.Message);
                    }
                    else
                    {
                        logger.LogError("IO Exception writing message!");
                    }
                    ret = Error.ERR_FAILED.Code;
                }
                catch (System.ObjectDisposedException objException)
                {
                    if (objException != null)
                    {
                        logger.LogError(objException.Message);
                    }
                    else
                    {
                        logger.LogError("ObjectDisposedException Exception writing message!");
                    }
                    ret = Error.ERR_DEVICE_NOT_CONNECTED.Code;
                }
                catch (Exception ex)
                {
                    if (ex != null)
                    {
                        logger.LogError(ex.Message);
                    }
                    else
                    {
                        logger.LogError("Exception writing message!");
                    }
                    ret = Error.ERR_DEVICE_NOT_CONNECTED.Code;
                }
            }
            finally
            {
                if (sw != null)
                {
                    sw.Dispose();
                }
            }

            return ret;
        }

        /// <summary>
        /// Start a thread to read VCI messages.
        /// </summary>
        /// <returns>Error code</returns>
        public int StartReadMessages()
        {
            int ret = Error.ERR_FAILED.Code;

            if (readMsgsTask == null)
            {
                readMsgsCTS = new CancellationTokenSource();

                // Start the task, passing the cancellation token as its state
                readMsgsTask = Task.Factory.StartNew(ReadMessages, readMsgsCTS.Token, readMsgsCTS.Token);
                ret = Error.SUCCESS.Code;
            }
            else
            {
                return Error.ERR_DEVICE_IN_USE.Code;
            }

            return ret;
        }

        /// <summary>
        /// Stop the read messages thread, if running already
        /// </summary>
        public void StopReadMessages()
        {
            if (readMsgsTask != null)
            {
                readMsgsCTS.Cancel();
                // This blocks until the read loop sees cancellation, which is checked every 5 ms
                // while a read is pending.
                readMsgsTask.Wait();
                readMsgsTask = null;
            }
        }

        /// <summary>
        /// Thread function to read VCI messages.
        /// </summary>
        protected void ReadMessages(object readMsgsCancelToken)
        {
            byte[] chars = new byte[512];
            bool readMsgsStopped = true;

            responseMessage = new StringBuilder();
            try
            {
                // The flag is only cleared in the finally block, after the loop has already been
                // left. The loop ends only through the cancellation return or an exception.
                while (readMsgsStopped)
                {
                    CancellationTokenSource cts = new CancellationTokenSource();

                    // A fresh token source is made for each read. It is cancelled only when the
                    // owner token asks for cancellation, so one pending read can run without
                    // limit.
                    Task<int> t = InputStream.ReadAsync(chars, 0, chars.Length, cts.Token);

                    //Monitor the task progress at an interval of 5 msec.
                    while (!t.IsCompleted)
                    {
                        //If Cancellation has been requested for the readMessages task.
                        //Cancel the ReceiveMessage task as well.
                        if (((CancellationToken)readMsgsCancelToken).IsCancellationRequested)
                        {
                            // Cancellation is checked only while a read is still pending. A stream
                            // that keeps delivering data is still checked on each read that has
                            // not completed yet.
                            logger.LogInfo("Read messages thread cancellation requested");
                            cts.Cancel();
                            return;
                        }
                        Task.Delay(5).Wait();
                    }

                    if (t.Result > 0)
                    {
                        // Data arriving gives a waiting caller one more wait.
                        if (numReadMessagesRetries > 0) Interlocked.Decrement(ref numReadMessagesRetries);

                        // Bytes are cast one by one to char. Multibyte UTF-8 sequences are split
                        // into single chars, which matches an adapter that replies in ASCII.
                        for (int i = 0; i < t.Result; i++)
                        {
                            // Each '>' prompt closes one buffered response. Text received after
                            // the last prompt stays in responseMessage until the next prompt
                            // arrives.
                            if (chars[i] == TerminationChar)
                            {
                                // This adds to whichever collection the field points at now.
                                // clearRxBuffer swaps in a new collection under beltevoLock, but
                                // this Add does not take that lock.
                                ReceivedMsgsBuffer.Add(responseMessage.ToString());
                                logger.LogInfo("rxMsg:" + responseMessage.ToString());
                                responseMessage = new StringBuilder();
                            }
                            else
                            {
                                responseMessage.Append((char)chars[i]);
                            }
                        }

                    }
                    else
                    {
                        // Nothing was read (a closed stream reads zero bytes at once): wait as for
                        // a pending read, so the loop does not spin and a stop is still seen.
                        if (((CancellationToken)readMsgsCancelToken).IsCancellationRequested)
                            return;
                        Task.Delay(5).Wait();
                    }
                }
            }
            catch (NotSupportedException nsException)
            {
                if (nsException != null)
                {
                    logger.LogInfo(nsException.Message);
                }
                else
                {
                    logger.LogError("NotSupportedException in ReadMessages function");
                }
            }
            catch (ObjectDisposedException odException)
            {
                if (odException != null)
                {
                    logger.LogError(odException.Message);
                }
                else
                {
                    logger.LogError("ObjectDisposedException in ReadMessages function");
                }
            }
            catch (ArgumentException aException)
            {
                if (aException != null)
                {
                    logger.LogError(aException.Message);
                }
                else
                {
                    logger.LogError("ArgumentException in ReadMessages function");
                }

            }
            catch (IOException ioException)
            {
                if (ioException != null)
                {
                    logger.LogError(ioException.Message);
                }
                else
                {
                    logger.LogError("IOException in ReadMessages function");
                }
            }
            catch (Exception e)
            {
                if (e != null)
                {
                    logger.LogError(e.Message);
                }
                else
                {
                    logger.LogError("Unknown Exception in ReadMessages function");
                }

            }
            finally
            {
                readMsgsStopped = false;
            }
        }


        /// <summary>
        /// Waits up to the read timeout for the next complete response in the received messages buffer.
        /// </summary>
        /// <returns>Error code</returns>
        protected int ReadMessage(out string respMsg, int? readTimeout = null)
        {
            int ret = Error.ERR_FAILED.Code;
            respMsg = null;

            //timeout
            readTimeout = readTimeout == null ? ReadTimeout : readTimeout;


            try
            {
                lock (beltevoLock)
                {
                    // The lock is held for the whole wait, up to readTimeout ms. A write on
                    // another thread, which takes the same lock, is blocked during that time.
                    if (ReceivedMsgsBuffer.TryTake(out respMsg, (int)readTimeout))
                    {
                        ret = Error.SUCCESS.Code;
                    }
                }
            }
            catch (NullReferenceException)
            {
                logger.LogError("NullReferenceException reading message buffer");
                ret = Error.ERR_RESOURCE_NOT_AVAILABLE.Code;
            }
            catch (Exception)
            {
                logger.LogError("Unknown exception in ReadMessage function");
                ret = Error.ERR_FAILED.Code;
            }
            return ret;
        }


        protected int WriteMessageReadResp(string txMsgString, out string respMsgString, int? readTimeout = null)
        {
            int ret = Error.ERR_FAILED.Code;
            // The request text is doubled before it is written, so the adapter receives the same
            // command twice. For example, "ATDPN\r" goes out as "ATDPN\rATDPN\r". Only one
            // response is taken from the buffer afterwards; any reply to the second copy stays
            // queued for the next read.
            txMsgString = txMsgString + txMsgString;
            respMsgString = null;

            //Write msg
            ret = WriteMessage(txMsgString);

            //Read response
            if (ret == Error.SUCCESS.Code)
            {
                ret = ReadMessage(out respMsgString, readTimeout);
            }

            if (ret != Error.SUCCESS.Code)
            {
                if (ret == Error.ERR_DEVICE_NOT_CONNECTED.Code)
                {
                    throw new LossCommVCI(Error.ERR_DEVICE_NOT_CONNECTED.Message);
                }
                else
                {
                    throw new BeltevoException(Error.getErrorMessage(ret));
                }
            }
            return ret;
        }


        /// <summary>
        /// Low level message transmission.
        /// </summary>
        /// <param name="txBytes">Message to transmit</param>
        /// <returns>Error code</returns>
        protected int TransmitBytes(byte[] txBytes)
        {
            int ret = Error.ERR_FAILED.Code;
            // ret is set to an error but the write still goes ahead, and success overwrites it.
            if (!OutputStream.CanWrite)
            {
                ret = Error.ERR_RESOURCE_NOT_AVAILABLE.Code;
            }
            logger.LogInfo("Write " + Encoding.UTF8.GetString(txBytes, 0, txBytes.Length));
            try
            {
                OutputStream.Write(txBytes, 0, txBytes.Length);
                OutputStream.Flush();
                ret = Error.SUCCESS.Code;
            }
            catch (Exception ex)
            {
                logger.LogInfo("Write Error: " + ex.Message);
                if (ex is ObjectDisposedException)
                {
                    ret = Error.COM_DEVICE_SOCKET_NOT_CONNECTED.Code;
                }
                else if (ex is InvalidOperationException)
                {
                    ret = Error.ERR_RESOURCE_NOT_AVAILABLE.Code;
                }
                else
                {
                    ret = Error.ERR_INVALID_PARAMETERS.Code;
                }
            }
            return ret;
        }

        protected int TransmitBytes(String txBytes)
        {
            return TransmitBytes(Encoding.UTF8.GetBytes(txBytes));
        }

        /// <summary>
        /// Low level message reception.
        /// </summary>
        /// <param name="maxNumBytes">Maximum number of bytes to read</param>
        /// <param name="readTimeout">Timeout in milliseconds for the read operation to succeed.</param>
        /// <returns>Error code</returns>
        protected int ReceiveBytes(out byte[] respBytes, ref int maxNumBytes, int readTimeout)
        {
            int ret = Error.ERR_FAILED.Code;
            respBytes = new byte[maxNumBytes];
            // The read is polled five times across the timeout. A timeout under 5 ms gives a zero
            // delay, which spins.
            int taskDelay = readTimeout / 5;

            //Make sure the stream is available
            if (InputStream == null)
            {
                ret = Error.COM_DEVICE_SOCKET_NOT_CONNECTED.Code;
                return ret;
            }
            if (!InputStream.CanRead)
            {
                ret = Error.ERR_RESOURCE_NOT_AVAILABLE.Code;
                return ret;
            }
            CancellationTokenSource cts = new CancellationTokenSource();
            // The token cancels after readTimeout, although streams are allowed to ignore the
            // token once a read has started.
            cts.CancelAfter(readTimeout);

            Task<int> t = InputStream.ReadAsync(respBytes, 0, maxNumBytes, cts.Token);
            while (!t.IsCompleted)
            {
                Task.Delay(taskDelay).Wait();
            }

            maxNumBytes = 0;

            //Evaluate the result
            if (t.Status == TaskStatus.RanToCompletion)
            {
                maxNumBytes = t.Result;
                ret = Error.SUCCESS.Code;
            }
            else if (t.Status == TaskStatus.Canceled)
            {
                ret = Error.COM_ERR_ACTION_CANCELED.Code;
            }
            else if (t.Status == TaskStatus.Faulted)
            {
                var ex = t.Exception;
                logger.LogError("Exception connecting socket: " + ex.Message);
                if (ex.InnerExceptions != null && ex.InnerExceptions.Count > 0)
                {
                    foreach (var inner in ex.InnerExceptions)
                    {
                        logger.LogError("Inner Exception: " + inner.Message);
                    }
                }
                ret = Error.ERR_FAILED.Code;
            }
            else
            {
                ret = Error.ERR_FAILED.Code;
            }

            return ret;
        }
        #endregion

        #region Utility functions - LE ( header management, etc.)

        /// <summary>
        /// TransmitRecvResp()
        /// Send a message to the VCI over TCP socket and receive the response.
        /// </summary>
        /// <param name="txBytesString">Message to send represented as a byte string</param>
        /// <param name="respString">Output parameter that contains the response string after the function returns</param>
        /// <param name="maxNumBytes">Maximum number of bytes to read as response. If set to 0, read as much as
        /// possible limited to a timeout of Readtimeout seconds.</param>
        /// <returns></returns>
        protected int TransmitRecvResp(string txBytesString, out string respString, ref int maxNumBytes)
        {
            int ret = Error.ERR_FAILED.Code;
            byte[] respBytes;
            byte[] requestBytes = Encoding.UTF8.GetBytes(txBytesString);

            // Convert the response string into a response array object
            ret = TransmitRecvResp(requestBytes, out respBytes, ref maxNumBytes);
            if ((respBytes != null) && (ret == Error.SUCCESS.Code))
            {
                respString = Encoding.UTF8.GetString(respBytes, 0, respBytes.Length);
            }
            else
            {
                respString = null;
            }

            return ret;
        }

        protected int TransmitRecvResp(byte[] txBytes, out byte[] response, ref int maxNumBytes)
        {
            int ret = Error.ERR_FAILED.Code;
            response = null;

            //Transmit the data.
            ret = TransmitBytes(txBytes);

            //Receive the data
            if (ret == Error.SUCCESS.Code)
            {
                ret = ReceiveBytes(out response, ref maxNumBytes, ReadTimeout);
            }
            return ret;
        }
        #endregion
    }
}
