/*
 * Describes the vehicle bus links a vehicle interface can open, and screens received frames.
 * GetBusProtocol turns a numeric protocol id from BeltevoUtil into a new BusProtocols object. That
 * object carries a display name, a default baud rate, connector pins, CAN flags and an
 * initialization type, and ids the switch does not list give null. MsgFilter holds a mask and a
 * pattern. It accepts a message when the message's leading bytes equal the pattern on every bit
 * the mask keeps.
 */
using System;
using VehicleConnectivity.Util;

namespace VehicleConnectivity.Beltevo
{

    public class BusProtocols
    {
        public String ProtocolName { get; protected set; }

        public BusPins BusPins { get; set; }

        public BaudRates BaudRate { get; set; }

        /// <summary>
        /// Numeric protocol id the object was built from; it matches the BeltevoUtil constant used
        /// as the switch key in GetBusProtocol.
        /// </summary>
        public UInt32 Protocol { get; set; }

        public Boolean IsCAN { get; protected set; }

        /// <summary>
        /// Meaningful only together with IsCAN: it is false both for 29-bit CAN entries and for
        /// every non-CAN protocol.
        /// </summary>
        public Boolean Is11BitCanId { get; protected set; }

        public UInt32 InitializationType { get; protected set; }

        /// <summary>
        /// Starts every object as non-CAN with NO_INIT, so GetBusProtocol has to set the CAN and
        /// initialization fields after construction for the entries that need them.
        /// </summary>
        protected BusProtocols(UInt32 value, String name, 
                               BaudRates baudRate, BusPins pins)
        {
            ProtocolName = name;
            Protocol = value;
            BaudRate = baudRate;
            BusPins = pins;
            Is11BitCanId = false;
            IsCAN = false;
            InitializationType = BeltevoUtil.NO_INIT;
        }

        /// <summary>
        /// Leaves every property at its default for derived types that fill them in themselves.
        /// </summary>
        protected BusProtocols(){}

        public override String ToString()
        {
            return ProtocolName;
        }

        /// <summary>
        /// Returns a new object on each call, so changing BaudRate or BusPins on the result does
        /// not touch other callers' copies. For example, passing BeltevoUtil.ISO15765_29_BIT yields
        /// "ISO 15765-4" at 500000 baud on pins 6/14 with IsCAN true and Is11BitCanId false.
        /// </summary>
        public static BusProtocols GetBusProtocol(UInt32 protocol)
        {
            BusProtocols ret = null;

            switch(protocol)
            {
                case BeltevoUtil.J1850VPW:
                ret = new BusProtocols(BeltevoUtil.J1850VPW, "SAE J1850 VPW",
                                BaudRates.BR_10400, BusPins.J1962_PIN_2);
                break;

                case BeltevoUtil.J1850PWM:
                ret = new BusProtocols(BeltevoUtil.J1850PWM, "SAE J1850 PWM",
                                BaudRates.BR_41600, BusPins.J1962_PINS_2_10);
                break;

                case BeltevoUtil.ISO9141:
                ret = new BusProtocols(BeltevoUtil.ISO9141, "ISO 9141-2",
                                BaudRates.BR_10400, BusPins.J1962_PINS_7_15);
                // The K-line entries share pins 7/15 at 10400 baud and differ only in the
                // initialization type set here.
                ret.InitializationType = BeltevoUtil.FIVE_BAUD_INIT;
                break;

                case BeltevoUtil.ISO14230_FIVE_BAUD:
                ret = new BusProtocols(BeltevoUtil.ISO14230_FIVE_BAUD, "ISO 14230-4 KWP",
                                BaudRates.BR_10400, BusPins.J1962_PINS_7_15);
                ret.InitializationType = BeltevoUtil.FIVE_BAUD_INIT;
                break;

                case BeltevoUtil.ISO14230_FAST_INIT:
                ret = new BusProtocols(BeltevoUtil.ISO14230_FAST_INIT, "ISO 14230-4 KWP",
                                BaudRates.BR_10400, BusPins.J1962_PINS_7_15);
                ret.InitializationType = BeltevoUtil.FAST_INIT;
                break;

                case BeltevoUtil.ISO15765_11_BIT:
                ret = new BusProtocols(BeltevoUtil.ISO15765_11_BIT,
                                "ISO 15765-4",
                                BaudRates.BR_500Kbps,
                                BusPins.J1962_PINS_6_14);
                // The 11-bit CAN entries set both flags; the 29-bit entries below set IsCAN and
                // explicitly clear Is11BitCanId.
                ret.IsCAN = true;
                ret.Is11BitCanId = true;
                break;

                case BeltevoUtil.ISO11898_11_BIT:
                ret = new BusProtocols(BeltevoUtil.ISO11898_11_BIT, "ISO11898", 
                                BaudRates.BR_500Kbps, BusPins.J1962_PINS_6_14);
                ret.IsCAN = true;
                ret.Is11BitCanId = true;
                break;

                case BeltevoUtil.SW_ISO15765_11_BIT:
                ret = new BusProtocols(BeltevoUtil.SW_ISO15765_11_BIT, "SW_ISO15765",
                                BaudRates.BR_33Kbps, BusPins.J1962_PIN_1);
                ret.IsCAN = true;
                ret.Is11BitCanId = true;
                break;

                case BeltevoUtil.ISO15765_29_BIT:
                ret = new BusProtocols(BeltevoUtil.ISO15765_29_BIT, "ISO 15765-4",
                                BaudRates.BR_500Kbps, BusPins.J1962_PINS_6_14);
                ret.IsCAN = true;
                ret.Is11BitCanId = false;
                break;

                case BeltevoUtil.ISO11898_29_BIT:
                ret = new BusProtocols(BeltevoUtil.ISO11898_29_BIT, "ISO11898", 
                                BaudRates.BR_500Kbps, BusPins.J1962_PINS_6_14);
                ret.IsCAN = true;
                ret.Is11BitCanId = false;
                break;

                case BeltevoUtil.SW_ISO15765_29_BIT:
                ret = new BusProtocols(BeltevoUtil.SW_ISO15765_29_BIT, "SW_ISO15765",
                                BaudRates.BR_33Kbps, BusPins.J1962_PIN_1);
                ret.IsCAN = true;
                ret.Is11BitCanId = false;
                break;

                // Ids with no case, such as AUTOMATIC or the 250K CAN ids, end up here, so callers
                // must check for null.
                default:
                ret = null;
                break;
            }

            return ret;
        }

