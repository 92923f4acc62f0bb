/*
 * Collects per-PID parameter readings into a set that serializes to JSON. VehicleParameterResults
 * keeps at most one entry per Pid when filled only through UpdateResults. Its ToString returns the
 * whole set as JSON, with the list under "response" and the overall error under "error".
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using VehicleConnectivity.Defines;
using VehicleConnectivity.Util;
using VehicleConnectivity.Commands;

namespace VehicleConnectivity.DiagLayer
{
    public class VehicleParameterResults
    {
        public VehicleParameterResults()
        {
            Results = new List<VehicleParameterResult>();
            // The overall error starts as "-1", the string form of Constants.UNDEFINED.
            Error = Constants.UNDEFINED.ToString();
        }

        /// <summary>
        /// Works as an upsert keyed by Pid: a new Pid appends the given object itself, while for a
        /// known Pid its Value and Error are copied into the stored entry and the argument is not
        /// kept.
        /// </summary>
        public void UpdateResults(VehicleParameterResult result)
        {
            if (Results.Exists(x => x.Pid == result.Pid))
            {
                foreach (VehicleParameterResult mResult in Results)
                {
                    if (result.Pid == mResult.Pid)
                    {
                        mResult.Value = result.Value;
                        mResult.Error = result.Error;
                    }
                }
            }
            else
            {
                Results.Add(result);
            }
        }

        /// <summary>
        /// Unlike UpdateResults, a Pid not yet in the list is ignored.
        /// </summary>
        public void UpdateError(VehicleParameterResult result)
        {
            if (Results.Exists(x => x.Pid == result.Pid))
            {
                foreach (VehicleParameterResult mResult in Results)
                {
                    if (result.Pid == mResult.Pid)
                    {
                        mResult.Error = result.Error;
                    }
                }
            }
        }

        public int GetNumResults()
        {
            return Results.Count;
        }

        #region Public properties

        [JsonProperty("response")]
        public List<VehicleParameterResult> Results;

        [JsonProperty("error")]
        public string Error { get; set; }
        #endregion

        #region Public methods
        /// <summary>
        /// Returns null when serialization throws IOException.
        /// </summary>
        public override string ToString()
        {
            string jsonResult = null;
            try
            {
                jsonResult = Utilities.ObjectToJsonWithException(this);
            }
            catch (System.IO.IOException)
            {
                jsonResult = null;
            }
            return jsonResult;
        }
        #endregion
    }

    public class VehicleParameterResult
    {
        public VehicleParameterResult()
        {
        }

        public VehicleParameterResult(short pid, object value, int error)
        {
            Pid = pid;
            Value = value;
            // The error code is stored as decimal text, so 1800 becomes "1800".
            Error = error.ToString();
        }

        #region Public properties

        [JsonProperty("pid")]
        public short Pid { get; set; }

        [JsonProperty("value")]
        public object Value { get; set; }

        [JsonProperty("errorCode")]
        public string Error { get; set; }
       
        #endregion
    }
}
