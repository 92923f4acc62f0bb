/*
 * Plain containers that Newtonsoft.Json maps to and from JSON through the JsonProperty key names.
 * They cover sensor reads, actuator details, systems with their trouble codes and freeze frames,
 * readiness monitor statuses and monitor test results. A system's "dtc-list" nests ResponseDTC
 * items, and each of those nests ResponseFreezeFrame items. All payload values stay strings; only
 * ResponseSensorResult.Value turns one into a number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Newtonsoft.Json;

namespace VehicleConnectivity.BelroVio
{
    /// <summary>
    /// [BelroVio Enhanced Services: CMD_SENSOR_READ_RESULT] container for JSON serialization
    /// </summary>
    public class ResponseSensorResult
    {
        [JsonProperty("sensor-index")]
        public short Index { get; set; }

        /// <summary>
        /// as returned from J2534 device, almost always a string representation of a float.
        /// </summary>
        [JsonProperty("number-value")]
        public String NumberValue { get; set; }

        [JsonProperty("text-value")]
        public String TextValue { get; set; }

        /// <summary>
        /// NumberValue as a float, NaN when it cannot be parsed.
        /// </summary>
        public float Value
        {
            get
            {
                // Computed on every read and never stored, so it always follows the current
                // NumberValue.
                float value;
                // InvariantCulture makes "12.5" read as 12.5 whatever the machine's locale.
                // NumberStyles.Float also takes a sign, exponent and surrounding whitespace, so "
                // -1.2e3 " gives -1200. A null or non-numeric string makes TryParse return false.
                if (float.TryParse(NumberValue, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    return value;
                }
                // NaN is never equal to anything, even itself, so callers must test it with
                // float.IsNaN.
                return float.NaN;
            }
        }
    }

    public class ResponseActuation
    {
        [JsonProperty("name")]
        public String Name { get; set; }

        [JsonProperty("unit")]
        public String Unit { get; set; }

        /// <summary>
        /// Instructions for how to TEST this actuator
        /// </summary>
        [JsonProperty("instructions")]
        public String Instructions { get; set; }

        [JsonProperty("values")]
        public List<String> Values { get; set; }
    }

    public class ResponseSystem
    {
        [JsonProperty("system-name")]
        public String Name { get; set; }

        [JsonProperty("system-status")]
        public String Status { get; set; }

        [JsonProperty("dtc-list")]
        public List<ResponseDTC> DtcList { get; set; }
    }

    public class ResponseDTC
    {
        [JsonProperty("title")]
        public String Title { get; set; }

        [JsonProperty("dtc-code")]
        public String Code { get; set; }

        [JsonProperty("dtc-description")]
        public String Description { get; set; }

        /// <summary>
        /// The JSON key "information-list" fills StatusList.
        /// </summary>
        [JsonProperty("information-list")]
        public List<String> StatusList { get; set; }

        [JsonProperty("freeze-frame-list")]
        public List<ResponseFreezeFrame> FreezeFrames { get; set; }
    }

    public class ResponseFreezeFrame
    {
        [JsonProperty("title")]
        public String Title { get; set; }

        [JsonProperty("sensor-list")]
        public List<String> Sensors { get; set; }
    }

    public class ResponseIM_Monitor
    {
        [JsonProperty("title")]
        public String Title { get; set; }

        [JsonProperty("status")]
        public String Status { get; set; }
    }

    public class ResponseMonitorResult
    {
        [JsonProperty("tid")]
        public String TID { get; set; }

        [JsonProperty("cid")]
        public String CID { get; set; }

        /// <summary>
        /// Value, MinValue and MaxValue stay raw strings here, with no NaN-style numeric
        /// conversion.
        /// </summary>
        [JsonProperty("value")]
        public String Value { get; set; }

        [JsonProperty("min")]
        public String MinValue { get; set; }

        [JsonProperty("max")]
        public String MaxValue { get; set; }

        [JsonProperty("units")]
        public String Units { get; set; }
    }
}
