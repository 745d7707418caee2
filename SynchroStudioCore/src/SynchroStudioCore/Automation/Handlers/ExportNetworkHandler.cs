/*
 * Exports the project's current network as JSON to the path in props.OutFile, replacing any
 * existing file. The path is not checked first: a null props fails at the dynamic member access,
 * and a null OutFile fails in File.WriteAllText.
 */
using SynchroStudioCore.Models.V12;
using System;

namespace SynchroStudioCore.Automation.Handlers
{
    public class ExportNetworkHandler : IAutoActionHandler
    {
        public string OutFile = string.Empty;
        public void Handle( Models.SynchroProjectModel synchroProjectModel, dynamic props)
        {
            this.OutFile = props.OutFile;

            TJSONConverter converter = new TJSONConverter(synchroProjectModel.CurrentProject);
            string value = converter.ExportToJSON(false);
            System.IO.File.WriteAllText(this.OutFile, value);
        }
        public string GetExample()
        {
            // In this verbatim string, doubled quotes become single quotes and backslashes stay
            // literal, so the example reads "c:\test\CSNetwork.json".
            return $@"Action: Export loaded network to a specified json file
                Example: {{Name: {this.GetName()}, Properties: {{OutFile: ""c:\test\CSNetwork.json""}}}}

                ";

        }
        public string GetName()
        {
            return "ExportNetwork";
        }
    }
}
