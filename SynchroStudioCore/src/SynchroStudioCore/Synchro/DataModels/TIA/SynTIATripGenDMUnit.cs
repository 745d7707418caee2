/*
 * Declares an empty class with no members in the TIA data-model namespace.
 */
using Microsoft.Data.Sqlite;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12;

namespace SynchroStudioCore.Synchro.DataModels.TIA
{
    public class SynTIATripGenDMUnit
    {
    }
}
