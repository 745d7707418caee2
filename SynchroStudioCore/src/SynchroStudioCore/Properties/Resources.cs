using System.IO;
using System.Reflection;

namespace SynchroStudioCore.Properties
{
    /// <summary>
    /// The resources of the core library (TdmMain reads Properties.Resources.DBSchema). The schema ships as the
    /// embedded DBSchema.sql (SynchroStudioCore Synchro/DataModels).
    /// </summary>
    internal static class Resources
    {
        internal static string DBSchema => ReadText("DBSchema.sql");

        private static string ReadText(string aName)
        {
            // aName must equal the manifest resource name. If no such resource exists,
            // GetManifestResourceStream returns null and the StreamReader constructor throws
            // ArgumentNullException.
            using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream(aName))
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
