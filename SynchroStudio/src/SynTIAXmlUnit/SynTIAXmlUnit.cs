/*
 * Converts TIA project data between database rows and XML text. ImportTIA loads the XML, walks
 * each section's numbered records through nested reader delegates and inserts them. Along the way
 * it turns development and route IDs from the XML into database-assigned IDs through DevList and
 * RteList, which the development and routing sections fill before later sections read them. Some
 * readers use XmlNode lookups; others scan the raw text with GetAttributes into one shared
 * key/value array. ExportTIAXML queries each record section for the current TIA and writes a count
 * element plus one numbered element per row, returning indented text.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using AdditionalClasses;
using Microsoft.Data.Sqlite;

namespace SynTIAXmlUnit{
  /// <summary>
  /// Holds the import and export entry points as static methods. All working state lives in locals
  /// captured by nested delegates, apart from the five static lists below, so an import relies on
  /// no other import running at the same time.
  /// </summary>
  public class SynTIAXmlUnitUnit{
    /// <summary>
    /// These five lists are created anew at the start of ImportTIA and set to null at its end, so
    /// outside an import they are null.
    /// </summary>
    public static AdditionalClasses.TStringList AltList  
    {get;set;}
    /// <summary>
    /// Maps each development ID as written in the XML, stored as its text, to the new ID returned
    /// by SaveDev. Later sections that carry a DevID pass it through FindNewID with this list.
    /// </summary>
    public static AdditionalClasses.TStringList DevList  
    {get;set;}
    public static AdditionalClasses.TStringList LUList  
    {get;set;}
    public static AdditionalClasses.TStringList PhsList  
    {get;set;}
    /// <summary>
    /// Maps each route ID from the XML to the ID InsXMLRoutes returned. Only the routing section
    /// fills it; route paths, trip distribution, trip assignment and initial volumes then read it.
    /// </summary>
    public static AdditionalClasses.TStringList RteList  
    {get;set;}

    /// <summary>
    /// Each nested helper in the two public methods is held in a local variable of one of these
    /// delegate types. The writer types take a starting record number and the parent node; the
    /// reader types take a record number and mostly return whether the record was stored.
    /// </summary>
    private delegate void ExportTIAXML_WriteDevToXML(int WriteDevToXML_DevCtr, XmlNode Node);
    private delegate void ExportTIAXML_WriteDrivewayToXML(int WriteDrivewayToXML_OCtr, XmlNode Node);
    private delegate void ExportTIAXML_WriteFutureScenarioToXML(int WriteFutureScenarioToXML_FCtr, XmlNode Node);
    private delegate void ExportTIAXML_WriteInitialVolumeToXML(XmlNode Node);
    private delegate void ExportTIAXML_WriteManualTripGenToXML(int WriteManualTripGenToXML_AltCtr, XmlNode Node);
    private delegate void ExportTIAXML_WriteOriginToXML(int WriteOriginToXML_OCtr, XmlNode Node);
    private delegate void ExportTIAXML_WritePBAssnToXML(int WritePBAssnToXML_TCtr, XmlNode Node);
    private delegate void ExportTIAXML_WritePBDistToXML(int WritePBDistToXML_TCtr, XmlNode Node);
    private delegate void ExportTIAXML_WritePassByVolumeToXML(XmlNode Node);
    private delegate void ExportTIAXML_WriteRoutePathsToXML(int WriteRoutePathsToXML_RCtr, XmlNode Node);
    private delegate void ExportTIAXML_WriteRouteVolumeToXML(XmlNode Node);
    private delegate void ExportTIAXML_WriteRoutingToXML(int WriteRoutingToXML_RCtr, XmlNode Node);
    private delegate void ExportTIAXML_WriteTripAssnToXML(int WriteTripAssnToXML_TCtr, XmlNode Node);
    private delegate void ExportTIAXML_WriteTripDistToXML(int WriteTripDistToXML_TCtr, XmlNode Node);
    private delegate DateTime ImportTIA_FixDateFormat(string aDateFromFile);
    private delegate void ImportTIA_GetAttributes(string GetAttributes_sChildBlock, ref string[,] GetAttributes_arrKeyValueAttributes);
    private delegate bool ImportTIA_ReadDevFromXML(int ReadDevFromXML_DevCtr, XmlNode Node, string ReadDevFromXML_strFileContents);
    private delegate bool ImportTIA_ReadDrivewayFromXML(int ReadDrivewayFromXML_DCtr, XmlNode Node);
    private delegate bool ImportTIA_ReadFutureScenarioFromXML(int ReadFutureScenarioFromXML_FCtr, XmlNode Node);
    private delegate bool ImportTIA_ReadInitialVolumeFromXML(int ReadInitialVolumeFromXML_VCtr, XmlNode Node);
    private delegate bool ImportTIA_ReadManualTGFromXML(int ReadManualTGFromXML_AltCtr, int ReadManualTGFromXML_NumAlt, XmlNode Node, string ReadManualTGFromXML_strFileContents);
    private delegate bool ImportTIA_ReadOriginFromXML(int ReadOriginFromXML_OCtr, XmlNode Node);
    private delegate bool ImportTIA_ReadPBAssnFromXML(int ReadPBAssnFromXML_TCtr, XmlNode Node);
    private delegate bool ImportTIA_ReadPBDistFromXML(int ReadPBDistFromXML_TCtr, XmlNode Node);
    private delegate bool ImportTIA_ReadPassByVolumeFromXML(int ReadPassByVolumeFromXML_FCtr, XmlNode Node);
    /// <summary>
    /// Unlike most readers, this one returns SQL text instead of a success flag, because route
    /// volume rows are batched and executed together by the caller.
    /// </summary>
    private delegate string ImportTIA_ReadRouteVolumeFromXML(int ReadRouteVolumeFromXML_FCtr, XmlNode Node, string ReadRouteVolumeFromXML_strFileContents);
    private delegate bool ImportTIA_ReadRoutingFromXML(int ReadRoutingFromXML_RCtr, XmlNode Node, string ReadRoutingFromXML_strFileContents);
    private delegate bool ImportTIA_ReadTripAssnFromXML(int ReadTripAssnFromXML_TCtr, XmlNode Node);
    private delegate bool ImportTIA_ReadTripDistFromXML(int ReadTripDistFromXML_TCtr, XmlNode Node);
    private delegate bool ImportTIA_RollUpVolumes();

    /// <summary>
    /// Returns the text form of a dynamically typed value, or an empty string when its VarIsNUll
    /// member is true. The member is bound at run time, so an argument lacking it throws a binder
    /// exception instead of failing to compile.
    /// </summary>
    public static string OleVarToString(dynamic inp){
      string Result = String.Empty;
      if ((!inp.VarIsNUll)) {
        Result = Convert.ToString(inp);
      }
      else {
        Result = String.Empty;
      }
      return Result;
    }
    
    /// <summary>
    /// Translates an ID from imported XML into the database ID recorded for it. For example, after
    /// DevList.AddObject("5", 42), FindNewID(5, DevList) returns 42, while FindNewID(7, DevList)
    /// finds no "7" entry and returns 7 unchanged, so unmapped IDs pass through as they were.
    /// </summary>
    public static long FindNewID(long OldID, AdditionalClasses.TStringList MyList){
      long Result = 0;
      int Ctr = 0;
      // Turns off case sensitivity on the caller's list itself, a change that stays after the
      // call. The keys written in this file are numbers converted to text, so it does not change
      // which entry matches.
      MyList.CaseSensitive = false;
      // The lookup uses the same text form of the number that AddObject stored; -1 means the ID
      // was never mapped in this import.
      Ctr = MyList.IndexOf(Convert.ToString(OldID));
      if ((Ctr > -1)) {
        // The object stored beside the matching key carries the new ID, and its Value is converted
        // to long for the result.
        Result = Convert.ToInt64(MyList.Objects[Ctr].Value);
      }
      else {
        // Falling back to the old ID lets records that reference something not saved in this
        // import keep their original ID.
        Result = OldID;
      }
      return Result;
    }

    /// <summary>
    /// Loads the XML text aXML into the database for the current TIA. The reader delegates are
    /// declared first and share arrKeyValueAttributes. The body then recreates the development
    /// table, builds fresh ID maps and imports the sections in a fixed order, which matters because
    /// of their dependencies on DevList and RteList. A failed record is logged as a warning and
    /// stops the guarded records after it; exceptions outside the readers go to the critical
    /// exception handler.
    /// </summary>
    public static void ImportTIA(string aXML){
      // Shared slot table for the text-scanning readers: column 0 holds the element names a reader
      // wants, and column 1 receives their decoded text. A reader fills some leading slots, calls
      // GetAttributes, converts the values, then blanks the slots it used so the next record
      // starts clean. The 100 rows bound how many names one record can request.
      string[,] arrKeyValueAttributes = new string[100, 2];
      ImportTIA_GetAttributes GetAttributes =null;
      // Scans a raw XML block character by character and copies the text of each simple element
      // whose name matches a column 0 entry into column 1. GetKey marks reading a tag name;
      // GetValue marks reading element text. Tracing "<DevID>5</DevID>": '<' starts the key,
      // "DevID" is collected, '>' switches to value, "5" is collected, the next '<' ends the
      // value, and '/' after '<' stores "5" in the DevID slot. Names that were not requested are
      // read and dropped.
      GetAttributes = delegate (string GetAttributes_sChildBlock, ref string[ , ] GetAttributes_arrKeyValueAttributes){
        var GetAttributes_Ctr = 0;
        var GetAttributes_Ctr2 = 0;
        bool GetAttributes_GetKey = false;
        bool GetAttributes_GetValue = false;
        string GetAttributes_tmpKey = string.Empty;
        string GetAttributes_tmpKeyVal = string.Empty;
        GetAttributes_GetKey = false;
        GetAttributes_GetValue = false;
        GetAttributes_tmpKey = string.Empty;
        GetAttributes_tmpKeyVal = string.Empty;
        // Starting at 1 lets index Ctr-1 exist for the '/' test. The first character of a block is
        // the first letter of the record's own element name, which never starts a key, so skipping
        // it loses nothing.
        for (GetAttributes_Ctr = 1; GetAttributes_Ctr <= GetAttributes_sChildBlock.Length - 1; GetAttributes_Ctr++)
            if (GetAttributes_sChildBlock[GetAttributes_Ctr] == '/' && GetAttributes_sChildBlock[GetAttributes_Ctr - 1] == '<') {
              // A closing tag ends the current element, so the collected name is looked up among
              // all 100 slots. A name matches either exactly or when it equals "TIAData_" plus the
              // slot name, so the exported "TIAData_PassBy" element fills the "PassBy" slot. The
              // first match wins, and an unmatched name is discarded.
              for (GetAttributes_Ctr2 = 0; GetAttributes_Ctr2 <= 99; GetAttributes_Ctr2++)
                  if (GetAttributes_arrKeyValueAttributes[GetAttributes_Ctr2,0] == GetAttributes_tmpKey || "TIAData_" + GetAttributes_arrKeyValueAttributes[GetAttributes_Ctr2,0] == GetAttributes_tmpKey) {
                    // Decoding turns entity escapes such as &amp; or &lt;, which stay encoded in
                    // the raw XML text, back into the characters the element holds.
                    GetAttributes_arrKeyValueAttributes[GetAttributes_Ctr2,1] = System.Net.WebUtility.HtmlDecode(GetAttributes_tmpKeyVal);
                    break;
                  }
              // Resetting here readies the scanner for the next sibling. The rest of the closing
              // tag's name is then ignored, because neither flag is set again until the next '<'.
              GetAttributes_GetKey = false;
              GetAttributes_GetValue = false;
              GetAttributes_tmpKey = string.Empty;
              GetAttributes_tmpKeyVal = string.Empty;
            }
            else if (GetAttributes_sChildBlock[GetAttributes_Ctr] == '>') {
              // '>' only matters right after a tag name: it ends the name and starts collecting
              // text. The '>' of an end tag arrives with both flags off and is ignored.
              if (GetAttributes_GetKey) {
                GetAttributes_GetKey = false;
                GetAttributes_GetValue = true;
              }
            }
            else if (GetAttributes_sChildBlock[GetAttributes_Ctr] == '<') {
              // A '<' with both flags off opens a new tag name. A '<' met while a value is being
              // read ends that value, so the '/' that follows can store it.
              if (!GetAttributes_GetKey && !GetAttributes_GetValue) {
                GetAttributes_GetKey = true;
              }
              else {
                GetAttributes_GetValue = false;
              }
            }
            else if (GetAttributes_GetKey) {
              // Characters between '<' and '>' form the element name.
              GetAttributes_tmpKey = GetAttributes_tmpKey + Convert.ToString(GetAttributes_sChildBlock[GetAttributes_Ctr]);
            }
            else if (GetAttributes_GetValue) {
              // Characters after '>' up to the next '<' form the raw, still-encoded element text.
              GetAttributes_tmpKeyVal = GetAttributes_tmpKeyVal + Convert.ToString(GetAttributes_sChildBlock[GetAttributes_Ctr]);
            }
      };
      ImportTIA_ReadDevFromXML ReadDevFromXML =null;
      // Reads development record DevCtr from the raw XML text, saves it as a new development under
      // the current TIA, and records the XML-to-database ID pair in DevList. Other sections depend
      // on that pair, so this must run before any of them. Result stays true when an exception
      // reaches the catch, so a development failure does not set MemErr.
      ReadDevFromXML = delegate (int ReadDevFromXML_DevCtr, XmlNode Node, string ReadDevFromXML_strFileContents){
        var Result = false;
        SynTIADevelopmentDM.TDevelopment Dev = new SynTIADevelopmentDM.TDevelopment();
        long NewDevID = 0;
        long TIA_ID = 0;
        string ErrorMsg = string.Empty;
        int IndStart = 0;
        int IndEnd = 0;
        int Ctr = 0;
        string sChildBlock = string.Empty;
        ImportTIA_FixDateFormat FixDateFormat =null;
        // Turns a date string from the XML into a DateTime. Text whose first '-' sits at index 4,
        // shaped yyyy-mm-dd, is rearranged into mm/dd/yyyy before StandardStringToDate parses it;
        // any other text is passed through unchanged.
        FixDateFormat = delegate (string aDateFromFile){
          DateTime FixedDate = default(DateTime);
          string yr = string.Empty; string mo = string.Empty; string day = string.Empty;
          // IndexOf returns -1 when there is no '-', giving 0 here, so only a dash at index 4
          // selects the rearranged path. The fixed offsets 5 and 8 take a two-digit month and a
          // two-digit day.
          if (aDateFromFile.IndexOf("-") + 1 == 5) {
            yr = aDateFromFile.SafeSubstring(0, 4);
            mo = aDateFromFile.SafeSubstring(5, 2);
            day = aDateFromFile.SafeSubstring(8, 2);
            FixedDate = CommonDate.CommonDateUnit.StandardStringToDate(mo + "/" + day + "/" + yr);
          }
          else {
            FixedDate = CommonDate.CommonDateUnit.StandardStringToDate(aDateFromFile);
          }
          return FixedDate;
        };
        Result = true;
        // Finds record DevCtr by plain text search in the whole XML. For DevCtr 2 and text
        // "...<Development2><DevID>...</Development2>", IndStart is one past the index of the name
        // after '<', and IndEnd is one past the '/' of the end tag. The +1 and -1 shifts cancel,
        // so the block runs from the name's first letter up to the end tag's '<'.
        IndStart = ReadDevFromXML_strFileContents.IndexOf("Development" + Convert.ToString(ReadDevFromXML_DevCtr)) + 1;
        IndEnd = ReadDevFromXML_strFileContents.IndexOf("/Development" + Convert.ToString(ReadDevFromXML_DevCtr)) + 1;
        sChildBlock = ReadDevFromXML_strFileContents.SafeSubstring(IndStart - 1, IndEnd - IndStart);
        try {
          // Slots 0 to 17 name the fields this record needs. Their order fixes which column 1
          // entry each property below reads, so a new field needs a new slot index here and in the
          // clearing loop.
          arrKeyValueAttributes[0,0] = "DevID";
          arrKeyValueAttributes[1,0] = "Name";
          arrKeyValueAttributes[2,0] = "Desc";
          arrKeyValueAttributes[3,0] = "Owner";
          arrKeyValueAttributes[4,0] = "Designer";
          arrKeyValueAttributes[5,0] = "Engineer";
          arrKeyValueAttributes[6,0] = "Builder";
          arrKeyValueAttributes[7,0] = "Analyst";
          arrKeyValueAttributes[8,0] = "OpenDate";
          arrKeyValueAttributes[9,0] = "AnalysisDate";
          arrKeyValueAttributes[10,0] = "P1_X";
          arrKeyValueAttributes[11,0] = "P1_Y";
          arrKeyValueAttributes[12,0] = "P2_X";
          arrKeyValueAttributes[13,0] = "P2_Y";
          arrKeyValueAttributes[14,0] = "Include";
          arrKeyValueAttributes[15,0] = "RouteTime";
          arrKeyValueAttributes[16,0] = "TGFilename";
          arrKeyValueAttributes[17,0] = "PassBy";
          GetAttributes(sChildBlock, ref arrKeyValueAttributes);
          Dev.ID = Convert.ToInt32(arrKeyValueAttributes[0,1]);
          // The development is attached to the TIA currently open in dmTIA, not to any TIA ID
          // carried in the XML.
          Dev.TIA_ID = SynTIADM.SynTIADMUnit.dmTIA.TIAID;
          Dev.Name = arrKeyValueAttributes[1,1];
          Dev.Desc = arrKeyValueAttributes[2,1];
          Dev.Owner = arrKeyValueAttributes[3,1];
          Dev.Designer = arrKeyValueAttributes[4,1];
          Dev.Engineer = arrKeyValueAttributes[5,1];
          Dev.Builder = arrKeyValueAttributes[6,1];
          Dev.Analyst = arrKeyValueAttributes[7,1];
          // Both dates go through FixDateFormat, which accepts the yyyy-mm-dd shape as well as
          // whatever StandardStringToDate parses directly.
          Dev.ODate = FixDateFormat(arrKeyValueAttributes[8,1]);
          Dev.ADate = FixDateFormat(arrKeyValueAttributes[9,1]);
          Dev.P1.x = Convert.ToInt32(arrKeyValueAttributes[10,1]);
          Dev.P1.y = Convert.ToInt32(arrKeyValueAttributes[11,1]);
          Dev.P2.x = Convert.ToInt32(arrKeyValueAttributes[12,1]);
          Dev.P2.y = Convert.ToInt32(arrKeyValueAttributes[13,1]);
          // Convert.ToBoolean reads the "True"/"False" text that bool.ToString writes on export,
          // case-insensitively; text such as "1" would throw.
          Dev.Include = Convert.ToBoolean(arrKeyValueAttributes[14,1]);
          Dev.RouteTime = Convert.ToBoolean(arrKeyValueAttributes[15,1]);
          Dev.TGFileName = arrKeyValueAttributes[16,1];
          Dev.PassBy = Convert.ToBoolean(arrKeyValueAttributes[17,1]);
          //Save the Development record to the database
          for (Ctr = 0; Ctr <= 17; Ctr++) {
            // Blanking slots 0 to 17 after use keeps these names and values from matching or
            // carrying over into the next record scanned with the shared array.
            arrKeyValueAttributes[Ctr,0] = string.Empty;
            arrKeyValueAttributes[Ctr,1] = string.Empty;
          }
          // SaveDev returns the database ID of the stored development, which the map below pairs
          // with the ID from the XML. ErrorMsg is passed by reference for the save to fill.
          NewDevID = SynTIADevelopmentDM.SynTIADevelopmentDMUnit.dmTIADev.SaveDev(Dev, ref ErrorMsg);
          TIA_ID = Dev.ID;
          // TIA_ID holds the development's ID from the XML here, so the key is that ID's text and
          // the object is the new ID; FindNewID later turns one into the other.
          DevList.AddObject(Convert.ToString(TIA_ID), NewDevID);
        }
        catch (Exception e) {
          CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "ReadProjectFromXML.ReadDevFromXML", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
        }
        return Result;
      };
      ImportTIA_ReadManualTGFromXML ReadManualTGFromXML =null;
      // Reads manual trip generation record AltCtr from the raw text and inserts it for the
      // development its DevID maps to. Unlike the development reader, it catches any failure here,
      // logs a warning and returns false, which sets MemErr and skips all later guarded records.
      ReadManualTGFromXML = delegate (int ReadManualTGFromXML_AltCtr, int ReadManualTGFromXML_NumAlt, XmlNode Node, string ReadManualTGFromXML_strFileContents){
        /// <summary>
        ///************************************************************
        /// ReadManualTGFromXML
        /// Read Manual Trip Generation record (if exists) from XML file
        /// and write it to the database
        ///************************************************************
        /// </summary>
        bool Result = false;
        long DevNewID = 0;
        int InputEnter = 0;
        int InputExit = 0;
        int InputTotal = 0;
        int PassByEnter = 0;
        int PassByExit = 0;
        int PassByVol = 0;
        int TotalEnterVol = 0;
        int TotalExitVol = 0;
        int TotalVol = 0;
        int Ctr = 0;
        int IndStart = 0;
        int IndEnd = 0;
        string sChildBlock = string.Empty;
        Result = true;
        try {
          // This uses the same text search as for developments, keyed on "ManualTG" plus the
          // record number. Export writes the records in ascending order, so the first "ManualTG1"
          // found belongs to record 1 and comes before "ManualTG10".
          IndStart = ReadManualTGFromXML_strFileContents.IndexOf("ManualTG" + Convert.ToString(ReadManualTGFromXML_AltCtr)) + 1;
          IndEnd = ReadManualTGFromXML_strFileContents.IndexOf("/ManualTG" + Convert.ToString(ReadManualTGFromXML_AltCtr)) + 1;
          sChildBlock = ReadManualTGFromXML_strFileContents.SafeSubstring(IndStart - 1, IndEnd - IndStart);
          arrKeyValueAttributes[0,0] = "DevID";
          arrKeyValueAttributes[1,0] = "InputEnter";
          arrKeyValueAttributes[2,0] = "InputExit";
          arrKeyValueAttributes[3,0] = "InputTotal";
          arrKeyValueAttributes[4,0] = "PassByEnter";
          arrKeyValueAttributes[5,0] = "PassByExit";
          arrKeyValueAttributes[6,0] = "PassByVol";
          arrKeyValueAttributes[7,0] = "TotalEnterVol";
          arrKeyValueAttributes[8,0] = "TotalExitVol";
          arrKeyValueAttributes[9,0] = "TotalVol";
          GetAttributes(sChildBlock, ref arrKeyValueAttributes);
          // The DevID from the XML is mapped through DevList, so the developments section must
          // already have run in this import; an ID not in the map is kept as it is.
          DevNewID = FindNewID(Convert.ToInt32(arrKeyValueAttributes[0,1]), DevList);
          //DevID
          InputEnter = Convert.ToInt32(arrKeyValueAttributes[1,1]);
          InputExit = Convert.ToInt32(arrKeyValueAttributes[2,1]);
          InputTotal = Convert.ToInt32(arrKeyValueAttributes[3,1]);
          PassByEnter = Convert.ToInt32(arrKeyValueAttributes[4,1]);
          PassByExit = Convert.ToInt32(arrKeyValueAttributes[5,1]);
          PassByVol = Convert.ToInt32(arrKeyValueAttributes[6,1]);
          TotalEnterVol = Convert.ToInt32(arrKeyValueAttributes[7,1]);
          TotalExitVol = Convert.ToInt32(arrKeyValueAttributes[8,1]);
          TotalVol = Convert.ToInt32(arrKeyValueAttributes[9,1]);
          //Save the Manual Trip Generation record to the database
          for (Ctr = 0; Ctr <= 9; Ctr++) {
            // Slots 0 to 9 are blanked before the insert, so they are clear for the next scanning
            // reader even if the insert fails.
            arrKeyValueAttributes[Ctr,0] = string.Empty;
            arrKeyValueAttributes[Ctr,1] = string.Empty;
          }
          // A return of -1 from InsManualTG marks a failed insert. Throwing turns it into the same
          // warning path as a parse error.
          if (SynTIADM.SynTIADMUnit.dmTIA.InsManualTG(DevNewID, InputEnter, InputExit, InputTotal, PassByEnter, PassByExit, PassByVol, TotalEnterVol, TotalExitVol, TotalVol) == -1) {
            throw new Exception("Error inserting Manual Trip Gen record into the database.");
          }
        }
        catch (Exception) {
          Result = false;
            ErrorLogFrm.ErrorLogFrmUnit.AddError("Warning","Out-dated file used in file load - Manual Trip Gen");
        }
        return Result;
      };
      ImportTIA_ReadOriginFromXML ReadOriginFromXML =null;
      // Reads origin record OCtr through the DOM: it selects the child element Origin<n> of the
      // Origins node and reads each field's InnerText. A missing element yields null, so the
      // InnerText access throws and the record ends as a warning with a false result.
      ReadOriginFromXML = delegate (int ReadOriginFromXML_OCtr, XmlNode Node) {
        bool Result = false;
        long OriginID = 0;
        long DevID = 0;
        long NodeID = 0;
        string OriginDesc = string.Empty;
        int OriginVol = 0;
        Result = true;
try {
          // For OCtr 3 this selects the child element named Origin3; SelectSingleNode treats the
          // name as an XPath step relative to Node.
          XmlNode cNode = Node.SelectSingleNode("Origin" + Convert.ToString(ReadOriginFromXML_OCtr));
          OriginID = Convert.ToInt32(cNode.SelectSingleNode("OriginID").InnerText);
          DevID = Convert.ToInt32(cNode.SelectSingleNode("DevID").InnerText);
          //Determine the proper Dev record ID for the database
          DevID = FindNewID(DevID, DevList);
          NodeID = Convert.ToInt32(cNode.SelectSingleNode("NodeID").InnerText);
          OriginDesc = cNode.SelectSingleNode("OriginDesc").InnerText;
          OriginVol = Convert.ToInt32(cNode.SelectSingleNode("OriginVol").InnerText);
          //Save the Origin record to the database
          if (SynTIADM.SynTIADMUnit.dmTIA.DoAddOrigin(OriginID, DevID, NodeID, OriginDesc, OriginVol) == -1) {
            throw new Exception("Error inserting origin record into the database");
          }
        }
        catch (Exception) {
          // Every failure, whether a missing element, a bad number or -1 from DoAddOrigin, lands
          // here, and the caller receives just false.
          Result = false;
            ErrorLogFrm.ErrorLogFrmUnit.AddError("Warning","Out-dated file used in file load - Origins");
        }
        return Result;
      };
      ImportTIA_ReadDrivewayFromXML ReadDrivewayFromXML =null;
      // Reads driveway record DCtr the same way as origins and stores it with its development ID
      // remapped; among the ID maps it reads DevList alone.
      ReadDrivewayFromXML = delegate (int ReadDrivewayFromXML_DCtr, XmlNode Node){
        var Result = false;
        long DrivewayID = 0;
        long DevID = 0;
        long NodeID = 0;
        string DrivewayDesc = string.Empty;
        string Approach = string.Empty;
        XmlNode cNode = null;
        Result = true;
        try {
          cNode = Node.SelectSingleNode("Driveway" + Convert.ToString(ReadDrivewayFromXML_DCtr));
          DrivewayID = Convert.ToInt32(cNode.SelectSingleNode("DrivewayID").InnerText);
          DevID = Convert.ToInt32(cNode.SelectSingleNode("DevID").InnerText);
          //Determine the proper Dev record ID for the database
          DevID = FindNewID(DevID, DevList);
          NodeID = Convert.ToInt32(cNode.SelectSingleNode("NodeID").InnerText);
          DrivewayDesc = cNode.SelectSingleNode("DrivewayDesc").InnerText;
          // Approach is optional: when the element is absent, the selection is null and Approach
          // stays an empty string instead of throwing.
          if (cNode.SelectSingleNode("Approach") != null) {
            Approach = cNode.SelectSingleNode("Approach").InnerText;
          }
          //Save the Driveway record to the database
          if (SynTIADM.SynTIADMUnit.dmTIA.DoAddDriveway(DrivewayID, DevID, NodeID, DrivewayDesc, Approach) == -1) {
            throw new Exception("Error inserting driveway record into the database.");
          }
        }
        catch (Exception) {
          Result = false;
            ErrorLogFrm.ErrorLogFrmUnit.AddError("Warning","Out-dated file used in file load - Driveways");
        }
        return Result;
      };
      ImportTIA_ReadRoutingFromXML ReadRoutingFromXML =null;
      // Reads route record RCtr from the raw text, inserts it, and records the pair of XML route
      // ID and new route ID in RteList for the later route-based sections.
      ReadRoutingFromXML = delegate (int ReadRoutingFromXML_RCtr, XmlNode Node, string ReadRoutingFromXML_strFileContents){
        var Result = false;
        long Origin_ID = 0;
        long Driveway_ID = 0;
        long Dev_ID = 0;
        long VolNodeID = 0;
        long NewRouteID = 0;
        long RtID = 0;
        string Route_Txt = string.Empty;
        bool Hide = false;
        bool Define = false;
        bool Inbound = false;
        int Vol = 0;
        long PBNodeID = 0;
        int IndStart = 0;
        int IndEnd = 0;
        int Ctr = 0;
        string sChildBlock = string.Empty;
        Result = true;
        try {
          // Searches the whole text for the first "Route" followed by the record number, for
          // example "Route4" for RCtr 4, and takes everything up to the first "/Route4".
          IndStart = ReadRoutingFromXML_strFileContents.IndexOf("Route" + Convert.ToString(ReadRoutingFromXML_RCtr)) + 1;
          IndEnd = ReadRoutingFromXML_strFileContents.IndexOf("/Route" + Convert.ToString(ReadRoutingFromXML_RCtr)) + 1;
          sChildBlock = ReadRoutingFromXML_strFileContents.SafeSubstring(IndStart - 1, IndEnd - IndStart);
          arrKeyValueAttributes[0,0] = "RouteID";
          arrKeyValueAttributes[1,0] = "OriginID";
          arrKeyValueAttributes[2,0] = "DrivewayID";
          arrKeyValueAttributes[3,0] = "DevID";
          arrKeyValueAttributes[4,0] = "Route";
          arrKeyValueAttributes[5,0] = "Hide";
          arrKeyValueAttributes[6,0] = "Define";
          arrKeyValueAttributes[7,0] = "Inbound";
          arrKeyValueAttributes[8,0] = "VolNodeID";
          arrKeyValueAttributes[9,0] = "Vol";
          arrKeyValueAttributes[10,0] = "PBNodeID";
          GetAttributes(sChildBlock, ref arrKeyValueAttributes);
          RtID = Convert.ToInt32(arrKeyValueAttributes[0,1]);
          Origin_ID = Convert.ToInt32(arrKeyValueAttributes[1,1]);
          Driveway_ID = Convert.ToInt32(arrKeyValueAttributes[2,1]);
          // Only the development ID is remapped; OriginID and DrivewayID are stored as they were
          // read from the XML.
          Dev_ID = FindNewID(Convert.ToInt32(arrKeyValueAttributes[3,1]), DevList);
          Route_Txt = arrKeyValueAttributes[4,1];
          Hide = Convert.ToBoolean(arrKeyValueAttributes[5,1]);
          Define = Convert.ToBoolean(arrKeyValueAttributes[6,1]);
          Inbound = Convert.ToBoolean(arrKeyValueAttributes[7,1]);
          VolNodeID = Convert.ToInt32(arrKeyValueAttributes[8,1]);
          Vol = Convert.ToInt32(arrKeyValueAttributes[9,1]);
          PBNodeID = Convert.ToInt32(arrKeyValueAttributes[10,1]);
          //Insert into database
          NewRouteID = SynTIADM.SynTIADMUnit.dmTIA.InsXMLRoutes(Origin_ID, Driveway_ID, Dev_ID, VolNodeID, PBNodeID, Route_Txt, Vol, Hide, Define, Inbound);
          // InsXMLRoutes returns -1 on failure and the new route ID otherwise; that ID is kept for
          // RteList.
          if (NewRouteID == -1) {
            throw new Exception("Error inserting routing record into the database.");
          }
          //Clear the attributes array
          for (Ctr = 0; Ctr <= 10; Ctr++) {
            arrKeyValueAttributes[Ctr,0] = string.Empty;
            arrKeyValueAttributes[Ctr,1] = string.Empty;
          }
          // The pair is added only after a successful insert, so a failed route leaves no map
          // entry, and later references to it keep the XML's route ID.
          RteList.AddObject(Convert.ToString(RtID), NewRouteID);
        }
        catch (Exception) {
          Result = false;
            ErrorLogFrm.ErrorLogFrmUnit.AddError("Warning","Out-dated file used in file load - Routing");
        }
        return Result;
      };
      ImportTIA_ReadTripDistFromXML ReadTripDistFromXML =null;
      // Reads trip distribution record TCtr and stores it with its route and development IDs
      // remapped, which needs both the routing and developments sections to have run first.
      ReadTripDistFromXML = delegate (int ReadTripDistFromXML_TCtr, XmlNode Node){
        var Result = false;
        long RouteID = 0;
        long Origin_ID = 0;
        long Driveway_ID = 0;
        long TIA_ID = 0;
        string Route = string.Empty;
        XmlNode cNode = null;
        double TripPerc = 0;
        Result = true;
        try {
          cNode = Node.SelectSingleNode("TripDist" + Convert.ToString(ReadTripDistFromXML_TCtr));
          RouteID = Convert.ToInt32(cNode.SelectSingleNode("RouteID").InnerText);
          RouteID = FindNewID(RouteID, RteList);
          Origin_ID = Convert.ToInt32(cNode.SelectSingleNode("OriginID").InnerText);
          Driveway_ID = Convert.ToInt32(cNode.SelectSingleNode("DrivewayID").InnerText);
          TIA_ID = Convert.ToInt32(cNode.SelectSingleNode("DevID").InnerText);
          TIA_ID = FindNewID(TIA_ID, DevList);
          Route = cNode.SelectSingleNode("Route").InnerText;
          // The value is parsed with the invariant culture, and export writes it with the
          // invariant culture too, so 12.5 reads back as 12.5 whatever the machine's culture.
          TripPerc = Convert.ToDouble(cNode.SelectSingleNode("TripPerc").InnerText, System.Globalization.CultureInfo.InvariantCulture);
          //Save the trip distribution record to the database
          if (SynTIADM.SynTIADMUnit.dmTIA.TripDistXML(RouteID, Origin_ID, Driveway_ID, TIA_ID, Route, TripPerc) == -1) {
            throw new Exception("Error inserting trip distribution record into the database.");
          }
        }
        catch (Exception) {
          Result = false;
            ErrorLogFrm.ErrorLogFrmUnit.AddError("Warning","Out-dated file used in file load - TripDist");
        }
        return Result;
      };
      ImportTIA_ReadPBDistFromXML ReadPBDistFromXML =null;
      // Reads pass-by distribution record TCtr from the PassByDist<n> element. Only the
      // development ID is remapped; NodeID and ApprID are stored as read, and Omit parses the
      // True/False text written by export.
      ReadPBDistFromXML = delegate (int ReadPBDistFromXML_TCtr, XmlNode Node){
        var Result = false;
        long Driveway_ID = 0;
        long TIA_ID = 0;
        long NodeID = 0;
        long ApprID = 0;
        string DrivewayDesc = string.Empty;
        string Direction = string.Empty;
        XmlNode cNode = null;
        double PercInOut = 0;
        bool Omit = false;
        Result = true;
        try {
          cNode = Node.SelectSingleNode("PassByDist" + Convert.ToString(ReadPBDistFromXML_TCtr));
          Driveway_ID = Convert.ToInt32(cNode.SelectSingleNode("DrivewayID").InnerText);
          TIA_ID = Convert.ToInt32(cNode.SelectSingleNode("DevID").InnerText);
          TIA_ID = FindNewID(TIA_ID, DevList);
          NodeID = Convert.ToInt32(cNode.SelectSingleNode("NodeID").InnerText);
          ApprID = Convert.ToInt32(cNode.SelectSingleNode("ApprID").InnerText);
          DrivewayDesc = cNode.SelectSingleNode("DrivewayDesc").InnerText;
          Direction = cNode.SelectSingleNode("Direction").InnerText;
          PercInOut = Convert.ToDouble(cNode.SelectSingleNode("PercInOut").InnerText, System.Globalization.CultureInfo.InvariantCulture);
          Omit = Convert.ToBoolean(cNode.SelectSingleNode("Omit").InnerText);
          //Save the pass-by distribution record to the database
          if (SynTIADM.SynTIADMUnit.dmTIA.PBDistXML(Driveway_ID, TIA_ID, NodeID, ApprID, DrivewayDesc, Direction, PercInOut, Omit) == -1) {
            throw new Exception("Error inserting trip distribution pass-by record into the database.");
          }
        }
        catch (Exception) {
          Result = false;
            ErrorLogFrm.ErrorLogFrmUnit.AddError("Warning","Out-dated file used in file load - PB Dist");
        }
        return Result;
      };
      ImportTIA_ReadTripAssnFromXML ReadTripAssnFromXML =null;
      // Reads trip assignment record TCtr. Like trip distribution, it remaps RouteID through
      // RteList and DevID through DevList, but it stores an integer Volume instead of a
      // percentage.
      ReadTripAssnFromXML = delegate (int ReadTripAssnFromXML_TCtr, XmlNode Node){
        var Result = false;
        long RouteID = 0;
        long Origin_ID = 0;
        long Driveway_ID = 0;
        long TIA_ID = 0;
        string Route = string.Empty;
        int Volume = 0;
        XmlNode cNode = null;
        Result = true;
        try {
          cNode = Node.SelectSingleNode("TripAssn" + Convert.ToString(ReadTripAssnFromXML_TCtr));
          RouteID = Convert.ToInt32(cNode.SelectSingleNode("RouteID").InnerText);
          RouteID = FindNewID(RouteID, RteList);
          Origin_ID = Convert.ToInt32(cNode.SelectSingleNode("OriginID").InnerText);
          Driveway_ID = Convert.ToInt32(cNode.SelectSingleNode("DrivewayID").InnerText);
          TIA_ID = Convert.ToInt32(cNode.SelectSingleNode("DevID").InnerText);
          TIA_ID = FindNewID(TIA_ID, DevList);
          Route = cNode.SelectSingleNode("Route").InnerText;
          Volume = Convert.ToInt32(cNode.SelectSingleNode("Volume").InnerText);
          //Save the record to the database
          if (SynTIADM.SynTIADMUnit.dmTIA.TripAssnXML(RouteID, Origin_ID, Driveway_ID, TIA_ID, Route, Volume) == -1) {
            throw new Exception("Error inserting trip assignment record into the database.");
          }
        }
        catch (Exception) {
          Result = false;
            ErrorLogFrm.ErrorLogFrmUnit.AddError("Warning","Out-dated file used in file load - Trip Assign");
        }
        return Result;
      };
      ImportTIA_ReadPBAssnFromXML ReadPBAssnFromXML =null;
      // Reads pass-by assignment record TCtr. The XML element is named Volume, and its value is
      // passed to PBAssnXML as Vol; only DevID is remapped.
      ReadPBAssnFromXML = delegate (int ReadPBAssnFromXML_TCtr, XmlNode Node){
        var Result = false;
        long Driveway_ID = 0;
        long TIA_ID = 0;
        long NodeID = 0;
        long ApprID = 0;
        string DrivewayDesc = string.Empty;
        string Direction = string.Empty;
        XmlNode cNode = null;
        int Vol = 0;
        Result = true;
        try {
          cNode = Node.SelectSingleNode("PassByAssn" + Convert.ToString(ReadPBAssnFromXML_TCtr));
          Driveway_ID = Convert.ToInt32(cNode.SelectSingleNode("DrivewayID").InnerText);
          TIA_ID = Convert.ToInt32(cNode.SelectSingleNode("DevID").InnerText);
          TIA_ID = FindNewID(TIA_ID, DevList);
          NodeID = Convert.ToInt32(cNode.SelectSingleNode("NodeID").InnerText);
          ApprID = Convert.ToInt32(cNode.SelectSingleNode("ApprID").InnerText);
          DrivewayDesc = cNode.SelectSingleNode("DrivewayDesc").InnerText;
          Direction = cNode.SelectSingleNode("Direction").InnerText;
          Vol = Convert.ToInt32(cNode.SelectSingleNode("Volume").InnerText);
          //Save the record to the database
          if (SynTIADM.SynTIADMUnit.dmTIA.PBAssnXML(Driveway_ID, TIA_ID, NodeID, ApprID, DrivewayDesc, Direction, Vol) == -1) {
            throw new Exception("Error inserting trip assignment pass-by record into the database.");
          }
        }
        catch (Exception) {
          Result = false;
            ErrorLogFrm.ErrorLogFrmUnit.AddError("Warning","Out-dated file used in file load - PB Assign");
        }
        return Result;
      };
      ImportTIA_ReadFutureScenarioFromXML ReadFutureScenarioFromXML =null;
      // Reads future scenario record FCtr. Only Year, GrowthRate and Selected are read, so the
      // TIA_ID element that export writes is not used. The result of InsFutureScenario, cast to
      // int, counts as failure at -1.
      ReadFutureScenarioFromXML = delegate (int ReadFutureScenarioFromXML_FCtr, XmlNode Node) {
        var Result = false;
        int Year = 0;
        double GrowthRate = 0;
        XmlNode cNode = null;
        int UpdateStatus = 0;
        Result = true;
        try {
          cNode = Node.SelectSingleNode("FutureScenario" + Convert.ToString(ReadFutureScenarioFromXML_FCtr));
          Year = Convert.ToInt32(cNode.SelectSingleNode("Year").InnerText);
          GrowthRate = Convert.ToDouble(cNode.SelectSingleNode("GrowthRate").InnerText, System.Globalization.CultureInfo.InvariantCulture);
          // Selected is compared case-insensitively with "true": "True" from export lowercases to
          // "true" and passes 1, and any other text passes 0.
          if (cNode.SelectSingleNode("Selected").InnerText.ToLower() == "true") {
            UpdateStatus = (int)SynTIADM.SynTIADMUnit.dmTIA.InsFutureScenario(GrowthRate, Year, 1);
          }
          else {
            UpdateStatus = (int)SynTIADM.SynTIADMUnit.dmTIA.InsFutureScenario(GrowthRate, Year, 0);
          }
          if (UpdateStatus == -1) {
            throw new Exception("Error inserting future scenario record into the database.");
          }
        }
        catch (Exception) {
          Result = false;
            ErrorLogFrm.ErrorLogFrmUnit.AddError("Warning","Out-dated file used in file load - Future Scenarios");
        }
        return Result;
      };
      ImportTIA_ReadRouteVolumeFromXML ReadRouteVolumeFromXML =null;
      // Builds the INSERT statement for route volume record FCtr instead of executing it, so the
      // caller can run all records as one batch. The statement uses the current TIA's ID, not the
      // TIA_ID element in the XML, and maps DevID through DevList; Result stays empty unless every
      // field converts.
      ReadRouteVolumeFromXML = delegate (int ReadRouteVolumeFromXML_FCtr, XmlNode Node, string ReadRouteVolumeFromXML_strFileContents){
        var Result = string.Empty;
        long TIA_ID = 0;
        long DevID = 0;
        long NodeID = 0;
        long ApprID = 0;
        int UTurnTIA = 0;
        int L2TIA = 0;
        int LeftTIA = 0;
        int ThruTIA = 0;
        int RightTIA = 0;
        int R2TIA = 0;
        int IndStart = 0;
        int IndEnd = 0;
        int Ctr = 0;
        string sChildBlock = string.Empty;
        Result = string.Empty;
        try {
          IndStart = ReadRouteVolumeFromXML_strFileContents.IndexOf("RouteVolume" + Convert.ToString(ReadRouteVolumeFromXML_FCtr)) + 1;
          IndEnd = ReadRouteVolumeFromXML_strFileContents.IndexOf("/RouteVolume" + Convert.ToString(ReadRouteVolumeFromXML_FCtr)) + 1;
          sChildBlock = ReadRouteVolumeFromXML_strFileContents.SafeSubstring(IndStart - 1, IndEnd - IndStart);
          TIA_ID = SynTIADM.SynTIADMUnit.dmTIA.TIAID;
          arrKeyValueAttributes[0,0] = "DevID";
          arrKeyValueAttributes[1,0] = "NodeID";
          arrKeyValueAttributes[2,0] = "ApprID";
          arrKeyValueAttributes[3,0] = "UTurnTIA";
          arrKeyValueAttributes[4,0] = "L2TIA";
          arrKeyValueAttributes[5,0] = "LeftTIA";
          arrKeyValueAttributes[6,0] = "ThruTIA";
          arrKeyValueAttributes[7,0] = "RightTIA";
          arrKeyValueAttributes[8,0] = "R2TIA";
          GetAttributes(sChildBlock, ref arrKeyValueAttributes);
          DevID = FindNewID(Convert.ToInt32(arrKeyValueAttributes[0,1]), DevList);
          NodeID = Convert.ToInt32(arrKeyValueAttributes[1,1]);
          ApprID = Convert.ToInt32(arrKeyValueAttributes[2,1]);
          UTurnTIA = Convert.ToInt32(arrKeyValueAttributes[3,1]);
          L2TIA = Convert.ToInt32(arrKeyValueAttributes[4,1]);
          LeftTIA = Convert.ToInt32(arrKeyValueAttributes[5,1]);
          ThruTIA = Convert.ToInt32(arrKeyValueAttributes[6,1]);
          RightTIA = Convert.ToInt32(arrKeyValueAttributes[7,1]);
          // Each field is converted to a number before it is concatenated into the statement
          // below, so a non-numeric value throws here and no statement text is built for this
          // record.
          R2TIA = Convert.ToInt32(arrKeyValueAttributes[8,1]);
          //Build INSERT INTO statement
          Result = "INSERT INTO TIAVols (TIA_ID, DevID, NodeID, ApprID, UTurnTIA, L2TIA, LeftTIA, ThruTIA, RightTIA, R2TIA) VALUES (" + Convert.ToString(TIA_ID) + ", " + Convert.ToString(DevID) + ", " + Convert.ToString(NodeID) + ", " + Convert.ToString(ApprID) + ", " + Convert.ToString(UTurnTIA) + ", " + Convert.ToString(L2TIA) + ", " + Convert.ToString(LeftTIA) + ", " + Convert.ToString(ThruTIA) + ", " + Convert.ToString(RightTIA) + ", " + Convert.ToString(R2TIA) + "); ";
          //Clear the attributes array
          for (Ctr = 0; Ctr <= 99; Ctr++) {
            // Here all 100 slots are blanked rather than only the nine used.
            arrKeyValueAttributes[Ctr,0] = string.Empty;
            arrKeyValueAttributes[Ctr,1] = string.Empty;
          }
        }
        catch (Exception e) {
          // Exceptions go to the critical handler, and Result is still empty at this point.
          CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "ReadProjectFromXML.ReadRouteVolumeFromXML", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
        }
        return Result;
      };
      ImportTIA_ReadInitialVolumeFromXML ReadInitialVolumeFromXML =null;
      // Reads initial volume record VCtr and inserts it for the current TIA with development and
      // route IDs remapped. The return value of InsertIntoTIAVolume is not examined, so only an
      // exception marks the record as failed.
      ReadInitialVolumeFromXML = delegate (int ReadInitialVolumeFromXML_VCtr, XmlNode Node){
        var Result = false;
        long TIA_ID = 0;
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
        Result = true;
        try {
          XmlNode cNode = Node.SelectSingleNode("InitialVolume" + Convert.ToString(ReadInitialVolumeFromXML_VCtr));
          TIA_ID = SynTIADM.SynTIADMUnit.dmTIA.TIAID;
          DevID = Convert.ToInt32(cNode.SelectSingleNode("DevID").InnerText);
          DevID = FindNewID(DevID, DevList);
          RouteID = Convert.ToInt32(cNode.SelectSingleNode("RouteID").InnerText);
          RouteID = FindNewID(RouteID, RteList);
          NodeID = Convert.ToInt32(cNode.SelectSingleNode("NodeID").InnerText);
          ApprID = Convert.ToInt32(cNode.SelectSingleNode("ApprID").InnerText);
          UTurnInitial = Convert.ToInt32(cNode.SelectSingleNode("UTurnInitial").InnerText);
          L2Initial = Convert.ToInt32(cNode.SelectSingleNode("L2Initial").InnerText);
          LeftInitial = Convert.ToInt32(cNode.SelectSingleNode("LeftInitial").InnerText);
          ThruInitial = Convert.ToInt32(cNode.SelectSingleNode("ThruInitial").InnerText);
          RightInitial = Convert.ToInt32(cNode.SelectSingleNode("RightInitial").InnerText);
          R2Initial = Convert.ToInt32(cNode.SelectSingleNode("R2Initial").InnerText);
          // The long IDs are cast to int because InsertIntoTIAVolume takes int arguments.
          SynTIADM.SynTIADMUnit.dmTIA.InsertIntoTIAVolume( (int) TIA_ID, (int) DevID, (int) RouteID, (int) NodeID, (int) ApprID, UTurnInitial, L2Initial, LeftInitial, ThruInitial, RightInitial, R2Initial);
        }
        catch (Exception) {
          Result = false;
            ErrorLogFrm.ErrorLogFrmUnit.AddError("Warning","Out-dated file used in file load - Initial Volume");
        }
        return Result;
      };
      ImportTIA_ReadPassByVolumeFromXML ReadPassByVolumeFromXML =null;
      // Reads pass-by volume record FCtr. Unlike the route volume reader, it uses the DOM and
      // inserts directly through InsertIntoTIAPassByVolumes, whose return value is not examined.
      ReadPassByVolumeFromXML = delegate (int ReadPassByVolumeFromXML_FCtr, XmlNode Node){
        var Result = false;
        long TIA_ID = 0;
        long DevID = 0;
        long NodeID = 0;
        long ApprID = 0;
        int UTurnTIA = 0;
        int L2TIA = 0;
        int LeftTIA = 0;
        int ThruTIA = 0;
        int RightTIA = 0;
        int R2TIA = 0;
        Result = true;
        try {
          XmlNode cNode = Node.SelectSingleNode("PassByVolume" + Convert.ToString(ReadPassByVolumeFromXML_FCtr));
          TIA_ID = SynTIADM.SynTIADMUnit.dmTIA.TIAID;
          DevID = Convert.ToInt32(cNode.SelectSingleNode("DevID").InnerText);
          DevID = FindNewID(DevID, DevList);
          NodeID = Convert.ToInt32(cNode.SelectSingleNode("NodeID").InnerText);
          ApprID = Convert.ToInt32(cNode.SelectSingleNode("ApprID").InnerText);
          UTurnTIA = Convert.ToInt32(cNode.SelectSingleNode("UTurnTIA").InnerText);
          L2TIA = Convert.ToInt32(cNode.SelectSingleNode("L2TIA").InnerText);
          LeftTIA = Convert.ToInt32(cNode.SelectSingleNode("LeftTIA").InnerText);
          ThruTIA = Convert.ToInt32(cNode.SelectSingleNode("ThruTIA").InnerText);
          RightTIA = Convert.ToInt32(cNode.SelectSingleNode("RightTIA").InnerText);
          R2TIA = Convert.ToInt32(cNode.SelectSingleNode("R2TIA").InnerText);
          // The development ID passed here is the remapped one, so this section needs DevList
          // filled by the developments section.
          SynTIADM.SynTIADMUnit.dmTIA.InsertIntoTIAPassByVolumes( (int) TIA_ID, (int) DevID, (int) NodeID, (int) ApprID, UTurnTIA, L2TIA, LeftTIA, ThruTIA, RightTIA, R2TIA);
        }
        catch (Exception) {
          Result = false;
            ErrorLogFrm.ErrorLogFrmUnit.AddError("Warning","Out-dated file used in file load - Pass By Volume");
        }
        return Result;
      };
      ImportTIA_RollUpVolumes RollUpVolumes =null;
      // Runs qryCalcSumVolume for the current TIA once, after all sections are imported, so
      // whatever it computes sees every imported row.
      RollUpVolumes = delegate (){
        var Result = false;
        try {
          //Update the PassBy fields
          SynTIADM.SynTIADMUnit.dmTIA.qryCalcSumVolume.Parameters.Clear();
          // Parameters are cleared before @TIA_ID is added, so repeated runs of this shared
          // command do not pile up duplicate parameters.
          SynTIADM.SynTIADMUnit.dmTIA.qryCalcSumVolume.Parameters.AddWithValue("@TIA_ID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);
          SynTIADM.SynTIADMUnit.dmTIA.qryCalcSumVolume.ExecuteNonQuery();
        }
        catch (Exception e) {
          CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "ReadProjectFromXML.RollupVolumes", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
        }
        return Result;
      };
      try {
        // qryRecreateDevTable runs first, ahead of the map creation and every insert below; if it
        // throws, nothing is imported and the outer catch reports it.
        SynTIADM.SynTIADMUnit.dmTIA.qryRecreateDevTable.ExecuteNonQuery();
        // These are fresh maps for this import. DevList and RteList start empty, so FindNewID
        // returns IDs unchanged until developments and routes are saved.
        AltList = new AdditionalClasses.TStringList();
        DevList = new AdditionalClasses.TStringList();
        LUList = new AdditionalClasses.TStringList();
        PhsList = new AdditionalClasses.TStringList();
        RteList = new AdditionalClasses.TStringList();
        XmlDocument doc = new XmlDocument();
        XmlNode nData = null;
        XmlNode nODNode = null;
        XmlNode nDevelopments = null;
        XmlNode nManualTrip = null;
        XmlNode nOrigins = null;
        XmlNode nDriveways = null;
        XmlNode nRouting = null;
        XmlNode nTripDist = null;
        XmlNode nFuture = null;
        XmlNode nRteVol = null;
        XmlNode nInitVol = null;
        XmlNode nPBVol = null;
        int NumDevelopments = 0;
        int DevCtr = 0;
        int NumAlt = 0;
        int AltCtr = 0;
        int NumOrigin = 0;
        int OriginCtr = 0;
        int NumDriveway = 0;
        int DrivewayCtr = 0;
        int NumRouting = 0;
        int RoutingCtr = 0;
        int NumTripDist = 0;
        int TripDistCtr = 0;
        int NumFuture = 0;
        int FutureCtr = 0;
        int NumVols = 0;
        int VolsCtr = 0;
        int NumInitVol = 0;
        int InitVolCtr = 0;
        int NumPBVol = 0;
        int PBVolCtr = 0;
        bool MemErr = false;
        string strFileContents = string.Empty;
        string Qry = string.Empty;
        string sChildBlock = string.Empty;
        int Ctr = 0;
        int IndStart = 0;
        int IndEnd = 0;
        string tmp = string.Empty;
        // LoadXml parses aXML into a DOM for the node-based readers and throws on malformed XML,
        // which the outer catch reports. The same text is kept in strFileContents for the readers
        // that scan raw text.
        doc.LoadXml(aXML);
        strFileContents = aXML;
        // nData is the TIA element under the document root; if it is absent, the next
        // SelectSingleNode call on null throws into the outer catch.
        nData = doc.DocumentElement.SelectSingleNode("TIA");
        //Load Development records
        nDevelopments = nData.SelectSingleNode("Developments");
        if (nDevelopments != null) {
          if (nDevelopments.SelectSingleNode("NumberDevelopments") != null) {
            // The count element is the first child and the rest are the numbered records, so the
            // child count minus one is the record total. NumberDevelopments plus Development1 to
            // Development3 gives 4 children and 3 records. LoadXml drops whitespace-only text by
            // default, so indentation adds no children, and only the count element's presence is
            // checked, not its text.
            NumDevelopments = nDevelopments.ChildNodes.Count - 1;
            for (DevCtr = 1; DevCtr <= NumDevelopments; DevCtr++) {
              // Once any reader returns false, MemErr stays true and every later guarded call, in
              // this section and the following ones, is skipped.
              if (!MemErr) {
                MemErr = !ReadDevFromXML(DevCtr, nDevelopments, strFileContents);
              }
            }
          } //End NumberDevelopments
        } //End nDevelopments
        //Load Manual Trip Generation records
        nManualTrip = nData.SelectSingleNode("ManualTripGeneration");
        if (nManualTrip != null) {
          if (nManualTrip.SelectSingleNode("TotalManualRecords") != null) {
            NumAlt = nManualTrip.ChildNodes.Count - 1;
            for (AltCtr = 1; AltCtr <= NumAlt; AltCtr++) {
              if (!MemErr) {
                MemErr = !ReadManualTGFromXML(AltCtr, NumAlt, nManualTrip, strFileContents);
              }
            }
          } //End nManualTripRecords
        } //End nManualTrip
        //Read Origin-Driveways node
        nODNode = nData.SelectSingleNode("Origins-Driveways");
        if (nODNode != null) {
          //Read Origins node
          nOrigins = nODNode.SelectSingleNode("Origins");
          if (nOrigins != null) {
            if (nOrigins.SelectSingleNode("NumberOrigins") != null) {
              NumOrigin = nOrigins.ChildNodes.Count - 1;
              for (OriginCtr = 1; OriginCtr <= NumOrigin; OriginCtr++) {
                if (!MemErr) {
                  MemErr = !ReadOriginFromXML(OriginCtr, nOrigins);
                }
              }
            } //End NumberOrigins
          } //End nOrigins
        } //End nODNode
        //Read Driveways
        nDriveways = nODNode?.SelectSingleNode("Driveways");
        // The null-conditional operator leaves nDriveways null when there is no Origins-Driveways
        // element, so the driveway section is skipped rather than throwing.
        if (nDriveways != null) {
          if (nDriveways.SelectSingleNode("NumberDriveways") != null) {
            NumDriveway = nDriveways.ChildNodes.Count - 1;
            for (DrivewayCtr = 1; DrivewayCtr <= NumDriveway; DrivewayCtr++) {
              if (!MemErr) {
                MemErr = !ReadDrivewayFromXML(DrivewayCtr, nDriveways);
              }
            }
          } //End NumberDriveways
        } //End nDriveways
        //Read Routing
        nRouting = nData.SelectSingleNode("Routing");
        // Routes must be read after developments, whose map they use, and before route paths, trip
        // distribution, trip assignment and initial volumes, which look routes up in RteList.
        if (nRouting != null) {
          if (nRouting.SelectSingleNode("NumberRoutes") != null) {
            NumRouting = nRouting.ChildNodes.Count - 1;
            for (RoutingCtr = 1; RoutingCtr <= NumRouting; RoutingCtr++) {
              if (!MemErr) {
                MemErr = !ReadRoutingFromXML(RoutingCtr, nRouting, strFileContents);
              }
            }
          } //End NumberRouting
        } //End nRouting
        //Read Routing Stops
        nRouting = nData.SelectSingleNode("RoutePaths");
        // Route paths are not read through a delegate: the loop scans each RoutePath<n> block with
        // GetAttributes, appends one INSERT per record to Qry, then executes the batch once. This
        // loop does not check MemErr, so route paths are imported even after an earlier record
        // failed.
        if (nRouting != null) {
          if (nRouting.SelectSingleNode("NumberRouteStops") != null) {
            NumRouting = nRouting.ChildNodes.Count - 1;
            // tmp holds the current TIA's ID as text and is reused in every statement.
            tmp = Convert.ToString(SynTIADM.SynTIADMUnit.dmTIA.TIAID);
            Qry = string.Empty;
            for (RoutingCtr = 1; RoutingCtr <= NumRouting; RoutingCtr++) {
              
              ////////////////////////////////////////////get route node block
              IndStart = strFileContents.IndexOf("RoutePath" + Convert.ToString(RoutingCtr)) + 1;
              IndEnd = strFileContents.IndexOf("/RoutePath" + Convert.ToString(RoutingCtr)) + 1;
              sChildBlock = strFileContents.SafeSubstring(IndStart - 1, IndEnd - IndStart);
              arrKeyValueAttributes[0,0] = "DevID";
              arrKeyValueAttributes[1,0] = "RouteID";
              arrKeyValueAttributes[2,0] = "NodeID";
              arrKeyValueAttributes[3,0] = "RtOrder";
              GetAttributes(sChildBlock, ref arrKeyValueAttributes);
              //Insert into database
              Qry = Qry + " INSERT INTO [TIARoutePaths] ([DevID], [TIA_ID], [RouteID], [NodeID], [RtOrder])  VALUES (";
              // DevID and RouteID go through DevList and RteList; NodeID and RtOrder are converted
              // to long and back to text. Every value is numeric text, and a value that fails to
              // convert throws into the outer catch, which skips all remaining sections.
              Qry = Qry + Convert.ToString(FindNewID(Convert.ToInt32(arrKeyValueAttributes[0,1]), DevList)) + ", " + tmp + ", " + Convert.ToString(FindNewID(Convert.ToInt32(arrKeyValueAttributes[1,1]), RteList)) + ", " + Convert.ToString(Convert.ToInt64(arrKeyValueAttributes[2,1])) + ", " + Convert.ToString(Convert.ToInt64(arrKeyValueAttributes[3,1])) + "); ";
              Qry = Qry + "\r\n";
              //Clear the attributes array
              for (Ctr = 0; Ctr <= 3; Ctr++) {
                arrKeyValueAttributes[Ctr,0] = string.Empty;
                arrKeyValueAttributes[Ctr,1] = string.Empty;
              }
            }
            //Execute SQL
            if (Qry.Length > 0) {
              // One ExecuteNonQuery runs the whole batch of statements on the main SQLite
              // connection; the length test skips it when the section has no records.
              new SqliteCommand(Qry, SynMainDM.SynMainDMUnit.dmMain.conSqlite).ExecuteNonQuery();
            }
          } //End NumberRouteStops
        } //End nRouting
        //Read Trip Distribution nodes
        nTripDist = nData.SelectSingleNode("TripDistribution");
        if (nTripDist != null) {
          if (nTripDist.SelectSingleNode("NumberTripDistRecords") != null) {
            // Trip distribution and the pass-by and assignment sections below reuse nTripDist,
            // NumTripDist and TripDistCtr. Each section re-selects its own node and recounts its
            // children.
            NumTripDist = nTripDist.ChildNodes.Count - 1;
            for (TripDistCtr = 1; TripDistCtr <= NumTripDist; TripDistCtr++) {
              if (!MemErr) {
                MemErr = !ReadTripDistFromXML(TripDistCtr, nTripDist);
              }
            }
          } //End NumberTripDistRecords
        } //End nTripDist
        //Read PassBy Distribution nodes
        nTripDist = nData.SelectSingleNode("PassByDistribution");
        if (nTripDist != null) {
          if (nTripDist.SelectSingleNode("NumberPBDistRecords") != null) {
            NumTripDist = nTripDist.ChildNodes.Count - 1;
            for (TripDistCtr = 1; TripDistCtr <= NumTripDist; TripDistCtr++) {
              if (!MemErr) {
                MemErr = !ReadPBDistFromXML(TripDistCtr, nTripDist);
              }
            }
          } //End NumberPBDistRecords
        } //End nTripDist
        //Read Trip Assignment nodes
        nTripDist = nData.SelectSingleNode("TripAssignment");
        if (nTripDist != null) {
          if (nTripDist.SelectSingleNode("NumberTripAssnRecords") != null) {
            NumTripDist = nTripDist.ChildNodes.Count - 1;
            for (TripDistCtr = 1; TripDistCtr <= NumTripDist; TripDistCtr++) {
              if (!MemErr) {
                MemErr = !ReadTripAssnFromXML(TripDistCtr, nTripDist);
              }
            }
          } //End NumberTripAssnRecords
        } //End nTripDist
        //Read PassBy Assignment nodes
        nTripDist = nData.SelectSingleNode("PassByAssignment");
        if (nTripDist != null) {
          if (nTripDist.SelectSingleNode("NumberPBAssnRecords") != null) {
            NumTripDist = nTripDist.ChildNodes.Count - 1;
            for (TripDistCtr = 1; TripDistCtr <= NumTripDist; TripDistCtr++) {
              if (!MemErr) {
                MemErr = !ReadPBAssnFromXML(TripDistCtr, nTripDist);
              }
            }
          } //End NumberPBAssnRecords
        } //End nTripDist
        //Read Future Scenario nodes
        nFuture = nData.SelectSingleNode("FutureScenarios");
        if (nFuture != null) {
          if (nFuture.SelectSingleNode("FutureScenarioRecords") != null) {
            // Future scenarios follow the same child-count rule and carry no IDs that need
            // remapping.
            NumFuture = nFuture.ChildNodes.Count - 1;
            for (FutureCtr = 1; FutureCtr <= NumFuture; FutureCtr++) {
              if (!MemErr) {
                MemErr = !ReadFutureScenarioFromXML(FutureCtr, nFuture);
              }
            }
          } //End FutureScenarioRecords
        } //End nFuture
        //Read Route Volume nodes
        nRteVol = nData.SelectSingleNode("RouteVolume");
        if (nRteVol != null) {
          if (nRteVol.SelectSingleNode("RouteVolumeRecords") != null) {
            // Route volumes are collected as statement text from ReadRouteVolumeFromXML and
            // executed once; like route paths, this loop ignores MemErr.
            NumVols = nRteVol.ChildNodes.Count - 1;
            Qry = string.Empty;
            for (VolsCtr = 1; VolsCtr <= NumVols; VolsCtr++) {
              // A CR LF is appended after each returned statement, including an empty result.
              Qry = Qry + ReadRouteVolumeFromXML(VolsCtr, nRteVol, strFileContents) + "\r\n";
            }
            //Execute SQL
            if (Qry.Length > 0) {
              new SqliteCommand(Qry, SynMainDM.SynMainDMUnit.dmMain.conSqlite).ExecuteNonQuery();
            }
          } //End RouteVolumeRecords
        } //End nRteVol
        //Read Initial Volume nodes
        nInitVol = nData.SelectSingleNode("InitialVolume");
        if (nInitVol != null) {
          if (nInitVol.SelectSingleNode("InitialVolumeRecords") != null) {
            NumInitVol = nInitVol.ChildNodes.Count - 1;
            for (InitVolCtr = 1; InitVolCtr <= NumInitVol; InitVolCtr++) {
              if (!MemErr) {
                MemErr = !ReadInitialVolumeFromXML(InitVolCtr, nInitVol);
              }
            }
          } //End InitialVolumeRecords
        } //End nInitVol
        //Read PassBy Volume nodes
        nPBVol = nData.SelectSingleNode("PassByVolume");
        if (nPBVol != null) {
          if (nPBVol.SelectSingleNode("PassByVolumeRecords") != null) {
            NumPBVol = nPBVol.ChildNodes.Count - 1;
            for (PBVolCtr = 1; PBVolCtr <= NumPBVol; PBVolCtr++) {
              if (!MemErr) {
                MemErr = !ReadPassByVolumeFromXML(PBVolCtr, nPBVol);
              }
            }
          } //End PassByVolumeRecords
        } //End nPBVol
        //Read ITE Rates
        SynchroStudio.viewModels.TIA.Content.Database.LoadDataFromXML(nData.SelectSingleNode("ITERecords"));
        //Roll-up Volume totals
        RollUpVolumes();
        // MemErr is reported once, after the ITERecords load and the volume roll-up have run, so
        // those steps run whatever earlier records did.
        if (MemErr) {
          ErrorLogFrm.ErrorLogFrmUnit.AddError("Error","Database error importing file content. TIA file was created with older version of Synchro.");
        }
        //Clean-up maps
        AltList = null;
        DevList = null;
        LUList = null;
        PhsList = null;
        RteList = null;
      }
      catch (Exception e) {
        // Any exception not caught inside a reader reaches this handler, including XML parse
        // errors and failures in the route path or route volume batches.
        CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "SynTIAXmlUnit.ReadProjectFromXML", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
      }
    }


    /// <summary>
    /// Builds XML text for the TIA data of scenario aScenarioID. Sections are written in the same
    /// order the importer reads them, each produced by one nested writer that queries the current
    /// TIA and appends its records under a section element.
    /// </summary>
    public static string ExportTIAXML(string aScenarioID){
      XmlDocument xmlDoc;
      XmlNode nTIA = null;
      XmlNode nODNode = null;
      XmlNode nChildOD = null;
      XmlNode nChild2 = null;
      XmlNode nChild3 = null;
      XmlNode nChild4 = null;
      XmlNode nChild5 = null;
      XmlNode nChild6 = null;
      XmlNode nChild7 = null;
      XmlNode nChildVol = null;
      int DevCtr = default(int);
      int AltCtr = default(int);
      int OriginCtr = default(int);
      int DrivewayCtr = default(int);
      int RoutingCtr = default(int);
      int TripCtr = default(int);
      int FutureCtr = default(int);
      ExportTIAXML_WriteDevToXML WriteDevToXML =null;
      // Writes a Developments element under Node, then a NumberDevelopments child and then
      // Development1, Development2 and so on, one per row of qryGetTIADev. Numbering starts at the
      // argument and rises by one per row. Unlike the other writers, it creates its own section
      // element.
      WriteDevToXML = delegate (int WriteDevToXML_DevCtr, XmlNode Node){
        XmlNode DevNode = null;
        int DevTotal = 0;
        try {
          // Every writer clears the shared command's parameters, binds @TIA_ID to the current TIA
          // and prepares the command before reading, so parameters from an earlier call are not
          // reused.
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIADev.Parameters.Clear();
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIADev.Parameters.AddWithValue("@TIA_ID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIADev.Prepare();
          SqliteDataReader rdr = SynTIADM.SynTIADMUnit.dmTIA.qryGetTIADev.ExecuteReader();
          DevNode = Node.AppendChild(Node.OwnerDocument.CreateElement("Developments"));
          // The count element is appended before any record so that it is the first child, which
          // the importer relies on when it subtracts one from the child count. Its text is filled
          // in after the loop.
          DevNode.AppendChild(DevNode.OwnerDocument.CreateElement("NumberDevelopments"));
          while ((rdr.Read())) {
            // The counter is the parameter itself, a copy, so incrementing it leaves the caller's
            // DevCtr at 1.
            XmlNode nDev = DevNode.AppendChild(DevNode.OwnerDocument.CreateElement("Development" + Convert.ToString(WriteDevToXML_DevCtr)));
            nDev.AppendChild(nDev.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToString(rdr["DevID"]);
            nDev.AppendChild(nDev.OwnerDocument.CreateElement("Name")).InnerText = Convert.ToString(rdr["Name"]);
            nDev.AppendChild(nDev.OwnerDocument.CreateElement("Desc")).InnerText = Convert.ToString(rdr["Desc"]);
            nDev.AppendChild(nDev.OwnerDocument.CreateElement("Owner")).InnerText = Convert.ToString(rdr["Owner"]);
            nDev.AppendChild(nDev.OwnerDocument.CreateElement("Designer")).InnerText = Convert.ToString(rdr["Designer"]);
            nDev.AppendChild(nDev.OwnerDocument.CreateElement("Engineer")).InnerText = Convert.ToString(rdr["Engineer"]);
            nDev.AppendChild(nDev.OwnerDocument.CreateElement("Builder")).InnerText = Convert.ToString(rdr["Builder"]);
            nDev.AppendChild(nDev.OwnerDocument.CreateElement("Analyst")).InnerText = Convert.ToString(rdr["Analyst"]);
            nDev.AppendChild(nDev.OwnerDocument.CreateElement("OpenDate")).InnerText = Convert.ToString(rdr["ODate"]);
            nDev.AppendChild(nDev.OwnerDocument.CreateElement("AnalysisDate")).InnerText = Convert.ToString(rdr["ADate"]);
            nDev.AppendChild(nDev.OwnerDocument.CreateElement("P1_X")).InnerText = Convert.ToString(rdr["P1_X"]);
            nDev.AppendChild(nDev.OwnerDocument.CreateElement("P1_Y")).InnerText = Convert.ToString(rdr["P1_Y"]);
            nDev.AppendChild(nDev.OwnerDocument.CreateElement("P2_X")).InnerText = Convert.ToString(rdr["P2_X"]);
            nDev.AppendChild(nDev.OwnerDocument.CreateElement("P2_Y")).InnerText = Convert.ToString(rdr["P2_Y"]);
            // Booleans are written as "True" or "False", which Convert.ToBoolean reads back on
            // import.
            nDev.AppendChild(nDev.OwnerDocument.CreateElement("Include")).InnerText = Convert.ToBoolean(rdr["Include"]).ToString();
            nDev.AppendChild(nDev.OwnerDocument.CreateElement("RouteTime")).InnerText = Convert.ToBoolean(rdr["RouteTime"]).ToString();
            nDev.AppendChild(nDev.OwnerDocument.CreateElement("TGFilename")).InnerText = Convert.ToString(rdr["TGFileName"]);
            // This tag carries a TIAData_ prefix; the importer's key match accepts the prefix, so
            // the value lands in its PassBy slot.
            nDev.AppendChild(nDev.OwnerDocument.CreateElement("TIAData_PassBy")).InnerText = Convert.ToBoolean(rdr["TIAData_PassBy"]).ToString();
            WriteDevToXML_DevCtr++;
            // DevTotal counts written rows, so three rows give NumberDevelopments the text 3; the
            // importer derives its own total from the child count instead.
            DevTotal++;
          }
          rdr.Close();
          // GetElementsByTagName searches the whole document, and [0] is the first match in
          // document order; at this point only one NumberDevelopments element exists.
          DevNode.OwnerDocument.GetElementsByTagName("NumberDevelopments")[0].InnerText = DevTotal.ToString();
        }
        catch (Exception e) {
          CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "ReadProjectFromXML.WriteProjectToXML", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
        }
        return;
      };
      ExportTIAXML_WriteManualTripGenToXML WriteManualTripGenToXML =null;
      // Writes ManualTG<n> records, one per trip generation row, under the ManualTripGeneration
      // node the caller created, after a TotalManualRecords count element.
      WriteManualTripGenToXML = delegate (int WriteManualTripGenToXML_AltCtr, XmlNode Node){
        // The numbering is reset to 1 here, whatever value the caller passed.
        WriteManualTripGenToXML_AltCtr = 1;
        int AltTotal = 0;
        try {
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIATripGen.Parameters.Clear();
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIATripGen.Parameters.AddWithValue("@TIA_ID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIATripGen.Prepare();
          SqliteDataReader rdr = SynTIADM.SynTIADMUnit.dmTIA.qryGetTIATripGen.ExecuteReader();
          Node.AppendChild(Node.OwnerDocument.CreateElement("TotalManualRecords"));
          while ((rdr.Read())) {
            XmlNode nMan = Node.AppendChild(Node.OwnerDocument.CreateElement("ManualTG" + Convert.ToString(WriteManualTripGenToXML_AltCtr)));
            // DevID is written as the database ID; on import it becomes a key into DevList, which
            // maps it to the newly saved development.
            nMan.AppendChild(nMan.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToInt64(rdr["DevID"]).ToString();
            nMan.AppendChild(nMan.OwnerDocument.CreateElement("InputEnter")).InnerText = Convert.ToInt32(rdr["InputEnterVol"]).ToString();
            nMan.AppendChild(nMan.OwnerDocument.CreateElement("InputExit")).InnerText = Convert.ToInt32(rdr["InputExitVol"]).ToString();
            nMan.AppendChild(nMan.OwnerDocument.CreateElement("InputTotal")).InnerText = Convert.ToInt32(rdr["InputTotalVol"]).ToString();
            nMan.AppendChild(nMan.OwnerDocument.CreateElement("PassByEnter")).InnerText = Convert.ToInt32(rdr["PassByEnter"]).ToString();
            nMan.AppendChild(nMan.OwnerDocument.CreateElement("PassByExit")).InnerText = Convert.ToInt32(rdr["PassByExit"]).ToString();
            nMan.AppendChild(nMan.OwnerDocument.CreateElement("PassByVol")).InnerText = Convert.ToInt32(rdr["PassByVol"]).ToString();
            nMan.AppendChild(nMan.OwnerDocument.CreateElement("TotalEnterVol")).InnerText = Convert.ToInt32(rdr["TotalEnterVol"]).ToString();
            nMan.AppendChild(nMan.OwnerDocument.CreateElement("TotalExitVol")).InnerText = Convert.ToInt32(rdr["TotalExitVol"]).ToString();
            nMan.AppendChild(nMan.OwnerDocument.CreateElement("TotalVol")).InnerText = Convert.ToInt32(rdr["TotalVol"]).ToString();
            WriteManualTripGenToXML_AltCtr++;
          }
          rdr.Close();
          Node.OwnerDocument.GetElementsByTagName("TotalManualRecords")[0].InnerText = AltTotal.ToString();
        }
        catch (Exception e) {
          CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "ReadProjectFromXML.WriteManualTripGenToXML", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
        }
        return;
      };
      ExportTIAXML_WriteOriginToXML WriteOriginToXML =null;
      // Writes NumberOrigins followed by Origin1, Origin2 and so on under the Origins node, one
      // per qryGetTIAOrigin row, with IDs in long form. The importer reads these by element name
      // through the DOM.
      WriteOriginToXML = delegate (int WriteOriginToXML_OCtr, XmlNode Node){
        int OTotal = 0;
        try {
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAOrigin.Parameters.Clear();
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAOrigin.Parameters.AddWithValue("@TIA_ID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAOrigin.Prepare();
          SqliteDataReader rdr = SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAOrigin.ExecuteReader();
          Node.AppendChild(Node.OwnerDocument.CreateElement("NumberOrigins"));
          while ((rdr.Read())) {
            XmlNode nChild = Node.AppendChild(Node.OwnerDocument.CreateElement("Origin" + Convert.ToString(WriteOriginToXML_OCtr)));
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("OriginID")).InnerText = Convert.ToInt64(rdr["OriginID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToInt64(rdr["DevID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("NodeID")).InnerText = Convert.ToInt64(rdr["NodeID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("OriginDesc")).InnerText = Convert.ToString(rdr["OriginDesc"]);
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("OriginVol")).InnerText = Convert.ToString(rdr["OriginVol"]);
            WriteOriginToXML_OCtr++;
          }
          rdr.Close();
          Node.OwnerDocument.GetElementsByTagName("NumberOrigins")[0].InnerText = OTotal.ToString();
        }
        catch (Exception e) {
          CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "ReadProjectFromXML.WriteOriginToXML", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
        }
        return;
      };
      ExportTIAXML_WriteDrivewayToXML WriteDrivewayToXML =null;
      // Writes the driveway rows as Driveway<n> elements under the Driveways node, each with an
      // Approach element, which the importer treats as optional.
      WriteDrivewayToXML = delegate (int WriteDrivewayToXML_OCtr, XmlNode Node){
        int DvwyTotal = 0;
        try {
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIADriveway.Parameters.Clear();
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIADriveway.Parameters.AddWithValue("@TIA_ID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIADriveway.Prepare();
          SqliteDataReader rdr = SynTIADM.SynTIADMUnit.dmTIA.qryGetTIADriveway.ExecuteReader();
          Node.AppendChild(Node.OwnerDocument.CreateElement("NumberDriveways"));
          while ((rdr.Read())) {
            XmlNode nChild = Node.AppendChild(Node.OwnerDocument.CreateElement("Driveway" + Convert.ToString(WriteDrivewayToXML_OCtr)));
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("DrivewayID")).InnerText = Convert.ToInt64(rdr["DrivewayID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToInt64(rdr["DevID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("NodeID")).InnerText = Convert.ToInt64(rdr["NodeID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("DrivewayDesc")).InnerText = Convert.ToString(rdr["DrivewayDesc"]);
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("Approach")).InnerText = Convert.ToString(rdr["Approach"]);
            WriteDrivewayToXML_OCtr++;
          }
          rdr.Close();
          Node.OwnerDocument.GetElementsByTagName("NumberDriveways")[0].InnerText = DvwyTotal.ToString();
        }
        catch (Exception e) {
          CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "ReadProjectFromXML.WriteDrivewayToXML", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
        }
        return;
      };
      ExportTIAXML_WriteRoutingToXML WriteRoutingToXML =null;
      // Writes each routing row as Route<n>. The importer finds these blocks by plain text search
      // for "Route" plus the number, so the element names must keep this numbered form.
      WriteRoutingToXML = delegate (int WriteRoutingToXML_RCtr, XmlNode Node){
        int RtTotal = 0;
        try {
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIARouting.Parameters.Clear();
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIARouting.Parameters.AddWithValue("@TIA_ID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIARouting.Prepare();
          SqliteDataReader rdr = SynTIADM.SynTIADMUnit.dmTIA.qryGetTIARouting.ExecuteReader();
          Node.AppendChild(Node.OwnerDocument.CreateElement("NumberRoutes"));
          while ((rdr.Read())) {
            XmlNode nChild = Node.AppendChild(Node.OwnerDocument.CreateElement("Route" + Convert.ToString(WriteRoutingToXML_RCtr)));
            //Route data
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("RouteID")).InnerText = Convert.ToInt64(rdr["RouteID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("OriginID")).InnerText = Convert.ToInt64(rdr["OriginID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("DrivewayID")).InnerText = Convert.ToInt64(rdr["DrivewayID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToInt64(rdr["DevID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("Route")).InnerText = Convert.ToString(rdr["Route"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("Hide")).InnerText = Convert.ToBoolean(rdr["Hide"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("Define")).InnerText = Convert.ToBoolean(rdr["Define"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("Inbound")).InnerText = Convert.ToBoolean(rdr["Inbound"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("VolNodeID")).InnerText = Convert.ToInt64(rdr["VolNodeID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("Vol")).InnerText = Convert.ToInt32(rdr["Vol"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("PBNodeID")).InnerText = Convert.ToInt64(rdr["PBNodeID"]).ToString();
            WriteRoutingToXML_RCtr++;
          }
          rdr.Close();
          Node.OwnerDocument.GetElementsByTagName("NumberRoutes")[0].InnerText = RtTotal.ToString();
        }
        catch (Exception e) {
          CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "ReadProjectFromXML.WriteRoutingToXML", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
        }
        return;
      };
      ExportTIAXML_WriteRoutePathsToXML WriteRoutePathsToXML =null;
      // Writes RoutePath<n> elements with DevID, RouteID, NodeID and RtOrder; on import the first
      // two are remapped and the last two copied.
      WriteRoutePathsToXML = delegate (int WriteRoutePathsToXML_RCtr, XmlNode Node){
        int RtTotal = 0;
        try {
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIARoutePaths.Parameters.Clear();
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIARoutePaths.Parameters.AddWithValue("@TIA_ID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIARoutePaths.Prepare();
          SqliteDataReader rdr = SynTIADM.SynTIADMUnit.dmTIA.qryGetTIARoutePaths.ExecuteReader();
          Node.AppendChild(Node.OwnerDocument.CreateElement("NumberRouteStops"));
          while ((rdr.Read())) {
            XmlNode nChild = Node.AppendChild(Node.OwnerDocument.CreateElement("RoutePath" + Convert.ToString(WriteRoutePathsToXML_RCtr)));
            //RoutePath data
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToInt64(rdr["DevID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("RouteID")).InnerText = Convert.ToInt64(rdr["RouteID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("NodeID")).InnerText = Convert.ToInt64(rdr["NodeID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("RtOrder")).InnerText = Convert.ToInt32(rdr["RtOrder"]).ToString();
            WriteRoutePathsToXML_RCtr++;
          }
          rdr.Close();
          Node.OwnerDocument.GetElementsByTagName("NumberRouteStops")[0].InnerText = RtTotal.ToString();
        }
        catch (Exception e) {
          CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "ReadProjectFromXML.WriteRoutePathsToXML", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
        }
        return;
      };
      ExportTIAXML_WriteTripDistToXML WriteTripDistToXML =null;
      // Writes TripDist<n> records; TripPerc uses the invariant culture, so the import's invariant
      // parse reads it back with a '.' decimal separator.
      WriteTripDistToXML = delegate (int WriteTripDistToXML_TCtr, XmlNode Node){
        int TripTotal = 0;
        try {
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIATripDist.Parameters.Clear();
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIATripDist.Parameters.AddWithValue("@TIA_ID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIATripDist.Prepare();
          SqliteDataReader rdr = SynTIADM.SynTIADMUnit.dmTIA.qryGetTIATripDist.ExecuteReader();
          Node.AppendChild(Node.OwnerDocument.CreateElement("NumberTripDistRecords"));
          while ((rdr.Read())) {
            XmlNode nChild = Node.AppendChild(Node.OwnerDocument.CreateElement("TripDist" + Convert.ToString(WriteTripDistToXML_TCtr)));
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("RouteID")).InnerText = Convert.ToInt64(rdr["RouteID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("OriginID")).InnerText = Convert.ToInt64(rdr["OriginID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("DrivewayID")).InnerText = Convert.ToInt64(rdr["DrivewayID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToInt64(rdr["DevID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("Route")).InnerText = Convert.ToString(rdr["Route"]);
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("TripPerc")).InnerText = Convert.ToDouble(rdr["TripPerc"]).ToString(System.Globalization.CultureInfo.InvariantCulture);
            WriteTripDistToXML_TCtr++;
          }
          rdr.Close();
          Node.OwnerDocument.GetElementsByTagName("NumberTripDistRecords")[0].InnerText = TripTotal.ToString();
        }
        catch (Exception e) {
          CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "ReadProjectFromXML.WriteTripDistToXML", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
        }
        return;
      };
      ExportTIAXML_WritePBDistToXML WritePBDistToXML =null;
      // Writes PassByDist<n> records; PercInOut uses the invariant culture and Omit the True/False
      // text, matching the import's parsing.
      WritePBDistToXML = delegate (int WritePBDistToXML_TCtr, XmlNode Node){
        int TripTotal = 0;
        try {
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAPassByDist.Parameters.Clear();
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAPassByDist.Parameters.AddWithValue("@TIA_ID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAPassByDist.Prepare();
          SqliteDataReader rdr = SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAPassByDist.ExecuteReader();
          Node.AppendChild(Node.OwnerDocument.CreateElement("NumberPBDistRecords"));
          while ((rdr.Read())) {
            XmlNode nChild = Node.AppendChild(Node.OwnerDocument.CreateElement("PassByDist" + Convert.ToString(WritePBDistToXML_TCtr)));
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("DrivewayID")).InnerText = Convert.ToInt64(rdr["DrivewayID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToInt64(rdr["DevID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("NodeID")).InnerText = Convert.ToInt64(rdr["NodeID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("ApprID")).InnerText = Convert.ToInt64(rdr["ApprID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("DrivewayDesc")).InnerText = Convert.ToString(rdr["DrivewayDesc"]);
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("Direction")).InnerText = Convert.ToString(rdr["Direction"]);
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("PercInOut")).InnerText = Convert.ToDouble(rdr["PercInOut"]).ToString(System.Globalization.CultureInfo.InvariantCulture);
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("Omit")).InnerText = Convert.ToBoolean(rdr["Omit"]).ToString();
            WritePBDistToXML_TCtr++;
          }
          rdr.Close();
          Node.OwnerDocument.GetElementsByTagName("NumberPBDistRecords")[0].InnerText = TripTotal.ToString();
        }
        catch (Exception e) {
          CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "ReadProjectFromXML.WritePBDistToXML", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
        }
        return;
      };
      ExportTIAXML_WriteTripAssnToXML WriteTripAssnToXML =null;
      // Writes TripAssn<n> records under TripAssignment with an integer Volume; the importer
      // remaps RouteID and DevID from these.
      WriteTripAssnToXML = delegate (int WriteTripAssnToXML_TCtr, XmlNode Node){
        int TripTotal = 0;
        try {
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIATripAssn.Parameters.Clear();
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIATripAssn.Parameters.AddWithValue("@TIA_ID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIATripAssn.Prepare();
          SqliteDataReader rdr = SynTIADM.SynTIADMUnit.dmTIA.qryGetTIATripAssn.ExecuteReader();
          Node.AppendChild(Node.OwnerDocument.CreateElement("NumberTripAssnRecords"));
          while ((rdr.Read())) {
            XmlNode nChild = Node.AppendChild(Node.OwnerDocument.CreateElement("TripAssn" + Convert.ToString(WriteTripAssnToXML_TCtr)));
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("RouteID")).InnerText = Convert.ToInt64(rdr["RouteID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("OriginID")).InnerText = Convert.ToInt64(rdr["OriginID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("DrivewayID")).InnerText = Convert.ToInt64(rdr["DrivewayID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToInt64(rdr["DevID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("Route")).InnerText = Convert.ToString(rdr["Route"]);
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("Volume")).InnerText = Convert.ToInt32(rdr["Volume"]).ToString();
            WriteTripAssnToXML_TCtr++;
          }
          rdr.Close();
          Node.OwnerDocument.GetElementsByTagName("NumberTripAssnRecords")[0].InnerText = TripTotal.ToString();
        }
        catch (Exception e) {
          CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "ReadProjectFromXML.WriteTripAssnToXML", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
        }
        return;
      };
      ExportTIAXML_WritePBAssnToXML WritePBAssnToXML =null;
      // Writes PassByAssn<n> records under PassByAssignment, with DevID in database form for the
      // importer to map through DevList.
      WritePBAssnToXML = delegate (int WritePBAssnToXML_TCtr, XmlNode Node){
        int TripTotal = 0;
        try {
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAPassByAssn.Parameters.Clear();
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAPassByAssn.Parameters.AddWithValue("@TIA_ID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAPassByAssn.Prepare();
          SqliteDataReader rdr = SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAPassByAssn.ExecuteReader();
          Node.AppendChild(Node.OwnerDocument.CreateElement("NumberPBAssnRecords"));
          while ((rdr.Read())) {
            XmlNode nChild = Node.AppendChild(Node.OwnerDocument.CreateElement("PassByAssn" + Convert.ToString(WritePBAssnToXML_TCtr)));
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("DrivewayID")).InnerText = Convert.ToInt64(rdr["DrivewayID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToInt64(rdr["DevID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("NodeID")).InnerText = Convert.ToInt64(rdr["NodeID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("ApprID")).InnerText = Convert.ToInt64(rdr["ApprID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("DrivewayDesc")).InnerText = Convert.ToString(rdr["DrivewayDesc"]);
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("Direction")).InnerText = Convert.ToString(rdr["Direction"]);
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("Volume")).InnerText = Convert.ToInt32(rdr["Volume"]).ToString();
            WritePBAssnToXML_TCtr++;
          }
          rdr.Close();
          Node.OwnerDocument.GetElementsByTagName("NumberPBAssnRecords")[0].InnerText = TripTotal.ToString();
        }
        catch (Exception e) {
          CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "ReadProjectFromXML.WriteProjectToXML", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
        }
        return;
      };
      ExportTIAXML_WriteFutureScenarioToXML WriteFutureScenarioToXML =null;
      // Writes FutureScenario<n> records; Selected is written as True or False, which the importer
      // lowercases and compares with "true".
      WriteFutureScenarioToXML = delegate (int WriteFutureScenarioToXML_FCtr, XmlNode Node){
        int TripTotal = 0;
        try {
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAFutureScenario.Parameters.Clear();
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAFutureScenario.Parameters.AddWithValue("@TIA_ID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAFutureScenario.Prepare();
          SqliteDataReader rdr = SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAFutureScenario.ExecuteReader();
          Node.AppendChild(Node.OwnerDocument.CreateElement("FutureScenarioRecords"));
          while ((rdr.Read())) {
            XmlNode nChild = Node.AppendChild(Node.OwnerDocument.CreateElement("FutureScenario" + Convert.ToString(WriteFutureScenarioToXML_FCtr)));
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("TIA_ID")).InnerText = Convert.ToInt64(rdr["TIA_ID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("Year")).InnerText = Convert.ToInt32(rdr["Year"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("GrowthRate")).InnerText = Convert.ToDouble(rdr["GrowthRate"]).ToString(System.Globalization.CultureInfo.InvariantCulture);
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("Selected")).InnerText = Convert.ToBoolean(rdr["Selected"]).ToString();
            WriteFutureScenarioToXML_FCtr++;
          }
          rdr.Close();
          Node.OwnerDocument.GetElementsByTagName("FutureScenarioRecords")[0].InnerText = TripTotal.ToString();
        }
        catch (Exception e) {
          CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "ReadProjectFromXML.WriteFutureScenarioToXML", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
        }
        return;
      };
      ExportTIAXML_WriteRouteVolumeToXML WriteRouteVolumeToXML =null;
      // Writes RouteVolume<n> records, numbering from the local RteVolNum at 1 rather than from a
      // parameter. The importer ignores the TIA_ID written here and uses the current TIA.
      WriteRouteVolumeToXML = delegate (XmlNode Node){
        int RteVolNum = 1;
        int Total = 0;
        try {
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAVols.Parameters.Clear();
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAVols.Parameters.AddWithValue("@TIA_ID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAVols.Prepare();
          SqliteDataReader rdr = SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAVols.ExecuteReader();
          Node.AppendChild(Node.OwnerDocument.CreateElement("RouteVolumeRecords"));
          while ((rdr.Read())) {
            XmlNode nChild = Node.AppendChild(Node.OwnerDocument.CreateElement("RouteVolume" + Convert.ToString(RteVolNum)));
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("TIA_ID")).InnerText = Convert.ToInt64(rdr["TIA_ID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToInt64(rdr["DevID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("NodeID")).InnerText = Convert.ToInt32(rdr["NodeID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("ApprID")).InnerText = Convert.ToInt32(rdr["ApprID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("UTurnTIA")).InnerText = Convert.ToInt32(rdr["UTurnTIA"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("L2TIA")).InnerText = Convert.ToInt32(rdr["L2TIA"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("LeftTIA")).InnerText = Convert.ToInt32(rdr["LeftTIA"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("ThruTIA")).InnerText = Convert.ToInt32(rdr["ThruTIA"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("RightTIA")).InnerText = Convert.ToInt32(rdr["RightTIA"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("R2TIA")).InnerText = Convert.ToInt32(rdr["R2TIA"]).ToString();
            RteVolNum++;
          }
          rdr.Close();
          Node.OwnerDocument.GetElementsByTagName("RouteVolumeRecords")[0].InnerText = Total.ToString();
        }
        catch (Exception e) {
          CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "ReadProjectFromXML.WriteRouteVolumeToXML", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
        }
        return;
      };
      ExportTIAXML_WriteInitialVolumeToXML WriteInitialVolumeToXML =null;
      // Writes InitialVolume<n> records from qryGetTIAVolume, including RouteID, which the
      // importer maps through RteList.
      WriteInitialVolumeToXML = delegate (XmlNode Node){
        int RteVolNum = 1;
        int Total = 0;
        try {
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAVolume.Parameters.Clear();
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAVolume.Parameters.AddWithValue("@TIA_ID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAVolume.Prepare();
          SqliteDataReader rdr = SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAVolume.ExecuteReader();
          Node.AppendChild(Node.OwnerDocument.CreateElement("InitialVolumeRecords"));
          while ((rdr.Read())) {
            XmlNode nChild = Node.AppendChild(Node.OwnerDocument.CreateElement("InitialVolume" + Convert.ToString(RteVolNum)));
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("TIA_ID")).InnerText = Convert.ToInt64(rdr["TIA_ID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToInt64(rdr["DevID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("RouteID")).InnerText = Convert.ToInt64(rdr["RouteID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("NodeID")).InnerText = Convert.ToInt32(rdr["NodeID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("ApprID")).InnerText = Convert.ToInt32(rdr["ApprID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("UTurnInitial")).InnerText = Convert.ToInt32(rdr["UTurnInitial"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("L2Initial")).InnerText = Convert.ToInt32(rdr["L2Initial"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("LeftInitial")).InnerText = Convert.ToInt32(rdr["LeftInitial"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("ThruInitial")).InnerText = Convert.ToInt32(rdr["ThruInitial"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("RightInitial")).InnerText = Convert.ToInt32(rdr["RightInitial"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("R2Initial")).InnerText = Convert.ToInt32(rdr["R2Initial"]).ToString();
            RteVolNum++;
          }
          rdr.Close();
          Node.OwnerDocument.GetElementsByTagName("InitialVolumeRecords")[0].InnerText = Total.ToString();
        }
        catch (Exception e) {
          CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "WriteProjectToXML.WriteInitialVolumeToXML", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
        }
        return;
      };
      ExportTIAXML_WritePassByVolumeToXML WritePassByVolumeToXML =null;
      // Writes PassByVolume<n> records with the same movement columns as route volumes.
      WritePassByVolumeToXML = delegate (XmlNode Node){
        int RteVolNum = 1;
        int Total = 0;
        try {
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAPassByVolumes.Parameters.Clear();
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAPassByVolumes.Parameters.AddWithValue("@TIA_ID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);
          SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAPassByVolumes.Prepare();
          SqliteDataReader rdr = SynTIADM.SynTIADMUnit.dmTIA.qryGetTIAPassByVolumes.ExecuteReader();
          Node.AppendChild(Node.OwnerDocument.CreateElement("PassByVolumeRecords"));
          while ((rdr.Read())) {
            XmlNode nChild = Node.AppendChild(Node.OwnerDocument.CreateElement("PassByVolume" + Convert.ToString(RteVolNum)));
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("TIA_ID")).InnerText = Convert.ToInt64(rdr["TIA_ID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("DevID")).InnerText = Convert.ToInt64(rdr["DevID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("NodeID")).InnerText = Convert.ToInt32(rdr["NodeID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("ApprID")).InnerText = Convert.ToInt32(rdr["ApprID"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("UTurnTIA")).InnerText = Convert.ToInt32(rdr["UTurnTIA"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("L2TIA")).InnerText = Convert.ToInt32(rdr["L2TIA"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("LeftTIA")).InnerText = Convert.ToInt32(rdr["LeftTIA"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("ThruTIA")).InnerText = Convert.ToInt32(rdr["ThruTIA"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("RightTIA")).InnerText = Convert.ToInt32(rdr["RightTIA"]).ToString();
            nChild.AppendChild(nChild.OwnerDocument.CreateElement("R2TIA")).InnerText = Convert.ToInt32(rdr["R2TIA"]).ToString();
            RteVolNum++;
          }
          rdr.Close();
          Node.OwnerDocument.GetElementsByTagName("PassByVolumeRecords")[0].InnerText = Total.ToString();
        }
        catch (Exception e) {
          CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "WriteProjectToXML.WritePassByVolumeToXML", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
        }
        return;
      };
      // ScenarioID is set on dmTIA before any writer runs its query.
      SynTIADM.SynTIADMUnit.dmTIA.ScenarioID = aScenarioID;
      // The document starts with an XML declaration; a root element and the TIA element below it
      // hold every section.
      xmlDoc = new XmlDocument();
      //Create XML declaration
      XmlDeclaration xmlDeclaration = xmlDoc.CreateXmlDeclaration("1.0", null, null);
      //add to the document
      xmlDoc.AppendChild(xmlDeclaration);
      //Create root element
      var xmlDocNode = xmlDoc.AppendChild(xmlDoc.CreateElement("Synchro9.0"));
      //Create TIA root element
      nTIA = xmlDocNode.AppendChild(xmlDocNode.OwnerDocument.CreateElement("TIA"));
      //Write the Dev records
      DevCtr = 1;
      // Each writer receives its counter by value, so setting it to 1 before the call fixes where
      // that section's numbering starts.
      WriteDevToXML(DevCtr, nTIA);
      //Write manual trip gen records
      nChild2 = nTIA.AppendChild(nTIA.OwnerDocument.CreateElement("ManualTripGeneration"));
      AltCtr = 1;
      WriteManualTripGenToXML(AltCtr, nChild2);
      //Write Origin-Driveway data
      nODNode = nTIA.AppendChild(nTIA.OwnerDocument.CreateElement("Origins-Driveways"));
      //Write Origins records
      nChild2 = nODNode.AppendChild(nODNode.OwnerDocument.CreateElement("Origins"));
      OriginCtr = 1;
      WriteOriginToXML(OriginCtr, nChild2);
      //Write Driveways records
      nChildOD = nODNode.AppendChild(nODNode.OwnerDocument.CreateElement("Driveways"));
      DrivewayCtr = 1;
      WriteDrivewayToXML(DrivewayCtr, nChildOD);
      //Write Routing records
      nChild2 = nTIA.AppendChild(nTIA.OwnerDocument.CreateElement("Routing"));
      RoutingCtr = 1;
      WriteRoutingToXML(RoutingCtr, nChild2);
      //Write Route Path records
      nChild7 = nTIA.AppendChild(nTIA.OwnerDocument.CreateElement("RoutePaths"));
      RoutingCtr = 1;
      // RoutingCtr is reset to 1 so route paths number from RoutePath1, separately from the
      // routes.
      WriteRoutePathsToXML(RoutingCtr, nChild7);
      //Write Trip Distribution records
      nChild3 = nTIA.AppendChild(nTIA.OwnerDocument.CreateElement("TripDistribution"));
      TripCtr = 1;
      WriteTripDistToXML(TripCtr, nChild3);
      //Write Pass By Distribution records
      nChild4 = nTIA.AppendChild(nTIA.OwnerDocument.CreateElement("PassByDistribution"));
      TripCtr = 1;
      WritePBDistToXML(TripCtr, nChild4);
      //Write Trip Assignment records
      nChild3 = nTIA.AppendChild(nTIA.OwnerDocument.CreateElement("TripAssignment"));
      TripCtr = 1;
      WriteTripAssnToXML(TripCtr, nChild3);
      //Write Pass By Assignment records
      nChild4 = nTIA.AppendChild(nTIA.OwnerDocument.CreateElement("PassByAssignment"));
      TripCtr = 1;
      WritePBAssnToXML(TripCtr, nChild4);
      //Write Future Scenarios records
      nChild5 = nTIA.AppendChild(nTIA.OwnerDocument.CreateElement("FutureScenarios"));
      FutureCtr = 1;
      WriteFutureScenarioToXML(FutureCtr, nChild5);
      //Write Route Volume records
      nChild6 = nTIA.AppendChild(nTIA.OwnerDocument.CreateElement("RouteVolume"));
      WriteRouteVolumeToXML(nChild6);
      //Write Initial Volume records
      nChild6 = nTIA.AppendChild(nTIA.OwnerDocument.CreateElement("InitialVolume"));
      WriteInitialVolumeToXML(nChild6);
      //Write Pass-By Volume records
      nChildVol = nTIA.AppendChild(nTIA.OwnerDocument.CreateElement("PassByVolume"));
      WritePassByVolumeToXML(nChildVol);
      //Write ITE Rate records
      SynchroStudio.viewModels.TIA.Content.Database.SaveDataAsXML(nTIA.AppendChild(nTIA.OwnerDocument.CreateElement("ITERecords")));
      //Format the XML data with indentation
      //Create a dummy memory stream 
      System.IO.MemoryStream ms = new System.IO.MemoryStream();
      //Create a text formatter using the dummy stream 
      System.Xml.XmlTextWriter formatter = new System.Xml.XmlTextWriter(ms, System.Text.Encoding.UTF8);
      // Indented formatting only adds whitespace, and the importer's LoadXml discards
      // whitespace-only text, so no extra child nodes skew the record counts.
      formatter.Formatting = System.Xml.Formatting.Indented;
      //Write the formatted xml to the stream 
      xmlDoc.WriteContentTo(formatter);
      // Both flushes push buffered output into the MemoryStream before it is read.
      formatter.Flush();
      ms.Flush();
      // Rewinding is needed because writing left the position at the end, where ReadToEnd would
      // return an empty string.
      ms.Position = 0;
      // StreamReader decodes the bytes as text; by default it recognises a UTF-8 byte order mark
      // and leaves it out of the string.
      StreamReader srdr = new StreamReader(ms);
      string s1 = srdr.ReadToEnd();
      //clean up MemoryStream, StreamReader objects
      xmlDoc.RemoveAll();
      ms.Dispose();
      return s1;
    }
  }
}
