/*
 * Writes the example text of every handler in a supplied dictionary into one file, each followed
 * by a line break, replacing any existing file. The dictionary is held by reference, not copied,
 * so handlers added to it later are included in the next Handle call. An empty dictionary still
 * produces a file, which is then empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace SynchroStudioCore.Automation.Handlers
{
    public class ExportAvailableActionsHandler : IAutoActionHandler
    {
        private readonly Dictionary<string, IAutoActionHandler> Handlers;
        public ExportAvailableActionsHandler(Dictionary<string, IAutoActionHandler> handlers)
        {
            this.Handlers = handlers;
        }
        public string OutFile = string.Empty;

        public void Handle( Models.SynchroProjectModel synchroProjectModel, dynamic props)
        {
            // A null props, or a null or empty OutFile, falls back to actions.txt in the current
            // directory.
            string outFile = props?.OutFile;
            this.OutFile = string.IsNullOrEmpty(outFile) ? "actions.txt" : outFile;

            string outStr = string.Empty;
            foreach (var handler in Handlers.Values.ToList())
            {
                outStr += handler.GetExample() + Environment.NewLine;
            }
            System.IO.File.WriteAllText(this.OutFile, outStr);
        }
        public string GetExample()
        {
            return $@"Action: Display all available actions and write them to actions.txt
                Example: {{Name: {this.GetName()}}}

                ";
        }
        public string GetName()
        {
            return "AvailableActions";
        }
    }
}
