using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using VehicleConnectivity;
using VehicleConnectivity.BelroVio;
using VehicleConnectivity.Beltevo;
using VehicleConnectivity.Defines;
using Xunit;

namespace Tests.VehicleConnectivity
{
    /// <summary>The concrete adapter a caller supplies, as the app's Beltevo_OBD_Mx_ANDROID does.</summary>
    public class TestObdMx : BELTEVO_OBD_Mx
    {
        public TestObdMx(Stream stream) : base(stream, stream, new NativeLogger("TEST")) { }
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
            vehicle.SetVin("");
            var conn = new ADVehicleConnection(new TestObdMx(vehicle), null);
            Assert.Equal(Error.SUCCESS.Code, conn.VehicleConnectSequence());
            Assert.Equal("", conn.VIN);
        }

        [Fact]
        public void MockVehicle_RunsEveryCall()
        {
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
            Assert.Equal(Error.SUCCESS.Code, conn.ApplyDefaultSettings());
            Assert.Equal("Auto Detect", conn.Info.InterfaceType);
            Assert.Equal(Error.SUCCESS.Code, conn.RequestVin());
            Assert.Equal("2HGFG4A55CH000000", conn.VIN);
            Assert.Equal(Error.SUCCESS.Code,
                conn.ShallowMapYmme("{\"year\":\"2012\",\"make\":\"HONDA\",\"model\":\"Civic\",\"engine\":\"L4-1.8L\"}"));
            Assert.Equal("Honda", conn.Info.Make);
            Assert.Equal(Error.SUCCESS.Code, conn.ConnectToSystem("Enhanced Powertrain"));
            Assert.Contains("P1009", Codes(conn.GetTroubleCodes()));
            Assert.Contains("B1036", Codes(conn.GetPendingTroubleCodes()));
            Assert.Equal(Error.SUCCESS.Code, conn.ClearTroubleCodes());
            Assert.Empty(Codes(conn.GetTroubleCodes()));
        }
    }
}
