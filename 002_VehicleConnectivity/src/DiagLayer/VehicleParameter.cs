/*
 * Models the vehicle parameters an ECU can report. Each is keyed by a DID number with a PID
 * derived from it, and carries a data length, display text, unit strings, scaling and range
 * values, and the last data read. ParameterId groups such parameters under one PID number. Which
 * unit string Units returns is decided by one static switch shared by every parameter.
 */
using System;
using System.Collections.Generic;

namespace VehicleConnectivity.DiagLayer
{
    public class ParameterId
    {
        public short PidNumber { get; protected set; }

        public List<VehicleParameter> ParameterList { get; set; }

        public ParameterId(short pidNum)
        {
            ParameterList = new List<VehicleParameter>();
            PidNumber = pidNum;
        }

        public object GetParameterResults(short didNumber)
        {
            object paramData=null;

            return paramData;
        }
    }

    public class VehicleParameter
    {
        /// <summary>
        /// Static, so flipping it switches Units for every parameter at once.
        /// </summary>
        public static Boolean UseImperialUnits = true;
        public Boolean IsImperialUnits { get; set; }
        protected string imperialUnits;
        protected string siUnits;

        public short DidNumber { get; protected set; }

        public short PidNumber { get; set; }

        public string DisplayText { get; set; }

        public string FullName { get; set; }

        public int DataLength { get; protected set; }

        public int DataIndex { get; set; }

        public Boolean IsDisplayable { get; protected set; }

        public bool Numeric { get; set; }

        public float MinRange { get; set; }

        public float MaxRange { get; set; }

        public float Scaling { get; set; }

        public int Precision { get; set; }

        public object ParameterData { get; set; }

        /// <summary>
        /// Chooses only by the static UseImperialUnits; the instance's IsImperialUnits property is
        /// not read here.
        /// </summary>
        public string Units
        {
            get
            {
                if (UseImperialUnits) {
                    return imperialUnits;
                } else {
                    return siUnits;
                }          
            }
        }

        public string ImperialUnits
        {
            get { return imperialUnits; }
        }

        public string SIUnits
        {
            get { return siUnits; }
        }

        /// <summary>
        /// Full constructor: optional arguments fill the remaining fields, with scaling 1,
        /// precision 0 and ranges 0 when they are left out.
        /// </summary>
        public VehicleParameter(short did, string displayText, int dataLength, string _imperialUnits,string _siUnits, bool isImperialUnits = false,
            bool _displayable = true, bool _numeric = true, short pid = -1,
            string _fullName = "",
            float _minRange = 0f, float _maxRange = 0f,
            float _scaling=1, int _precision = 0)
        {
            DidNumber = did;
            DisplayText = displayText;
            // A null or empty full name falls back to the display text.
            FullName = string.IsNullOrEmpty(_fullName) ? displayText : _fullName;
            DataLength = dataLength;
            imperialUnits = _imperialUnits;
            siUnits = _siUnits;

            IsImperialUnits = isImperialUnits;
            IsDisplayable = _displayable;
            Numeric = _numeric;
            MinRange = _minRange;
            MaxRange = _maxRange;
            Scaling = _scaling;
            Precision = _precision;
            ParameterData = null;
            DataIndex = 0;
            // A pid of -1 means "derive it": the PID becomes the DID's low byte, e.g. DID 0x010C
            // gives PID 0x0C.
            PidNumber = pid == -1 ? (short)(DidNumber & 0xFF) : pid;
        }

        /// <summary>
        /// Copies the display, length, unit, flag and id fields from another parameter.
        /// </summary>
        public VehicleParameter(VehicleParameter vehParameter)
        {
            DisplayText = vehParameter.DisplayText;
            DataLength = vehParameter.DataLength;
            imperialUnits = vehParameter.imperialUnits;
            siUnits = vehParameter.siUnits;
            IsImperialUnits = vehParameter.IsImperialUnits;
            IsDisplayable = vehParameter.IsDisplayable;
            Numeric = vehParameter.Numeric;

            DidNumber = vehParameter.DidNumber;
            PidNumber = vehParameter.PidNumber;

            // The data object is shared with the source rather than cloned.
            ParameterData = vehParameter.ParameterData;
            DataIndex = vehParameter.DataIndex;

        }

        /// <summary>
        /// Minimal constructor for parameters known only by DID.
        /// </summary>
        public VehicleParameter(short did, int dataLength=0, bool isDisplayable = true, short pid = -1)
        {
            DidNumber = did;
            // Builds a placeholder label from the decimal DID, e.g. DID 268 gives "Parameter 268",
            // with "NA" for both unit strings.
            DisplayText = "Parameter " + did.ToString();
            DataLength = dataLength;
            imperialUnits = "NA";
            siUnits = "NA";
            IsImperialUnits = false;
            IsDisplayable = isDisplayable;
            ParameterData = null;
            DataIndex = 0;
            PidNumber = pid == -1 ? (short)(DidNumber & 0xFF) : pid;
        }

    }
}
