/*
 * Holds per-protocol tables of header bytes for diagnostic requests and responses, and the helpers
 * that read or build those headers. The static constructor fills three dictionaries keyed by
 * protocol number: request and expected response headers for protocols 1 to 7, and single-ECU
 * request templates for those plus 31, 32 and 61 to 64. A received message can go through GetEcuId
 * to learn which ECU sent it, through GetMessageFilter or GetJ1979HeaderBytes to match its header,
 * and through RemoveHeader to reach the payload. GetTransmitHeaderBytesPhysical then builds the
 * header that addresses that same ECU. GetCommandBySemantic maps an abstract diagnostic request
 * onto a concrete command object.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using VehicleConnectivity.Commands;
using VehicleConnectivity.Beltevo;
using VehicleConnectivity.Util;
using VehicleConnectivity.Commands.Obd;

namespace VehicleConnectivity.DiagLayer
{
    public static class DiagProtocolJ1979
    {
        /// <summary>
        /// Keys are protocol numbers, and the values are header arrays shared by every caller, so
        /// code must copy an array before editing it, as GetTransmitHeaderBytesPhysical does.
        /// </summary>
        public static Dictionary<UInt32, byte[]> J1979ReqHeaders;
        public static Dictionary<UInt32, byte[]> J1979RespHeaders;
        public static Dictionary<UInt32, byte[]> J1979PhysicalReqHeaders;

        /// <summary>
        /// Each init method uses Dictionary.Add, which throws ArgumentException on a repeated key,
        /// so the public init methods can run only once; calling one again after this constructor
        /// fails with that exception.
        /// </summary>
        static DiagProtocolJ1979()
        {
            J1979ReqHeaders = new Dictionary<uint, byte[]>();
            J1979PhysicalReqHeaders = new Dictionary<uint, byte[]>();
            J1979RespHeaders = new Dictionary<uint, byte[]>();
            initPhysicalRequestHeaders();
            initJ1979ResponseHeaders();
            initJ1979RequestHeaders();
        }

        /// <summary>
        /// Returns null for semantics without a case. READ_PARAMETER, READ_INFO_TYPE and
        /// READ_FREEZE_FRAME unbox xtraInfo as short: a null argument throws NullReferenceException
        /// and a boxed int such as 12 throws InvalidCastException, so callers must pass a short.
        /// </summary>
        public static Command GetCommandBySemantic(DiagCommands commandSemantic, object xtraInfo = null, bool isCan = false)
        {
            Command retCmd = null;
            switch ((DiagCommands)commandSemantic)
            {
                case DiagCommands.START_COMMUNICATIONS:
                    // Uses mode 1 with PID 0 as the opening request.
                    retCmd = new ObdCommand(1, 0, isCan);
                    break;
                case DiagCommands.EMISSIONS_MONITOR_STATUS:
                    // Passes false here whatever isCan is.
                    retCmd = new MonitorStatusSinceDtcClearedCmd(false);
                    break;
                case DiagCommands.ACTIVE_DTCS:
                    retCmd = new DtcCommand(3, isCan);
                    break;

                case DiagCommands.CURRENT_DTCS:
                    retCmd = new DtcCommand(7, isCan);
                    break;


                case DiagCommands.CLEAR_CODES:
                    retCmd = new ClearCodesCommand(4, isCan);
                    break;

                case DiagCommands.READ_PARAMETER:
                    retCmd = new ObdCommand(1, (short)xtraInfo, isCan);
                    break;

                case DiagCommands.READ_INFO_TYPE:
                    retCmd = new ObdCommand(9, (short)xtraInfo, isCan);
                    break;
                    
                case DiagCommands.READ_FREEZE_FRAME:
                    // Freeze-frame requests use mode 2 and pass a trailing 0 that the other
                    // ObdCommand cases leave out.
                    retCmd = new ObdCommand(2, (short)xtraInfo, isCan, 0);
                    break;

                default:
                    retCmd = null;
                    break;
            }
            return retCmd;
        }

        /// <summary>
        /// Reads the ECU byte from the request header for protocols 1 to 7; any protocol missing
        /// from J1979ReqHeaders, including 31, 32 and 61 to 64, yields 0. Protocol 6 returns the
        /// fixed 0xDF, which GetTransmitHeaderBytesPhysical keeps unchanged as the last header
        /// byte.
        /// </summary>
        public static byte GetObdEcuId(uint protocolNum)
        {
            byte ecuId = 0x00;
            if (!J1979ReqHeaders.ContainsKey(protocolNum))
            {
                return ecuId;
            }

            switch (protocolNum)
            {
                case 6:
                    ecuId = 0xDF;
                    break;

                case 7:
                    // Protocol 7 takes byte 2 of 18 DB 33 F1, giving 0x33; protocols 1 to 5 take
                    // byte 1, giving 0x6A or 0x33.
                    ecuId = J1979ReqHeaders[protocolNum][2];
                    break;

                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    ecuId = J1979ReqHeaders[protocolNum][1];
                    break;

                default:
                    ecuId = 0x00;
                    break;
            }
            return ecuId;
        }

        //Get the ECU ID using the expected response header bytes
        public static byte GetEcuId(uint protocolNum, byte[] respMessage)
        {
            // Returns 0 when the message is too short for its protocol or the protocol is not
            // listed; a null respMessage throws NullReferenceException for the listed protocols.
            byte ecuId = 0x00;

            switch (protocolNum)
            {
                case 6:
                case 31:
                case 61:
                case 63:
                    if (respMessage.Length >= 4)
                    {
                        // The identifiers 07 E8 and 07 E9 map to the ids 0x10 and 0x18 that
                        // GetTransmitHeaderBytesPhysical expects; any other identifier returns its
                        // low byte, so 00 00 07 EA gives 0xEA.
                        if (respMessage[2] == 0x07 && respMessage[3] == 0xE8)
                        {
                            ecuId = 0x10;
                        }
                        else if (respMessage[2] == 0x07 && respMessage[3] == 0xE9)
                        {
                            ecuId = 0x18;
                        }
                        else
                        {
                            ecuId = respMessage[3];
                        }
                    }                    
                    break;

                case 7:
                case 32:
                case 62:
                case 64:
                    if (respMessage.Length >= 4)
                    {
                        ecuId = respMessage[3];
                    }
                    break;

                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    if (respMessage.Length >= 3)
                    {
                        ecuId = respMessage[2];
                    }
                    break;

                default:
                    ecuId = 0x00;
                    break;
            }
            return ecuId;
        }

        /// <summary>
        /// Strips 4 header bytes for protocols 6, 7, 31, 32 and 61 to 64, and 3 for protocols 1 to
        /// 5, always into a new array; a reply 00 00 07 E8 41 0C becomes 41 0C. Too-short input
        /// returns null, and for protocols 1 to 5 that includes a 3-byte message because the length
        /// test is 4. Unlisted protocols get back the same array reference, not a copy.
        /// </summary>
        public static byte[] RemoveHeader(uint protocolNum, byte[] respMessage)
        {
            byte[] retMsg = null;

            switch (protocolNum)
            {
                case 6:
                case 7:
                case 31:
                case 32:
                case 61:
                case 62:
                case 63:
                case 64:
                    if (respMessage.Length >= 4)
                    {
                        retMsg = new byte[respMessage.Length - 4];
                        Array.Copy(respMessage, 4, retMsg, 0, respMessage.Length - 4);
                    }                    
                    break;

                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    if (respMessage.Length >= 4)
                    {
                        retMsg = new byte[respMessage.Length - 3];
                        Array.Copy(respMessage, 3, retMsg, 0, respMessage.Length - 3);
                    }
                    break;

                default:
                    retMsg = respMessage;
                    break;
            }
            return retMsg;
        }

        /// <summary>
        /// Builds a MsgFilter from the leading header bytes of a sample response. Returns null when
        /// the sample is too short for a listed protocol. For unlisted protocols the whole message
        /// becomes the pattern under an all-0xFF mask, and a null message throws.
        /// </summary>
        public static MsgFilter GetMessageFilter(uint protocolNum, byte[] respMessage)
        {
            MsgFilter msgFilter = null;
            byte[] patternBytes, maskBytes;

            switch (protocolNum)
            {
                case 6:
                case 31:
                case 61:
                case 63:
                    if (respMessage.Length >= 4)
                    {
                        patternBytes = new byte[4];
                        Array.Copy(respMessage, 0, patternBytes, 0, 4);
                        // This mask sets only the low four bits of byte 2 and all of byte 3, so
                        // the first two pattern bytes have no mask bits set.
                        byte[] maskArr = new byte[4]{0x00, 0x00, 0x0F, (byte)0xFF};
                        maskBytes = maskArr;

                        msgFilter = new MsgFilter(maskBytes, patternBytes);
                    }                    
                    break;

                case 7:
                case 32:
                case 62:
                case 64:
                    if (respMessage.Length >= 4)
                    {
                        patternBytes = new byte[4];
                        Array.Copy(respMessage, 0, patternBytes, 0, 4);
                        maskBytes = new byte[4] { 0xFF, 0xFF, 0xFF, 0xFF };

                        msgFilter = new MsgFilter(maskBytes, patternBytes);
                    }
                    break;

                case 1:
                case 2:
                case 3:
                    if (respMessage.Length >= 3)
                    {
                        patternBytes = new byte[3];
                        Array.Copy(respMessage, 0, patternBytes, 0, 3);
                        maskBytes = new byte[3] { 0xFF, 0xFF, 0xFF };

                        msgFilter = new MsgFilter(maskBytes, patternBytes);
                    }
                    break;

                case 4:
                case 5:
                    if (respMessage.Length >= 3)
                    {
                        patternBytes = new byte[3];
                        Array.Copy(respMessage, 0, patternBytes, 0, 3);
                        // Byte 0 keeps only its top bit in the mask, and the pattern byte is
                        // reduced by the same mask first: for 0xC1 the stored pattern byte is
                        // 0x80.
                        maskBytes = new byte[3] {0x80, 0xFF, 0xFF};
                        patternBytes[0] = (byte)(patternBytes[0] & maskBytes[0]);

                        msgFilter = new MsgFilter(maskBytes, patternBytes);
                    }
                    break;

                default:
                    patternBytes = new byte[respMessage.Length];
                    maskBytes = new byte[respMessage.Length];

                    Array.Copy(respMessage, 0, patternBytes, 0, respMessage.Length);
                    for (int i = 0; i < maskBytes.Length; i++)
                    {
                        maskBytes[i] = 0xFF;
                    }

                    msgFilter = new MsgFilter(maskBytes, patternBytes);
                    break;
            }

            return msgFilter;
        }

        /// <summary>
        /// Copies the first 4 or 3 bytes as the header, and returns null for an unlisted protocol
        /// or a message shorter than that.
        /// </summary>
        public static byte[] GetJ1979HeaderBytes(uint protocolNum, byte[] message)
        {
            byte[] response = null;
            switch (protocolNum)
            {
                case 6:
                case 7:
                case 31:
                case 32:
                case 61:
                case 62:
                case 63:
                case 64:
                    if (message.Length >= 4)
                    {
                        response = new byte[4] { message[0], message[1], message[2], message[3] };
                    }                    
                    break;

                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    if (message.Length >= 3)
                    {
                        response = new byte[3] { message[0], message[1], message[2] };
                    }
                    break;

                default:
                    response = null;
                    break;
            }
            return response;
        }

        //Return the Request Header for a requested ECU
        public static byte[] GetTransmitHeaderBytesPhysical(uint protocolNum, byte ecuId)
        {
            // Returns null for a protocol without a single-ECU template.
            byte[] retHeader = null;

            if (J1979PhysicalReqHeaders.ContainsKey(protocolNum))
            {
                // Copies the template element by element so the edits below change only this
                // result, never the shared dictionary entry.
                retHeader = new byte[J1979PhysicalReqHeaders[protocolNum].Length];

                for (int i = 0; i < J1979PhysicalReqHeaders[protocolNum].Length; i++)
                {
                    retHeader[i] = J1979PhysicalReqHeaders[protocolNum][i];
                }
            }
            else
            {
                return retHeader;
            }

            switch (protocolNum)
            {
                case 6:
                case 31:
                case 61:
                case 63:
                    {
                        // Protocols 6, 31, 61 and 63 write byte 3: ids 0x10 and 0x11 give 0xE0,
                        // 0x18 gives 0xE1, 0xDF stays 0xDF, and other ids lose 8, so 0xEA from
                        // GetEcuId becomes 0xE2. The subtraction wraps in the byte cast, so 0x05
                        // becomes 0xFD.
                        if (ecuId == 0x10 || ecuId == 0x11)
                        {
                            /* Ecm */
                            retHeader[3] = 0xE0;
                        }
                        else if (ecuId == 0x18)
                        {
                            /* Transmission */
                            retHeader[3] = 0xE1;
                        }
                        else if (ecuId == 0xDF)
                        {
                            retHeader[3] = 0xDF;
                        }
                        else
                        {
                            retHeader[3] = (byte)(ecuId - 0x8);
                        }
                    }
                    break;
                case 7:
                case 32:
                case 62:
                case 64:
                    {
                        // For these protocols the ECU id replaces byte 2: template 18 DA 10 F1
                        // with id 0x18 becomes 18 DA 18 F1.
                        retHeader[2] = ecuId;
                    }
                    break;
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    {   
                        // Protocols 1 to 5 put the id in byte 1, so 6C 10 F1 with 0x28 gives 6C 28
                        // F1.
                        retHeader[1] = ecuId;
                    }
                    break;
            }
            return retHeader;
        }

        /// <summary>
        /// GetObdEcuId reads fixed byte positions in these arrays, so changing a header's length or
        /// layout changes which byte it returns.
        /// </summary>
        public static void initJ1979RequestHeaders()
        {
            J1979ReqHeaders.Add(6, new byte[] { 0x00, 0x00, 0x07, 0xDF });

            J1979ReqHeaders.Add(7, new byte[] { 0x18, 0xDB, 0x33, 0xF1 });
            
            J1979ReqHeaders.Add(2, new byte[] { 0x68, 0x6A, 0xF1 });
            J1979ReqHeaders.Add(1, new byte[] { 0x61, 0x6A, 0xF1 });
            J1979ReqHeaders.Add(3, new byte[] { 0x68, 0x6A, 0xF1 });

            J1979ReqHeaders.Add(5, new byte[] { 0xC1, 0x33, 0xF1 });
            J1979ReqHeaders.Add(4, new byte[] { 0xC1, 0x33, 0xF1 });
        }

        public static void initJ1979ResponseHeaders()
        {
            J1979RespHeaders.Add(6, new byte[] { 0x00, 0x00, 0x07, 0xE8 });

            J1979RespHeaders.Add(7, new byte[] { 0x18, 0xDA, 0xF1, 0x10 });
            
            J1979RespHeaders.Add(2, new byte[] { 0x48, 0x6B, 0x10 });
            J1979RespHeaders.Add(1, new byte[] { 0x41, 0x6B, 0x10 });
            J1979RespHeaders.Add(3, new byte[] { 0x48, 0x6B, 0x10 });

            J1979RespHeaders.Add(5, new byte[] { 0x81, 0xF1, 0x10 });
            J1979RespHeaders.Add(4, new byte[] { 0x81, 0xF1, 0x10 });
        }

        /// <summary>
        /// Protocols 61 and 63 share the template 00 00 02 41, and 62 and 64 share 18 DA 00 F1;
        /// GetTransmitHeaderBytesPhysical overwrites the ECU-specific byte in a copy.
        /// </summary>
        public static void initPhysicalRequestHeaders()
        {
            J1979PhysicalReqHeaders.Add(6, new byte[] { 0x00, 0x00, 0x07, 0xE0 });
            
            J1979PhysicalReqHeaders.Add(7, new byte[] { 0x18, 0xDA, 0x10, 0xF1 });

            J1979PhysicalReqHeaders.Add(2, new byte[] { 0x6C, 0x10, 0xF1 });
            J1979PhysicalReqHeaders.Add(1, new byte[] { 0xE4, 0x10, 0xF1 });
            J1979PhysicalReqHeaders.Add(3, new byte[] { 0x6C, 0x10, 0xF1 });

            J1979PhysicalReqHeaders.Add(5, new byte[] { 0x81, 0x10, 0xF1 });
            J1979PhysicalReqHeaders.Add(4, new byte[] { 0x81, 0x10, 0xF1 });

            J1979PhysicalReqHeaders.Add(31, new byte[] { 0x00, 0x00, 0x07, 0xE0 });

            J1979PhysicalReqHeaders.Add(32, new byte[] { 0x18, 0xDA, 0x10, 0xF1 });

            J1979PhysicalReqHeaders.Add(61, new byte[] { 0x00, 0x00, 0x02, 0x41 });
            J1979PhysicalReqHeaders.Add(63, new byte[] { 0x00, 0x00, 0x02, 0x41 });

            J1979PhysicalReqHeaders.Add(62, new byte[] { 0x18, 0xDA, 0x00, 0xF1 });
            J1979PhysicalReqHeaders.Add(64, new byte[] { 0x18, 0xDA, 0x00, 0xF1 });
            
        }
    }
}
