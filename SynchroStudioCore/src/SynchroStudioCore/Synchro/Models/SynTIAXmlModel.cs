/*
 * Moves a project's TIA data between the TIA database tables and an XML string, in both
 * directions. ImportTIA parses the XML and walks its sections in a fixed order, passing each
 * numbered record to a nested reader that inserts it through DatabaseTIA. Two dictionaries map the
 * file's development and route IDs to the IDs the database assigns, so later sections can point at
 * the newly inserted rows. ExportTIAXML runs one DatabaseTIA query per section for the current
 * TIAID and writes the rows as numbered elements after a leading count element, in the same
 * section order the importer reads. FindNewID is the lookup that lets imported records follow
 * those remapped IDs.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Globalization;
using System.Collections.Generic;

using Microsoft.Data.Sqlite;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Synchro.DataModels.TIA.Structs;

namespace SynchroStudioCore.Synchro.Models
{
	/// <summary>
	/// Has only static members; all import state lives in locals of ImportTIA that its nested
	/// functions capture, so each call starts with empty ID maps and no state is shared between
	/// calls.
	/// </summary>
	public class SynTIAXmlModel
	{
		/// <summary>
		/// Turns a dynamic variant into text. The argument must expose a VarIsNUll member, which is
		/// resolved at run time; a null variant yields an empty string instead of whatever
		/// Convert.ToString would produce. An argument without that member fails with a runtime
		/// binder exception, not at compile time.
		/// </summary>
		public static string OleVarToString(dynamic inp)
		{
			string strOleVarToString = string.Empty;
			if (!inp.VarIsNUll)
			{
				strOleVarToString = Convert.ToString(inp);
			}
			else
			{
				strOleVarToString = string.Empty;
			}
			return strOleVarToString;
		}
		/// <summary>
		/// Translates an ID read from the file into the ID the database assigned during this
		/// import. With MyList holding {"7": 42}, an OldID of "7" returns 42. An OldID of "9" has
		/// no entry and comes back as the number 9 itself, so references to records not remapped in
		/// this run keep their file value. Keys are matched as exact strings, so "07" does not find
		/// "7". An unmapped OldID that is not numeric throws FormatException from Convert.ToInt64.
		/// </summary>
		public static long FindNewID(string OldID, IDictionary<string, long> MyList)
		{
			long ReturnVal = 0;

			// On a miss, TryGetValue sets ReturnVal to 0, but that 0 is never returned; control
			// falls through to parsing OldID itself.
			if (MyList.TryGetValue(OldID, out ReturnVal))
			{
				return ReturnVal;
			}
			return Convert.ToInt64(OldID);
		}

		/// <summary>
		/// Reads a TIA XML string in the layout ExportTIAXML writes, or an older one, into the
		/// tables keyed by DatabaseTIA.TIAID. The nested readers are local functions that capture
		/// synchroProjectModel, devList and rteList, and they are called only from the section
		/// loops further down. Developments must be read before any section that remaps DevID, and
		/// routing before any section that remaps RouteID, which is why the loops run in the order
		/// they do.
		/// </summary>
		public static void ImportTIA(SynchroProjectModel synchroProjectModel, string aXML)
		{
			XmlNode xNode = null;
			XmlNode xDevNode = null;
			XmlNode xTDevNode = null;
			XmlNode xTManNode = null;
			XmlNode xOriginNode = null;
			XmlNode xDrvwyNode = null;
			XmlNode xFutScNode = null;
			XmlNode xRouteVolNode = null;
			XmlNode xInitVolNode = null;
			XmlNode xPassByVolNode = null;

			int DevCtr = 0;
			int NumDev = 0;
			int AltCtr = 0;
			int NumAlt = 0;
			int OCtr = 0;
			int NumO = 0;
			int DCtr = 0;
			int NumD = 0;
			int RCtr = 0;
			int NumR = 0;
			int TCtr = 0;
			int NumT = 0;
			int FCtr = 0;
			int NumF = 0;
			int VCtr = 0;
			int NumV = 0;
			// Becomes true after the first reader that returns false. From then on, every
			// remaining record in the guarded sections is skipped, though the loops still run to
			// their end. Route paths and route volumes never consult it.
			bool ErrVal;
			string sOut = string.Empty;
			string QRY = string.Empty;
			string ScenID1 = string.Empty;
			string TSID = string.Empty;
			string ActionText = string.Empty;
			// Maps each development ID as written in the file (string key) to the ID returned by
			// SaveDev. ReadDevFromXML fills it, and every later section reads it through
			// FindNewID.
			Dictionary<string, long> devList = new Dictionary<string, long>();
			// Maps file route IDs to the IDs returned by InsXMLRoutes. ReadRoutingFromXML fills
			// it, so any route lookup made before the Routing section finds nothing and falls back
			// to the file value.
			Dictionary<string, long> rteList = new Dictionary<string, long>();

			ErrVal = false;

			// Reads element Development{n} into a TDevelopment, stamps it with the current TIAID
			// rather than any TIA ID in the file, saves it, and records the old-to-new ID pair in
			// devList. A missing child element makes SelectSingleNode return null, so .InnerText
			// throws. That error, like any other here, goes to CommonExceptions as critical rather
			// than to the warning log the other readers use.
			bool ReadDevFromXML(int ReadDevFromXML_DevCtr, XmlNode Node)
			{
				bool ReturnVal = false;
				TDevelopment TDev;
				TDev = new TDevelopment();
				long OldDev = 0;
				long NewDev = 0;
				string ResultStr = string.Empty;

				ReturnVal = true;
				// Items are addressed by name, not by position: counter 3 selects the child named
				// Development3. If the file skips or renumbers items, SelectSingleNode returns
				// null and the record fails.
				XmlNode xDevItemNode = Node.SelectSingleNode("Development" + Convert.ToString(ReadDevFromXML_DevCtr));

				try
				{
					TDev.ID = Convert.ToInt32(xDevItemNode.SelectSingleNode("DevID").InnerText);
					TDev.TIA_ID = synchroProjectModel.DatabaseTIA.TIAID;
					TDev.Name = xDevItemNode.SelectSingleNode("Name").InnerText;
					TDev.Desc = xDevItemNode.SelectSingleNode("Desc").InnerText;
					TDev.Owner = xDevItemNode.SelectSingleNode("Owner").InnerText;
					TDev.Designer = xDevItemNode.SelectSingleNode("Designer").InnerText;
					TDev.Engineer = xDevItemNode.SelectSingleNode("Engineer").InnerText;
					TDev.Builder = xDevItemNode.SelectSingleNode("Builder").InnerText;
					TDev.Analyst = xDevItemNode.SelectSingleNode("Analyst").InnerText;
					// Dates are parsed with the invariant culture, so the same text reads
					// identically under any machine locale; text the invariant culture cannot
					// parse throws FormatException into the catch.
					TDev.ODate = Convert.ToDateTime(xDevItemNode.SelectSingleNode("OpenDate").InnerText, CultureInfo.InvariantCulture);
					TDev.ADate = Convert.ToDateTime(xDevItemNode.SelectSingleNode("AnalysisDate").InnerText, CultureInfo.InvariantCulture);
					TDev.P1.x = Convert.ToInt32(xDevItemNode.SelectSingleNode("P1_X").InnerText);
					TDev.P1.y = Convert.ToInt32(xDevItemNode.SelectSingleNode("P1_Y").InnerText);
					TDev.P2.x = Convert.ToInt32(xDevItemNode.SelectSingleNode("P2_X").InnerText);
					TDev.P2.y = Convert.ToInt32(xDevItemNode.SelectSingleNode("P2_Y").InnerText);
					// Convert.ToBoolean accepts True or False in any letter case, which is what
					// the exporter's bool.ToString writes; text such as 1 or 0 throws instead.
					TDev.Include = Convert.ToBoolean(xDevItemNode.SelectSingleNode("Include").InnerText);
					TDev.RouteTime = Convert.ToBoolean(xDevItemNode.SelectSingleNode("RouteTime").InnerText);
					TDev.TGFileName = xDevItemNode.SelectSingleNode("TGFilename").InnerText;
					// The pass-by flag may appear as PassBy or as TIAData_PassBy, the name the
					// exporter writes. PassBy wins when both exist. If neither is present,
					// ndTmpNode stays null and the next line throws.
					XmlNode ndTmpNode = xDevItemNode.SelectSingleNode("PassBy");
					if (ndTmpNode == null)
					{
						ndTmpNode = xDevItemNode.SelectSingleNode("TIAData_PassBy");
					}
					TDev.PassBy = Convert.ToBoolean(ndTmpNode.InnerText);

					// SaveDev returns the ID the database gives this development. Later sections
					// must reference that value, not TDev.ID.
					NewDev = synchroProjectModel.DatabaseTIA.DatabaseTIADev.SaveDev(TDev, ref ResultStr);

					OldDev = TDev.ID;
					// The key is the parsed ID turned back into text, while later lookups use the
					// raw InnerText. A file DevID of "007" is stored as "7", and a later "007"
					// reference misses and falls back to 7. A second development with the same
					// file ID makes Add throw ArgumentException.
					devList.Add(Convert.ToString(OldDev), NewDev);
				}
				catch (Exception ex)
				{
					CommonExceptions.PrepareAndRaiseException(synchroProjectModel, ex.Message, "ReadProjectFromXML.ReadDevFromXML", TExceptionLevel.elCritical, "Main");
				}

				return ReturnVal;
			}
			// Reads ManualTG{n}, remaps its DevID through devList, and inserts the ten volume
			// figures with InsManualTG. Any failure returns false and logs one out-dated file
			// warning, which makes ErrVal stop every later guarded section.
			bool ReadManualTGFromXML(int ReadManualTGFromXML_AltCtr, int ReadManualTGFromXML_NumAlt, XmlNode Node)
			{
				bool ReturnVal = false;
				long DevID = 0;
				int EnterVol = 0;
				int ExitVol = 0;
				int TotalVol = 0;
				int PBEnter = 0;
				int PBExit = 0;
				int PBTotal = 0;
				int TripEnter = 0;
				int TripExit = 0;
				int TotalVehs = 0;

				string debugString = string.Empty;

				ReturnVal = true;
				try
				{
					XmlNode xManualNode = Node.SelectSingleNode("ManualTG" + Convert.ToString(ReadManualTGFromXML_AltCtr));
					DevID = FindNewID(xManualNode.SelectSingleNode("DevID").InnerText, devList);
					EnterVol = Convert.ToInt32(xManualNode.SelectSingleNode("InputEnter").InnerText);
					ExitVol = Convert.ToInt32(xManualNode.SelectSingleNode("InputExit").InnerText);
					TotalVol = Convert.ToInt32(xManualNode.SelectSingleNode("InputTotal").InnerText);
					PBEnter = Convert.ToInt32(xManualNode.SelectSingleNode("PassByEnter").InnerText);
					PBExit = Convert.ToInt32(xManualNode.SelectSingleNode("PassByExit").InnerText);
					PBTotal = Convert.ToInt32(xManualNode.SelectSingleNode("PassByVol").InnerText);
					TripEnter = Convert.ToInt32(xManualNode.SelectSingleNode("TotalEnterVol").InnerText);
					TripExit = Convert.ToInt32(xManualNode.SelectSingleNode("TotalExitVol").InnerText);
					TotalVehs = Convert.ToInt32(xManualNode.SelectSingleNode("TotalVol").InnerText);

					// InsManualTG signals failure with -1 rather than by throwing. Raising an
					// exception here sends that case to the same catch as parse errors and missing
					// elements.
					if (synchroProjectModel.DatabaseTIA.InsManualTG(DevID, EnterVol, ExitVol, TotalVol,
									PBEnter, PBExit, PBTotal, TripEnter, TripExit, TotalVehs) == -1)
					{
						throw new Exception("Error inserting Manual Trip Gen record into the database.");
					}
				}
				catch
				{
					ReturnVal = false;
					synchroProjectModel.ErrorLog.AddError("Warning", "Out-dated file used in file load - Manual Trip Gen");
				}
				return ReturnVal;
			}
			// Reads Origin{n} and inserts it with DoAddOrigin. Only DevID is remapped; OriginID
			// and NodeID go in as the file has them, which matches the routing and trip readers
			// passing the file's OriginID straight through.
			bool ReadOriginFromXML(int ReadOriginFromXML_OCtr, XmlNode Node)
			{
				bool ReturnVal = false;
				long OID = 0;
				long DevID = 0;
				long NodeID = 0;
				string ODesc = string.Empty;
				int OVol = 0;
				string debugString = string.Empty;

				ReturnVal = true;
				try
				{
					XmlNode xOriginItemNode = Node.SelectSingleNode("Origin" + Convert.ToString(ReadOriginFromXML_OCtr));
					OID = Convert.ToInt32(xOriginItemNode.SelectSingleNode("OriginID").InnerText);
					string tempString = xOriginItemNode.SelectSingleNode("DevID").InnerText;
					// This result is overwritten on the next line, but the parse still runs. Text
					// that is not an integer, or that lies outside Int32 range, throws here before
					// FindNewID could accept it as a long.
					DevID = Convert.ToInt32(tempString);
					DevID = FindNewID(tempString, devList);
					NodeID = Convert.ToInt32(xOriginItemNode.SelectSingleNode("NodeID").InnerText);
					ODesc = xOriginItemNode.SelectSingleNode("OriginDesc").InnerText;
					OVol = Convert.ToInt32(xOriginItemNode.SelectSingleNode("OriginVol").InnerText);

					if (synchroProjectModel.DatabaseTIA.DoAddOrigin(OID, DevID, NodeID, ODesc, OVol) == -1)
					{
						throw new Exception("Error inserting origin record into the database");
					}

				}
				catch
				{
					ReturnVal = false;
					synchroProjectModel.ErrorLog.AddError("Warning", "Out-dated file used in file load - Origins");
				}
				return ReturnVal;
			}
			// Reads Driveway{n} and inserts it with DoAddDriveway, remapping only DevID.
			// DrivewayID and NodeID are used exactly as the file gives them.
			bool ReadDrivewayFromXML(int ReadDrivewayFromXML_DCtr, XmlNode Node)
			{
				bool ReturnVal = false;
				long DID = 0;
				long DevID = 0;
				long NodeID = 0;
				string DDesc = string.Empty;
				string Approach = string.Empty;
				string debugString = string.Empty;
				XmlNode xDrivewayNode = null;

				ReturnVal = true;
				try
				{
					xDrivewayNode = Node.SelectSingleNode("Driveway" + Convert.ToString(ReadDrivewayFromXML_DCtr));
					DID = Convert.ToInt32(xDrivewayNode.SelectSingleNode("DrivewayID").InnerText);
					string tempString = xDrivewayNode.SelectSingleNode("DevID").InnerText;
					DevID = Convert.ToInt32(tempString);
					DevID = FindNewID(tempString, devList);
					NodeID = Convert.ToInt32(xDrivewayNode.SelectSingleNode("NodeID").InnerText);
					DDesc = xDrivewayNode.SelectSingleNode("DrivewayDesc").InnerText;
					// Approach is optional. When the element is absent the value stays an empty
					// string, and the record is still inserted.
					if (xDrivewayNode.SelectSingleNode("Approach") != null)
					{
						Approach = xDrivewayNode.SelectSingleNode("Approach").InnerText;
					}

					if (synchroProjectModel.DatabaseTIA.DoAddDriveway(DID, DevID, NodeID, DDesc, Approach) == -1)
					{
						throw new Exception("Error inserting driveway record into the database.");
					}
				}
				catch
				{
					ReturnVal = false;
					synchroProjectModel.ErrorLog.AddError("Warning", "Out-dated file used in file load - Driveways");
				}

				return ReturnVal;
			}
			// Reads Route{n}, inserts it with InsXMLRoutes, and stores the pair of the file's
			// RouteID and the new ID in rteList. OriginID and DrivewayID are passed through
			// unmapped, consistent with how origins and driveways were inserted.
			bool ReadRoutingFromXML(int ReadRoutingFromXML_RCtr, XmlNode Node)
			{
				bool ReturnVal = false;
				long OriginID = 0;
				long DrivewayID = 0;
				long DevID = 0;
				long VolNodeID = 0;
				long PBNodeID = 0;
				long LastRouteId = 0;
				long ThisRouteId = 0;
				string RouteDesc = string.Empty;
				string debugString = string.Empty;
				bool Hide = false;
				bool Define = false;
				bool Inbound = false;
				int Vol = 0;

				ReturnVal = true;
				try
				{
					XmlNode xRouteNode = Node.SelectSingleNode("Route" + Convert.ToString(ReadRoutingFromXML_RCtr));
					LastRouteId = Convert.ToInt32(xRouteNode.SelectSingleNode("RouteID").InnerText);
					OriginID = Convert.ToInt32(xRouteNode.SelectSingleNode("OriginID").InnerText);
					DrivewayID = Convert.ToInt32(xRouteNode.SelectSingleNode("DrivewayID").InnerText);

					string tempString = xRouteNode.SelectSingleNode("DevID").InnerText;
					DevID = Convert.ToInt32(tempString);
					DevID = FindNewID(tempString, devList);

					RouteDesc = xRouteNode.SelectSingleNode("Route").InnerText;
					Hide = Convert.ToBoolean(xRouteNode.SelectSingleNode("Hide").InnerText);
					Define = Convert.ToBoolean(xRouteNode.SelectSingleNode("Define").InnerText);
					Inbound = Convert.ToBoolean(xRouteNode.SelectSingleNode("Inbound").InnerText);
					VolNodeID = Convert.ToInt32(xRouteNode.SelectSingleNode("VolNodeID").InnerText);
					Vol = Convert.ToInt32(xRouteNode.SelectSingleNode("Vol").InnerText);
					PBNodeID = Convert.ToInt32(xRouteNode.SelectSingleNode("PBNodeID").InnerText);

					ThisRouteId = synchroProjectModel.DatabaseTIA.InsXMLRoutes(OriginID, DrivewayID, DevID, VolNodeID,
							PBNodeID, RouteDesc, Vol, Hide, Define, Inbound);
					// A return of -1 marks a failed insert. Throwing here skips the rteList entry,
					// so later records that cite this route fall back to the file's RouteID in
					// FindNewID.
					if (ThisRouteId == -1)
					{
						throw new Exception("Error inserting routing record into the database.");
					}
					// As with devList, the key is the parsed number turned back into text, so a
					// RouteID of "012" is stored as "12", while later lookups use the raw element
					// text.
					rteList.Add(Convert.ToString(LastRouteId), ThisRouteId);
				}
				catch
				{
					ReturnVal = false;
					synchroProjectModel.ErrorLog.AddError("Warning", "Out-dated file used in file load - Routing");
				}
				return ReturnVal;
			}
			// Reads TripDist{n}. RouteID goes through rteList and DevID through devList, while
			// OriginID and DrivewayID are kept as written. Both maps must already be filled, so
			// this section has to come after developments and routing.
			bool ReadTripDistFromXML(int ReadTripDistFromXML_TCtr, XmlNode Node)
			{
				bool ReturnVal = false;
				long TDID = 0;
				long TOID = 0;
				long TDIID = 0;
				long TDevID = 0;
				string TripRoute = string.Empty;
				string debugString = string.Empty;
				double TPerc = 0;

				ReturnVal = true;
				try
				{
					XmlNode xItemNode = Node.SelectSingleNode("TripDist" + Convert.ToString(ReadTripDistFromXML_TCtr));
					string tempString = xItemNode.SelectSingleNode("RouteID").InnerText;
					TDID = Convert.ToInt32(tempString);
					// The preceding Convert.ToInt32 still rejects non-integer or out-of-range text
					// before the lookup replaces its result.
					TDID = FindNewID(tempString, rteList);
					TOID = Convert.ToInt32(xItemNode.SelectSingleNode("OriginID").InnerText);
					TDIID = Convert.ToInt32(xItemNode.SelectSingleNode("DrivewayID").InnerText);
					tempString = xItemNode.SelectSingleNode("DevID").InnerText;
					TDevID = Convert.ToInt32(tempString);
					TDevID = FindNewID(tempString, devList);
					TripRoute = xItemNode.SelectSingleNode("Route").InnerText;
					// Parsed with the invariant culture to match the exporter, so "12.5" means
					// twelve and a half even under a locale whose decimal separator is a comma.
					TPerc = Convert.ToDouble(xItemNode.SelectSingleNode("TripPerc").InnerText, CultureInfo.InvariantCulture);

					if (synchroProjectModel.DatabaseTIA.TripDistXML(TDID, TOID, TDIID, TDevID, TripRoute, TPerc) == -1)
					{
						throw new Exception("Error inserting trip distribution record into the database.");
					}

				}
				catch
				{
					ReturnVal = false;
					synchroProjectModel.ErrorLog.AddError("Warning", "Out-dated file used in file load - TripDist");
				}
				return ReturnVal;
			}
			// Reads PassByDist{n} and inserts it with PBDistXML. DevID is remapped, while
			// DrivewayID, NodeID and ApprID are used as written; Omit must be True or False text.
			bool ReadPBDistFromXML(int ReadPBDistFromXML_TCtr, XmlNode Node)
			{
				bool ReturnVal = false;
				long TPID = 0;
				long TDevID = 0;
				long TDNID = 0;
				long TApprID = 0;
				string TDesc = string.Empty;
				string TDirect = string.Empty;
				double TPercInOut = 0;
				bool TOmit = false;

				ReturnVal = true;
				try
				{
					XmlNode xItemNode = Node.SelectSingleNode("PassByDist" + Convert.ToString(ReadPBDistFromXML_TCtr));
					TPID = Convert.ToInt32(xItemNode.SelectSingleNode("DrivewayID").InnerText);
					string tempString = xItemNode.SelectSingleNode("DevID").InnerText;
					TDevID = Convert.ToInt32(tempString);
					TDevID = FindNewID(tempString, devList);
					TDNID = Convert.ToInt32(xItemNode.SelectSingleNode("NodeID").InnerText);
					TApprID = Convert.ToInt32(xItemNode.SelectSingleNode("ApprID").InnerText);
					TDesc = xItemNode.SelectSingleNode("DrivewayDesc").InnerText;
					TDirect = xItemNode.SelectSingleNode("Direction").InnerText;
					// Invariant culture again, matching the exporter's formatting of PercInOut.
					TPercInOut = Convert.ToDouble(xItemNode.SelectSingleNode("PercInOut").InnerText, CultureInfo.InvariantCulture);
					TOmit = Convert.ToBoolean(xItemNode.SelectSingleNode("Omit").InnerText);

					if (synchroProjectModel.DatabaseTIA.PBDistXML(TPID, TDevID, TDNID, TApprID, TDesc, TDirect, TPercInOut, TOmit) == -1)
					{
						throw new Exception("Error inserting trip distribution pass-by record into the database.");
					}
				}
				catch
				{
					ReturnVal = false;
					synchroProjectModel.ErrorLog.AddError("Warning", "Out-dated file used in file load - PB Dist");
				}
				return ReturnVal;
			}
			// Reads TripAssn{n} with the same ID handling as ReadTripDistFromXML: RouteID via
			// rteList, DevID via devList, origin and driveway as written. An integer Volume takes
			// the place of the percentage.
			bool ReadTripAssnFromXML(int ReadTripAssnFromXML_TCtr, XmlNode Node)
			{
				bool ReturnVal = false;
				long ATID = 0;
				long ATOID = 0;
				long ATIID = 0;
				long ATDevID = 0;
				string ATripRoute = string.Empty;
				string Atdebug = string.Empty;
				int ATVol = 0;

				ReturnVal = true;
				try
				{
					XmlNode xItemNode = Node.SelectSingleNode("TripAssn" + Convert.ToString(ReadTripAssnFromXML_TCtr));
					string tempString = xItemNode.SelectSingleNode("RouteID").InnerText;
					ATID = Convert.ToInt32(tempString);
					ATID = FindNewID(tempString, rteList);
					ATOID = Convert.ToInt32(xItemNode.SelectSingleNode("OriginID").InnerText);
					ATIID = Convert.ToInt32(xItemNode.SelectSingleNode("DrivewayID").InnerText);
					tempString = xItemNode.SelectSingleNode("DevID").InnerText;
					ATDevID = Convert.ToInt32(tempString);
					ATDevID = FindNewID(tempString, devList);
					ATripRoute = xItemNode.SelectSingleNode("Route").InnerText;
					ATVol = Convert.ToInt32(xItemNode.SelectSingleNode("Volume").InnerText);

					if (synchroProjectModel.DatabaseTIA.TripAssnXML(ATID, ATOID, ATIID, ATDevID, ATripRoute, ATVol) == -1)
					{
						throw new Exception("Error inserting trip assignment record into the database.");
					}
				}
				catch
				{
					ReturnVal = false;
					synchroProjectModel.ErrorLog.AddError("Warning", "Out-dated file used in file load - Trip Assign");
				}
				return ReturnVal;
			}
			// Reads PassByAssn{n}. The fields match the pass-by distribution record, except that
			// an integer Volume replaces PercInOut and Omit; only DevID is remapped.
			bool ReadPBAssnFromXML(int ReadPBAssnFromXML_TCtr, XmlNode Node)
			{
				bool ReturnVal = false;
				long ATPID = 0;
				long ATDevID = 0;
				long ATDNID = 0;
				long ATApprID = 0;
				string ATDesc = string.Empty;
				string ATDirection = string.Empty;
				string debugString = string.Empty;
				int ATVol = 0;

				ReturnVal = true;
				try
				{
					XmlNode xItemNode = Node.SelectSingleNode("PassByAssn" + Convert.ToString(ReadPBAssnFromXML_TCtr));
					ATPID = Convert.ToInt32(xItemNode.SelectSingleNode("DrivewayID").InnerText);
					string tempString = xItemNode.SelectSingleNode("DevID").InnerText;
					ATDevID = Convert.ToInt32(tempString);
					ATDevID = FindNewID(tempString, devList);
					ATDNID = Convert.ToInt32(xItemNode.SelectSingleNode("NodeID").InnerText);
					ATApprID = Convert.ToInt32(xItemNode.SelectSingleNode("ApprID").InnerText);
					ATDesc = xItemNode.SelectSingleNode("DrivewayDesc").InnerText;
					ATDirection = xItemNode.SelectSingleNode("Direction").InnerText;
					ATVol = Convert.ToInt32(xItemNode.SelectSingleNode("Volume").InnerText);

					if (synchroProjectModel.DatabaseTIA.PBAssnXML(ATPID, ATDevID, ATDNID, ATApprID, ATDesc, ATDirection, ATVol) == -1)
					{
						throw new Exception("Error inserting trip assignment pass-by record into the database.");
					}
				}
				catch
				{
					ReturnVal = false;
					synchroProjectModel.ErrorLog.AddError("Warning", "Out-dated file used in file load - PB Assign");
				}
				return ReturnVal;
			}
			// Reads FutureScenario{n} and inserts its growth rate and year, with the Selected flag
			// turned into 1 or 0. The TIA_ID element the exporter writes is not read here.
			bool ReadFutureScenarioFromXML(int ReadFutureScenarioFromXML_FCtr, XmlNode Node)
			{
				bool ReturnVal = false;
				int FYear = 0;
				double FGrowth = 0;
				string Desc = string.Empty;
				string FScenStatus = string.Empty;
				int NewFut = 0;

				ReturnVal = true;
				try
				{
					XmlNode xFutureNode = Node.SelectSingleNode("FutureScenario" + Convert.ToString(ReadFutureScenarioFromXML_FCtr));
					FYear = Convert.ToInt32(xFutureNode.SelectSingleNode("Year").InnerText);
					FGrowth = Convert.ToDouble(xFutureNode.SelectSingleNode("GrowthRate").InnerText, CultureInfo.InvariantCulture);
					// The text is lowercased before comparing, so True, TRUE and true all select
					// 1. Anything else, including 1 or an empty element, gives 0 rather than an
					// error.
					if (xFutureNode.SelectSingleNode("Selected").InnerText.ToLower() == "true")
					{
						// The returned ID is narrowed to int, and only the -1 failure value is
						// checked afterwards.
						NewFut = (int)synchroProjectModel.DatabaseTIA.InsFutureScenario(FGrowth, FYear, 1);
					}
					else
					{
						NewFut = (int)synchroProjectModel.DatabaseTIA.InsFutureScenario(FGrowth, FYear, 0);
					}

					if (NewFut == -1)
					{
						throw new Exception("Error inserting future scenario record into the database.");
					}
				}
				catch
				{
					ReturnVal = false;
					synchroProjectModel.ErrorLog.AddError("Warning", "Out-dated file used in file load - Future Scenarios");
				}
				return ReturnVal;
			}
			// Binds one RouteVolume{n} record to the caller's INSERT INTO TIAVols command and
			// executes it. TIA_ID comes from the current TIAID, and the file's TIA_ID element is
			// ignored. It returns nothing and sends failures to CommonExceptions, so a bad record
			// never sets ErrVal.
			void ReadRouteVolumeFromXML(int ReadRouteVolumeFromXML_FCtr, XmlNode Node, SqliteCommand command)
			{
				try
				{
					XmlNode xRouteVolItemNode = Node.SelectSingleNode("RouteVolume" + Convert.ToString(ReadRouteVolumeFromXML_FCtr));
					// The command is shared across all records and AddWithValue appends. Without
					// this clear, parameters from earlier records would accumulate alongside the
					// new ones.
					command.Parameters.Clear();
					command.Parameters.AddWithValue("TIA_ID", synchroProjectModel.DatabaseTIA.TIAID);
					// DevID is bound as the long from FindNewID. NodeID, ApprID and the six
					// movement volumes are parsed as Int32, and a parse failure goes to the catch
					// below.
					command.Parameters.AddWithValue("DevID", FindNewID(xRouteVolItemNode.SelectSingleNode("DevID").InnerText, devList));
					command.Parameters.AddWithValue("NodeID", Convert.ToInt32(xRouteVolItemNode.SelectSingleNode("NodeID").InnerText));
					command.Parameters.AddWithValue("ApprID", Convert.ToInt32(xRouteVolItemNode.SelectSingleNode("ApprID").InnerText));
					command.Parameters.AddWithValue("UTurnTIA", Convert.ToInt32(xRouteVolItemNode.SelectSingleNode("UTurnTIA").InnerText));
					command.Parameters.AddWithValue("L2TIA", Convert.ToInt32(xRouteVolItemNode.SelectSingleNode("L2TIA").InnerText));
					command.Parameters.AddWithValue("LeftTIA", Convert.ToInt32(xRouteVolItemNode.SelectSingleNode("LeftTIA").InnerText));
					command.Parameters.AddWithValue("ThruTIA", Convert.ToInt32(xRouteVolItemNode.SelectSingleNode("ThruTIA").InnerText));
					command.Parameters.AddWithValue("RightTIA", Convert.ToInt32(xRouteVolItemNode.SelectSingleNode("RightTIA").InnerText));
					command.Parameters.AddWithValue("R2TIA", Convert.ToInt32(xRouteVolItemNode.SelectSingleNode("R2TIA").InnerText));
					command.ExecuteNonQuery();
				}
				catch (Exception ex)
				{
					CommonExceptions.PrepareAndRaiseException(synchroProjectModel, ex.Message, "ReadProjectFromXML.ReadRouteVolumeFromXML", TExceptionLevel.elCritical, "Main");
				}
			}
			// Reads InitialVolume{n}, remaps both DevID and RouteID, and inserts the six movement
			// volumes with InsertIntoTIAVolume. Because it needs rteList, the Routing section must
			// already have run.
			bool ReadInitialVolumeFromXML(int ReadInitialVolumeFromXML_VCtr, XmlNode Node)
			{
				bool ReturnVal = false;
				long UserGroupPrefID = 0;
				long DevID = 0;
				long RouteID = 0;
				long NodeID = 0;
				long ApprID = 0;
				int UTurnInitial = 0;
				int L2Initial = 0;
				int LeftInitial = 0;
				int ThruInitial = 0;
				int RightInitial = 0;
				int R2Initial = 0;

				ReturnVal = true;
				try
				{
					XmlNode xInitVolItemNode = Node.SelectSingleNode("InitialVolume" + Convert.ToString(ReadInitialVolumeFromXML_VCtr));
					// UserGroupPrefID is simply the current TIAID; nothing in the file supplies
					// it.
					UserGroupPrefID = synchroProjectModel.DatabaseTIA.TIAID;
					string tempString = xInitVolItemNode.SelectSingleNode("DevID").InnerText;
					DevID = Convert.ToInt32(tempString);
					DevID = FindNewID(tempString, devList);
					tempString = xInitVolItemNode.SelectSingleNode("RouteID").InnerText;
					RouteID = Convert.ToInt32(tempString);
					RouteID = FindNewID(tempString, rteList);
					NodeID = Convert.ToInt32(xInitVolItemNode.SelectSingleNode("NodeID").InnerText);
					ApprID = Convert.ToInt32(xInitVolItemNode.SelectSingleNode("ApprID").InnerText);
					UTurnInitial = Convert.ToInt32(xInitVolItemNode.SelectSingleNode("UTurnInitial").InnerText);
					L2Initial = Convert.ToInt32(xInitVolItemNode.SelectSingleNode("L2Initial").InnerText);
					LeftInitial = Convert.ToInt32(xInitVolItemNode.SelectSingleNode("LeftInitial").InnerText);
					ThruInitial = Convert.ToInt32(xInitVolItemNode.SelectSingleNode("ThruInitial").InnerText);
					RightInitial = Convert.ToInt32(xInitVolItemNode.SelectSingleNode("RightInitial").InnerText);
					R2Initial = Convert.ToInt32(xInitVolItemNode.SelectSingleNode("R2Initial").InnerText);

					// The return value of InsertIntoTIAVolume is not checked, unlike the -1 checks
					// in the earlier readers, so only an exception marks this record as failed.
					synchroProjectModel.DatabaseTIA.InsertIntoTIAVolume((int)UserGroupPrefID, (int)DevID, (int)RouteID, (int)NodeID,
																(int)ApprID, UTurnInitial, L2Initial, LeftInitial, ThruInitial, RightInitial, R2Initial);

				}
				catch
				{
					ReturnVal = false;
					synchroProjectModel.ErrorLog.AddError("Warning", "Out-dated file used in file load - Initial Volume");
				}
				return ReturnVal;
			}
			// Reads PassByVolume{n}, remaps only DevID, and inserts the six movement volumes with
			// InsertIntoTIAPassByVolumes. As with initial volumes, only an exception marks the
			// record as failed.
			bool ReadPassByVolumeFromXML(int ReadPassByVolumeFromXML_FCtr, XmlNode Node)
			{
				bool ReturnVal = false;
				long UserGroupPrefID = 0;
				long DevID = 0;
				long NodeID = 0;
				long ApprID = 0;
				int UTurnTIA = 0;
				int L2TIA = 0;
				int LeftTIA = 0;
				int ThruTIA = 0;
				int RightTIA = 0;
				int R2TIA = 0;

				ReturnVal = true;
				try
				{
					XmlNode xPassByVolItemNode = Node.SelectSingleNode("PassByVolume" + Convert.ToString(ReadPassByVolumeFromXML_FCtr));
					UserGroupPrefID = synchroProjectModel.DatabaseTIA.TIAID;
					string tempString = xPassByVolItemNode.SelectSingleNode("DevID").InnerText;
					DevID = Convert.ToInt32(tempString);
					DevID = FindNewID(tempString, devList);
					NodeID = Convert.ToInt32(xPassByVolItemNode.SelectSingleNode("NodeID").InnerText);
					ApprID = Convert.ToInt32(xPassByVolItemNode.SelectSingleNode("ApprID").InnerText);
					UTurnTIA = Convert.ToInt32(xPassByVolItemNode.SelectSingleNode("UTurnTIA").InnerText);
					L2TIA = Convert.ToInt32(xPassByVolItemNode.SelectSingleNode("L2TIA").InnerText);
					LeftTIA = Convert.ToInt32(xPassByVolItemNode.SelectSingleNode("LeftTIA").InnerText);
					ThruTIA = Convert.ToInt32(xPassByVolItemNode.SelectSingleNode("ThruTIA").InnerText);
					RightTIA = Convert.ToInt32(xPassByVolItemNode.SelectSingleNode("RightTIA").InnerText);
					R2TIA = Convert.ToInt32(xPassByVolItemNode.SelectSingleNode("R2TIA").InnerText);

					synchroProjectModel.DatabaseTIA.InsertIntoTIAPassByVolumes((int)UserGroupPrefID, (int)DevID, (int)NodeID,
											  (int)ApprID, UTurnTIA, L2TIA, LeftTIA, ThruTIA, RightTIA, R2TIA);
				}
				catch
				{
					ReturnVal = false;
					synchroProjectModel.ErrorLog.AddError("Warning", "Out-dated file used in file load - Pass By Volume");
				}
				return ReturnVal;
			}
			// Runs the shared qryCalcSumVolume command for the current TIAID. It is called once,
			// after every volume section has been inserted, so the command sees all imported rows.
			// Errors go to CommonExceptions, and the caller ignores the boolean result.
			bool RollUpVolumes()
			{
				bool ReturnVal = false;
				try
				{
					// The command object lives on DatabaseTIA and is reused across calls, so its
					// parameters are cleared before @TIA_ID is bound.
					synchroProjectModel.DatabaseTIA.qryCalcSumVolume.Parameters.Clear();
					synchroProjectModel.DatabaseTIA.qryCalcSumVolume.Parameters.AddWithValue("@TIA_ID", synchroProjectModel.DatabaseTIA.TIAID);
					synchroProjectModel.DatabaseTIA.qryCalcSumVolume.ExecuteNonQuery();

				}
				catch (Exception ex)
				{
					CommonExceptions.PrepareAndRaiseException(synchroProjectModel, ex.Message, "ReadProjectFromXML.RollupVolumes", TExceptionLevel.elCritical, "Main");
				}
				return ReturnVal;
			}
			ErrVal = false;
			try
			{
				// Fresh maps for this import run, replacing the ones created at declaration.
				devList = new Dictionary<string, long>();
				rteList = new Dictionary<string, long>();

				XmlDocument xDoc = new XmlDocument();
				// With XmlResolver set to null, a DTD or external entity referenced by the input
				// is not fetched while the string loads.
				xDoc.XmlResolver = null;
				xDoc.LoadXml(aXML);

				//Load Synchro File
				xNode = xDoc.DocumentElement.SelectSingleNode("TIA");
				// Load Development Information
				xDevNode = xNode.SelectSingleNode("Developments");
				// A section is read only when both its container and its count element exist. The
				// count element's text is never used. NumDev comes from ChildNodes.Count - 1,
				// because the count element is itself one of the children: Developments holding
				// NumberDevelopments plus Development1 to Development3 gives a Count of 4 and a
				// NumDev of 3.
				if ((xDevNode != null) && (xDevNode.SelectSingleNode("NumberDevelopments") != null))
				{
					NumDev = xDevNode.ChildNodes.Count - 1;
					DevCtr = 1;
					// Once ErrVal is true the loop keeps counting but calls no reader. One failed
					// record therefore suppresses the rest of this section and every later guarded
					// one.
					while (DevCtr <= NumDev)
					{
						if (!ErrVal)
						{
							ErrVal = !ReadDevFromXML(DevCtr, xDevNode);
						}
						DevCtr++;
					}
				}
				// Manual Trip Gen
				xTManNode = xNode.SelectSingleNode("ManualTripGeneration");
				// Manual trip generation uses TotalManualRecords as its marker, with the same
				// Count - 1 rule.
				if ((xTManNode != null) && (xTManNode.SelectSingleNode("TotalManualRecords") != null))
				{
					NumAlt = xTManNode.ChildNodes.Count - 1;
					AltCtr = 1;
					while (AltCtr <= NumAlt)
					{
						if (!ErrVal)
						{
							ErrVal = !ReadManualTGFromXML(AltCtr, NumAlt, xTManNode);
						}
						AltCtr++;
					}
				}
				// Load Originws and Driveways
				xTDevNode = xNode.SelectSingleNode("Origins-Driveways");
				// Origins and driveways share one container. When that container is absent, both
				// sections are skipped.
				if (xTDevNode != null)
				{
					// Load Origin Information
					xOriginNode = xTDevNode.SelectSingleNode("Origins");
					if ((xOriginNode != null) && (xOriginNode.SelectSingleNode("NumberOrigins") != null))
					{
						NumO = xOriginNode.ChildNodes.Count - 1;
						OCtr = 1;
						while (OCtr <= NumO)
						{
							if (!ErrVal)
							{
								ErrVal = !ReadOriginFromXML(OCtr, xOriginNode);
							}
							OCtr++;
						}
					}
				}
				// Load Driveway Information
				xDrvwyNode = xTDevNode?.SelectSingleNode("Driveways");
				// xTDevNode is null when Origins-Driveways is missing, hence the ?. on the line
				// above; the null result skips this section.
				if ((xDrvwyNode != null) && (xDrvwyNode.SelectSingleNode("NumberDriveways") != null))
				{
					NumD = xDrvwyNode.ChildNodes.Count - 1;
					DCtr = 1;
					while (DCtr <= NumD)
					{
						if (!ErrVal)
						{
							ErrVal = !ReadDrivewayFromXML(DCtr, xDrvwyNode);
						}
						DCtr++;
					}
				}
				//' Load Routing Information
				xTDevNode = xNode.SelectSingleNode("Routing");
				// Routing must finish before route paths, trip distribution, trip assignment and
				// initial volumes, because those sections remap RouteID through the rteList filled
				// here.
				if ((xTDevNode != null) && (xTDevNode.SelectSingleNode("NumberRoutes") != null))
				{
					NumR = xTDevNode.ChildNodes.Count - 1;
					RCtr = 1;
					while (RCtr <= NumR)
					{
						if (!ErrVal)
						{
							ErrVal = !ReadRoutingFromXML(RCtr, xTDevNode);
						}
						RCtr++;
					}
				}
				// Load New Routing
				xTDevNode = xNode.SelectSingleNode("RoutePaths");
				// Route stops are inserted inline, with a command built on DatabaseMain's
				// connection. This loop does not check ErrVal. Any exception here, such as a
				// missing RoutePath element, leaves through the outer catch and abandons every
				// section after this one.
				if ((xTDevNode != null) && (xTDevNode.SelectSingleNode("NumberRouteStops") != null))
				{
					// Same Count - 1 rule with NumberRouteStops as the marker. NumR is reused from
					// the routing section.
					NumR = xTDevNode.ChildNodes.Count - 1;
					// The TIA ID and the remapped IDs are bound as text; how SQLite stores them
					// depends on the TIARoutePaths column types.
					TSID = Convert.ToString(synchroProjectModel.DatabaseTIA.TIAID);

					SqliteCommand sqliteCommand = new SqliteCommand(
						"INSERT INTO [TIARoutePaths] ([DevID], [TIA_ID], [RouteID], [NodeID], [RtOrder]) VALUES (@DevID, @TIA_ID, @RouteID, @NodeID, @RtOrder)", synchroProjectModel.DatabaseMain.conSqlite);

					try
					{
						RCtr = 1;
						while (RCtr <= NumR)
						{
							XmlNode RouteNode = xTDevNode.SelectSingleNode("RoutePath" + Convert.ToString(RCtr));

							// Parameters are cleared for each stop because the same command is
							// reused for every row.
							sqliteCommand.Parameters.Clear();
							sqliteCommand.Parameters.AddWithValue("DevID", Convert.ToString(FindNewID(RouteNode.SelectSingleNode("DevID").InnerText, devList)));
							sqliteCommand.Parameters.AddWithValue("TIA_ID", TSID);
							sqliteCommand.Parameters.AddWithValue("RouteID", Convert.ToString(FindNewID(RouteNode.SelectSingleNode("RouteID").InnerText, rteList)));
							sqliteCommand.Parameters.AddWithValue("NodeID", RouteNode.SelectSingleNode("NodeID").InnerText);
							sqliteCommand.Parameters.AddWithValue("RtOrder", RouteNode.SelectSingleNode("RtOrder").InnerText);
							sqliteCommand.ExecuteNonQuery();
							RCtr++;
						}
					}
					finally
					{
						// The finally block disposes the command whether or not a row fails,
						// before any exception continues to the outer catch.
						sqliteCommand?.Dispose();
					}
				}
				// The next four sections each reuse xTDevNode as their container and depend on
				// both devList and rteList being filled.
				xTDevNode = xNode.SelectSingleNode("TripDistribution");
				if ((xTDevNode != null) && (xTDevNode.SelectSingleNode("NumberTripDistRecords") != null))
				{
					NumT = xTDevNode.ChildNodes.Count - 1;
					TCtr = 1;
					while (TCtr <= NumT)
					{
						if (!ErrVal)
						{
							ErrVal = !ReadTripDistFromXML(TCtr, xTDevNode);
						}
						TCtr++;
					}
				}
				xTDevNode = xNode.SelectSingleNode("PassByDistribution");
				// Pass-by distribution needs only devList, but it runs in the same guarded
				// pattern, so an earlier failure still skips it.
				if ((xTDevNode != null) && (xTDevNode.SelectSingleNode("NumberPBDistRecords") != null))
				{
					NumT = xTDevNode.ChildNodes.Count - 1;
					TCtr = 1;
					while (TCtr <= NumT)
					{
						if (!ErrVal)
						{
							ErrVal = !ReadPBDistFromXML(TCtr, xTDevNode);
						}
						TCtr++;
					}
				}
				xTDevNode = xNode.SelectSingleNode("TripAssignment");
				if ((xTDevNode != null) && (xTDevNode.SelectSingleNode("NumberTripAssnRecords") != null))
				{
					NumT = xTDevNode.ChildNodes.Count - 1;
					TCtr = 1;
					while (TCtr <= NumT)
					{
						if (!ErrVal)
						{
							ErrVal = !ReadTripAssnFromXML(TCtr, xTDevNode);
						}
						TCtr++;
					}
				}
				xTDevNode = xNode.SelectSingleNode("PassByAssignment");
				if ((xTDevNode != null) && (xTDevNode.SelectSingleNode("NumberPBAssnRecords") != null))
				{
					NumT = xTDevNode.ChildNodes.Count - 1;
					TCtr = 1;
					while (TCtr <= NumT)
					{
						if (!ErrVal)
						{
							ErrVal = !ReadPBAssnFromXML(TCtr, xTDevNode);
						}
						TCtr++;
					}
				}

				xFutScNode = xNode.SelectSingleNode("FutureScenarios");
				// Future scenarios use FutureScenarioRecords as their marker and remap no IDs.
				if ((xFutScNode != null) && (xFutScNode.SelectSingleNode("FutureScenarioRecords") != null))
				{
					NumF = xFutScNode.ChildNodes.Count - 1;
					FCtr = 1;
					while (FCtr <= NumF)
					{
						if (!ErrVal)
						{
							ErrVal = !ReadFutureScenarioFromXML(FCtr, xFutScNode);
						}
						FCtr++;
					}
				}
				//// Load the RouteVolume information
				xRouteVolNode = xNode.SelectSingleNode("RouteVolume");
				// Route volumes share one command across records through ReadRouteVolumeFromXML,
				// and the using block disposes it after the last record. The loop ignores ErrVal,
				// so these rows are inserted even after an earlier section has failed.
				if ((xRouteVolNode != null) && (xRouteVolNode.SelectSingleNode("RouteVolumeRecords") != null))
				{
					NumV = xRouteVolNode.ChildNodes.Count - 1;
					using (var command = new SqliteCommand(
					"INSERT INTO TIAVols (TIA_ID, DevID, NodeID, ApprID, UTurnTIA, L2TIA, LeftTIA, ThruTIA, RightTIA, R2TIA) VALUES (@TIA_ID, @DevID, @NodeID, @ApprID, @UTurnTIA, @L2TIA, @LeftTIA, @ThruTIA, @RightTIA, @R2TIA)", synchroProjectModel.DatabaseMain.conSqlite))
					{
						FCtr = 1;
						while (FCtr <= NumV)
						{
							ReadRouteVolumeFromXML(FCtr, xRouteVolNode, command);
							FCtr++;
						}
					}
				}
				xInitVolNode = xNode.SelectSingleNode("InitialVolume");
				// Initial volumes remap RouteID, so this section relies on the Routing section
				// having run earlier in this method.
				if ((xInitVolNode != null) && (xInitVolNode.SelectSingleNode("InitialVolumeRecords") != null))
				{
					NumV = xInitVolNode.ChildNodes.Count - 1;
					VCtr = 1;
					while (VCtr <= NumV)
					{
						if (!ErrVal)
						{
							ErrVal = !ReadInitialVolumeFromXML(VCtr, xInitVolNode);
						}
						VCtr++;
					}
				}
				xPassByVolNode = xNode.SelectSingleNode("PassByVolume");
				// Pass-by volumes are the last guarded section; their marker is
				// PassByVolumeRecords.
				if ((xPassByVolNode != null) && (xPassByVolNode.SelectSingleNode("PassByVolumeRecords") != null))
				{
					NumV = xPassByVolNode.ChildNodes.Count - 1;
					FCtr = 1;
					while (FCtr <= NumV)
					{
						if (!ErrVal)
						{
							ErrVal = !ReadPassByVolumeFromXML(FCtr, xPassByVolNode);
						}
						FCtr++;
					}
				}
				// ITE data is handed to TIAITEDatabase together with devList, so it can resolve
				// development IDs against the same mapping. The node passed is null when the file
				// has no ITERecords element.
				synchroProjectModel.TIAITEDatabase.LoadDataFromXML(xNode.SelectSingleNode("ITERecords"), devList);

				// Totals are rolled up only after every volume table has been filled.
				RollUpVolumes();
				// One summary error is added on top of the warning the failing reader has already
				// logged.
				if (ErrVal)
				{
					synchroProjectModel.ErrorLog.AddError("Error", "Database error importing file content. TIA file was created with older version of Synchro.");
				}
				// The maps are released at the end of the normal path; on the exception path they
				// simply go out of scope.
				devList = null; rteList = null;
			}
			catch (Exception ex)
			{
				// Failures that no reader catches end the import here: malformed XML in LoadXml, a
				// missing TIA element leaving xNode null, or an error while inserting route paths.
				CommonExceptions.PrepareAndRaiseException(synchroProjectModel, ex.Message, "SynTIAXmlUnit.ReadProjectFromXML", TExceptionLevel.elCritical, "Main");
			}
		}

		/// <summary>
		/// Builds the TIA XML for the current TIAID and returns it as an indented string, in the
		/// section order ImportTIA expects. The section writers are local functions declared after
		/// the return statement, which C# allows. They capture the XmlNode variables declared at
		/// the top and the synchroProjectModel argument.
		/// </summary>
		public static string ExportTIAXML(SynchroProjectModel synchroProjectModel, string aScenarioID)
		{
			XmlDocument xDoc;
			XmlNode xNode = null;
			XmlNode xDevNode = null;
			XmlNode xTDevNode = null;
			XmlNode xTManNode = null;
			XmlNode xOriginNode = null;
			XmlNode xDrvwyNode = null;
			XmlNode xRouteNode = null;
			XmlNode xFutScNode = null;
			XmlNode xRouteVolNode = null;
			XmlNode xInitVolNode = null;
			XmlNode xPassByVolNode = null;


			int DevCtr = 0;
			int AltCtr = 0;
			int OCtr = 0;
			int DCtr = 0;
			int RCtr = 0;
			int TCtr = 0;
			int FCtr = 0;
			string sOut;



			// Stored on DatabaseTIA before any section query runs.
			synchroProjectModel.DatabaseTIA.ScenarioID = aScenarioID;

			xDoc = new XmlDocument();
			XmlDeclaration xDeclare = xDoc.CreateXmlDeclaration("1.0", null, null);
			xDoc.AppendChild(xDeclare);
			// ImportTIA does not check the root element's name; it reads DocumentElement and looks
			// only for its TIA child.
			XmlNode xRoot = xDoc.AppendChild(xDoc.CreateElement("Synchro9.0"));

			xNode = xRoot.AppendChild(xRoot.OwnerDocument.CreateElement("TIA"));

			DevCtr = 1;
			// Writers run in the order ImportTIA reads. Each counter starts at 1, so element names
			// run Development1, Development2 and so on, matching the names the importer builds
			// from its own counter.
			WriteDevToXML(DevCtr, xNode);

			xTDevNode = xNode.AppendChild(xNode.OwnerDocument.CreateElement("ManualTripGeneration"));
			AltCtr = 1;
			WriteManualTripGenToXML(AltCtr, xTDevNode);

			// Origins and Driveways sit one level deeper than the other sections, matching the
			// importer's Origins-Driveways lookup.
			XmlNode xOriginsAndDriveways = xNode.AppendChild(xNode.OwnerDocument.CreateElement("Origins-Driveways"));

			xOriginNode = xOriginsAndDriveways.AppendChild(xOriginsAndDriveways.OwnerDocument.CreateElement("Origins"));
			OCtr = 1;
			WriteOriginToXML(OCtr, xOriginNode);

			xDevNode = xOriginsAndDriveways.AppendChild(xOriginsAndDriveways.OwnerDocument.CreateElement("Driveways"));
			DCtr = 1;
			WriteDrivewayToXML(DCtr, xDevNode);

			xDevNode = xNode.AppendChild(xNode.OwnerDocument.CreateElement("Routing"));
			RCtr = 1;
			WriteRoutingToXML(RCtr, xDevNode);

			xRouteNode = xNode.AppendChild(xNode.OwnerDocument.CreateElement("RoutePaths"));
			RCtr = 1;
			WriteRoutePathsToXML(RCtr, xRouteNode);

			xTDevNode = xNode.AppendChild(xNode.OwnerDocument.CreateElement("TripDistribution"));
			TCtr = 1;
			// Node is passed by value. When WriteTripDistToXML reassigns the captured xTDevNode to
			// each item element, items still go into the TripDistribution container, and the next
			// line reassigns xTDevNode before its next use.
			WriteTripDistToXML(TCtr, xTDevNode);

			xTManNode = xNode.AppendChild(xNode.OwnerDocument.CreateElement("PassByDistribution"));
			TCtr = 1;
			WritePBDistToXML(TCtr, xTManNode);

			xTDevNode = xNode.AppendChild(xNode.OwnerDocument.CreateElement("TripAssignment"));
			TCtr = 1;
			WriteTripAssnToXML(TCtr, xTDevNode);

			xTManNode = xNode.AppendChild(xNode.OwnerDocument.CreateElement("PassByAssignment"));
			TCtr = 1;
			WritePBAssnToXML(TCtr, xTManNode);

			xFutScNode = xNode.AppendChild(xNode.OwnerDocument.CreateElement("FutureScenarios"));
			FCtr = 1;
			WriteFutureScenarioToXML(FCtr, xFutScNode);

			xRouteVolNode = xNode.AppendChild(xNode.OwnerDocument.CreateElement("RouteVolume"));
			WriteRouteVolumeToXML(xRouteVolNode);

			xInitVolNode = xNode.AppendChild(xNode.OwnerDocument.CreateElement("InitialVolume"));
			WriteInitialVolumeToXML(xInitVolNode);

			xPassByVolNode = xNode.AppendChild(xNode.OwnerDocument.CreateElement("PassByVolume"));
			WritePassByVolumeToXML(xPassByVolNode);

			XmlNode xITE = xNode.AppendChild(xNode.OwnerDocument.CreateElement("ITERecords"));
			// TIAITEDatabase writes its own records into the element appended here, and ImportTIA
			// passes the same element back to its LoadDataFromXML.
			synchroProjectModel.TIAITEDatabase.SaveDataAsXML(xITE);

			var mStrm = new MemoryStream();
			// Serializes into memory rather than to a file, so the result can be returned as a
			// string.
			XmlTextWriter xmlOutput = new XmlTextWriter(mStrm, Encoding.UTF8)
			{
				Formatting = Formatting.Indented
			};
			// WriteContentTo writes the document's children, which are the declaration and the
			// root element.
			xDoc.WriteContentTo(xmlOutput);
			// Both flushes must happen before rewinding; otherwise buffered text would be missing
			// from what the reader sees.
			xmlOutput.Flush();
			mStrm.Flush();

			// Writing left the position at the end of the stream, and reading from there would
			// return an empty string.
			mStrm.Position = 0;

			// StreamReader reads UTF-8 by default and detects a byte order mark, which matches the
			// writer's UTF-8 encoding.
			StreamReader sr = new StreamReader(mStrm);
			string XmlOut = sr.ReadToEnd();

			// Cleanup 
			xDoc.RemoveAll();
			// free up memory
			mStrm.Dispose();

			return XmlOut;



			// Queries developments for the current TIAID and writes NumberDevelopments, then one
			// Development{n} per row. The count element is appended before the rows so the
			// importer's ChildNodes.Count - 1 equals the row count, and its text is filled in once
			// the reader is exhausted. Two rows give NumberDevelopments 2, Development1 and
			// Development2. It assigns the captured xDevNode, which the caller then reuses.
			void WriteDevToXML(int WriteDevToXML_DevCtr, XmlNode Node)
			{
				XmlNode xTripDevNode = null;
				long RecCtr;
				string SQL;

				try
				{
					synchroProjectModel.DatabaseTIA.qryGetTIADev.Parameters.Clear();
					synchroProjectModel.DatabaseTIA.qryGetTIADev.Parameters.AddWithValue("@TIA_ID", synchroProjectModel.DatabaseTIA.TIAID);
					// The query object is shared on DatabaseTIA. Each writer therefore clears its
					// parameters and rebinds @TIA_ID to the current TIAID before executing.
					synchroProjectModel.DatabaseTIA.qryGetTIADev.Prepare();
					SqliteDataReader rstTDev = synchroProjectModel.DatabaseTIA.qryGetTIADev.ExecuteReader();

					xDevNode = Node.AppendChild(Node.OwnerDocument.CreateElement("Developments"));
					xDevNode.AppendChild(xDevNode.OwnerDocument.CreateElement("NumberDevelopments"));
					RecCtr = 0;
					while (rstTDev.Read())
					{
						xTripDevNode = xDevNode.AppendChild(xDevNode.OwnerDocument.CreateElement("Development" + Convert.ToString(WriteDevToXML_DevCtr)));
						xTripDevNode.AppendChild(xTripDevNode.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToString(rstTDev["DevID"]);
						xTripDevNode.AppendChild(xTripDevNode.OwnerDocument.CreateElement("Name")).InnerText = Convert.ToString(rstTDev["Name"]);
						xTripDevNode.AppendChild(xTripDevNode.OwnerDocument.CreateElement("Desc")).InnerText = Convert.ToString(rstTDev["Desc"]);
						xTripDevNode.AppendChild(xTripDevNode.OwnerDocument.CreateElement("Owner")).InnerText = Convert.ToString(rstTDev["Owner"]);
						xTripDevNode.AppendChild(xTripDevNode.OwnerDocument.CreateElement("Designer")).InnerText = Convert.ToString(rstTDev["Designer"]);
						xTripDevNode.AppendChild(xTripDevNode.OwnerDocument.CreateElement("Engineer")).InnerText = Convert.ToString(rstTDev["Engineer"]);
						xTripDevNode.AppendChild(xTripDevNode.OwnerDocument.CreateElement("Builder")).InnerText = Convert.ToString(rstTDev["Builder"]);
						xTripDevNode.AppendChild(xTripDevNode.OwnerDocument.CreateElement("Analyst")).InnerText = Convert.ToString(rstTDev["Analyst"]);
						// Dates are written through CommonDateConversions.StandardDateToString.
						// ImportTIA reads them back with Convert.ToDateTime in the invariant
						// culture, so the two must agree on the format.
						xTripDevNode.AppendChild(xTripDevNode.OwnerDocument.CreateElement("OpenDate")).InnerText = CommonDateConversions.StandardDateToString(Convert.ToDateTime(rstTDev["ODate"], CultureInfo.InvariantCulture), false);
						xTripDevNode.AppendChild(xTripDevNode.OwnerDocument.CreateElement("AnalysisDate")).InnerText = CommonDateConversions.StandardDateToString(Convert.ToDateTime(rstTDev["ADate"], CultureInfo.InvariantCulture), false);
						xTripDevNode.AppendChild(xTripDevNode.OwnerDocument.CreateElement("P1_X")).InnerText = Convert.ToString(rstTDev["P1_X"]);
						xTripDevNode.AppendChild(xTripDevNode.OwnerDocument.CreateElement("P1_Y")).InnerText = Convert.ToString(rstTDev["P1_Y"]);
						xTripDevNode.AppendChild(xTripDevNode.OwnerDocument.CreateElement("P2_X")).InnerText = Convert.ToString(rstTDev["P2_X"]);
						xTripDevNode.AppendChild(xTripDevNode.OwnerDocument.CreateElement("P2_Y")).InnerText = Convert.ToString(rstTDev["P2_Y"]);
						// bool.ToString writes True or False, which Convert.ToBoolean on import
						// accepts.
						xTripDevNode.AppendChild(xTripDevNode.OwnerDocument.CreateElement("Include")).InnerText = Convert.ToBoolean(rstTDev["Include"]).ToString();
						xTripDevNode.AppendChild(xTripDevNode.OwnerDocument.CreateElement("RouteTime")).InnerText = Convert.ToBoolean(rstTDev["RouteTime"]).ToString();
						xTripDevNode.AppendChild(xTripDevNode.OwnerDocument.CreateElement("TGFilename")).InnerText = Convert.ToString(rstTDev["TGFileName"]);
						// Written under the TIAData_PassBy name, which ImportTIA reads when no
						// PassBy element is present.
						xTripDevNode.AppendChild(xTripDevNode.OwnerDocument.CreateElement("TIAData_PassBy")).InnerText = Convert.ToBoolean(rstTDev["TIAData_PassBy"]).ToString();
						WriteDevToXML_DevCtr++;

						RecCtr++;
					}
					rstTDev.Close();
					// GetElementsByTagName searches the whole document and [0] takes the first
					// match. This works because each section's count element name appears only
					// once.
					xDevNode.OwnerDocument.GetElementsByTagName("NumberDevelopments")[0].InnerText = RecCtr.ToString();

				}
				catch (Exception ex)
				{
					// A failure leaves this section with whatever elements were appended so far,
					// and the count element may still be empty.
					CommonExceptions.PrepareAndRaiseException(synchroProjectModel, ex.Message, "ReadProjectFromXML.WriteProjectToXML", TExceptionLevel.elCritical, "Main");
				}
			}
			// Writes TotalManualRecords, then one ManualTG{n} per trip generation row, with the
			// ten fields ImportTIA reads. The count element is appended directly to the
			// ManualTripGeneration container.
			void WriteManualTripGenToXML(int WriteManualTripGenToXML_AltCtr, XmlNode Node)
			{
				// The argument is overwritten, so numbering starts at ManualTG1 whatever the
				// caller passes.
				WriteManualTripGenToXML_AltCtr = 1;
				long RecCtr;
				string SQL;
				try
				{

					synchroProjectModel.DatabaseTIA.qryGetTIATripGen.Parameters.Clear();
					synchroProjectModel.DatabaseTIA.qryGetTIATripGen.Parameters.AddWithValue("@TIA_ID", synchroProjectModel.DatabaseTIA.TIAID);
					synchroProjectModel.DatabaseTIA.qryGetTIATripGen.Prepare();
					SqliteDataReader rstTripGen = synchroProjectModel.DatabaseTIA.qryGetTIATripGen.ExecuteReader();

					XmlNode xTripGenNode = Node.AppendChild(Node.OwnerDocument.CreateElement("TotalManualRecords"));
					RecCtr = 0;
					while (rstTripGen.Read())
					{

						XmlNode xManualNode = Node.AppendChild(Node.OwnerDocument.CreateElement("ManualTG" + Convert.ToString(WriteManualTripGenToXML_AltCtr)));
						// DevID is the database value; ImportTIA maps it back to the newly saved
						// development through devList.
						xManualNode.AppendChild(xManualNode.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToInt64(rstTripGen["DevID"]).ToString();
						xManualNode.AppendChild(xManualNode.OwnerDocument.CreateElement("InputEnter")).InnerText = Convert.ToInt32(rstTripGen["InputEnterVol"]).ToString();
						xManualNode.AppendChild(xManualNode.OwnerDocument.CreateElement("InputExit")).InnerText = Convert.ToInt32(rstTripGen["InputExitVol"]).ToString();
						xManualNode.AppendChild(xManualNode.OwnerDocument.CreateElement("InputTotal")).InnerText = Convert.ToInt32(rstTripGen["InputTotalVol"]).ToString();
						xManualNode.AppendChild(xManualNode.OwnerDocument.CreateElement("PassByEnter")).InnerText = Convert.ToInt32(rstTripGen["PassByEnter"]).ToString();
						xManualNode.AppendChild(xManualNode.OwnerDocument.CreateElement("PassByExit")).InnerText = Convert.ToInt32(rstTripGen["PassByExit"]).ToString();
						xManualNode.AppendChild(xManualNode.OwnerDocument.CreateElement("PassByVol")).InnerText = Convert.ToInt32(rstTripGen["PassByVol"]).ToString();
						xManualNode.AppendChild(xManualNode.OwnerDocument.CreateElement("TotalEnterVol")).InnerText = Convert.ToInt32(rstTripGen["TotalEnterVol"]).ToString();
						xManualNode.AppendChild(xManualNode.OwnerDocument.CreateElement("TotalExitVol")).InnerText = Convert.ToInt32(rstTripGen["TotalExitVol"]).ToString();
						xManualNode.AppendChild(xManualNode.OwnerDocument.CreateElement("TotalVol")).InnerText = Convert.ToInt32(rstTripGen["TotalVol"]).ToString();

						WriteManualTripGenToXML_AltCtr++;

						RecCtr++;
					}
					rstTripGen.Close();
					Node.OwnerDocument.GetElementsByTagName("TotalManualRecords")[0].InnerText = RecCtr.ToString();
				}
				catch (Exception ex)
				{
					CommonExceptions.PrepareAndRaiseException(synchroProjectModel, ex.Message, "ReadProjectFromXML.WriteManualTripGenToXML", TExceptionLevel.elCritical, "Main");
				}
			}
			// Writes NumberOrigins, then one Origin{n} per row for the current TIAID. The OriginID
			// written here is what routing and trip records refer to, since the importer does not
			// remap it.
			void WriteOriginToXML(int WriteOriginToXML_OCtr, XmlNode Node)
			{
				long RecCtr;
				string SQL;
				try
				{
					synchroProjectModel.DatabaseTIA.qryGetTIAOrigin.Parameters.Clear();
					synchroProjectModel.DatabaseTIA.qryGetTIAOrigin.Parameters.AddWithValue("@TIA_ID", synchroProjectModel.DatabaseTIA.TIAID);
					synchroProjectModel.DatabaseTIA.qryGetTIAOrigin.Prepare();
					SqliteDataReader rstTOrigin = synchroProjectModel.DatabaseTIA.qryGetTIAOrigin.ExecuteReader();

					Node.AppendChild(Node.OwnerDocument.CreateElement("NumberOrigins"));

					RecCtr = 0;
					while (rstTOrigin.Read())
					{
						XmlNode xOriginItemNode = Node.AppendChild(Node.OwnerDocument.CreateElement("Origin" + Convert.ToString(WriteOriginToXML_OCtr)));
						xOriginItemNode.AppendChild(xOriginItemNode.OwnerDocument.CreateElement("OriginID")).InnerText = Convert.ToInt64(rstTOrigin["OriginID"]).ToString();
						xOriginItemNode.AppendChild(xOriginItemNode.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToInt64(rstTOrigin["DevID"]).ToString();
						xOriginItemNode.AppendChild(xOriginItemNode.OwnerDocument.CreateElement("NodeID")).InnerText = Convert.ToInt64(rstTOrigin["NodeID"]).ToString();
						xOriginItemNode.AppendChild(xOriginItemNode.OwnerDocument.CreateElement("OriginDesc")).InnerText = Convert.ToString(rstTOrigin["OriginDesc"]);
						xOriginItemNode.AppendChild(xOriginItemNode.OwnerDocument.CreateElement("OriginVol")).InnerText = Convert.ToString(rstTOrigin["OriginVol"]);

						WriteOriginToXML_OCtr++;
						RecCtr++;
					}
					rstTOrigin.Close();
					Node.OwnerDocument.GetElementsByTagName("NumberOrigins")[0].InnerText = RecCtr.ToString();
				}
				catch (Exception ex)
				{
					CommonExceptions.PrepareAndRaiseException(synchroProjectModel, ex.Message, "ReadProjectFromXML.WriteOriginToXML", TExceptionLevel.elCritical, "Main");
				}
			}
			// Writes NumberDriveways, then one Driveway{n} per row. Approach is written for every
			// row, though the importer also accepts items without it.
			void WriteDrivewayToXML(int WriteDrivewayToXML_OCtr, XmlNode Node)
			{
				long RecCtr;
				string SQL;
				try
				{
					synchroProjectModel.DatabaseTIA.qryGetTIADriveway.Parameters.Clear();
					synchroProjectModel.DatabaseTIA.qryGetTIADriveway.Parameters.AddWithValue("@TIA_ID", synchroProjectModel.DatabaseTIA.TIAID);
					synchroProjectModel.DatabaseTIA.qryGetTIADriveway.Prepare();
					SqliteDataReader rstTDriveway = synchroProjectModel.DatabaseTIA.qryGetTIADriveway.ExecuteReader();

					XmlNode xDrivewayNode = Node.AppendChild(Node.OwnerDocument.CreateElement("NumberDriveways"));

					RecCtr = 0;
					while (rstTDriveway.Read())
					{
						XmlNode xDrivewayItemNode = Node.AppendChild(Node.OwnerDocument.CreateElement("Driveway" + Convert.ToString(WriteDrivewayToXML_OCtr)));
						xDrivewayItemNode.AppendChild(xDrivewayItemNode.OwnerDocument.CreateElement("DrivewayID")).InnerText = Convert.ToInt64(rstTDriveway["DrivewayID"]).ToString();
						xDrivewayItemNode.AppendChild(xDrivewayItemNode.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToInt64(rstTDriveway["DevID"]).ToString();
						xDrivewayItemNode.AppendChild(xDrivewayItemNode.OwnerDocument.CreateElement("NodeID")).InnerText = Convert.ToInt64(rstTDriveway["NodeID"]).ToString();
						xDrivewayItemNode.AppendChild(xDrivewayItemNode.OwnerDocument.CreateElement("DrivewayDesc")).InnerText = Convert.ToString(rstTDriveway["DrivewayDesc"]);
						xDrivewayItemNode.AppendChild(xDrivewayItemNode.OwnerDocument.CreateElement("Approach")).InnerText = Convert.ToString(rstTDriveway["Approach"]);
						WriteDrivewayToXML_OCtr++;

						RecCtr++;
					}
					rstTDriveway.Close();
					Node.OwnerDocument.GetElementsByTagName("NumberDriveways")[0].InnerText = RecCtr.ToString();
				}
				catch (Exception ex)
				{
					CommonExceptions.PrepareAndRaiseException(synchroProjectModel, ex.Message, "ReadProjectFromXML.WriteDrivewayToXML", TExceptionLevel.elCritical, "Main");
				}

			}
			// Writes NumberRoutes, then one Route{n} per row. The RouteID written here becomes an
			// rteList key on import, and the route paths, trip records and initial volumes written
			// later carry the same database IDs, so they resolve against that map.
			void WriteRoutingToXML(int WriteRoutingToXML_RCtr, XmlNode Node)
			{

				long RecCtr;
				string SQL;

				try
				{
					synchroProjectModel.DatabaseTIA.qryGetTIARouting.Parameters.Clear();
					synchroProjectModel.DatabaseTIA.qryGetTIARouting.Parameters.AddWithValue("@TIA_ID", synchroProjectModel.DatabaseTIA.TIAID);
					synchroProjectModel.DatabaseTIA.qryGetTIARouting.Prepare();
					SqliteDataReader rstTripRoute = synchroProjectModel.DatabaseTIA.qryGetTIARouting.ExecuteReader();

					XmlNode xRouteVolumeNode = Node.AppendChild(Node.OwnerDocument.CreateElement("NumberRoutes"));

					RecCtr = 0;
					while (rstTripRoute.Read())
					{
						// Assigns the enclosing method's xRouteNode. The caller sets it to the
						// RoutePaths container in its next step, so nothing depends on the value
						// left here.
						xRouteNode = Node.AppendChild(Node.OwnerDocument.CreateElement("Route" + Convert.ToString(WriteRoutingToXML_RCtr)));
						xRouteNode.AppendChild(xRouteNode.OwnerDocument.CreateElement("RouteID")).InnerText = Convert.ToInt64(rstTripRoute["RouteID"]).ToString();
						xRouteNode.AppendChild(xRouteNode.OwnerDocument.CreateElement("OriginID")).InnerText = Convert.ToInt64(rstTripRoute["OriginID"]).ToString();
						xRouteNode.AppendChild(xRouteNode.OwnerDocument.CreateElement("DrivewayID")).InnerText = Convert.ToInt64(rstTripRoute["DrivewayID"]).ToString();
						xRouteNode.AppendChild(xRouteNode.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToInt64(rstTripRoute["DevID"]).ToString();
						xRouteNode.AppendChild(xRouteNode.OwnerDocument.CreateElement("Route")).InnerText = Convert.ToString(rstTripRoute["Route"]).ToString();
						xRouteNode.AppendChild(xRouteNode.OwnerDocument.CreateElement("Hide")).InnerText = Convert.ToBoolean(rstTripRoute["Hide"]).ToString();
						xRouteNode.AppendChild(xRouteNode.OwnerDocument.CreateElement("Define")).InnerText = Convert.ToBoolean(rstTripRoute["Define"]).ToString();
						xRouteNode.AppendChild(xRouteNode.OwnerDocument.CreateElement("Inbound")).InnerText = Convert.ToBoolean(rstTripRoute["Inbound"]).ToString();
						xRouteNode.AppendChild(xRouteNode.OwnerDocument.CreateElement("VolNodeID")).InnerText = Convert.ToInt64(rstTripRoute["VolNodeID"]).ToString();
						xRouteNode.AppendChild(xRouteNode.OwnerDocument.CreateElement("Vol")).InnerText = Convert.ToInt32(rstTripRoute["Vol"]).ToString();
						xRouteNode.AppendChild(xRouteNode.OwnerDocument.CreateElement("PBNodeID")).InnerText = Convert.ToInt64(rstTripRoute["PBNodeID"]).ToString();


						WriteRoutingToXML_RCtr++;
						RecCtr++;
					}
					rstTripRoute.Close();
					Node.OwnerDocument.GetElementsByTagName("NumberRoutes")[0].InnerText = RecCtr.ToString();
				}
				catch (Exception ex)
				{
					CommonExceptions.PrepareAndRaiseException(synchroProjectModel, ex.Message, "ReadProjectFromXML.WriteRoutingToXML", TExceptionLevel.elCritical, "Main");
				}
			}
			// Writes NumberRouteStops, then one RoutePath{n} per stop. RtOrder gives the stop's
			// position within its route, and ImportTIA inserts these straight into TIARoutePaths.
			void WriteRoutePathsToXML(int WriteRoutePathsToXML_RCtr, XmlNode Node)
			{

				long RecCtr;
				string SQL;

				try
				{
					synchroProjectModel.DatabaseTIA.qryGetTIARoutePaths.Parameters.Clear();
					synchroProjectModel.DatabaseTIA.qryGetTIARoutePaths.Parameters.AddWithValue("@TIA_ID", synchroProjectModel.DatabaseTIA.TIAID);
					synchroProjectModel.DatabaseTIA.qryGetTIARoutePaths.Prepare();
					SqliteDataReader rstTripRoute = synchroProjectModel.DatabaseTIA.qryGetTIARoutePaths.ExecuteReader();

					XmlNode xRouteVolumeNode = Node.AppendChild(Node.OwnerDocument.CreateElement("NumberRouteStops"));

					RecCtr = 0;
					while (rstTripRoute.Read())
					{

						XmlNode xRoutePathNode = Node.AppendChild(Node.OwnerDocument.CreateElement("RoutePath" + Convert.ToString(WriteRoutePathsToXML_RCtr)));
						xRoutePathNode.AppendChild(xRoutePathNode.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToInt64(rstTripRoute["DevID"]).ToString();
						xRoutePathNode.AppendChild(xRoutePathNode.OwnerDocument.CreateElement("RouteID")).InnerText = Convert.ToInt64(rstTripRoute["RouteID"]).ToString();
						xRoutePathNode.AppendChild(xRoutePathNode.OwnerDocument.CreateElement("NodeID")).InnerText = Convert.ToInt64(rstTripRoute["NodeID"]).ToString();
						xRoutePathNode.AppendChild(xRoutePathNode.OwnerDocument.CreateElement("RtOrder")).InnerText = Convert.ToInt32(rstTripRoute["RtOrder"]).ToString();

						WriteRoutePathsToXML_RCtr++;
						RecCtr++;
					}
					rstTripRoute.Close();
					Node.OwnerDocument.GetElementsByTagName("NumberRouteStops")[0].InnerText = RecCtr.ToString();
				}
				catch (Exception ex)
				{
					CommonExceptions.PrepareAndRaiseException(synchroProjectModel, ex.Message, "ReadProjectFromXML.WriteRoutePathsToXML", TExceptionLevel.elCritical, "Main");
				}

			}
			// Writes NumberTripDistRecords, then one TripDist{n} per row.
			void WriteTripDistToXML(int WriteTripDistToXML_TCtr, XmlNode Node)
			{

				long RecCtr;
				string SQL;

				try
				{
					synchroProjectModel.DatabaseTIA.qryGetTIATripDist.Parameters.Clear();
					synchroProjectModel.DatabaseTIA.qryGetTIATripDist.Parameters.AddWithValue("@TIA_ID", synchroProjectModel.DatabaseTIA.TIAID);
					synchroProjectModel.DatabaseTIA.qryGetTIATripDist.Prepare();
					SqliteDataReader rstTDist = synchroProjectModel.DatabaseTIA.qryGetTIATripDist.ExecuteReader();

					XmlNode xTripDistNode = Node.AppendChild(Node.OwnerDocument.CreateElement("NumberTripDistRecords"));

					RecCtr = 0;
					while (rstTDist.Read())
					{

						xTDevNode = Node.AppendChild(Node.OwnerDocument.CreateElement("TripDist" + Convert.ToString(WriteTripDistToXML_TCtr)));
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("RouteID")).InnerText = Convert.ToInt64(rstTDist["RouteID"]).ToString();
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("OriginID")).InnerText = Convert.ToInt64(rstTDist["OriginID"]).ToString();
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("DrivewayID")).InnerText = Convert.ToInt64(rstTDist["DrivewayID"]).ToString();
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToInt64(rstTDist["DevID"]).ToString();
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("Route")).InnerText = Convert.ToString(rstTDist["Route"]);
						// Formatted with the invariant culture to match the importer's parse, so
						// 12.5 is written as "12.5" under every machine locale.
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("TripPerc")).InnerText = Convert.ToDouble(rstTDist["TripPerc"]).ToString(CultureInfo.InvariantCulture);


						WriteTripDistToXML_TCtr++;
						RecCtr++;
					}
					rstTDist.Close();
					Node.OwnerDocument.GetElementsByTagName("NumberTripDistRecords")[0].InnerText = RecCtr.ToString();
				}
				catch (Exception ex)
				{
					CommonExceptions.PrepareAndRaiseException(synchroProjectModel, ex.Message, "ReadProjectFromXML.WriteTripDistToXML", TExceptionLevel.elCritical, "Main");
				}
			}
			// Writes NumberPBDistRecords, then one PassByDist{n} per row. PercInOut is formatted
			// with the invariant culture, and Omit is written as True or False.
			void WritePBDistToXML(int WritePBDistToXML_TCtr, XmlNode Node)
			{

				long RecCtr;
				string SQL;

				try
				{
					synchroProjectModel.DatabaseTIA.qryGetTIAPassByDist.Parameters.Clear();
					synchroProjectModel.DatabaseTIA.qryGetTIAPassByDist.Parameters.AddWithValue("@TIA_ID", synchroProjectModel.DatabaseTIA.TIAID);
					synchroProjectModel.DatabaseTIA.qryGetTIAPassByDist.Prepare();

					SqliteDataReader rstTPDist = synchroProjectModel.DatabaseTIA.qryGetTIAPassByDist.ExecuteReader();

					XmlNode xTripPassByDistNode = Node.AppendChild(Node.OwnerDocument.CreateElement("NumberPBDistRecords"));

					RecCtr = 0;
					while (rstTPDist.Read())
					{

						xTDevNode = Node.AppendChild(Node.OwnerDocument.CreateElement("PassByDist" + Convert.ToString(WritePBDistToXML_TCtr)));
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("DrivewayID")).InnerText = Convert.ToInt64(rstTPDist["DrivewayID"]).ToString();
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToInt64(rstTPDist["DevID"]).ToString();
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("NodeID")).InnerText = Convert.ToInt64(rstTPDist["NodeID"]).ToString();
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("ApprID")).InnerText = Convert.ToInt64(rstTPDist["ApprID"]).ToString();
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("DrivewayDesc")).InnerText = Convert.ToString(rstTPDist["DrivewayDesc"]);
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("Direction")).InnerText = Convert.ToString(rstTPDist["Direction"]);
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("PercInOut")).InnerText = Convert.ToDouble(rstTPDist["PercInOut"]).ToString(CultureInfo.InvariantCulture);
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("Omit")).InnerText = Convert.ToBoolean(rstTPDist["Omit"]).ToString();


						WritePBDistToXML_TCtr++;
						RecCtr++;
					}
					rstTPDist.Close();
					Node.OwnerDocument.GetElementsByTagName("NumberPBDistRecords")[0].InnerText = RecCtr.ToString();
				}
				catch (Exception ex)
				{
					CommonExceptions.PrepareAndRaiseException(synchroProjectModel, ex.Message, "ReadProjectFromXML.WritePBDistToXML", TExceptionLevel.elCritical, "Main");
				}
			}
			// Writes NumberTripAssnRecords, then one TripAssn{n} per row, each with an integer
			// Volume for its route.
			void WriteTripAssnToXML(int WriteTripAssnToXML_TCtr, XmlNode Node)
			{

				long RecCtr;
				string SQL;

				try
				{
					synchroProjectModel.DatabaseTIA.qryGetTIATripAssn.Parameters.Clear();
					synchroProjectModel.DatabaseTIA.qryGetTIATripAssn.Parameters.AddWithValue("@TIA_ID", synchroProjectModel.DatabaseTIA.TIAID);
					synchroProjectModel.DatabaseTIA.qryGetTIATripAssn.Prepare();
					SqliteDataReader rstTprip = synchroProjectModel.DatabaseTIA.qryGetTIATripAssn.ExecuteReader();

					XmlNode xTripsAssigned = Node.AppendChild(Node.OwnerDocument.CreateElement("NumberTripAssnRecords"));
					RecCtr = 0;
					while (rstTprip.Read())
					{

						xTDevNode = Node.AppendChild(Node.OwnerDocument.CreateElement("TripAssn" + Convert.ToString(WriteTripAssnToXML_TCtr)));
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("RouteID")).InnerText = Convert.ToInt64(rstTprip["RouteID"]).ToString();
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("OriginID")).InnerText = Convert.ToInt64(rstTprip["OriginID"]).ToString();
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("DrivewayID")).InnerText = Convert.ToInt64(rstTprip["DrivewayID"]).ToString();
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToInt64(rstTprip["DevID"]).ToString();
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("Route")).InnerText = Convert.ToString(rstTprip["Route"]);
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("Volume")).InnerText = Convert.ToInt32(rstTprip["Volume"]).ToString();

						WriteTripAssnToXML_TCtr++;
						RecCtr++;

					}
					rstTprip.Close();
					Node.OwnerDocument.GetElementsByTagName("NumberTripAssnRecords")[0].InnerText = RecCtr.ToString();
				}
				catch (Exception ex)
				{
					CommonExceptions.PrepareAndRaiseException(synchroProjectModel, ex.Message, "ReadProjectFromXML.WriteTripAssnToXML", TExceptionLevel.elCritical, "Main");
				}
			}
			// Writes NumberPBAssnRecords, then one PassByAssn{n} per row, each with the driveway,
			// node, approach, direction and integer volume.
			void WritePBAssnToXML(int WritePBAssnToXML_TCtr, XmlNode Node)
			{

				long RecCtr;
				string SQL;

				try
				{
					synchroProjectModel.DatabaseTIA.qryGetTIAPassByAssn.Parameters.Clear();
					synchroProjectModel.DatabaseTIA.qryGetTIAPassByAssn.Parameters.AddWithValue("@TIA_ID", synchroProjectModel.DatabaseTIA.TIAID);
					synchroProjectModel.DatabaseTIA.qryGetTIAPassByAssn.Prepare();
					SqliteDataReader rstTPAssn = synchroProjectModel.DatabaseTIA.qryGetTIAPassByAssn.ExecuteReader();

					XmlNode xTripsAssignPBNode = Node.AppendChild(Node.OwnerDocument.CreateElement("NumberPBAssnRecords"));

					RecCtr = 0;
					while (rstTPAssn.Read())
					{

						xTDevNode = Node.AppendChild(Node.OwnerDocument.CreateElement("PassByAssn" + Convert.ToString(WritePBAssnToXML_TCtr)));
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("DrivewayID")).InnerText = Convert.ToInt64(rstTPAssn["DrivewayID"]).ToString();
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToInt64(rstTPAssn["DevID"]).ToString();
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("NodeID")).InnerText = Convert.ToInt64(rstTPAssn["NodeID"]).ToString();
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("ApprID")).InnerText = Convert.ToInt64(rstTPAssn["ApprID"]).ToString();
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("DrivewayDesc")).InnerText = Convert.ToString(rstTPAssn["DrivewayDesc"]);
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("Direction")).InnerText = Convert.ToString(rstTPAssn["Direction"]);
						xTDevNode.AppendChild(xTDevNode.OwnerDocument.CreateElement("Volume")).InnerText = Convert.ToInt32(rstTPAssn["Volume"]).ToString();

						WritePBAssnToXML_TCtr++;
						RecCtr++;

					}
					rstTPAssn.Close();
					Node.OwnerDocument.GetElementsByTagName("NumberPBAssnRecords")[0].InnerText = RecCtr.ToString();
				}
				catch (Exception ex)
				{
					CommonExceptions.PrepareAndRaiseException(synchroProjectModel, ex.Message, "ReadProjectFromXML.WriteProjectToXML", TExceptionLevel.elCritical, "Main");
				}
			}
			// Writes FutureScenarioRecords, then one FutureScenario{n} per row. bool.ToString
			// writes Selected as True or False, which the importer lowercases and compares with
			// "true". The TIA_ID element is written but never read back.
			void WriteFutureScenarioToXML(int WriteFutureScenarioToXML_FCtr, XmlNode Node)
			{

				long RecCtr;
				string SQL;

				try
				{
					synchroProjectModel.DatabaseTIA.qryGetTIAFutureScenario.Parameters.Clear();
					synchroProjectModel.DatabaseTIA.qryGetTIAFutureScenario.Parameters.AddWithValue("@TIA_ID", synchroProjectModel.DatabaseTIA.TIAID);

					synchroProjectModel.DatabaseTIA.qryGetTIAFutureScenario.Prepare();
					SqliteDataReader rstTFuture = synchroProjectModel.DatabaseTIA.qryGetTIAFutureScenario.ExecuteReader();

					XmlNode xFutureScenariosNode = Node.AppendChild(Node.OwnerDocument.CreateElement("FutureScenarioRecords"));
					RecCtr = 0;
					while (rstTFuture.Read())
					{

						xFutScNode = Node.AppendChild(Node.OwnerDocument.CreateElement("FutureScenario" + Convert.ToString(WriteFutureScenarioToXML_FCtr)));
						xFutScNode.AppendChild(xFutScNode.OwnerDocument.CreateElement("TIA_ID")).InnerText = Convert.ToInt64(rstTFuture["TIA_ID"]).ToString();
						xFutScNode.AppendChild(xFutScNode.OwnerDocument.CreateElement("Year")).InnerText = Convert.ToInt32(rstTFuture["Year"]).ToString();
						xFutScNode.AppendChild(xFutScNode.OwnerDocument.CreateElement("GrowthRate")).InnerText = Convert.ToDouble(rstTFuture["GrowthRate"]).ToString(CultureInfo.InvariantCulture);
						xFutScNode.AppendChild(xFutScNode.OwnerDocument.CreateElement("Selected")).InnerText = Convert.ToBoolean(rstTFuture["Selected"]).ToString();

						WriteFutureScenarioToXML_FCtr++;
						RecCtr++;
					}
					rstTFuture.Close();
					Node.OwnerDocument.GetElementsByTagName("FutureScenarioRecords")[0].InnerText = RecCtr.ToString();
				}
				catch (Exception ex)
				{
					CommonExceptions.PrepareAndRaiseException(synchroProjectModel, ex.Message, "ReadProjectFromXML.WriteFutureScenarioToXML", TExceptionLevel.elCritical, "Main");
				}
			}
			// Writes RouteVolumeRecords, then one RouteVolume{n} per row from qryGetTIAVols. It
			// keeps its own counter starting at 1 instead of taking one from the caller. The
			// importer ignores the TIA_ID element and binds the current TIAID instead.
			void WriteRouteVolumeToXML(XmlNode Node)
			{

				long VCtr = 1;
				long RecCtr;
				string SQL;

				try
				{
					synchroProjectModel.DatabaseTIA.qryGetTIAVols.Parameters.Clear();
					synchroProjectModel.DatabaseTIA.qryGetTIAVols.Parameters.AddWithValue("@TIA_ID", synchroProjectModel.DatabaseTIA.TIAID);
					synchroProjectModel.DatabaseTIA.qryGetTIAVols.Prepare();
					SqliteDataReader rstTRouteVol = synchroProjectModel.DatabaseTIA.qryGetTIAVols.ExecuteReader();

					XmlNode xRouteVolumeNode = Node.AppendChild(Node.OwnerDocument.CreateElement("RouteVolumeRecords"));

					RecCtr = 0;
					while (rstTRouteVol.Read())
					{

						// Reassigns the captured xRouteVolNode. Node still refers to the
						// RouteVolume container, so later items are appended beside this one, not
						// inside it.
						xRouteVolNode = Node.AppendChild(Node.OwnerDocument.CreateElement("RouteVolume" + Convert.ToString(VCtr)));
						xRouteVolNode.AppendChild(xRouteVolNode.OwnerDocument.CreateElement("TIA_ID")).InnerText = Convert.ToInt64(rstTRouteVol["TIA_ID"]).ToString();
						xRouteVolNode.AppendChild(xRouteVolNode.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToInt64(rstTRouteVol["DevID"]).ToString();
						xRouteVolNode.AppendChild(xRouteVolNode.OwnerDocument.CreateElement("NodeID")).InnerText = Convert.ToInt32(rstTRouteVol["NodeID"]).ToString();
						xRouteVolNode.AppendChild(xRouteVolNode.OwnerDocument.CreateElement("ApprID")).InnerText = Convert.ToInt32(rstTRouteVol["ApprID"]).ToString();
						xRouteVolNode.AppendChild(xRouteVolNode.OwnerDocument.CreateElement("UTurnTIA")).InnerText = Convert.ToInt32(rstTRouteVol["UTurnTIA"]).ToString();
						xRouteVolNode.AppendChild(xRouteVolNode.OwnerDocument.CreateElement("L2TIA")).InnerText = Convert.ToInt32(rstTRouteVol["L2TIA"]).ToString();
						xRouteVolNode.AppendChild(xRouteVolNode.OwnerDocument.CreateElement("LeftTIA")).InnerText = Convert.ToInt32(rstTRouteVol["LeftTIA"]).ToString();
						xRouteVolNode.AppendChild(xRouteVolNode.OwnerDocument.CreateElement("ThruTIA")).InnerText = Convert.ToInt32(rstTRouteVol["ThruTIA"]).ToString();
						xRouteVolNode.AppendChild(xRouteVolNode.OwnerDocument.CreateElement("RightTIA")).InnerText = Convert.ToInt32(rstTRouteVol["RightTIA"]).ToString();
						xRouteVolNode.AppendChild(xRouteVolNode.OwnerDocument.CreateElement("R2TIA")).InnerText = Convert.ToInt32(rstTRouteVol["R2TIA"]).ToString();

						VCtr++;
						RecCtr++;
					}
					rstTRouteVol.Close();
					Node.OwnerDocument.GetElementsByTagName("RouteVolumeRecords")[0].InnerText = RecCtr.ToString();
				}
				catch (Exception ex)
				{
					CommonExceptions.PrepareAndRaiseException(synchroProjectModel, ex.Message, "ReadProjectFromXML.WriteRouteVolumeToXML", TExceptionLevel.elCritical, "Main");
				}
			}
			// Writes InitialVolumeRecords, then one InitialVolume{n} per row, again numbered by
			// its own counter from 1.
			void WriteInitialVolumeToXML(XmlNode Node)
			{

				long VCtr = 1;
				long RecCtr;
				string SQL;


				try
				{
					synchroProjectModel.DatabaseTIA.qryGetTIAVolume.Parameters.Clear();
					synchroProjectModel.DatabaseTIA.qryGetTIAVolume.Parameters.AddWithValue("@TIA_ID", synchroProjectModel.DatabaseTIA.TIAID);
					synchroProjectModel.DatabaseTIA.qryGetTIAVolume.Prepare();
					SqliteDataReader rstTInitVol = synchroProjectModel.DatabaseTIA.qryGetTIAVolume.ExecuteReader();

					XmlNode xInitVolumeNode = Node.AppendChild(Node.OwnerDocument.CreateElement("InitialVolumeRecords"));

					RecCtr = 0;
					while (rstTInitVol.Read())
					{

						xInitVolNode = Node.AppendChild(Node.OwnerDocument.CreateElement("InitialVolume" + Convert.ToString(VCtr)));
						xInitVolNode.AppendChild(xInitVolNode.OwnerDocument.CreateElement("TIA_ID")).InnerText = Convert.ToInt64(rstTInitVol["TIA_ID"]).ToString();
						xInitVolNode.AppendChild(xInitVolNode.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToInt64(rstTInitVol["DevID"]).ToString();
						// This is the database route ID, matching the keys rteList will hold once
						// the Routing section is imported.
						xInitVolNode.AppendChild(xInitVolNode.OwnerDocument.CreateElement("RouteID")).InnerText = Convert.ToInt64(rstTInitVol["RouteID"]).ToString();
						xInitVolNode.AppendChild(xInitVolNode.OwnerDocument.CreateElement("NodeID")).InnerText = Convert.ToInt32(rstTInitVol["NodeID"]).ToString();
						xInitVolNode.AppendChild(xInitVolNode.OwnerDocument.CreateElement("ApprID")).InnerText = Convert.ToInt32(rstTInitVol["ApprID"]).ToString();
						xInitVolNode.AppendChild(xInitVolNode.OwnerDocument.CreateElement("UTurnInitial")).InnerText = Convert.ToInt32(rstTInitVol["UTurnInitial"]).ToString();
						xInitVolNode.AppendChild(xInitVolNode.OwnerDocument.CreateElement("L2Initial")).InnerText = Convert.ToInt32(rstTInitVol["L2Initial"]).ToString();
						xInitVolNode.AppendChild(xInitVolNode.OwnerDocument.CreateElement("LeftInitial")).InnerText = Convert.ToInt32(rstTInitVol["LeftInitial"]).ToString();
						xInitVolNode.AppendChild(xInitVolNode.OwnerDocument.CreateElement("ThruInitial")).InnerText = Convert.ToInt32(rstTInitVol["ThruInitial"]).ToString();
						xInitVolNode.AppendChild(xInitVolNode.OwnerDocument.CreateElement("RightInitial")).InnerText = Convert.ToInt32(rstTInitVol["RightInitial"]).ToString();
						xInitVolNode.AppendChild(xInitVolNode.OwnerDocument.CreateElement("R2Initial")).InnerText = Convert.ToInt32(rstTInitVol["R2Initial"]).ToString();

						VCtr++;
						RecCtr++;
					}
					rstTInitVol.Close();
					Node.OwnerDocument.GetElementsByTagName("InitialVolumeRecords")[0].InnerText = RecCtr.ToString();
				}
				catch (Exception ex)
				{
					CommonExceptions.PrepareAndRaiseException(synchroProjectModel, ex.Message, "WriteProjectToXML.WriteInitialVolumeToXML", TExceptionLevel.elCritical, "Main");
				}

			}
			// Writes PassByVolumeRecords, then one PassByVolume{n} per row. The layout matches the
			// route volumes and has no RouteID, so the importer remaps only DevID.
			void WritePassByVolumeToXML(XmlNode Node)
			{

				long PBVCtr = 1;
				long RecCtr;
				string SQL;


				try
				{
					synchroProjectModel.DatabaseTIA.qryGetTIAPassByVolumes.Parameters.Clear();
					synchroProjectModel.DatabaseTIA.qryGetTIAPassByVolumes.Parameters.AddWithValue("@TIA_ID", synchroProjectModel.DatabaseTIA.TIAID);
					synchroProjectModel.DatabaseTIA.qryGetTIAPassByVolumes.Prepare();
					SqliteDataReader rstTInitVol = synchroProjectModel.DatabaseTIA.qryGetTIAPassByVolumes.ExecuteReader();

					XmlNode xPassByVolumeNode = Node.AppendChild(Node.OwnerDocument.CreateElement("PassByVolumeRecords"));

					RecCtr = 0;
					while (rstTInitVol.Read())
					{

						xPassByVolNode = Node.AppendChild(Node.OwnerDocument.CreateElement("PassByVolume" + Convert.ToString(PBVCtr)));
						xPassByVolNode.AppendChild(xPassByVolNode.OwnerDocument.CreateElement("TIA_ID")).InnerText = Convert.ToInt64(rstTInitVol["TIA_ID"]).ToString();
						xPassByVolNode.AppendChild(xPassByVolNode.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToInt64(rstTInitVol["DevID"]).ToString();
						xPassByVolNode.AppendChild(xPassByVolNode.OwnerDocument.CreateElement("NodeID")).InnerText = Convert.ToInt32(rstTInitVol["NodeID"]).ToString();
						xPassByVolNode.AppendChild(xPassByVolNode.OwnerDocument.CreateElement("ApprID")).InnerText = Convert.ToInt32(rstTInitVol["ApprID"]).ToString();
						xPassByVolNode.AppendChild(xPassByVolNode.OwnerDocument.CreateElement("UTurnTIA")).InnerText = Convert.ToInt32(rstTInitVol["UTurnTIA"]).ToString();
						xPassByVolNode.AppendChild(xPassByVolNode.OwnerDocument.CreateElement("L2TIA")).InnerText = Convert.ToInt32(rstTInitVol["L2TIA"]).ToString();
						xPassByVolNode.AppendChild(xPassByVolNode.OwnerDocument.CreateElement("LeftTIA")).InnerText = Convert.ToInt32(rstTInitVol["LeftTIA"]).ToString();
						xPassByVolNode.AppendChild(xPassByVolNode.OwnerDocument.CreateElement("ThruTIA")).InnerText = Convert.ToInt32(rstTInitVol["ThruTIA"]).ToString();
						xPassByVolNode.AppendChild(xPassByVolNode.OwnerDocument.CreateElement("RightTIA")).InnerText = Convert.ToInt32(rstTInitVol["RightTIA"]).ToString();
						xPassByVolNode.AppendChild(xPassByVolNode.OwnerDocument.CreateElement("R2TIA")).InnerText = Convert.ToInt32(rstTInitVol["R2TIA"]).ToString();

						PBVCtr++;
						RecCtr++;
					}
					rstTInitVol.Close();
					Node.OwnerDocument.GetElementsByTagName("PassByVolumeRecords")[0].InnerText = RecCtr.ToString();
				}
				catch (Exception ex)
				{
					CommonExceptions.PrepareAndRaiseException(synchroProjectModel, ex.Message, "WriteProjectToXML.WritePassByVolumeToXML", TExceptionLevel.elCritical, "Main");
				}
			}
		}
	}
}