        public String GetBusProtocolHeader(byte ecuId, UInt32 addressingType)
        {
            String header = null;
            return header;
        }

        public String GetBusProtocolHeader(int canId, UInt32 addressingType)
        {
            String header = null;
            return header;
        }
    }

    public class MsgFilter
    {
        /// <summary>
        /// Keeps the caller's arrays by reference, so later changes to them change what the filter
        /// matches.
        /// </summary>
        public MsgFilter(byte[] filterMask, byte[] filterPattern)
        {
            FilterMask = filterMask;
            FilterPattern = filterPattern;
        }

        /// <summary>
        /// Splits each 32-bit value big-endian into four bytes, e.g. 0x000007E8 becomes {0x00,
        /// 0x00, 0x07, 0xE8}. This lines the filter up with a 4-byte id at the start of the
        /// message.
        /// </summary>
        public MsgFilter(UInt32 filterMask, UInt32 filterPattern)
        {
            FilterMask = new byte[4];
            FilterPattern = new byte[4];
            FilterMask[0] = (byte)((filterMask >> 24) & 0xFF);
            FilterMask[1] = (byte)((filterMask >> 16) & 0xFF);
            FilterMask[2] = (byte)((filterMask >> 8) & 0xFF);
            FilterMask[3] = (byte)((filterMask) & 0xFF);
            FilterPattern[0] = (byte)((filterPattern >> 24) & 0xFF);
            FilterPattern[1] = (byte)((filterPattern >> 16) & 0xFF);
            FilterPattern[2] = (byte)((filterPattern >> 8) & 0xFF);
            FilterPattern[3] = (byte)((filterPattern) & 0xFF);
        }

        /// <summary>
        /// Only the first FilterPattern.Length bytes of the message are compared, and any bytes
        /// after them are ignored. For example, mask {FF} and pattern {41} accept {41, 0C} but
        /// reject {7F, 01}.
        /// </summary>
        public Boolean ApplyFilter(byte[] message)
        {
            Boolean filter = false;

            // A mask and pattern of different lengths can never match anything.
            if (FilterMask.Length != FilterPattern.Length)
                return filter;

            // A message shorter than the pattern is rejected without comparing any bytes.
            if (message.Length >= FilterPattern.Length)
            {
                filter=true;

                for (int i = 0; i < FilterPattern.Length; i++)
                {
                    // Mask bits that are 0 are "don't care"; for example, mask 0xF0 with pattern
                    // 0x40 accepts any byte from 0x40 to 0x4F.
                    if ((message[i] & FilterMask[i]) != (FilterPattern[i] & FilterMask[i]))
                    {
                        filter = false;
                        break;
                    }
                }
            }

            return filter;
        }

        public byte[] FilterMask { get; private set; }

        public byte[] FilterPattern { get; private set; }
    }
}
