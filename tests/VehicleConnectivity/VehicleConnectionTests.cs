/*
 * Runs the vehicle connection classes end to end against in-memory devices: ADVehicleConnection
 * over TestObdMx and a DemoStream vehicle, the mock connection, and ADVehicleConnectionAE over an
 * AE_DemoDevice. The adapter tests call in the order connect sequence, supported PIDs, parameter
 * refresh, then the code, monitor and freeze-frame reads. Helper subclasses reach the parts under
 * test: Recording captures what the adapter writes, AeProbe records commands and can make them
 * fail, and FlushingClient exposes the receive-buffer flush. Lower-level tests cover the line
 * reader, how the demo devices frame their replies, and how the scan tool client splits replies.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using VehicleConnectivity;
using VehicleConnectivity.BelroVio;
using VehicleConnectivity.Beltevo;
using VehicleConnectivity.Defines;
using VehicleConnectivity.Util;
using Xunit;

namespace Tests.VehicleConnectivity
{
    /// <summary>The concrete adapter a caller supplies, as the app's Beltevo_OBD_Mx_ANDROID does.</summary>
    public class TestObdMx : BELTEVO_OBD_Mx
    {
        /// <summary>
        /// Uses one stream for both reading and writing; withLogger false passes a null logger,
        /// which the no-logger test relies on.
        /// </summary>
        public TestObdMx(Stream stream, bool withLogger = true) : base(stream, stream, withLogger ? new NativeLogger("TEST") : null) { }
    }

    /// <summary>A vehicle stream that keeps the text written to it.</summary>
    class Recording : DemoStream
    {
        /// <summary>
        /// Collects every written byte as ASCII before passing it on to the demo vehicle, so tests
        /// can check the exact commands sent.
        /// </summary>
        public readonly StringBuilder Sent = new StringBuilder();
        public override void Write(byte[] buffer, int offset, int count)
        {
            lock (Sent) Sent.Append(Encoding.ASCII.GetString(buffer, offset, count));
            base.Write(buffer, offset, count);
        }
    }

    /// <summary>The AE connection with its response handling in reach, and a refresh that can be made to fail.</summary>
    class AeProbe : ADVehicleConnectionAE
    {
        public bool Fail;
        public readonly List<string> Sent = new List<string>();
        public AeProbe(AE_DemoDevice tool) : base(tool, tool, new NativeLogger("TEST")) { }
        /// <summary>
        /// Exposes the protected response handler so a raw tool message can be fed in directly.
        /// </summary>
        public int Process(string json) => processCommandResponse(json);
        protected override int executeCommandJson(string jsonCommand, bool sendOnly = false, string expectedResp = null)
        {
            Sent.Add(jsonCommand);
            // Each command is logged before the Fail check, so a failed call still shows in Sent;
            // with Fail set, the IOException takes the place of the real exchange.
            return Fail ? throw new IOException("malformed reply") : base.executeCommandJson(jsonCommand, sendOnly, expectedResp);
        }
    }

    class FlushingClient : ScanToolClient
    {
        /// <summary>
        /// Output goes to Stream.Null, so anything the client writes is discarded; replies read
        /// from the stream go into the given collection.
        /// </summary>
        public FlushingClient(Stream stream, BlockingCollection<string> replies) : base(stream, Stream.Null, replies) { }
        public int Clear() => clearRxBuffer();
    }

    public class VehicleConnectionTests
    {
        static string[] Codes(string json) => JObject.Parse(json)["response"].ToObject<string[]>();

        [Fact]
        public void Elm327OverDemoVehicle_RunsEveryCall()
        {
            var vehicle = new DemoStream();
            vehicle.LoadDefaults();
            vehicle.MILStatusChangeTime = 0;
            var conn = new ADVehicleConnection(new TestObdMx(vehicle), null);

            // Connects and reads the VIN and protocol; supported PIDs and the parameter refresh
            // come next, before any code or monitor read.
            Assert.Equal(Error.SUCCESS.Code, conn.VehicleConnectSequence());
            Assert.Equal("1G1ZD5E07CF000000", conn.VIN);
            Assert.Equal("ISO 15765-4", conn.BusProtocol);
            Assert.Equal(Error.SUCCESS.Code, conn.SetSupportedOBDPids());
            Assert.Contains((short)0x0C, conn.SupportedParametersList);
            Assert.Equal(Error.SUCCESS.Code, conn.UpdateVehicleParameters());

            Assert.Equal(new[] { "P0011", "P0101", "U0100" }, Codes(conn.GetTroubleCodes()));
            Assert.Equal(new[] { "P0107", "P2A00", "P0300" }, Codes(conn.GetPendingTroubleCodes()));
            Assert.True(conn.IsMilActive());
            Assert.Contains("\"Misfire\",\"value\":\"Complete\"", conn.GetStatusOfContinuousMonitors());
            Assert.Contains("\"EGR\",\"value\":\"Not_Supported\"", conn.GetStatusOfNonContinuousMonitors());
            Assert.True(conn.IsFreezeFrameDataPresent(0));
            Assert.Contains("\"result\":\"P0011\"", conn.ReadObdFreezeFrameData(0));

            // DataList takes the commands built for PIDs 0x0C and 0x0D; executeCommands returns 2
            // for these two PIDs and keeps the results as JSON text.
            var list = new DataList(conn.GetCommandsForDataList(new List<short> { 0x0C, 0x0D }), 100);
            Assert.Equal(2, conn.executeCommands(list));
            Assert.Contains("{\"pid\":12,\"value\":", list.Results.ToString());

            Assert.Equal(Error.SUCCESS.Code, conn.ClearTroubleCodes());
            Assert.Empty(Codes(conn.GetTroubleCodes()));
            Assert.False(conn.IsMilActive());
        }

        [Fact]
        public void Elm327_VehicleWithoutVin_ConnectsWithEmptyVin()
        {
            var vehicle = new DemoStream();
            vehicle.LoadDefaults();
            // An empty VIN from the vehicle still lets the connect sequence succeed.
            vehicle.SetVin("");
            var conn = new ADVehicleConnection(new TestObdMx(vehicle), null);
            Assert.Equal(Error.SUCCESS.Code, conn.VehicleConnectSequence());
            Assert.Equal("", conn.VIN);
        }

        static string Ask(DemoStream vehicle, string command)
        {
            // Writes one CR-terminated command and takes what a single Read returns, trimming only
            // the '>' prompt, so a trailing CR before the prompt would stay in the text.
            var request = Encoding.ASCII.GetBytes(command + "\r");
            vehicle.Write(request, 0, request.Length);
            var reply = new byte[4096];
            return Encoding.ASCII.GetString(reply, 0, vehicle.Read(reply, 0, reply.Length)).TrimEnd('>');
        }

        [Fact]
        public void Elm327_ConnectsWithoutALogger_DemoNonCanRepliesAreWellFormed()
        {
            var vehicle = new DemoStream();
            vehicle.LoadDefaults();
            var conn = new ADVehicleConnection(new TestObdMx(vehicle, withLogger: false), null);
            Assert.Equal(Error.SUCCESS.Code, conn.VehicleConnectSequence());
            Assert.Equal("1G1ZD5E07CF000000", conn.VIN);
            // The connection is stopped before the stream is queried by hand below.
            conn.StopCommunications();

            // Switches the demo vehicle to non-CAN framing for the raw queries.
            vehicle.IsCan = false;
            // five VIN frames of mode, PID, frame number and four bytes each
            Assert.All(Ask(vehicle, "0902").Split('\r'), frame => Assert.Equal(14, frame.Length));
            vehicle.AddDTC("P0420");
            // The mode 07 reply is 47 followed by the three codes 0107, 2A00 and 0300, the same as
            // the pending list P0107, P2A00, P0300; the code just added is not among them.
            Assert.Equal("4701072A000300", Ask(vehicle, "07"));
        }

        [Fact]
        public void Elm327_EmptyReplyGivesThePrompt_AddressesGoOutInHex_ClosedStreamStops()
        {
            var vehicle = new Recording();
            vehicle.LoadDefaults();
            // A bare CR, an empty command, is answered with the '>' prompt alone, a single byte.
            vehicle.Write(new[] { (byte)'\r' }, 0, 1);
            var prompt = new byte[8];
            Assert.Equal(1, vehicle.Read(prompt, 0, prompt.Length));
            Assert.Equal((byte)'>', prompt[0]);

            var elm = new TestObdMx(vehicle);
            // Both values go out as two hex digits after the AT command, so 0x12 becomes ATCEA12
            // and 0x10 becomes ATSR10.
            elm.SetCAN_ExtendedAddr(0x12);
            elm.WriteConfigurationParameter(ConfigurationParameters.RECV_ADDRESS, new byte[] { 0x10 });
            Assert.Contains("ATCEA12\r", vehicle.Sent.ToString());
            Assert.Contains("ATSR10\r", vehicle.Sent.ToString());
            elm.StopReadMessages();

            // a stream that reads nothing, as a closed link does: the reader still stops
            var closed = new TestObdMx(new MemoryStream());
            // Gives the reader time to start and reach the end of the empty stream before it is
            // stopped.
            Thread.Sleep(200);
            // Run on a task with a five-second wait, so a stop that blocks fails the test instead
            // of hanging it.
            Assert.True(Task.Run(() => closed.StopReadMessages()).Wait(5000));
        }

        [Fact]
        public void AsyncReader_ReadsLinesToTheEndOfTheStream_AndReportsAFailedRead()
        {
            // Two CR-terminated lines, one with a non-ASCII character: each comes back whole with
            // its CR kept and its UTF-8 bytes decoded, and the status turns Stopped at the end of
            // the stream.
            var reader = new AsyncReader { Stream = new MemoryStream(Encoding.UTF8.GetBytes("41 0C\rcafé\r")) };
            Assert.Equal(Error.SUCCESS.Code, reader.StartReader());
            Assert.True(SpinWait.SpinUntil(() => reader.status == ReaderStatus.Stopped, 5000));
            Assert.Equal("41 0C\r", reader.GetFirst());
            Assert.Equal("café\r", reader.GetFirst());
            Assert.Null(reader.GetFirst());

            var gone = new MemoryStream(new byte[] { 0x41 });
            // The stream is disposed after the reader is made and before it starts, so its first
            // read throws and the status becomes Error.
            var failing = new AsyncReader(gone);
            gone.Dispose();
            failing.StartReader();
            Assert.True(SpinWait.SpinUntil(() => failing.status == ReaderStatus.Error, 5000));
        }

        [Fact]
        public void MockVehicle_RunsEveryCall()
        {
            // The mock takes only a logger, with no stream.
            var conn = new ADVehicleMockConnection(new NativeLogger("TEST"));
            Assert.Equal(Error.SUCCESS.Code, conn.VehicleConnectSequence());
            Assert.Equal(17, conn.VIN.Length);
            Assert.Equal(Error.SUCCESS.Code, conn.SetSupportedOBDPids());
            Assert.Contains((short)0x0C, conn.SupportedParametersList);
            Assert.Equal(Error.SUCCESS.Code, conn.UpdateVehicleParameters());
            Assert.NotNull(Codes(conn.GetTroubleCodes()));
            Assert.Contains("Misfire", conn.GetStatusOfContinuousMonitors());
            Assert.Equal(Error.SUCCESS.Code, conn.ClearTroubleCodes());
            Assert.Empty(Codes(conn.GetTroubleCodes()));
        }

        [Fact]
        public void AeScanTool_SetupVinYmmeSystemAndCodes()
        {
            var tool = new AE_DemoDevice();
            var conn = new ADVehicleConnectionAE(tool, tool, new NativeLogger("TEST"));
            // Default settings fill Info with the interface type and product lines checked below.
            Assert.Equal(Error.SUCCESS.Code, conn.ApplyDefaultSettings());
            Assert.Equal("Auto Detect", conn.Info.InterfaceType);
            Assert.Equal(new[] { "All" }, conn.Info.ProductLineList);
            Assert.Equal(Error.SUCCESS.Code, conn.RequestVin());
            Assert.Equal("2HGFG4A55CH000000", conn.VIN);
            Assert.Equal(Error.SUCCESS.Code,
                conn.ShallowMapYmme("{\"year\":\"2012\",\"make\":\"HONDA\",\"model\":\"Civic\",\"engine\":\"L4-1.8L\"}"));
            // The make sent upper-case comes back in title case.
            Assert.Equal("Honda", conn.Info.Make);
            Assert.Equal(Error.SUCCESS.Code, conn.ConnectToSystem("Enhanced Powertrain"));
            Assert.Contains("P1009", Codes(conn.GetTroubleCodes()));
            Assert.Contains("B1036", Codes(conn.GetPendingTroubleCodes()));
            Assert.Equal(Error.SUCCESS.Code, conn.ClearTroubleCodes());
            Assert.Empty(Codes(conn.GetTroubleCodes()));
        }

        [Fact]
        public void AeTool_MapsUpperCaseMakes_HandlesActuationUpdates_ReleasesAFailedRefresh()
        {
            var conn = new AeProbe(new AE_DemoDevice());
            Assert.Equal(Error.SUCCESS.Code, conn.ApplyDefaultSettings());
            conn.ShallowMapYmme("{\"year\":\"2012\",\"make\":\"MERCEDES BENZ\",\"model\":\"C300\",\"engine\":\"L4-2.0L\"}");
            // A two-word upper-case make is sent title-cased, word by word.
            Assert.Contains(conn.Sent, c => c.Contains("\"Mercedes Benz\""));
            // A make with no match; nothing is asserted, so the call only has to not throw.
            conn.ShallowMapYmme("{\"year\":\"2012\",\"make\":\"MERC\",\"model\":\"Sable\",\"engine\":\"V6-3.0L\"}");
            Assert.Equal(Error.SUCCESS.Code, conn.Process("{\"command\":\"update-actuation\"}"));

            Assert.Equal(Error.SUCCESS.Code, conn.ConnectToSystem("Enhanced Powertrain"));
            conn.Fail = true;
            Assert.Throws<IOException>(() => conn.UpdateVehicleParameters());
            conn.Fail = false;
            // Run on a pool thread because C# locks are re-entrant: a lock left held by the failed
            // refresh would not stop this thread but would block another one, and Result would
            // never return.
            Assert.Equal(Error.SUCCESS.Code, Task.Run(() => conn.UpdateVehicleParameters()).Result);
        }

        [Fact]
        public void AeDemoDevice_LongReplyReadInSmallPieces_ArrivesWhole()
        {
            string Reply(int count)
            {
                var tool = new AE_DemoDevice();
                // The DefaultSettingsCommand text, ending in CRLF, sent as one request.
                var command = Encoding.UTF8.GetBytes(new DefaultSettingsCommand() + "\r\n");
                tool.Write(command, 0, command.Length);
                var text = new StringBuilder();
                // Reads count bytes at a time into the buffer at offset 4, with room to spare,
                // until Read returns 0; a count of 16 makes the reply arrive in many pieces.
                var buffer = new byte[count + 8];
                for (int n; (n = tool.Read(buffer, 4, count)) > 0; )
                    text.Append(Encoding.UTF8.GetString(buffer, 4, n));
                return text.ToString();
            }
            // a reply cut into pieces may gain blank lines, which the client skips
            string[] Lines(string text) => text.Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
            // Line by line, the reply read in 16-byte pieces matches the one read in a single 64
            // KiB piece.
            Assert.Equal(Lines(Reply(65536)), Lines(Reply(16)));
        }

        [Fact]
        public void ScanToolClient_HandsOnEveryReplyInARead_AndFlushes()
        {
            var replies = new BlockingCollection<string>();
            // Both replies arrive in one read; each is passed on in order without its CRLF.
            var client = new FlushingClient(new MemoryStream(Encoding.UTF8.GetBytes("{\"a\":1}\r\n{\"b\":2}\r\n")), replies);
            Assert.True(replies.TryTake(out var first, 5000));
            Assert.True(replies.TryTake(out var second, 5000));
            Assert.Equal(new[] { "{\"a\":1}", "{\"b\":2}" }, new[] { first, second });
            // The flush runs on a task with a five-second wait, so a flush that blocks on the
            // finished stream fails the test.
            Assert.True(Task.Run(() => client.Clear()).Wait(5000));
        }
    }
}
