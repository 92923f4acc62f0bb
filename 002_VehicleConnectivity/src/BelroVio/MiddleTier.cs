/*
 * Models the JSON exchanged with a vehicle scan-tool server and turns it into display-ready
 * vehicle data. Newtonsoft maps each response class by its JsonProperty names. AllInfo then takes
 * settings, VIN, connect and trouble-code responses through its UpdateFromResponse overloads and
 * keeps the combined vehicle state. The connect response becomes indexed OemSensor and
 * OemActuation lists, with units chosen from the Units value stored by an earlier settings update,
 * so settings must be loaded before connecting. The trouble-code response is split into codes and
 * freeze frames for the selected system and for the generic OBD systems, and each freeze frame is
 * linked to the code it came with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Newtonsoft.Json;
using VehicleConnectivity.Util;


namespace VehicleConnectivity.BelroVio
{
    //all info from server
    //all necessary info to re-create OEM vehicle
    public class AllInfo
    {        
        /// <summary>
        /// Settings echoed by the server; Units drives IsMetric, which OemSensor construction reads
        /// at connect time.
        /// </summary>
        public string ServerVersion;
        public string ScanToolVersion;
        public string ProtocolVersion;
        public string Units;
        public string InterfaceType;
        public string InitializationType;
        /// <summary>
        /// Option lists the server offers for each setting; only a DefaultSettingsResponse fills
        /// these three, plus YearList and MakeList.
        /// </summary>
        public List<string> UnitList;
        public List<string> InterfaceTypeList;
        public List<string> InitializationsTypeList;
        public string VIN;
        public string Year;
        public string Make;
        public string Model;
        public string Engine;
        public string System;
        public string ProductLine;
        public string Transmission;
        public string TransferCase;
        /// <summary>
        /// Whether the vehicle selection needs each extra choice. These are copied from the
        /// response's text flags, which count only the exact lowercase "true".
        /// </summary>
        public bool UseEngine;
        public bool UseProductLine;
        public bool UseTransmission;
        public bool UseTransferCase;
        public List<string> YearList;
        public List<string> MakeList;
        public List<string> ModelList;
        public List<string> EngineList;
        public List<string> SystemList;
        public List<string> ProductLineList;
        public List<string> TransmissionList;
        public List<string> TransferCaseList;
        /// <summary>
        /// The connect and trouble-code updates replace these with new lists, so a reference taken
        /// before an update keeps the old contents.
        /// </summary>
        public List<OemSensor> Sensors;
        public List<OemActuation> Actuations;
        public List<OemTroubleCode> TroubleCodes;
        public List<OemFreezeFrame> FreezeFrame;
        /// <summary>
        /// Codes and freeze frames from systems named exactly "Generic Powertrain" or "Generic
        /// OBD-II", kept apart from those of the selected System.
        /// </summary>
        public List<OemTroubleCode> Generic_TroubleCodes;
        public List<OemFreezeFrame> Generic_FreezeFrame;

        //===========
        public bool IsMetric
        {
            get
            {
                // Case-insensitive, so "metric" and "METRIC" both count; a null or any other Units
                // value means imperial units.
                return String.Equals(Units, "Metric", StringComparison.OrdinalIgnoreCase);
            }
        }

        //===========
        public AllInfo()
        {
            // Starts the six item lists empty so callers can enumerate or clear them before any
            // connect or trouble-code response arrives; the option lists stay null until a
            // settings response fills them.
            Sensors = new List<OemSensor>();
            Actuations = new List<OemActuation>();
            TroubleCodes = new List<OemTroubleCode>();
            FreezeFrame = new List<OemFreezeFrame>();
            Generic_TroubleCodes = new List<OemTroubleCode>();
            Generic_FreezeFrame = new List<OemFreezeFrame>();
        }

        public void CodesCleared()
        {
            
            // Clears in place only the selected system's codes and freeze frames; the generic
            // lists keep their entries until the next trouble-code response replaces them.
            TroubleCodes.Clear();
            FreezeFrame.Clear();
        }
        
        //===========
        public void UpdateFromResponse(DefaultSettingsResponse response)
        {
            ServerVersion = response.ServerVersion;
            ScanToolVersion = response.ScanToolVersion;
            ProtocolVersion = response.ProtocolVersion;            
            Units = response.Units;
            InterfaceType = response.InterfaceType;
            InitializationType = response.InitializationType;

            UnitList = response.UnitsList;
            InterfaceTypeList = response.InterfaceList;
            InitializationsTypeList = response.InitializationList;            
            MakeList = response.MakeList;            
            YearList = response.YearList;
            // The cast makes overload resolution pick the VehicleSettingsResponse version; without
            // it the call would bind to this same method and recurse without end.
            UpdateFromResponse(response as VehicleSettingsResponse);
        }

       
        //===========
        public void UpdateFromResponse(SetVinResponse response)
        {
            ServerVersion = response.ServerVersion;
            ScanToolVersion = response.ScanToolVersion;
            ProtocolVersion = response.ProtocolVersion;            
            Units = response.Units;
            InterfaceType = response.InterfaceType;
            InitializationType = response.InitializationType;

            // SetVinResponse carries no option lists, so UnitList, MakeList, YearList and the
            // interface and initialization lists keep their previous values.
            UpdateFromResponse(response as VehicleSettingsResponse);
        }

       public void UpdateFromResponse(VehicleSettingsResponse response)
        {            
            // Every field is overwritten, including with null when the JSON left a key out, so a
            // partial response erases earlier selections.
            Make = response.Make;
            Model = response.Model;
            Year = response.Year;
            Engine = response.Engine;
            ProductLine = response.ProductLine;
            Transmission = response.Transmission;
            TransferCase = response.TransferCase;

            System = response.System;

            VIN = response.VIN;

            UseEngine = response.UseEngine;
            UseTransmission = response.UseTransmission;
            UseTransferCase = response.UseTransferCase;
            UseProductLine = response.UseProductLine;

            // These assignments share the response's list objects by reference rather than copying
            // them.
            ModelList = response.ModelList;
            ProductLineList = response.ProductLineList;
            EngineList = response.EngineList;
            TransmissionList = response.TransmissionList;
            TransferCaseList = response.TransferCaseList;
            SystemList = response.SystemList;
        }

        //===========
        public void UpdateFromResponse(ConnectVehicleResponse response)
        {
            // Indexes are list positions: response.Sensors[3] becomes an OemSensor with Index 3,
            // which is also its Pid.
            Sensors = new List<OemSensor>();
            Actuations = new List<OemActuation>();

            for(var i = 0; i < response.Sensors.Count; ++i)
            {
               // IsMetric is read now, so changing Units afterwards does not change the
               // DisplayUnits of sensors already built.
               Sensors.Add(new OemSensor(i, response.Sensors[i], IsMetric));                            
            }

            for(var i = 0; i < response.Actuations.Count; ++i)
            {
               Actuations.Add(new OemActuation(i, response.Actuations[i]));
            }            
        }

        //===========

        public void UpdateFromResponse(RetrieveDtcsResponse response)
        {
            TroubleCodes = new List<OemTroubleCode>();
            FreezeFrame = new List<OemFreezeFrame>();

            Generic_TroubleCodes = new List<OemTroubleCode>();
            Generic_FreezeFrame = new List<OemFreezeFrame>();

            // Holds the code built for the current DTC so that its freeze frames can be linked to
            // it.
            OemTroubleCode t = null;
            foreach(var sys in response.SystemList)
            {
                foreach(var dtc in sys.DtcList)
                {
                    // Reset for each DTC so that a DTC with neither title nor code does not link
                    // its frames to the previous code; those frames then take their number from
                    // their own title.
                    t = null;
                    // A code is kept when it has a title or a code. One with both blank yields no
                    // OemTroubleCode, but its freeze frames are still processed.
                    if(!String.IsNullOrWhiteSpace(dtc.Title) || !String.IsNullOrWhiteSpace(dtc.Code))
                    {
                        t = new OemTroubleCode(dtc);
                        // Exact, case-sensitive match against the selected System. Codes from any
                        // other system that is not one of the two generic names are built and then
                        // dropped.
                        if(sys.Name == this.System)
                        {
                            TroubleCodes.Add(t);                        
                        }
                        else if((sys.Name == "Generic Powertrain") || (sys.Name == "Generic OBD-II"))
                        {
                            this.Generic_TroubleCodes.Add(t);
                        }
                    }
                    
                    // Freeze frames follow the same system routing as their code, so frames from a
                    // dropped system are dropped too.
                    if(dtc.FreezeFrames != null)
                    {
                        if(dtc.FreezeFrames.Count > 0)
                        {
                            foreach(var sub in dtc.FreezeFrames)
                            {
                                if(sys.Name == this.System)
                                {
                                    // The same t instance goes to every frame of this DTC, giving
                                    // each the code's number and description when its Code is
                                    // non-blank.
                                    FreezeFrame.Add(new OemFreezeFrame(sub, t));
                                }
                                else if((sys.Name == "Generic Powertrain") || (sys.Name == "Generic OBD-II"))
                                {
                                    Generic_FreezeFrame.Add(new OemFreezeFrame(sub, t));
                                }
                            }
                        }
                    }
                }
            }
            
        }
    }

    //one converted code for display
    public class OemTroubleCode
    {
        /// <summary>
        /// Fills gaps in the server record from the title text, reduces the status to "Stored" or
        /// "Pending" and blanks the placeholder description. It reads StatusList, so that list must
        /// be non-null.
        /// </summary>
        public OemTroubleCode(ResponseDTC dtc)
        {
            Title = dtc.Title;
            Code = dtc.Code;
            Description = dtc.Description;
            
            // Only an exactly empty Code is derived; a null Code stays null. Title "P0301 Misfire"
            // gives Code "P0301", its first five characters, and a title shorter than five leaves
            // Code empty.
            if(Code == "")
            {
                if(dtc.Title.Length >= 5)
                {
                    Code =  Title.Substring(0, 5);
                }
            }
            
            // The description becomes everything from index 10 of the title, so "P0301  -
            // Misfire" yields "Misfire". A title of exactly 10 characters gives an empty
            // description.
            if(Description == "")
            {
                if(dtc.Title.Length >= 10)
                {
                    // A title whose tail starts with the placeholder text leaves Description empty
                    // rather than copying the placeholder.
                    if(!Title.Substring(10).StartsWith("Unknown Trouble Code Description"))
                    {
                        Description = Title.Substring(10);
                    }	
                }
                
            }
            
            // StatusList is searched for these exact entries. Stored wins when both are present,
            // and a list with neither also ends as "Stored".
            if(dtc.StatusList.Contains("Status: Stored"))
            {
                Status = "Stored";
            }
            else if(dtc.StatusList.Contains("Status: Pending"))
            {
                Status = "Pending";
            }
            else
            {
                Status = "Stored";
            }

            // Runs after the title fallback, so a placeholder description sent directly by the
            // server is blanked as well.
            if(Description == "Unknown Trouble Code Description")
            {
                Description = "";
            }

        }
        
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("code")]
        public string Code { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }

	/// <summary>
	/// Derived from Status and serialized alongside it; true only when Status is "Pending".
	/// </summary>
	[JsonProperty("pending")]
        public bool Pending
        {
            get
            {
                return String.Equals(Status, "Pending", StringComparison.OrdinalIgnoreCase);
            }
        }

    }


    public class OemFreezeFrame
    {

        /// <summary>
        /// Splits each sensor line into parameter, value and units, then names the trouble code the
        /// frame belongs to: from the linked code when it has one, otherwise from the frame title.
        /// </summary>
        public OemFreezeFrame(ResponseFreezeFrame freezeFrame, OemTroubleCode dtc = null)
        {
            Title = freezeFrame.Title;
            Sensors = new List<OemFreezeFrameSensor>();
            
            foreach(var line in freezeFrame.Sensors)
            {
                var sensor = new OemFreezeFrameSensor();
                // Each sensor line is expected as "Parameter: value"; a line without a colon makes
                // parts[1] throw. Any extra colons after the first are cut off.
                var parts = line.Split(new char[] {':'});
                sensor.Parameter = parts[0];
                sensor.Result = parts[1].Trim();
                sensor.Units = "";
                
                // "750 rpm" splits into exactly two words with a numeric first word, so Result
                // becomes "750" and Units "rpm". "Open Loop" fails the parse and stays whole with
                // empty Units, as does any value of three or more words. This parse uses the
                // current culture, unlike OemSensor's invariant parse of min and max.
                float number = 0.0f;
                var resultParts = sensor.Result.Split(new char[] {' '});
                if((resultParts.Length == 2) && (Single.TryParse(resultParts[0], out number)))
                {
                    sensor.Result = resultParts[0];
                    sensor.Units = resultParts[1];
                }
                
                Sensors.Add(sensor);
            }


            // A linked code with a non-blank Code wins; its Description is copied even when empty
            // or null.
            if((dtc != null) && (!String.IsNullOrWhiteSpace(dtc.Code)))
            {
                DtcNumber = dtc.Code;
                DtcDescription = dtc.Description;
            }
            else
            {
                // Fallback: title "Freeze Frame DTC P0301" splits on "DTC " into "Freeze Frame "
                // and "P0301", and the first five characters after the marker become DtcNumber.
                // With no marker, or fewer than five characters after it, DtcNumber stays null.
                if(Title.Contains("DTC "))
                {
                    var parts = Title.Split(new string[] {"DTC "}, StringSplitOptions.None);
                    if((parts.Length > 0) && (parts[1].Length >= 5))
                    {
                        DtcNumber = parts[1].Substring(0, 5);
                    }
                }


                // The fallback description is the whole frame title, whether or not a number was
                // found.
                DtcDescription = freezeFrame.Title;
            }
        }
        
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("dtcCode")]
        public string DtcNumber { get; set; }
        [JsonProperty("dtcDescription")]
        public string DtcDescription { get; set; }
        [JsonProperty("sensors")]
        public List<OemFreezeFrameSensor> Sensors { get; set; }
        
    }
    
    /// <summary>
    /// One freeze-frame reading kept as text; Units is empty unless Result split into a number and
    /// a unit.
    /// </summary>
    public class OemFreezeFrameSensor
    {
        [JsonProperty("parameter")]
        public string Parameter { get; set; }
        [JsonProperty("result")]
        public string Result { get; set; }
        [JsonProperty("units")]
        public string Units { get; set; }
    }
    
    //simplified description of a sensor
    public class OemSensor
    {        
        /// <summary>
        /// Set by neither constructor, so it starts false.
        /// </summary>
        public bool IsScheduled;
        
        //=================================
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="index">list index</param>
        /// <param name="sensor">sensor description</param>
        /// <param name="metric">true to display metric units, otherwise english</param>        
        public OemSensor(int index, Sensor sensor, bool metric = false)
        {
            // Value, TextValue and Precision start at zero or empty, and Min and Max stay 0
            // because this path does not parse the bounds.
            Index = index;
            Value = 0.0f;
            TextValue = "";
            DisplayUnits = (metric) ? sensor.SiUnit : sensor.EnglishUnit;
            ImperialUnit = sensor.EnglishUnit;
            SiUnit = sensor.SiUnit;
            Name = sensor.Name;
            Precision = 0;
            Group = sensor.Group;
        }


        /// <summary>
        /// Used by the connect update; DisplayUnits picks the metric or English unit once, here,
        /// from the metric flag.
        /// </summary>
        public OemSensor(int index, ResponseSensor sensor, bool metric = false)
        {
            Index = index;
            Name = sensor.Name;            
            ImperialUnit = sensor.UnitEnglish;
            SiUnit = sensor.UnitMetric;
            DisplayUnits = (metric) ? SiUnit : ImperialUnit;
            Group = sensor.Group;

            // A "Bit" unit is shown with no unit label, while ImperialUnit and SiUnit keep the
            // original text.
            if(DisplayUnits == "Bit")
            {
                DisplayUnits = "";
            }        


            float value = 0.0f;
            // The invariant culture makes "12.5" parse as 12.5 whatever the machine locale is; a
            // null, empty or non-numeric bound leaves 0.
            Single.TryParse(sensor.MinValue, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            Min = value;

            value = 0.0f;
            Single.TryParse(sensor.MaxValue, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            Max = value;
        }

        [JsonProperty("index")]
        public int Index { get; set; }

        /// <summary>
        /// Pid and DisplayName are read-only aliases of Index and Name, written as extra JSON keys.
        /// </summary>
        [JsonProperty("pid")]
        public int Pid
        {
            get{return Index;}
        }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("display_name")]
        public string DisplayName
        {
            get{return Name;}
        }

        [JsonProperty("display_units")]
        public string DisplayUnits { get; set; }

        [JsonProperty("imperial_unit")]
        public string ImperialUnit { get; set; }

        [JsonProperty("si_unit")]        
        public string SiUnit { get; set; }

        [JsonProperty("group")]
        public string Group {get; set; }

        [JsonProperty("Selected")]
        public bool Selected { get; set; }

        [JsonProperty("value")]
        public float Value { get; set; }

        [JsonProperty("textValue")]
        public string TextValue { get; set; }

        [JsonProperty("precision")]
        public int Precision {get; set; }

        [JsonProperty("min_value")]
        public float Min { get; set; }

        [JsonProperty("max_value")]
        public float Max { get; set; }

    }

    /// <summary>
    /// A command the vehicle can be asked to perform, with its allowed values; Value starts as the
    /// first of them.
    /// </summary>
    public class OemActuation
    {
        //=================================
        public OemActuation(int index, Actuation a)
        {
            // Requires a non-null Values list. Commands refers to the same list object, so changes
            // made through either are seen by both.
            Index = index;
            Name = a.Name;
            Selected = false;
            Commands = a.Values;
            Unit = a.Unit;
            Notes = a.Instructions;
            
            // With no commands, Value stays null.
            if(Commands.Count > 0)
            {
                Value = Commands[0];
            }
        }


        //=================================
        public OemActuation(int index, ResponseActuation actuation)
        {
            // Matches the Actuation constructor except that Selected is left at its default of
            // false.
            Index = index;
            Name = actuation.Name;            
            Commands = actuation.Values;
            Unit = actuation.Unit;
            Notes = actuation.Instructions;
            
            if(Commands.Count > 0)
            {
                Value = Commands[0];
            }
        }
        
        [JsonProperty("index")]
        public int Index { get; set; }

        
        [JsonProperty("value")]
        public string Value { get; set; }
        
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("display_name")]
        public string DisplayName
        {
            get{return Name;}
        }

        [JsonProperty("Selected")]
        public bool Selected { get; set; }

        [JsonProperty("commands")]
        public List<string> Commands {get; set;}

        [JsonProperty("unit")]
        public string Unit {get; set;}

        [JsonProperty("notes")]
        public string Notes {get; set;}
    }


    #region NEW STUFF
    #region Custom OemResponse
    public class OnboardTestInformation
    {
        /// <summary>
        /// JSON key "im-monitors"; each entry pairs a monitor title with its status text.
        /// </summary>
        [JsonProperty("im-monitors")]
        public List<IM_Monitor> IM_Monitors { get; set; }
    }

    public class IM_Monitor
    {
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
    }

    public class SensorResults
    {
        [JsonProperty("sensors")]
        public List<SensorResult> Results { get; set; }
    }

    public class SensorResult
    {
        /// <summary>
        /// Both values arrive as text; SensorResultDisplay prefers TextValue when it is not blank.
        /// </summary>
        [JsonProperty("number-value")]
        public string NumericValue { get; set; }

        [JsonProperty("text-value")]
        public string TextValue { get; set; }

        [JsonProperty("sensor-index")]
        public short Index { get; set; }
    }

    public class SensorResultDisplay
    {
        /// <summary>
        /// A blank TextValue with NumericValue "42" gives Value "42"; a non-blank TextValue is
        /// shown as is. Pid copies Index.
        /// </summary>
        public SensorResultDisplay(SensorResult s)
        {
            if(String.IsNullOrWhiteSpace(s.TextValue))
            {
                Value = s.NumericValue.ToString();
            }
            else
            {
                Value = s.TextValue;
            }

            Index = s.Index;
            Pid = Index;
        }

        [JsonProperty("value")]
        public string Value { get; set; }
        [JsonProperty("index")]
        public short Index { get; set; }
        [JsonProperty("pid")]
        public short Pid {get; set;}

    }
    #endregion

    #region OemResponse
    public class Actuation
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("instructions")]
        public string Instructions { get; set; }
        [JsonProperty("units")]
        public string Unit { get; set; }
        [JsonProperty("values")]
        public List<string> Values { get; set; }
    }

	/// <summary>
	/// Parameter description with range, scaling and unit fields; the empty constructor lets
	/// Newtonsoft create it before setting properties.
	/// </summary>
	public class VehParameter
	{
		public VehParameter()
		{
		}
	
		[JsonProperty("pid")]
		public Int16 ParamNum {get; set;}  

		[JsonProperty("hpid")]
		public string HexPid {get; set;} 

		[JsonProperty("parent")]
		public Int16 ParentPid {get; set;} 

		[JsonProperty("display_type")]
		public string DisplayType {get;set;} 

		[JsonProperty("imperial_unit")]
		public string EnglishUnit {get; set;} 

		[JsonProperty("display_units")]        
		public string DisplayUnits {get;set;}

		[JsonProperty("si_unit")]
		public string SiUnit {get; set;} 

		[JsonProperty("min_value")]
		public float MinValue {get; set;}

		[JsonProperty("max_value")]
		public float MaxValue {get; set;}

		[JsonProperty("min_range")]
		public float MinRange {get; set;}  

		[JsonProperty("max_range")]
		public float MaxRange {get; set;}  

		[JsonProperty("data_length")]
		public int DataLength {get;set;}

		[JsonProperty("scaling")]
		public float Scaling {get;set;}

		[JsonProperty("display_name")]
		public string DisplayName {get; set;}

		[JsonProperty("short_name")]
		public string ShortName {get; set;}

		[JsonProperty("name")]
		public string Name {get; set;}

		[JsonProperty("priority")]
		public int Priority {get; set;}

		[JsonProperty("precision")]
		public int Precision {get; set;}

	}

	//=================
	public class Ymme
	{        
		/// <summary>
		/// All parts default to null, so new Ymme() has every field unset.
		/// </summary>
		public Ymme(string _make = null, string _model = null, string _modelYear = null, string _engine = null)
		{
			Make = _make;
			Model = _model;
			ModelYear = _modelYear;
			Engine = _engine;
		}

		[JsonProperty("make")]
		public string Make {get; set;}
		[JsonProperty("model")]
		public string Model {get; set;}   
		[JsonProperty("modelYear")] 
		public string ModelYear {get; set;}  
		[JsonProperty("engine")]
		public string Engine {get; set;}  

		/// <summary>
		/// Returns the JSON text from Utilities.ObjectToJsonWithException, or null when that call
		/// throws an IOException; any other exception reaches the caller.
		/// </summary>
		public override string ToString()
		{
			string s = null;

			try
			{
				s = Utilities.ObjectToJsonWithException(this);
			}	
			catch(System.IO.IOException)
			{
				s = null;
			}            

			return s;
		}
	}

	//=================
	public class ADYmme
	{

		/// <summary>
		/// Parameters come engine first, so positional callers must follow this order rather than
		/// the year, make, model order of the assignments.
		/// </summary>
		public ADYmme(string _engine = null, string _make = null, string _model = null, 
			string _year = null, string _vin = null, string _selectionLink = null)
		{            
            Year = _year;   
			Make = _make;
            Model = _model;
			Engine = _engine;    
            VIN = _vin;     
            SelectionLink = _selectionLink;     
		}

		[JsonProperty("engine")]
		public string Engine {get; set;}  

		[JsonProperty("make")]
		public string Make {get; set;}

		[JsonProperty("model")]
		public string Model {get; set;}        
		[JsonProperty("selectionLink")]
		public string SelectionLink {get; set;}   

		[JsonProperty("vin")]
		public string VIN {get; set;}  

		[JsonProperty("year")]
		public string Year {get; set;}  

		public override string ToString()
		{
			string s = null;

			try
			{
				s = Utilities.ObjectToJsonWithException(this);
			}	
			catch(System.IO.IOException)
			{
				s = null;
			}            

			return s;
		}

		public bool Valid
		{
			// VIN and SelectionLink are not checked, and empty strings count as present; only a
			// null part fails.
			get{return ((Make != null) && (Model != null) && (Engine != null) && (Year != null));}
		}
	}

	//=================
	public class SensorList
	{
		public SensorList()
		{
		}

		[JsonProperty("sensors")]
		public List<Sensor> Sensors { get; set; }
	}


	//=================
	public class Sensor
	{        
		[JsonProperty("name")]
		public string Name { get; set; }  

		[JsonProperty("group")]
		public string Group { get; set; }

		[JsonProperty("unit-english")]
		public string EnglishUnit { get; set; }  

		[JsonProperty("unit-metric")]
		public string SiUnit { get; set; }

		[JsonProperty("min")]
		public string MinValue { get; set; }

		[JsonProperty("max")]
		public string MaxValue { get; set; }

		/// <summary>
		/// Typed float, unlike the text min and max bounds.
		/// </summary>
		[JsonProperty("number-value")]
		public float NumericValue { get; set; }

		[JsonProperty("text-value")]
		public string TextValue { get; set; }

        /// <summary>
        /// These two have no JsonProperty, so Newtonsoft uses the names DidNumber and IsScheduled
        /// as keys. SensorDisplay turns IsScheduled into Selected.
        /// </summary>
        public short DidNumber { get; set; }

        public bool IsScheduled { get; set; }
	}

	//=================
	public class SensorDisplay : Sensor
	{
		/// <summary>
		/// Copies the base Sensor fields one by one and adds display fields. Value starts empty,
		/// and Unit is chosen once from metric; DidNumber and IsScheduled are not copied into the
		/// base part.
		/// </summary>
		public SensorDisplay(int index, Sensor s, bool metric = false)
		{
			Index = index;
			Selected = s.IsScheduled;
			Unit = (metric) ? s.SiUnit : s.EnglishUnit;
			Value = "";

			Name = s.Name;
			Group = s.Group;
			EnglishUnit = s.EnglishUnit;
			SiUnit = s.SiUnit;
			MinValue = s.MinValue;
			MaxValue = s.MaxValue;
			NumericValue = s.NumericValue;
			TextValue = s.TextValue;
		}

		[JsonProperty("index")]
		public int Index { get; set; }

		[JsonProperty("unit")]
		public string Unit { get; set; }

		[JsonProperty("Selected")]
		public bool Selected { get; set; }

		[JsonProperty("value")]
		public string Value { get; set; }
	}

	#endregion OemResponse

	#region Base AE_Response classes

	/// <summary>
	/// Base shape of every server reply: the command name, a result flag sent as text and a
	/// message.
	/// </summary>
	public class AE_Response
	{
		[JsonProperty("command")]
		public string Command { get; set; }  
		[JsonProperty("result")]
		public string ResultText { get; set;}   

		/// <summary>
		/// Only the exact lowercase "true" counts as success; "True", "1" or null give false.
		/// </summary>
		public bool Result{get{return ( String.Equals(ResultText, "true"));}}

		[JsonProperty("message")]
		public string Message { get; set; }  
	}

	/// <summary>
	/// Current vehicle selection plus the choices available for the next selection step; AllInfo
	/// copies all of it.
	/// </summary>
	public class VehicleSettingsResponse : AE_Response
	{
		[JsonProperty("make")]
		public string Make {get; set;} 
		[JsonProperty("model")]
		public string Model {get; set;} 
		[JsonProperty("year")]
		public string Year {get; set;} 
		[JsonProperty("engine")]
		public string Engine {get; set;}
		/// <summary>
		/// Keys containing spaces, such as "product line" and "transfer case", are matched
		/// literally.
		/// </summary>
		[JsonProperty("product line")]
		public string ProductLine {get; set;}
		[JsonProperty("transmission")]
		public string Transmission {get; set;}
		[JsonProperty("transfer case")]
		public string TransferCase {get; set;}  
		[JsonProperty("system")]
		public string System {get; set;}  

		[JsonProperty("vin")]
		public string VIN {get; set;}  

		[JsonProperty("engine-type-used")]
		public string UseEngineText {get; set;}  
		/// <summary>
		/// Same exact-match rule as Result: any text other than "true" means the choice is not
		/// used.
		/// </summary>
		public bool UseEngine { get { return (String.Equals(UseEngineText, "true"));}}

		[JsonProperty("transmission-used")]
		public string UseTransmissionText {get; set;}  
		public bool UseTransmission { get { return (String.Equals(UseTransmissionText, "true"));}}

		[JsonProperty("product-line-used")]
		public string UseProductLineText {get; set;}  
		public bool UseProductLine { get { return (String.Equals(UseProductLineText, "true"));}}


		[JsonProperty("transfer-case-used")]
		public string UseTransferCaseText {get; set;}  
		public bool UseTransferCase { get { return (String.Equals(UseTransferCaseText, "true"));}}

		[JsonProperty("engine-type-list")]
		public List<string> EngineList {get; set;}

		[JsonProperty("transmission-list")]
		public List<string> TransmissionList { get; set; }

		[JsonProperty("product-line-list")]
		public List<string> ProductLineList { get; set; }

		[JsonProperty("transfer-case-list")]
		public List<string> TransferCaseList { get; set; }

		[JsonProperty("model-list")]
		public List<string> ModelList { get; set; }

		[JsonProperty("system-list")]
		public List<string> SystemList { get; set; }
	}
	#endregion Base AE_Response classes

	#region AE_Response classes

	/// <summary>
	/// Full settings reply: adds versions, current units and interface settings, and the option
	/// lists for units, interfaces, initializations, years and makes.
	/// </summary>
	public class DefaultSettingsResponse : VehicleSettingsResponse
	{
		[JsonProperty("protocol-version")]
		public string ProtocolVersion {get; set;} 
		[JsonProperty("server-version")]
		public string ServerVersion {get; set;}   
		[JsonProperty("scantool-version")]
		public string ScanToolVersion {get; set;} 
		[JsonProperty("units")]  
		public string Units {get; set;}
		[JsonProperty("interface type")]  
		public string InterfaceType {get; set;} 
		[JsonProperty("initialization type")]  
		public string InitializationType {get; set;}          

		[JsonProperty("units-list")]
		public List<string> UnitsList {get; set;}
		[JsonProperty("interface-type-list")]
		public List<string> InterfaceList { get; set;}
		[JsonProperty("initialization-type-list")]
		public List<string> InitializationList {get; set;}


		[JsonProperty("year-list")]
		public List<string> YearList {get; set;}

		[JsonProperty("make-list")]
		public List<string> MakeList { get; set;}


	}
    //=============================

    /// <summary>
    /// Response to SetVin request
    /// </summary>
    public class SetVinResponse : VehicleSettingsResponse
    {
        /// <summary>
        /// Same version and settings keys as DefaultSettingsResponse, declared again because both
        /// derive directly from VehicleSettingsResponse; this reply has no option lists.
        /// </summary>
        [JsonProperty("protocol-version")]
        public string ProtocolVersion {get; set;} 
        [JsonProperty("server-version")]
        public string ServerVersion {get; set;}   
        [JsonProperty("scantool-version")]
        public string ScanToolVersion {get; set;} 
        [JsonProperty("units")]  
        public string Units {get; set;}
        [JsonProperty("interface type")]  
        public string InterfaceType {get; set;} 
        [JsonProperty("initialization type")]  
        public string InitializationType {get; set;} 
    }
    //=============================

	public class ConnectVehicleResponse : AE_Response
	{
        /// <summary>
        /// The order of these lists sets the indexes AllInfo assigns to sensors and actuations.
        /// </summary>
        [JsonProperty("sensors")]
        public List<ResponseSensor> Sensors { get; set; }
        [JsonProperty("actuations")]
        public List<ResponseActuation> Actuations { get; set; }

	}

    //=============================
    public class RetrieveDtcsResponse: AE_Response
    {
        /// <summary>
        /// Each system carries a name and its DTC list; AllInfo routes codes by that name.
        /// </summary>
        [JsonProperty("systems")]
        public List<ResponseSystem> SystemList { get; set; }
    }
    //=============================
    public class SensorUpdateResponse : AE_Response
    {
        [JsonProperty("sensors")]
        public List<ResponseSensorResult> Sensors {get;set;}
    }
    //=============================
    public class AE_MessageResponse : AE_Response
    {
        [JsonProperty("title")]
        public string Title { get; set; } 
    }

    public class OnboardTestInformationResponse : AE_Response
    {
        /// <summary>
        /// Monitor titles with status, plus the separate monitor results.
        /// </summary>
        [JsonProperty("im-monitors")]
        public List<ResponseIM_Monitor> IM_Monitors { get; set; }

        [JsonProperty("monitor-results")]
        public List<ResponseMonitorResult> MonitorResults {get; set;}
    }

    #endregion AE_Response classes

    #region secondary objects (AE_Response sub object)
    /// <summary>
    /// Sensor description from the connect reply; min and max arrive as text and OemSensor parses
    /// them with the invariant culture.
    /// </summary>
    public class ResponseSensor
	{
		[JsonProperty("name")]
		public string Name { get; set; }   
		[JsonProperty("group")]
		public string Group { get; set; } 
		[JsonProperty("unit-english")]
		public string UnitEnglish { get; set; } 
		[JsonProperty("unit-metric")]
		public string UnitMetric { get; set; } 

		[JsonProperty("min")]
		public string MinValue {get; set;}

		[JsonProperty("max")]
		public string MaxValue{get; set;}            
	}
	#endregion secondary objects
    #endregion NEW STUFF

}
