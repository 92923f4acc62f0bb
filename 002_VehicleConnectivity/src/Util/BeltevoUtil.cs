/*
 * Numeric constants shared across the connectivity layer: protocol ids that GetBusProtocol
 * switches on, filter and loopback modes, addressing and CAN id size values, message flags, and
 * connector pin codes. Within each group the values are distinct so they can be compared or
 * switched on directly.
 */
using System;

namespace VehicleConnectivity.Util
{
    public class BeltevoUtil
    {
        #region OBJECT TYPE DEFINITION

        /// <summary>
        /// Protocol ids; GetBusProtocol builds objects only for some of them and returns null for
        /// the others, such as AUTOMATIC and the 250K ids.
        /// </summary>
        public const UInt32 AUTOMATIC = 0x00000000;
        public const UInt32 J1850PWM = 0x00000001;
        public const UInt32 J1850VPW = 0x00000002;
        public const UInt32 ISO9141 = 0x00000003;
        public const UInt32 ISO14230_FIVE_BAUD = 0x00000004;
        public const UInt32 ISO14230_FAST_INIT = 0x00000005;
        public const UInt32 ISO15765_11_BIT = 0x00000006;
        public const UInt32 ISO15765_29_BIT = 0x00000007;
        public const UInt32 ISO15765_11_BIT_250K = 0x00000008;
        public const UInt32 ISO15765_29_BIT_250K = 0x00000009;
        public const UInt32 J1939_29_BIT_250K = 0x0000000A;
        public const UInt32 USER_CAN_1 = 0x0000000B;
        public const UInt32 USER_CAN_2 = 0x0000000C;

        public const UInt32 ISO11898_11_BIT = 0x0000001F;
        public const UInt32 ISO11898_29_BIT = 0x00000020;

        public const UInt32 SW_ISO11898_11_BIT = 0x0000003D;
	    public const UInt32 SW_ISO15765_11_BIT = 0x0000003F;

	    public const UInt32 SW_ISO11898_29_BIT = 0x0000003E;
	    public const UInt32 SW_ISO15765_29_BIT = 0x00000040;

        /// <summary>
        /// Filter kinds: pass, block and flow-control.
        /// </summary>
        public const UInt32 PASS_FILTER = 0x00000001;
        public const UInt32 BLOCK_FILTER = 0x00000002;
        public const UInt32 FLOW_CONTROL_FILTER = 0x00000003;
	 
        public const UInt32 LOOP_BACK_OFF = 0x00000000;
        public const UInt32 LOOP_BACK_ON = 0x00000001;

        public const UInt32 NO_INIT = 0x00000000;
        public const UInt32 FAST_INIT = 0x00000000;
        public const UInt32 FIVE_BAUD_INIT = 0x00000000;
 
        //Iso15765 define
        public const UInt32 Physical = 0x00000000;
        /// <summary>
        /// Addressing type values: 0 is physical, 1 is functional.
        /// </summary>
        public const UInt32 Functional = 0x00000001;

        /// <summary>
        /// CAN id width selector: 0 means 11-bit ids, 1 means 29-bit ids.
        /// </summary>
        public const UInt32 CANID_SIZE_29_BIT = 0x00000001;
        public const UInt32 CANID_SIZE_11_BIT = 0x00000000;

        /// <summary>
        /// Each is a single distinct bit, so these can be OR-ed together into one flags word.
        /// </summary>
        public const UInt32 ISO15765_FRAME_PAD = 0x00000040;
        public const UInt32 ISO15765_ADDR_TYPE = 0x00000080;
        public const UInt32 CAN_29BIT_ID = 0x00000800;

        #endregion

        #region CONNECTOR AND PIN DEFINITION

        /// <summary>
        /// Pin codes pack a pin pair as high and low byte, e.g. DWCAN_6_14 is 6*256+14 = 1550, and
        /// 0xFFFF marks no pins.
        /// </summary>
        public const UInt32 PINS_UNDEF = 0xffff; /* No pins defined */
        public const UInt32 DWCAN_6_14 = 1550;  	/* DW CAN 500K use pin 6-14 */
        public const UInt32 DWCAN_3_11 = 779; 	/* DW CAN 500K use pin 3-11 */
        public const UInt32 DWCAN_12_13 = 3085;	/* DW CAN 500K use pin 12-13 */
        public const UInt32 SWCAN_1 = 256; 	/* SW CAN 33K use pin 1 */
        public const UInt32 J1850_PWM_2_10 = 522;	/* J1850PWM connector 2-10 */
        public const UInt32 J1850_VPW_2 = 2; 	/* J1850VPW connector 2 */	
        public const UInt32 UART_7_15 = 1792; 	/* S/W UART connector  7 - 15*/	


        #endregion
    }
}
