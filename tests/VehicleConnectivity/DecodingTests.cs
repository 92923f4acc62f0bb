using System.Collections.Generic;
using System.Linq;
using VehicleConnectivity.Beltevo;
using VehicleConnectivity.Commands.Obd;
using VehicleConnectivity.Defines;
using VehicleConnectivity.DiagLayer;
using VehicleConnectivity.Util;
using Xunit;

namespace Tests.VehicleConnectivity
{
    public class DecodingTests
    {
        [Theory]
        [InlineData("0123", "P0123")]
        [InlineData("4123", "C0123")]
        [InlineData("9A00", "B1A00")]
        [InlineData("C123", "U0123")]
        [InlineData("F001", "U3001")]
        public void J2012_FirstDigitPicksSystemLetter(string raw, string text)
        {
            Assert.Equal(text, J2012_Dtc.ParseDTC_Number(raw));
        }

        [Fact]
        public void Conversions()
        {
            Assert.Equal(212f, Conversion.GetImperialTemperatureFromCToF(100f), 3);
            Assert.Equal(62.137f, Conversion.GetKMToMiles(100f), 2);
            Assert.Equal(14.504f, Conversion.GetImperialPressureFromkPaToPSI(100f), 2);
        }

        [Fact]
        public void ErrorLookup_KnownAndUnknownCodes()
        {
            Assert.Same(Error.ERR_NEG_RESP, Error.getError(Error.ERR_NEG_RESP.Code));
            Assert.Same(Error.ERR_NO_RESP_ECU, Error.getError(Error.ERR_NO_RESP_ECU.Code));
            Assert.Same(Error.ERROR_UNKNOWN, Error.getError(123456));
            Assert.Equal("Unknown Error", Error.getErrorMessage(123456));
        }

        static ObdCommand Reply(byte mode, short pid, params string[] replies)
        {
            var cmd = new ObdCommand(mode, pid, true);
            foreach (var r in replies)
                cmd.RespMsgs.Add(new BELTEVO_Msg(r));
            return cmd;
        }

        [Fact]
        public void SupportedPidBitmap_ListsEachSetBit()
        {
            var cmd = Reply(1, 0x00, "4100BE1FA813");
            Assert.Equal(Error.SUCCESS.Code, cmd.ParseResult());
            var pids = (List<short>)cmd.CmdResult;
            Assert.Equal(new short[] { 1, 3, 4, 5, 6, 7, 0x0C, 0x0D, 0x0E, 0x0F, 0x10, 0x11, 0x13, 0x15, 0x1C, 0x1F, 0x20 },
                         pids.OrderBy(p => p));
        }

        [Fact]
        public void NoReplyAndNegativeReply_GiveTheirErrors()
        {
            Assert.Equal(Error.ERR_NO_RESP_ECU.Code, Reply(1, 0x0C).ParseResult());
            Assert.Equal(Error.ERR_NEG_RESP.Code, Reply(1, 0x0C, "7F0112").ParseResult());
            // a negative reply beside a positive one is dropped and the value still decodes
            var mixed = Reply(1, 0x0C, "7F0112", "410C1AF8");
            Assert.Equal(Error.SUCCESS.Code, mixed.ParseResult());
            Assert.Equal(1726, System.Convert.ToInt32(mixed.CmdResult));
        }
    }
}
