/*
 * Fetches a text body over HTTP through the proxy chosen in the current session's user settings.
 * It uses that body to locate the machine, either as a plain latitude and longitude pair or as a
 * JSON record parsed into TGeoLocationIP. The Get methods throw on a network, empty or malformed
 * response, while the Try methods return false with an empty or default output instead. The
 * geolocation calls all end in GetSimpleHTTPResponse, and the JSON path then hands the body to
 * TryParseGeoLocationJSON.
 */
using Newtonsoft.Json.Linq;
using SynchroStudioCore.Common.SupportClasses;
using System;
using CommonNet;
using System.Globalization;
using System.IO;
using System.Net;

namespace SynchroStudio.Common.SupportClasses
{
    public class CommonNetUnit
    {
        #region "  Member Variables  "

		/// <summary>
		/// The base address comes from the SYNCHRO_GEOLOC_URL environment variable, falling back to
		/// a local loopback service. Both fields are fixed when the class is first used, so
		/// changing the variable afterwards has no effect.
		/// </summary>
		public static readonly string IP_GEOLOC_API_URL_JSON = (Environment.GetEnvironmentVariable("SYNCHRO_GEOLOC_URL") ?? "http://127.0.0.1:10090") + "/json";
		public static readonly string IP_GEOLOC_API_URL_LATLON = (Environment.GetEnvironmentVariable("SYNCHRO_GEOLOC_URL") ?? "http://127.0.0.1:10090") + "/latlong";
		#endregion "Member Variables"

        #region "  Methods  "
        public static String GetSimpleHTTPResponse(String aURL)
        {
            string String1 = String.Empty;
			WebRequest webRequest_Renamed = WebRequest.Create(aURL);
			// When neither proxy setting is on, the request still gets this address-less WebProxy,
			// which replaces the request's default proxy.
			WebProxy webProxy1 = new WebProxy();
            try
            {
                // The standard proxy setting is checked first, so it wins when both it and the
                // custom proxy are enabled.
                if (SynchroDesktopSession.ProjectModel.UserSettings.IsProxyEnabled()) {
					webProxy1 = new WebProxy(SynchroDesktopSession.ProjectModel.UserSettings.GetProxyServer(), SynchroDesktopSession.ProjectModel.UserSettings.GetProxyPort());
				} else if (SynchroDesktopSession.ProjectModel.UserSettings.IsCustomProxyEnabled()) {
					webProxy1 = new WebProxy(SynchroDesktopSession.ProjectModel.UserSettings.GetCustomProxyServer(), SynchroDesktopSession.ProjectModel.UserSettings.GetCustomProxyPort());
				}

                webRequest_Renamed.Proxy = webProxy1;
				// For HTTP, an error status makes GetResponse throw WebException, which reaches
				// the caller unchanged; the finally below only drops the request reference.
				WebResponse webResponse1 = webRequest_Renamed.GetResponse();
                Stream stream1 = webResponse1.GetResponseStream();

                StreamReader sr = new StreamReader(stream1);

                char[] readData = new char[256];
                // Reads 256 characters at a time until Read returns 0 at end of stream; e.g. a
                // 600-character body arrives as 256, 256 and 88.
                int count = sr.Read(readData, 0, 256);

                String data = String.Empty;

                while (count > 0)
                {
                    data += new String(readData, 0, count);
                    count = sr.Read(readData, 0, 256);
                }

				stream1.Close();
				sr.Close();
				webResponse1.Close();
                String1 = data;
            }
            finally
            {
				webRequest_Renamed = null;
            }

            return String1;
        }

        public static bool TryGetSimpleHTTPResponse(String aURL, out String aResponseStr)
        {
            bool rStatus = false;
            // Any exception from the request or the read, including an HTTP error status, yields
            // false and an empty string. A successful empty body yields true with an empty string.
            aResponseStr = String.Empty;

            aResponseStr = String.Empty;
            rStatus = true;
            try
            {
                aResponseStr = GetSimpleHTTPResponse(aURL);
            }
            catch (System.Exception)
            {
                aResponseStr = String.Empty;
                rStatus = false;
            }

            return rStatus;
        }

        public static String GetGeoLocationJSON()
        {
            string rResponseBody = String.Empty;
            // Throws whatever GetSimpleHTTPResponse throws; the body is returned without checking
            // that it is JSON.
            return GetSimpleHTTPResponse(IP_GEOLOC_API_URL_JSON);
        }

        public static bool TryGetGeoLocationJSON(out String aJSONStr)
        {
            aJSONStr = String.Empty;
            return TryGetSimpleHTTPResponse(IP_GEOLOC_API_URL_JSON, out aJSONStr);
        }

        public static LatLon GetGeoLocationLatLon()
        {
            LatLon rLatLon = default(LatLon);
            string tmpResponse = String.Empty;
            string[] tmpSplit = null;

            tmpResponse = GetSimpleHTTPResponse(IP_GEOLOC_API_URL_LATLON);
            // An empty body is rejected before splitting so that it gets its own failure message.
            if (tmpResponse == String.Empty)
            {
                throw new System.Exception("Failed to get lat/long response from geolocation API.");
            }
            // Splits on spaces and commas and requires exactly two parts. 51.5,-0.12 parses, but
            // 51.5, -0.12 yields three parts, with an empty one between the comma and the space,
            // and throws.
            tmpSplit = tmpResponse.Split(" ,".ToCharArray());
            if (tmpSplit.Length == 2)
            {
                try {
                    // NumberStyles.Float with the invariant culture accepts a dot decimal, a sign,
                    // an exponent and surrounding whitespace, so a trailing newline after the
                    // longitude still parses.
                    rLatLon.Latitude = Double.Parse(tmpSplit[0], NumberStyles.Float, CultureInfo.InvariantCulture);
                    rLatLon.Longitude = Double.Parse(tmpSplit[1], NumberStyles.Float, CultureInfo.InvariantCulture);
                }
                catch (System.Exception e)
                {
                    throw new System.Exception("Failed to get proper lat/long response from geolocation API. Response: " + tmpResponse, e);
                }
            }
            else
            {
                throw new System.Exception("Failed to get proper lat/long response from geolocation API. Response: " + tmpResponse);
            }

            return rLatLon;
        }

