/*
 * Reads proxy settings from the registry, uses them to fetch plain HTTP responses, and turns
 * ipapi.co geolocation responses into a latitude/longitude pair or a TGeoLocationIP record. The
 * Windows Internet Settings proxy is checked first, then a custom proxy stored under the
 * application's own registry key. Each proxy server value is split at its first colon into host
 * and port. Each Get method throws on failure, while its Try counterpart catches the error and
 * returns false with empty or zeroed output. Parsing the full record succeeds only when all nine
 * expected JSON keys have been read.
 */
using GrapHelpUnit;
using linecalc6;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using static System.Net.WebRequest;
using static AdditionalClasses.StringExtentions;
using static CommonConstants.CommonConstantsUnit;

namespace CommonNet
{
    public class CommonNetUnit
    {
        /// <summary>
        /// Per-user Internet Settings key that holds the ProxyEnable and ProxyServer values.
        /// </summary>
        public static readonly string REG_KEY_PROXY_KEY = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";
        public static readonly string IP_GEOLOC_API_URL_JSON = "https://ipapi.co/json";
        public static readonly string IP_GEOLOC_API_URL_LATLON = "https://ipapi.co/latlong";
        /// <summary>
        /// Port returned whenever no port can be read from a proxy server value.
        /// </summary>
        public static readonly int NOT_DEFINED = 80;

        /// <summary>
        /// Returns true only when ProxyEnable equals 1. A missing key throws inside the try and
        /// yields false; a missing value converts to 0.
        /// </summary>
        public static bool IsProxyEnabled()
        {
            bool result = false;

            try {
                if (Convert.ToInt32(Registry.CurrentUser.OpenSubKey(REG_KEY_PROXY_KEY, false).GetValue("ProxyEnable")) == 1) {
                    result = true;
                }
            }
            catch (Exception) {
                result = false;
            }
            finally {
            }

            return result;
        }

        /// <summary>
        /// Returns the host part of ProxyServer. For "proxy.local:8080" the colon is at index 11,
        /// so pos is 12 and the first 11 characters, "proxy.local", are returned. Without a colon
        /// the result is empty. Registry errors are not caught here.
        /// </summary>
        public static string GetProxyServer()
        {
            string result = string.Empty;
            string bigString = string.Empty;
            int pos = 0;

            try {
                bigString = Convert.ToString(Registry.CurrentUser.OpenSubKey(REG_KEY_PROXY_KEY, false).GetValue("ProxyServer"));
                // pos is one-based, so 0 means no colon was found.
                pos = bigString.IndexOf(":") + 1;
                if (pos > 0) {
                    result = bigString.SafeSubstring(0, pos - 1);
                }
            }
            finally {
            }

            return result;
        }

        /// <summary>
        /// Returns the port part of ProxyServer. For "proxy.local:8080", pos is 12 and the 4
        /// characters from index 12, "8080", are converted. No colon, or text that isn't a number,
        /// returns NOT_DEFINED.
        /// </summary>
        public static int GetProxyPort()
        {
            int result = NOT_DEFINED;
            string bigString = string.Empty;
            int pos = 0;

            try {
                bigString = Convert.ToString(Registry.CurrentUser.OpenSubKey(REG_KEY_PROXY_KEY, false).GetValue("ProxyServer"));
                pos = bigString.IndexOf(":") + 1;
                if (pos > 0) {
                    try {
                        result = Convert.ToInt32(bigString.SafeSubstring(pos + 1 - 1, bigString.Length - pos));
                    }
                    catch (Exception) {
                        result = NOT_DEFINED;
                    }
                }
            }
            finally {
            }

            return result;
        }

        /// <summary>
        /// Reads ProxyEnable from the custom proxy key, defaulting to 0 when the value is absent.
        /// CreateSubKey opens both keys and creates any that are missing, so the first call leaves
        /// an empty key behind.
        /// </summary>
        public static bool IsCustomProxyEnabled()
        {
            bool result = false;
            RegistryKey initRegKey = null;

            result = false;

            try {
                initRegKey = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER).CreateSubKey(GrapHelpUnitUnit.CUSTOM_PROXY_KEY);
                if (initRegKey != null) {
                    if (Convert.ToInt32(initRegKey.GetValue("ProxyEnable", 0)) == 1) {
                        result = true;
                    }
                }
            }
            catch (Exception) {
                result = false;
            }
            finally {
                initRegKey = null;
            }

