namespace SelvoNor.DataLayer.DatabaseUtil.ScriptInformation
{
    /// <summary>
    /// A database update script held as a manifest resource, e.g.
    /// <c>SelvoNor.ViewPlugins.MyTimePlan.Scripts.001_CreateTables.sql</c>.
    /// </summary>
    public class ScriptInfo
    {
        /// <summary>
        /// Gets the full manifest resource name of the script.
        /// </summary>
        public string ResourceName { get; private set; }

        /// <summary>
        /// Gets the name of the script: the last part of the resource name before its extension
        /// (<c>001_CreateTables</c> in the example above).
        /// </summary>
        public string ScriptName { get; private set; }

        /// <summary>
        /// Takes the script's names from its manifest resource name.
        /// </summary>
        public void ParseResourceName(string resourceName)
        {
            ResourceName = resourceName;

            // Manifest resource names join folders and file name with dots, so the file name without
            // its extension is the part between the last two dots.
            string name = resourceName;
            int dot = name.LastIndexOf('.');
            if (dot > 0)
            {
                name = name.Substring(0, dot);
            }
            ScriptName = name.Substring(name.LastIndexOf('.') + 1);
        }
    }
}
