/*
 * Builds the JSON command messages for the BelroVio link, each one an object with a "command" key
 * naming the action plus that action's own fields. Every subclass passes a fixed action name to
 * the base constructor and adds properties whose serialized keys are set by Newtonsoft.Json
 * JsonProperty attributes. AESystemCommand is the one subclass that takes the action name from its
 * caller. Calling ToString on any instance gives its JSON text. Most values, including flags and
 * the year, are strings, while actuation indexes are short numbers.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace VehicleConnectivity.BelroVio
{
    /// <summary>
    /// Base of every command: Command holds the action name, and each subclass sets it once through
    /// this constructor.
    /// </summary>
    public class AE_Command
    {
        [JsonProperty("command")]
        public string Command { get; set; }

        public AE_Command(string _command)
        {
            this.Command = _command;
        }

        /// <summary>
        /// Gets the JSON text from Util.Utilities.ObjectToJsonWithException and returns null when
        /// that helper throws IOException, so callers must check for null before sending; any other
        /// exception type is not caught here and reaches the caller.
        /// </summary>
        public override string ToString()
        {
            string jsonString;

            try
            {
                jsonString = Util.Utilities.ObjectToJsonWithException(this);
            }
            catch (IOException)
            {
                jsonString = null;
            }

            return jsonString;
        }
    }

    public class DefaultSettingsCommand : AE_Command
    {
        public DefaultSettingsCommand() : base("default-settings")
        {
        }
    }

    public class SetInterfaceType : AE_Command
    {
        /// <summary>
        /// This key contains a space ("interface type"), as do the initialization type, product
        /// line and transfer case keys, unlike the hyphenated keys further down; the exact spelling
        /// is what gets serialized.
        /// </summary>
        [JsonProperty("interface type")]
        public string InterfaceType { get; set; }


        public SetInterfaceType(string _type) : base("set-interface-type")
        {
            this.InterfaceType = _type;
        }
    }

    public class SetInitializationType : AE_Command
    {
        [JsonProperty("initialization type")]
        public string InitializationType { get; set; }

        public SetInitializationType(string _type) : base("set-initialization-type")
        {
            this.InitializationType = _type;
        }
    }

    public class SetUnitType : AE_Command
    {
        [JsonProperty("units")]
        public string Units { get; set; }

        public SetUnitType(string _type) : base("set-units")
        {
            this.Units = _type;
        }
    }

    public class SetVehicleMake : AE_Command
    {
        [JsonProperty("make")]
        public string Make { get; set; }

        public SetVehicleMake(string _make) : base("set-vehicle-make")
        {
            this.Make = _make;
        }
    }

    public class SetVehicleModel : AE_Command
    {
        [JsonProperty("model")]
        public string Model { get; set; }

        public SetVehicleModel(string _model) : base("set-vehicle-model")
        {
            this.Model = _model;
        }
    }

    public class SetVehicleYear : AE_Command
    {
        /// <summary>
        /// Year is a string, so it is written as a JSON string, not a number.
        /// </summary>
        [JsonProperty("year")]
        public string Year { get; set; }

        public SetVehicleYear(string _year) : base("set-vehicle-year")
        {
            this.Year = _year;
        }
    }

    public class SetVehicleEngineType : AE_Command
    {
        [JsonProperty("engine")]
        public string Engine { get; set; }

        public SetVehicleEngineType(string _engine) : base("set-engine-type")
        {
            this.Engine = _engine;
        }
    }

    public class SetVehicleProductLine : AE_Command
    {
        [JsonProperty("product line")]
        public string ProductLine { get; set; }

        public SetVehicleProductLine(string _productLine) : base("set-product-line")
        {
            this.ProductLine = _productLine;
        }
    }

    public class SetVehicleTransmission : AE_Command
    {
        [JsonProperty("transmission")]
        public string Transmission { get; set; }

        public SetVehicleTransmission(string _transmission) : base("set-transmission")
        {
            this.Transmission = _transmission;
        }
    }

    public class SetVehicleTransferCase : AE_Command
    {
        [JsonProperty("transfer case")]
        public string TransferCase { get; set; }

        public SetVehicleTransferCase(string _transferCase) : base("set-transfer-case")
        {
            this.TransferCase = _transferCase;
        }
    }


    /// <summary>
    /// Asks for trouble codes for the given systems, with four option flags that are also strings.
    /// </summary>
    public class RetrieveDtcs : AE_Command
    {
        [JsonProperty("systems")]
        public string Systems { get; set; }

        [JsonProperty("enhanced-freeze-frame")]
        public string EnhancedFreezeFrame { get; set; }

        [JsonProperty("dtc-status-cleared")]
        public string DtcStatusSinceCleared { get; set; }

        [JsonProperty("dtc-status-history")]
        public string DtcStatusHistory { get; set; }

        [JsonProperty("dtc-status-notran")]
        public string DtcStatusNotRan { get; set; }

        /// <summary>
        /// Each flag defaults to the string "false", so it is serialized as the text "false" rather
        /// than a JSON boolean; the dtcNRSCC argument fills the "dtc-status-notran" key.
        /// </summary>
        public RetrieveDtcs(string systems, string enhancedFF = "false", string dtcStatusSinceCleared = "false",
            string dtcHistory = "false", string dtcNRSCC = "false") : base("retrieve-dtcs")
        {
            this.Systems = systems;
            this.EnhancedFreezeFrame = enhancedFF;
            this.DtcStatusSinceCleared = dtcStatusSinceCleared;
            this.DtcStatusHistory = dtcHistory;
            this.DtcStatusNotRan = dtcNRSCC;
        }
    }

    public class ClearDtcs : AE_Command
    {
        [JsonProperty("systems")]
        public string Systems { get; set; }

        public ClearDtcs(string systems) : base("clear-dtcs")
        {
            this.Systems = systems;
        }
    }

    public class ActivateActuationCommand : AE_Command
    {
        /// <summary>
        /// Index is a short, so it is written as a JSON number, unlike the string fields of the
        /// other commands.
        /// </summary>
        [JsonProperty("actuation-index")]
        public short Index { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        public ActivateActuationCommand(short index, string activationValue) : base("activate-actuation")
        {
            this.Index = index;
            this.Value = activationValue;
        }
    }

    /// <summary>
    /// Same two fields as ActivateActuationCommand, differing only in the action name
    /// "update-actuation".
    /// </summary>
    public class UpdateActuationCommand : AE_Command
    {
        [JsonProperty("actuation-index")]
        public short Index { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        public UpdateActuationCommand(short index, string value) : base("update-actuation")
        {
            this.Index = index;
            this.Value = value;
        }
    }

    /// <summary>
    /// Carries only the actuation index, with no value field.
    /// </summary>
    public class DeactivateActuationCommand : AE_Command
    {
        [JsonProperty("actuation-index")]
        public short Index { get; set; }

        public DeactivateActuationCommand(short index) : base("deactivate-actuation")
        {
            this.Index = index;
        }
    }

    public class SetVIN : AE_Command
    {
        [JsonProperty("vin")]
        public string VIN { get; set; }

        public SetVIN(string _vin) : base("set-vin")
        {
            this.VIN = _vin;
        }
    }

    /// <summary>
    /// Has no fields of its own, so its JSON holds only the "command" key, like
    /// DefaultSettingsCommand.
    /// </summary>
    public class RetrieveVinCommand : AE_Command
    {
        public RetrieveVinCommand() : base("retrieve-vin")
        { }
    }

    /// <summary>
    /// The action name comes from the caller, and the system argument is written under the key
    /// "value".
    /// </summary>
    public class AESystemCommand : AE_Command
    {
        [JsonProperty("value")]
		public string System { get; set; }

		public AESystemCommand(string command, string system) : base(command)
		{
			this.System = system;
		}
    }
}
