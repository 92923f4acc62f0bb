using System;
using System.Collections.Generic;
using VehicleConnectivity.Beltevo;

namespace VehicleConnectivity.Util
{
    public class Conversion
    {
        /// <summary>
        /// Converts KM's To Miles
        /// </summary>
        /// <param name="inKMValue">KM's value to convert</param>
        /// <returns>Miles</returns>
        public static float GetKMToMiles(float inKMValue)
        {
            return (inKMValue * 0.6213712f);
        }
        
        public static float GetImperialTemperatureFromCToF(float value) 
        {
            return (value * 1.8f) + 32.0f;
        }

        /// <summary>
        /// Conversion Kpa To Psi
        /// </summary>
        public static float GetImperialPressureFromkPaToPSI(float value)
        {
            return (value * 0.14503774f);
        }

        /// <summary>
        /// Convert Pa To Millibar
        /// </summary>
        public static float GetImperialPressurePaToMilliBars(float value)
        {
            return (value * 0.01f);
        }

        public static float ParseOneByteScaledLinear(int value, float multiplier, float divisor, int b)
        {
            // Computes value*multiplier/divisor + b, e.g. value 100, multiplier 100, divisor 255,
            // b 0 gives about 39.2.
            return ((value * multiplier) / divisor) + b;
        }

        public static int ParseOneByteScaledLinearInt(int value, int multiplier, int divisor, int b)
        {
            // Integer division truncates before the offset is added: 100*100/255 = 39, then + b.
            return ((value * multiplier) / divisor) + b;
        }

        public static float ParseTwoByteScaledLinear(int byte1, int byte2, float multiplier, float divisor, int b)
        {
            // Big-endian combine: byte1 is the high byte, e.g. 0x1A,0xF8 gives 6904.
            int combined = (byte1 * 256) + byte2;
            return (((combined * multiplier) / divisor) + b);
        }


        public static float GetImperialPressurePaToBars(float value)
        {
            return (value * 0.00001f);
        }

        public static String ConvertDecimalToString(double input)
        {
            // Always two decimals and culture-dependent separator, e.g. 3.14159 gives "3.14".
            return string.Format("{0:0.00}", input);
        }

        public static String ConvertDecimalToString(float input)
        {
            return string.Format("{0:0.00}", input);
        }

        /// <summary>
        /// Overload for GetMaximumValueFromMsgs(...) with default numBytes = 1
        /// </summary>
        public static int GetMaximumValueFromMsgs(List<BELTEVO_Msg> messages, int startByteNum)
        {
            return GetMaximumValueFromMsgs(messages, startByteNum, 1);
        }

        /// <summary>
        /// A helper method for retrieving the max value from the messages provided starting at startByteNum and continuing numBytes
        /// </summary>
        /// <param name="messages">messages to iterate through</param>
        /// <param name="startByteNum">start byte of message</param>
        /// <param name="numBytes">number of bytes used</param>
        /// <returns>max value of messages</returns>
        public static int GetMaximumValueFromMsgs(List<BELTEVO_Msg> messages, int startByteNum, int numBytes)
        {
            int? value = null;

            // Only 1- or 2-byte fields are handled; wider requests and a null list return 0.
            if (messages == null || numBytes > 2) //doesn't do 3 bytes yet
            {
                return 0;
            }

            if (messages.Count > 0)
            {
                int val;

                foreach (BELTEVO_Msg msg in messages)
                {
                    // Try-Catch due to index out of bound possibility
                    try
                    {
                        val = 0;
                        if (numBytes == 1)
                        {
                            val = msg.MsgData[startByteNum];
                        }
                        else
                        {
                            // Two bytes are read big-endian, the same as in
                            // ParseTwoByteScaledLinear.
                            val = (msg.MsgData[startByteNum] * 256) + msg.MsgData[startByteNum + 1];
                        }
                        
                        // For max values, it's okay to compare "int" with "int?", without having to cast it to non-nullable int.
                        if (!value.HasValue || val > value)
                        {
                            value = val;
                        }
                    }
                    catch (System.Exception )
                    {

                    }
                }
            }

            // 0 is returned both for an empty list and when every message was too short, so it
            // cannot be told apart from a real maximum of 0.
            return value ?? 0;
        }
    }
}
