using System.IO;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Utility
{
    public static class MigrationUtility
    {
        /// <summary>
        /// Reads a SQL file from the embedded resources.
        /// This is required because the EF CLI cannot access assemblies from packages during Add-Migration.
        /// </summary>
        /// <param name="migrationType">Type from the data layer.</param>
        /// <param name="sqlFile">Filename of the SQL file.</param>
        /// <returns>The SQL that was read from the file.</returns>
        public static string ReadSql(System.Type migrationType, string sqlFile)
        {
            // Resources are looked up in the assembly of the given type, so the type must come
            // from the assembly that embeds the SQL file.
            var assembly = migrationType.Assembly;
            // The resource name is the fixed namespace prefix plus the file name. For example,
            // "Init.sql" becomes "Galvinia.TraceNetCloud.Data.EntityFramework.Init.sql".
            var sqlResource = $"{nameof(Galvinia)}.{nameof(TraceNetCloud)}.{nameof(Data)}.{nameof(EntityFramework)}.{sqlFile}";
            using (var stream = assembly.GetManifestResourceStream(sqlResource))
            {
                // A null stream means no resource has that exact, case-sensitive name.
                if (stream == null)
                {
                    throw new FileNotFoundException("Unable to find the SQL file", sqlResource);
                }
                using (var sr = new StreamReader(stream))
                {
                    return sr.ReadToEnd();
                }
            }
        }
    }
}
