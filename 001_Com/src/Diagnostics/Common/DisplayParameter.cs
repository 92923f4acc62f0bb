/*
 * Defines the JSON shapes for live-data display: a Widget groups gauge and graph
 * DisplayParameters, and SensorResponses wraps a batch of per-PID SensorResponse values.
 * Newtonsoft maps each property to the snake_case or camelCase key in its JsonProperty attribute.
 * A DisplayParameter is either deserialized from JSON or built from a VehicleParameter. Both
 * response types carry an error string that starts as "0" until something assigns it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using VehicleConnectivity.DiagLayer;

namespace Diagnostics.Common
{
    public class Widget
    {
        [JsonProperty("widget_id")]
        public int WidgetId { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("update_interval")]
        public int UpdateInterval { get; set; }
        [JsonProperty("gauges")]
        public List<DisplayParameter> Gauges { get; set; }
        [JsonProperty("graphs")]
        public List<DisplayParameter> Graphs { get; set; }
    }
    public class DisplayParameter
    {

        [JsonProperty("pid")]
        public int Pid { get; set; }
        [JsonProperty("hpid")]
        public string HexPid { get; set; }
        [JsonProperty("parent")]
        public int BasePid { get; set; }
        [JsonProperty("display_type")]
        public string DisplayType { get; set; }
        [JsonProperty("data_length")]
        public int DataLength { get; set; }
        [JsonProperty("min_value")]
        public float MinValue { get; set; }
        [JsonProperty("max_value")]
        public float MaxValue { get; set; }
        [JsonProperty("imperial_unit")]
        public String ImperialUnit { get; set; }
        [JsonProperty("si_unit")]
        public String SIUnit { get; set; }
        [JsonProperty("display_units")]
        public String Units { get; set; }
        [JsonProperty("min_display_value")]
        public float MinRange { get; set; }
        [JsonProperty("max_display_value")]
        public float MaxRange { get; set; }
        [JsonProperty("scale_step")]
        public float Scaling { get; set; }
        [JsonProperty("name")]
        public string DisplayName { get; set; }
        [JsonProperty("short_name")]
        public string ShortName { get; set; }
        [JsonProperty("priority")]
        public int Priority { get; set; }

        /// <summary>
        /// This property has no JsonProperty attribute, so Newtonsoft reads and writes it under the
        /// key "Name", separate from the "name" key that fills DisplayName.
        /// </summary>
        public string Name { get; set; } // overall name of PID
        [JsonProperty("precision")]
        public int Precision { get; set; } // number of digits precision

        public DisplayParameter()
        {
        }

        /// <summary>
        /// Copies the vehicle parameter's fields one by one. MinValue, MaxValue, ShortName and
        /// Priority are not assigned here, so they keep their defaults of 0 or null.
        /// </summary>
        public DisplayParameter(VehicleParameter vehParam)
        {
            Pid = vehParam.DidNumber;
            // Hex form with no prefix and no padding, for example a DidNumber of 268 gives "10C".
            HexPid = vehParam.DidNumber.ToString("X");
            BasePid = vehParam.PidNumber;
            // Non-numeric parameters are tagged "sev" rather than "num".
            DisplayType = vehParam.Numeric ? "num" : "sev";
            DataLength = vehParam.DataLength;
            ImperialUnit = vehParam.ImperialUnits;
            SIUnit = vehParam.SIUnits;
            // The imperial unit is the starting display unit. SIUnit is kept alongside it so the
            // other unit is still available.
            Units = ImperialUnit;
            DisplayName = vehParam.DisplayText;
            Name = vehParam.FullName;
            MinRange = vehParam.MinRange;
            MaxRange = vehParam.MaxRange;
            Scaling = vehParam.Scaling;
            Precision = vehParam.Precision;
        }
    }

    public class SensorResponse
    {
        [JsonProperty("pid")]
        public int Pid { get; set; }

        [JsonProperty("value")]
        public float Value { get; set; }

        [JsonProperty("textValue")]
        public string TextValue { get; set; }

        [JsonProperty("errorCode")]
        public string ErrorCode
        {
            get { return this._code; }
            set { this._code = value; }
        }
        /// <summary>
        /// A response whose code is never set serializes errorCode as "0".
        /// </summary>
        private string _code = "0";

        /// <summary>
        /// Index is an alias of Pid, so writing either one changes both.
        /// </summary>
        public int Index { get { return this.Pid; } set { this.Pid = value; } }
    }

    public class SensorResponses
    {
        [JsonProperty("response")]
        public List<SensorResponse> Responses { get; set; }

        [JsonProperty("error")]
        public string Error
        {
            get { return this._code; }
            set { this._code = value; }
        }
        /// <summary>
        /// A batch whose Error is never set serializes it as "0".
        /// </summary>
        private string _code = "0";
    }
}
