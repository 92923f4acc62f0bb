/*
 * JSON serialization helpers built on Newtonsoft.Json, plus small string and id utilities. Each
 * serializer installs an Error callback that turns any serialization error into an IOException.
 * The map and list wrappers catch that exception and return null or an empty string, while toJSON
 * and ObjectToJsonWithException let it reach the caller. CompareStrings scores how similar two
 * strings are position by position, and IsHex, RandomNumber and GenerateUniqueId are independent
 * helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VehicleConnectivity.Defines;

namespace VehicleConnectivity.Util
{
    public class Utilities
    {

        /// <summary>Serialize Map to JSON Task</summary>
        /// <param name="inMap">Map to be serialized</param>
        /// <param name="errorCode">by ref error code</param>
        protected static String MapToJSON(Dictionary<String, Object> inMap, ref int errorCode)
        {
            // Stays null when serialization fails, which is what this overload returns.
            string jsonString = null;

            try
            {
                jsonString = MapToJsonWithException(inMap);
            }
            catch (IOException)
            {
                // Only IOException, the kind the Error callback raises, is caught here; other
                // exceptions propagate.
                errorCode = Error.JSON_SERIALIZATION_ERR.Code;
                return null;
            }

            // Reached only after a successful serialization.
            errorCode = Error.SUCCESS.Code;
            return jsonString;
        }
        /// <summary>
        /// Public form that drops the error code; callers see failure only as a null result.
        /// </summary>
        public static String MapToJSON(Dictionary<String, Object> entity)
        {
            int err = Error.ERR_FAILED.Code;
            return MapToJSON(entity, ref err);
        }

        /// <summary>
        /// Unlike MapToJSON, failure here yields an empty string rather than null.
        /// </summary>
        public static String MapListToJSON(List<Dictionary<String, Object>> entityList)
        {
            int err = Error.ERR_FAILED.Code;
            String listString = "";
            try
            {
                listString = JsonConvert.SerializeObject(entityList, new JsonSerializerSettings { Error = delegate(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
                {
                    // Throwing from the callback aborts serialization; the catch below turns that
                    // into an empty result.
                    throw new IOException("ADUtility.MapListToJson" + args.ErrorContext.Error.Message );
                } });
            }
            catch (IOException)
            {
                err = Error.JSON_SERIALIZATION_ERR.Code;
                listString = "";
            }

            return listString;
        }

        public static String MapListToJSON(List<String> entityList)
        {
            int err = Error.ERR_FAILED.Code;
            String listString = "";
            try
            {
                listString = JsonConvert.SerializeObject(entityList, new JsonSerializerSettings { Error = delegate(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
                {
                    throw new IOException("ADUtility.MapListToJson" + args.ErrorContext.Error.Message);
                } });
            }
            catch (IOException)
            {
                err = Error.JSON_SERIALIZATION_ERR.Code;
                listString = "";
            }

            return listString;
        }

        /// <summary>
        /// Any serialization error reaches the caller as an IOException.
        /// </summary>
        public static String toJSON(Object response, int errorCode)
        {
            String responsestring;

            responsestring = JsonConvert.SerializeObject(response, new JsonSerializerSettings { Error = delegate(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
            {
                
                throw new IOException("ADUtility.toJSON"+ args.ErrorContext.Error.Message);
            } });

            return responsestring;
        }


        /// <summary>
        /// Accepts only ASCII hex digits in either case; an empty sequence returns true because the
        /// loop never runs.
        /// </summary>
        public static bool IsHex(IEnumerable<char> chars)
        {
            foreach( char c in chars)
            {
                bool isHex =((c >= '0' && c <= '9') ||
                             (c >= 'a' && c <= 'f') ||
                             (c >= 'A' && c <= 'F'));

                if(!isHex)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Get a random number between min/max ranges
        /// </summary>
        /// <param name="min">inculsive</param>
        /// <param name="max">inclusive</param>
        /// <returns>a double representing the generated random number</returns>
        public static double RandomNumber(double min, double max)
        {
            Random random = new Random();
            // Linear map from NextDouble onto the range, e.g. min 10, max 20 and a draw of 0.25
            // give 12.5.
            double randomNumber = min + (max - min) * random.NextDouble();

            return randomNumber;
        }

        /// <summary>
        /// Generate a unique id string
        /// </summary>
        /// <returns>an id as a string</returns>
        public static String GenerateUniqueId()
        {
            // Guid.ToString() gives the hyphenated 36-character form, so the result is "AND-"
            // followed by an uppercase GUID.
            String id = Guid.NewGuid().ToString();
            String _idStr = id.ToUpper();
            String uniqueId = "AND-" + _idStr;

            return uniqueId;
        }

        /// <summary>
        /// Serializes any object; a serialization error surfaces as an IOException to the caller.
        /// </summary>
        public static String ObjectToJsonWithException(Object entity)
        {
            string jsonString = JsonConvert.SerializeObject(entity, new JsonSerializerSettings { Error = delegate(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
            {
                throw new IOException("ADUtility.ObjectToJson" + args.ErrorContext.Error.Message);
            } } );

            return jsonString;
        }

        private static String MapToJsonWithException(Dictionary<String, Object> entity)
        {
            String jsonString;

            jsonString = JsonConvert.SerializeObject(entity, new JsonSerializerSettings { Error = delegate(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
            {
                throw new IOException("ADUtility.MapToJson" + args.ErrorContext.Error.Message);
            } } );

            return jsonString;
        }
        /// <summary>
        /// Returns a score from 0 to 1. After normalizing, it counts characters that are equal at
        /// the same index and divides by the longer length.
        /// </summary>
        public static double CompareStrings(string a, string b) 
        {
            // Normalizes both strings by uppercasing and removing spaces, hyphens and slashes, so
            // "AB-12" and "ab 12" compare as equal.
            a = a.ToUpper().Replace(" ","").Replace("-","").Replace("/","");
            b = b.ToUpper().Replace(" ","").Replace("-","").Replace("/","");

            // Equal strings score exactly 1; this also covers two strings that are empty after
            // normalizing, which would otherwise divide by zero.
            if (a == b) return 1;

            // Dividing by the longer length penalizes extra characters. For example, "AB12"
            // against "AB13" has 3 positional matches over length 4, which gives 0.75.
            double len = Math.Max(a.Length,b.Length);
            int num = Math.Min(a.Length, b.Length);
            int same = 0;
            for (int i = 0; i < num; i++) 
            {
                if (a[i] == b[i]) same++;
            }
            return (same/len);
        }
    }
}
