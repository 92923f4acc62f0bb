/*
 * Unit tests of the vehicle library's decoding with no device attached: DTC text from raw J2012
 * values, unit conversions, error lookup, and how ObdCommand turns raw reply hex into a result.
 * Reply builds a command with its reply messages; ParseResult returns an Error code and leaves the
 * decoded value in CmdResult. Other tests cover monitor status, reset listeners and number parsing
 * under another culture.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using VehicleConnectivity.BelroVio;
using VehicleConnectivity.Beltevo;
using VehicleConnectivity.Commands;
using VehicleConnectivity.Commands.Obd;
using VehicleConnectivity.Defines;
using VehicleConnectivity.DiagLayer;
using VehicleConnectivity.Util;
using Xunit;

namespace Tests.VehicleConnectivity
{
    public class DecodingTests
    {
        /// <summary>
        /// The top two bits of the first hex digit pick the letter (0 P, 1 C, 2 B, 3 U) and the low
        /// two bits become the first digit: 9 is 1001, giving B1A00; F is 1111, giving U3001.
        /// </summary>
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
        public void J2012_RawCodeIsReadAsHex_BusPinsPackBothPins()
        {
            Assert.Equal("P0123", new J2012_Dtc(0x0123).DtcNumber);
            // Cast unchecked because 0xC123 exceeds short.MaxValue; the bits still decode as C123.
            Assert.Equal("U0123", new J2012_Dtc(unchecked((short)0xC123)).DtcNumber);
            // The first pin sits in the high byte and the second in the low byte: 7 × 256 + 15 =
            // 1807.
            Assert.Equal(7u * 256 + 15, BusPins.J1962_PINS_7_15.Value);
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
            // Lookup returns the same static instance; unknown codes fall back to ERROR_UNKNOWN.
            Assert.Same(Error.ERR_NEG_RESP, Error.getError(Error.ERR_NEG_RESP.Code));
            Assert.Same(Error.ERR_NO_RESP_ECU, Error.getError(Error.ERR_NO_RESP_ECU.Code));
            Assert.Same(Error.ERROR_UNKNOWN, Error.getError(123456));
            Assert.Equal("Unknown Error", Error.getErrorMessage(123456));
        }

        static ObdCommand Reply(byte mode, short pid, params string[] replies)
        {
            // Each reply string becomes one response message, in order; with no replies RespMsgs
            // stays empty.
            var cmd = new ObdCommand(mode, pid, true);
            foreach (var r in replies)
                cmd.RespMsgs.Add(new BELTEVO_Msg(r));
            return cmd;
        }

        [Fact]
        public void SupportedPidBitmap_ListsEachSetBit()
        {
            // After 41 00, the bits of BE 1F A8 13 map to PIDs 1 to 32, top bit first: BE =
            // 10111110 gives 1 and 3 to 7; 1F gives 0x0C to 0x10; A8 gives 0x11, 0x13, 0x15; 13
            // gives 0x1C, 0x1F, 0x20.
            var cmd = Reply(1, 0x00, "4100BE1FA813");
            Assert.Equal(Error.SUCCESS.Code, cmd.ParseResult());
            var pids = (List<short>)cmd.CmdResult;
            Assert.Equal(new short[] { 1, 3, 4, 5, 6, 7, 0x0C, 0x0D, 0x0E, 0x0F, 0x10, 0x11, 0x13, 0x15, 0x1C, 0x1F, 0x20 },
                         pids.OrderBy(p => p));
        }

        [Fact]
        public void FuelRailGaugePressure_CountsTenKpaAStep()
        {
            // Data bytes 01 02 read big-endian give 258, and 2580 kPa × 0.1450377 is about 374.2
            // psi.
            var cmd = Reply(1, 0x23, "41230102");
            Assert.Equal(Error.SUCCESS.Code, cmd.ParseResult());
            // 258 counts of 10 kPa, shown in psi
            Assert.Equal(2580 * 0.1450377f, System.Convert.ToSingle(cmd.CmdResult), 2);
        }

        [Fact]
        public void AggregateResponses_StartsAtTheStartIndex()
        {
            // Over the bytes 41 0C 1A F8, the pair (1, 3) yields the bytes at indexes 1 and 2.
            Assert.Equal(new byte[] { 0x0C, 0x1A }, Reply(1, 0x0C, "410C1AF8").AggregateResponses(1, 3));
        }

        [Fact]
        public void MonitorIncompleteSinceClear_DisabledOnlyWhenNotEnabledThisDriveCycle()
        {
            var sinceClear = new MonitorStatusSinceDtcClearedCmd();
            // Data bytes 00 11 00 00: in the second byte, bit 0 marks misfire as supported and bit
            // 4 as not complete, hence NOT_COMPLETE.
            sinceClear.RespMsgs.Add(new BELTEVO_Msg("410100110000"));
            Assert.Equal(Error.SUCCESS.Code, sinceClear.ParseResult());
            Assert.Equal(ObdEmissionMonitor.NOT_COMPLETE, sinceClear.ContinuousMonitorsList[0].MonitorStatus);
            // misfire enabled (0x01) and complete this drive cycle: still incomplete since the clear, not disabled
            sinceClear.CheckForDisabledMonitorStatus(Reply(1, 0x41, "414100010000"));
            Assert.Equal(ObdEmissionMonitor.NOT_COMPLETE, sinceClear.ContinuousMonitorsList[0].MonitorStatus);
            sinceClear.CheckForDisabledMonitorStatus(Reply(1, 0x41, "414100000000"));
            Assert.Equal(ObdEmissionMonitor.DISABLED, sinceClear.ContinuousMonitorsList[0].MonitorStatus);
        }

        [Fact]
        public void MonitorReset_ReachesEveryListener()
        {
            var emissions = new EmissionsData();
            int heard = 0;
            emissions.OnMonitorsReset += () => Interlocked.Increment(ref heard);
            emissions.OnMonitorsReset += () => Interlocked.Increment(ref heard);
            emissions.ResetMonitors();
            // Counted with Interlocked and polled for up to five seconds, so the test passes
            // whether the listeners run on this thread or on another.
            Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref heard) == 2, 5000));
        }

        [Fact]
        public void AeSensorValue_ReadsDotDecimalsInAnyLocale()
        {
            var culture = CultureInfo.CurrentCulture;
            // German formatting uses a comma as decimal separator, so a culture-sensitive parse
            // would not give 1.5; the finally block restores the culture for later tests on this
            // thread.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try { Assert.Equal(1.5f, new ResponseSensorResult { NumberValue = "1.5" }.Value); }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void NoReplyAndNegativeReply_GiveTheirErrors()
        {
            Assert.Equal(Error.ERR_NO_RESP_ECU.Code, Reply(1, 0x0C).ParseResult());
            Assert.Equal(Error.ERR_NEG_RESP.Code, Reply(1, 0x0C, "7F0112").ParseResult());
            // a negative reply beside a positive one is dropped and the value still decodes
            var mixed = Reply(1, 0x0C, "7F0112", "410C1AF8");
            Assert.Equal(Error.SUCCESS.Code, mixed.ParseResult());
            // From 41 0C 1A F8: 0x1AF8 = 6904, and 6904 / 4 = 1726 rpm.
            Assert.Equal(1726, System.Convert.ToInt32(mixed.CmdResult));
        }
    }
}