        public static bool TryGetGeoLocationLatLon(out LatLon aLatLon)
        {
            bool rStatus = false;
            aLatLon = default(LatLon);

            try {
                aLatLon = GetGeoLocationLatLon();
                rStatus = true;
            }
            catch (System.Exception)
            {
                // On any failure the output is reset to 0,0, so callers must check the return
                // value rather than the coordinates.
                aLatLon.Latitude = 0;
                aLatLon.Longitude = 0;
                rStatus = false;
            }
            return rStatus;
        }

        public static TGeoLocationIP GetGeoLocation()
        {
            TGeoLocationIP rGeoLocation = default(TGeoLocationIP);
            string rResponseBody = String.Empty;

            rResponseBody = GetGeoLocationJSON();

            // A network failure throws from GetGeoLocationJSON before parsing starts; a body that
            // parses but lacks a field throws the generic message below.
            bool parsedOK = TryParseGeoLocationJSON(rResponseBody, out rGeoLocation);
            if (!parsedOK)
            {
                throw new System.Exception("Failed to get proper json response from geolocation API.");
            }
            return rGeoLocation;
        }

        public static bool TryGetGeoLocation(out TGeoLocationIP aGeoLocation)
        {
            bool rStatus = false;
            aGeoLocation = default(TGeoLocationIP);
            string rResponseBody = String.Empty;

            // Both steps must succeed; parsing runs only when the fetch returned true.
            rStatus = TryGetGeoLocationJSON(out rResponseBody);
            if (rStatus)
            {
                rStatus = TryParseGeoLocationJSON(rResponseBody, out aGeoLocation);
            }

            return rStatus;
        }

        public static bool TryParseGeoLocationJSON(string aJSONStr, out TGeoLocationIP aGeoLocation)
        {
            bool rStatus = false;
            aGeoLocation = default(TGeoLocationIP);

            // Success requires all nine keys, and the counter i counts the recognised ones. For
            // example, a response missing postal ends with i = 8 and returns false, while the
            // other fields stay filled.
            string[] tmpKeyNames = { "ip", "city", "region", "region_code", "country_name", "continent_code", "postal", "latitude", "longitude" };
            int tmpKeyCount = tmpKeyNames.Length;
            string result = string.Empty;
            result = aJSONStr;

            Newtonsoft.Json.Linq.JObject tmpJSONObj = null;
            rStatus = false;
            try
            {
                // JObject.Parse throws for empty text or for a non-object root such as an array,
                // and the catch below turns that into false.
                tmpJSONObj = Newtonsoft.Json.Linq.JObject.Parse(result);
                if (tmpJSONObj != null)
                {
                    int i = 0;
                    foreach (var item in tmpJSONObj)
                    {
                        // Scanning stops once nine matches are counted; unknown keys are skipped
                        // without counting.
                        if (i >= tmpKeyCount) { break; }
                        string keyName = item.Key;
                        if (keyName == tmpKeyNames[0])
                        {
                            aGeoLocation.IP = item.Value.Value<string>();
                            i++;
                        }
                        else if (keyName == tmpKeyNames[1])
                        {
                            aGeoLocation.City = item.Value.Value<string>();
                            i++;
                        }
                        else if (keyName == tmpKeyNames[2])
                        {
                            aGeoLocation.Region = item.Value.Value<string>();
                            i++;
                        }
                        else if (keyName == tmpKeyNames[3])
                        {
                            aGeoLocation.RegionCode = item.Value.Value<string>();
                            i++;
                        }
                        else if (keyName == tmpKeyNames[4])
                        {
                            aGeoLocation.Country = item.Value.Value<string>();
                            i++;
                        }
                        else if (keyName == tmpKeyNames[5])
                        {
                            aGeoLocation.ContinentCode = item.Value.Value<string>();
                            i++;
                        }
                        else if (keyName == tmpKeyNames[6])
                        {
                            aGeoLocation.Postal = item.Value.Value<string>();
                            i++;
                        }
                        else if (keyName == tmpKeyNames[7])
                        {
                            try
                            {
								// A latitude that cannot be converted is swallowed and not
								// counted, so the whole parse fails at the count check. A bad
								// longitude instead throws to the outer catch, with the same false
								// result.
								aGeoLocation.Latitude = Convert.ToDouble(item.Value.Value<string>(), System.Globalization.CultureInfo.InvariantCulture);

								i++;
                            }
                            catch (System.Exception){}
                        }
                        else if (keyName == tmpKeyNames[8])
                        {
							aGeoLocation.Longitude = Convert.ToDouble(item.Value.Value<string>(), System.Globalization.CultureInfo.InvariantCulture);
							i++;
                        }
                    }
                    rStatus = i >= tmpKeyCount;
                }
            }
            catch (System.Exception)
            {
                rStatus = false;
            }
            finally
            {
                if (tmpJSONObj != null)
                {
                    tmpJSONObj = null;
                }
            }

            return rStatus;
        }
        #endregion "Methods"
    }
}
