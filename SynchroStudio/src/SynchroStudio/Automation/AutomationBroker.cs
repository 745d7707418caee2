/*
 * Runs a JSON array of automation actions against the current desktop project model. Handlers are
 * registered under the name each one reports. Execute parses the array and walks it in order,
 * looking up each action's name in that table. It then passes the session's project model and the
 * action's Properties to the matching handler.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Automation;
using SynchroStudioCore.Automation.Handlers;

namespace SynchroStudio.Automation;

public class AutomationBroker
{
    /// <summary>
    /// Keyed by each handler's GetName(), so Add throws when a second handler reports a name
    /// already present.
    /// </summary>
    private readonly Dictionary<string, IAutoActionHandler> handlers;
    private AutoAction[] actions;

    public AutomationBroker()
    {
        handlers = new Dictionary<string, IAutoActionHandler>();

        AddActionHandler(new ExportNetworkHandler());
        AddActionHandler(new ExportAvailableActionsHandler(handlers));
        AddActionHandler(new LoadFileHandler());
    }

    private bool Parse(string json)
    {
        try
        {
            actions = JsonConvert.DeserializeObject<AutoAction[]>(json);
            return true;
        }
        catch
        {
            System.Console.WriteLine("Invalid actions json array.");
            return false;
        }
    }

    public void AddActionHandler(IAutoActionHandler handler)
    {
        handlers.Add(handler.GetName(), handler);
    }

    public void Execute(string json)
    {
        // Unmatched names are reported and skipped, so the actions after them still run.
        if (Parse(json))
            foreach (var action in actions)
                if (handlers.TryGetValue(action.Name, out var handler))
                {
                    System.Console.WriteLine($"Executing action: {action.Name}...");
                    handler.Handle(SynchroDesktopSession.ProjectModel, action.Properties);
                    System.Console.WriteLine("Completed.");
                }
                else
                {
                    System.Console.WriteLine($"No automation handler avaiable for action: {action.Name}.");
                }
    }
}
