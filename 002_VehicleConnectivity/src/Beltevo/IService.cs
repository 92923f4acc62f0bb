/*
 * Describes one diagnostic request and the responses gathered for it, the object that
 * IBeltevo.ExecuteDiagService runs; ServiceType chooses how responses are collected.
 */
using System.Collections.Generic;

namespace VehicleConnectivity.Beltevo
{
    public interface IService
    {
        BELTEVO_Msg ReqMsg { get; set; }
        List<BELTEVO_Msg> RespMsgs { get; set; }
        List<string> GetRespMessages(bool rawData = false);
        List<byte[]> GetRespMsgBytes(bool rawData = false);
        ServiceTypes ServiceType { get; set; }
        int ServiceHandle { get; set; }
    }
}
