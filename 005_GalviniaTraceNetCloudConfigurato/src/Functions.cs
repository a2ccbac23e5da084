/*
 * Reads a JSON config file into an Item and writes Item values back into that file, builds and
 * splits connection strings with a fixed set of keys, and appends exceptions to Error.log in the
 * current directory. TrySaveJson reports failure through its out parameter instead of throwing,
 * while LoadJsonIntoItem lets exceptions pass to its caller.
 */
using Newtonsoft.Json;
using System;
using System.Data.Common;
using System.IO;
using System.Security.Authentication;
using System.ServiceProcess;
using Galvinia.TraceNetCloud.Configurator.Models;

using Newtonsoft.Json.Linq;

namespace Galvinia.TraceNetCloud.Configurator {
    public static partial class Functions {
        /// <summary>
        /// A missing file or invalid JSON throws here, since nothing is caught.
        /// </summary>
        public static void LoadJsonIntoItem(string configFile, Item item) {
            dynamic jsonObj = JsonConvert.DeserializeObject(File.ReadAllText(configFile));
            Functions.AssignValuesToItem(jsonObj, item);
        }

        /// <summary>
        /// Returns false with the caught exception in errorMessage if reading, parsing, updating or
        /// writing fails; on success errorMessage is null.
        /// </summary>
        public static bool TrySaveJson(string configFile, Item item, out Exception errorMessage) {
            try {
                errorMessage = null;

                // The file is read again and the parsed object is passed to SaveValuesToItem, then
                // serialized as indented JSON, so the output is that same object after the call
                // rather than a new document built from item alone.
                dynamic jsonObj = JsonConvert.DeserializeObject(File.ReadAllText(configFile));
                SaveValuesToItem(jsonObj, item);
                string output = Newtonsoft.Json.JsonConvert.SerializeObject(jsonObj, Newtonsoft.Json.Formatting.Indented);
                System.IO.File.WriteAllText(configFile, output);

                return true;
            }
            catch (Exception ex) {
                errorMessage = ex;
                return false;
            }
        }

        /// <summary>
        /// Reads the same four keys CreateConnString writes, so a string it produced gives back its
        /// four inputs; MultipleActiveResultSets is not returned.
        /// </summary>
        public static (string server, string database, string user, string pw) ParseConnString(string connString) {
            var connection = new DbConnectionStringBuilder {
                ConnectionString = connString,
            };
            return (
                (string)connection["Server"],
                (string)connection["Initial Catalog"],
                (string)connection["User ID"],
                (string)connection["Password"]
            );
        }

        public static string CreateConnString(
            string server,
            string database,
            string user,
            string password) {

            var connectionStringBuilder = new DbConnectionStringBuilder();
            connectionStringBuilder["Server"] = server;
            connectionStringBuilder["Initial Catalog"] = database;
            connectionStringBuilder["User ID"] = user;
            connectionStringBuilder["Password"] = password;
            connectionStringBuilder["MultipleActiveResultSets"] = "true";
            return connectionStringBuilder.ToString();
        }

        /// <summary>
        /// Each entry is a blank line, a local timestamp line, the message indented four spaces and
        /// a dashed separator; any failure is swallowed, so logging never throws to the caller.
        /// </summary>
        public static void LogToErrorLogFile(Exception e) {
            try {
                string filePath = Path.Combine(Directory.GetCurrentDirectory(), "Error.log");
                if (!File.Exists(filePath)) {
                    // Create a file to write to.
                    File.Create(filePath).Close();
                }
                using (StreamWriter w = File.AppendText(filePath)) {
                    w.Write("\r\n");
                    w.WriteLine("{0} {1}", DateTime.Now.ToLongDateString(), DateTime.Now.ToLongTimeString());
                    w.WriteLine("    {0}", e.Message);
                    w.WriteLine("---------------------------------------------------------------------------------------------");
                }
            }
            catch {
                // Ignore all exceptions
            }
        }
    }
}