            return result;
        }

        /// <summary>
        /// Splits the host the same way as GetProxyServer, but from the custom key's ProxyServer
        /// value; that value defaults to empty, which gives an empty host.
        /// </summary>
        public static string GetCustomProxyServer()
        {
            string result = string.Empty;
            RegistryKey initRegKey = null;
            string bigString = string.Empty;
            int pos = 0;

            result = string.Empty;

            try {
                initRegKey = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER).CreateSubKey(GrapHelpUnitUnit.CUSTOM_PROXY_KEY);
                if (initRegKey != null) {
                    bigString = Convert.ToString(initRegKey.GetValue("ProxyServer", string.Empty));
                }

                pos = bigString.IndexOf(":") + 1;
                if (pos > 0) {
                    result = bigString.SafeSubstring(0, pos - 1);
                }
            }
            finally {
                initRegKey = null;
            }

            return result;
        }

        /// <summary>
        /// Splits the port the same way as GetProxyPort, but from the custom ProxyServer value; an
        /// empty value or one without a colon returns NOT_DEFINED.
        /// </summary>
        public static int GetCustomProxyPort()
        {
            int result = NOT_DEFINED;
            RegistryKey initRegKey = null;
            string bigString = string.Empty;
            int pos = 0;

            try {
                initRegKey = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER).CreateSubKey(GrapHelpUnitUnit.CUSTOM_PROXY_KEY);
                if (initRegKey != null) {
                    bigString = Convert.ToString(initRegKey.GetValue("ProxyServer", string.Empty));
                }

                pos = bigString.IndexOf(":") + 1;
                if (pos > 0) {
                    try {
                        result = Convert.ToInt32(bigString.SafeSubstring(pos + 1 - 1, bigString.Length - pos));
                    }
                    catch (Exception) {
                        result = NOT_DEFINED;
                    }
                }
            }
            finally {
                initRegKey = null;
            }

            return result;
        }

        /// <summary>
        /// Downloads the response body as text. It goes through the system proxy if that is
        /// enabled, otherwise through the custom proxy if that is enabled, otherwise through a
        /// WebProxy with no host set. Any request or read error propagates to the caller.
        /// </summary>
        public static string GetSimpleHTTPResponse (
            string aURL
        )
        {
            string result = string.Empty;
            System.Net.WebRequest request = Create(aURL);
            WebProxy proxy = new WebProxy();

            try {
                if (IsProxyEnabled()) {
                    proxy = new WebProxy(GetProxyServer(), GetProxyPort());
                }
                else if (IsCustomProxyEnabled()) {
                    proxy = new WebProxy(GetCustomProxyServer(), GetCustomProxyPort());
                }

                request.Proxy = proxy;
                WebResponse response = request.GetResponse();
                Stream stm = response.GetResponseStream();
                StreamReader sr = new StreamReader(stm);
                char[] cArray = new char[256];
                // Reads 256-character chunks until Read returns 0, appending each chunk to the
                // text.
                int Size = sr.Read(cArray, 0, 256);
                string tempStr = string.Empty;

                while (Size > 0) {
                    tempStr += new string(cArray, 0, Size);
                    Size = sr.Read(cArray, 0, 256);
                }

                stm.Close();
                sr.Close();
                response.Close();

                result = tempStr;
            }
            finally {
                request = null;
            }

            return result;
        }

        /// <summary>
        /// Catches any exception from GetSimpleHTTPResponse and reports it as false with an empty
        /// string; a true result does not mean the body is non-empty.
        /// </summary>
        public static bool TryGetSimpleHTTPResponse (
            string aURL,
            out string aResponseStr
        )
        {
            bool result = false;
            aResponseStr = string.Empty;

            aResponseStr = string.Empty;
            result = true;

            try {
                aResponseStr = GetSimpleHTTPResponse(aURL);
            }
            catch (Exception) {
                aResponseStr = string.Empty;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns the raw JSON body; errors propagate to the caller.
        /// </summary>
        public static string GetGeoLocationJSON()
        {
            string webResult = string.Empty;

            return GetSimpleHTTPResponse(IP_GEOLOC_API_URL_JSON);
        }

        public static bool TryGetGeoLocationJSON (
            out string aJSONStr
        )
        {
            aJSONStr = string.Empty;

            return TryGetSimpleHTTPResponse(IP_GEOLOC_API_URL_JSON, out aJSONStr);
        }

        /// <summary>
        /// Expects a body such as "52.52,13.41", split on spaces and commas into exactly two
        /// numbers parsed with the invariant culture. "52.52, 13.41" splits into three parts, one
        /// of them empty, and is rejected. An empty body, a wrong part count or a number that won't
        /// parse all throw.
        /// </summary>
        public static SIM_LatLon GetGeoLocationLatLon()
        {
            SIM_LatLon result;
            result = new SIM_LatLon();
            string webResult = string.Empty;
            string[] latLonArray = null;

            webResult = GetSimpleHTTPResponse(IP_GEOLOC_API_URL_LATLON);

            if (webResult == string.Empty)
            {
                throw new Exception("Failed to get lat/long response from geolocation API.");
            }

            latLonArray = webResult.Split(" ,".ToCharArray());

            if (latLonArray.Length == 2)
            {
                try
                {
                    result.Latitude = double.Parse(latLonArray[0], NumberStyles.Float, CultureInfo.InvariantCulture);
                    result.Longitude = double.Parse(latLonArray[1], NumberStyles.Float, CultureInfo.InvariantCulture);
                }
                catch (Exception E) {
                    // Keeps the parse error as the inner exception and includes the raw response
                    // in the message.
                    throw new Exception("Failed to get proper lat/long response from geolocation API. Response: " + webResult, E);
                }
            }
            else
            {
                throw new Exception("Failed to get proper lat/long response from geolocation API. Response: " + webResult);
            }

            return result;
        }

        /// <summary>
        /// Returns false instead of throwing when the lookup fails, with both coordinates set to 0.
        /// </summary>
        public static bool TryGetGeoLocationLatLon (
            out SIM_LatLon aLatLon
        )
        {
            bool result = false;
            aLatLon = new SIM_LatLon();

            try {
                aLatLon = GetGeoLocationLatLon();
                result = true;
            }
            catch (Exception) {
                aLatLon.Latitude = 0;
                aLatLon.Longitude = 0;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Throws when the body is not JSON, lacks any of the nine required keys, or has a
        /// coordinate that can't be converted.
        /// </summary>
        public static TGeoLocationIP GetGeoLocation()
        {
            TGeoLocationIP result;
            result = new TGeoLocationIP();
            string webResult = string.Empty;

            webResult = GetSimpleHTTPResponse(IP_GEOLOC_API_URL_JSON);

            if (!TryParseGeoLocationJSON(webResult, out result))
            {
                throw new Exception("Failed to get proper json response from geolocation API.");
            }

            return result;
        }

        /// <summary>
        /// Returns false if the request fails or parsing fails; after a failed parse, aGeoLocation
        /// may hold only some of the fields.
        /// </summary>
        public static bool TryGetGeoLocation (
            out TGeoLocationIP aGeoLocation
        )
        {
            bool result = false;
            aGeoLocation = new TGeoLocationIP();
            string webResult = string.Empty;

            if (TryGetGeoLocationJSON(out webResult))
            {
                result = TryParseGeoLocationJSON(webResult, out aGeoLocation);
            }

            return result;
        }

        /// <summary>
        /// Each member's value is the index of its key in JSONKeyNames inside
        /// TryParseGeoLocationJSON, so the enum and the array must stay in the same order.
        /// </summary>
        private enum TryParseGeoLocationJSON_TPairNameEnum
        {
            pnIP = 0
            , pnCity = 1
            , pnRegion = 2
            , pnRegionCode = 3
            , pnCountry = 4
            , pnContinentCode = 5
            , pnPostal = 6
            , pnLatitude = 7
            , pnLongitude = 8
        }

        public static bool TryParseGeoLocationJSON (
            string aJSONStr
            , out TGeoLocationIP aGeoLocation
        )
        {
            bool result = false;
            aGeoLocation = new TGeoLocationIP();
            // The country is read from the "country_name" key.
            string[] JSONKeyNames = new string[] {
                "ip"
                , "city"
                , "region"
                , "region_code"
                , "country_name"
                , "continent_code"
                , "postal"
                , "latitude"
                , "longitude"
            };

            int JSONKeyNamesCount = JSONKeyNames.Length;

            string JSONStr = string.Empty;
            JObject JSONData;
            IEnumerator <KeyValuePair <string, JToken>> JSONEnumerator;
            KeyValuePair <string, JToken> JSONPair;
            string JSONKeyName = string.Empty;
            // Counts recognised keys; success needs all nine.
            int KeyReadCount = 0;

            JSONData = null;
            result = false;
            JSONStr = aJSONStr;

            try {
                JSONData = JObject.Parse(JSONStr);

                if (JSONData != null) {
                    KeyReadCount = 0;

                    JSONEnumerator = JSONData.GetEnumerator();
                    // Walks the top-level properties in document order and stops once nine
                    // recognised keys have been read; keys it doesn't know are skipped without
                    // being counted.
                    while (JSONEnumerator.MoveNext() && KeyReadCount < JSONKeyNamesCount)
                    {
                        JSONPair = JSONEnumerator.Current;
                        JSONKeyName = JSONPair.Key;

                        if (JSONKeyName == JSONKeyNames[(int)TryParseGeoLocationJSON_TPairNameEnum.pnIP])
                        {
                            aGeoLocation.IP = JSONPair.Value.Value<string>();
                            KeyReadCount += 1;
                        }
                        else if (JSONKeyName == JSONKeyNames[(int)TryParseGeoLocationJSON_TPairNameEnum.pnCity])
                        {
                            aGeoLocation.City = JSONPair.Value.Value<string>();
                            KeyReadCount += 1;
                        }
                        else if (JSONKeyName == JSONKeyNames[(int)TryParseGeoLocationJSON_TPairNameEnum.pnRegion])
                        {
                            aGeoLocation.Region = JSONPair.Value.Value<string>();
                            KeyReadCount += 1;
                        }
                        else if (JSONKeyName == JSONKeyNames[(int)TryParseGeoLocationJSON_TPairNameEnum.pnRegionCode])
                        {
                            aGeoLocation.RegionCode = JSONPair.Value.Value<string>();
                            KeyReadCount += 1;
                        }
                        else if (JSONKeyName == JSONKeyNames[(int)TryParseGeoLocationJSON_TPairNameEnum.pnCountry])
                        {
                            aGeoLocation.Country = JSONPair.Value.Value<string>();
                            KeyReadCount += 1;
                        }
                        else if (JSONKeyName == JSONKeyNames[(int)TryParseGeoLocationJSON_TPairNameEnum.pnContinentCode])
                        {
                            aGeoLocation.ContinentCode = JSONPair.Value.Value<string>();
                            KeyReadCount += 1;
                        }
                        else if (JSONKeyName == JSONKeyNames[(int)TryParseGeoLocationJSON_TPairNameEnum.pnPostal])
                        {
                            aGeoLocation.Postal = JSONPair.Value.Value<string>();
                            KeyReadCount += 1;
                        }
                        else if (JSONKeyName == JSONKeyNames[(int)TryParseGeoLocationJSON_TPairNameEnum.pnLatitude])
                        {
                            // A latitude that can't be converted is skipped without being counted,
                            // so the result becomes false. A JSON null converts to 0 and still
                            // counts.
                            try
                            {
                                aGeoLocation.Latitude = Convert.ToDouble( JSONPair.Value.Value<string>()
                                                                        , CultureInfo.InvariantCulture);
                                KeyReadCount += 1;
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else if (JSONKeyName == JSONKeyNames[(int)TryParseGeoLocationJSON_TPairNameEnum.pnLongitude])
                        {
                            // Unlike latitude, a longitude that fails to convert escapes to the
                            // outer catch, which returns false straight away.
                            aGeoLocation.Longitude = Convert.ToDouble(JSONPair.Value.Value<string>()
                                                                    , CultureInfo.InvariantCulture);
                            KeyReadCount += 1;
                        }
                    }

                    result = (KeyReadCount >= JSONKeyNamesCount);
                }
            }
            catch (Exception) {
                // Text that isn't a JSON object, including an empty string, ends up here with
                // false.
                result = false;
            }
            finally {
                if (JSONData != null) {
                    JSONData = null;
                }
            }

            return result;
        }
    }
}
