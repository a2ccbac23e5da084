/*
 * Fills empty fields of an Item from a parsed JSON settings tree, queried by dotted paths through
 * SelectToken on a dynamic value. Connection strings, message broker values and the CORS origin
 * are read only when their section exists. A string field that already holds a value is left as it
 * is, so values set before the call win. The three boolean flags are overwritten on every call in
 * which their section is read.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text.Json;
using Galvinia.TraceNetCloud.Configurator.Models;

namespace Galvinia.TraceNetCloud.Configurator
{
    public static partial class Functions
    {
        /// <summary>
        /// The caller must pass a JSON token that exposes SelectToken; because it is dynamic, a
        /// wrong type fails only at run time. Item is changed in place and nothing is returned.
        /// </summary>
        private static void AssignValuesToItem(dynamic jsonFile, Item item)
        {
            // A missing section skips all of its keys, leaving those fields null unless they were
            // set before.
            if (jsonFile.SelectToken("ConnectionStrings") != null)
            {
                Item config = item;
                
                // Each field follows the same pattern: a missing key gives null, and a present key
                // gives its ToString text. For example, a DefaultConnection already set on the
                // item keeps its value even if the file holds another one.
                if (config.DefaultConnection == null)
                {
                    config.DefaultConnection = jsonFile.SelectToken("ConnectionStrings.DefaultConnection") != null ? jsonFile.SelectToken("ConnectionStrings.DefaultConnection").ToString() : null;
                }
                config = item;
                if (config.TraceNetIdentityContextConnection == null)
                {
                    config.TraceNetIdentityContextConnection = jsonFile.SelectToken("ConnectionStrings.TraceNetIdentityContextConnection") != null ? jsonFile.SelectToken("ConnectionStrings.TraceNetIdentityContextConnection").ToString() : null;
                }
                config = item;
                if (config.OpcDataConnection == null)
                {
                    config.OpcDataConnection = jsonFile.SelectToken("ConnectionStrings.OpcDataConnection") != null ? jsonFile.SelectToken("ConnectionStrings.OpcDataConnection").ToString() : null;
                }
            }

            if (jsonFile.SelectToken("MessageBrokerSettings") != null)
            {
                Item config = item;
                if (config.MqttHostName == null)
                {
                    config.MqttHostName = jsonFile.SelectToken("MessageBrokerSettings.HostName") != null ? jsonFile.SelectToken("MessageBrokerSettings.HostName").ToString() : null;
                }
                config = item;
                if (config.MqttPort == null)
                {
                    // A numeric port such as 1883 is stored as its text, "1883", because ToString
                    // is applied to the token.
                    config.MqttPort = jsonFile.SelectToken("MessageBrokerSettings.Port") != null ? jsonFile.SelectToken("MessageBrokerSettings.Port").ToString() : null;
                }
                config = item;
                if (config.MqttUserName == null)
                {
                    config.MqttUserName = jsonFile.SelectToken("MessageBrokerSettings.UserName") != null ? jsonFile.SelectToken("MessageBrokerSettings.UserName").ToString() : null;
                }
                config = item;
                if (config.MqttPassword == null)
                {
                    config.MqttPassword = jsonFile.SelectToken("MessageBrokerSettings.Password") != null ? jsonFile.SelectToken("MessageBrokerSettings.Password").ToString() : null;
                }

                // Unlike the string fields, this flag is assigned even when it already has a
                // value. A missing UseTLS key gives false; a present one has its token converted
                // to the property's type at run time through dynamic binding.
                item.BrokerUseTLS = jsonFile.SelectToken("MessageBrokerSettings.UseTLS") ?? false;

                config = item;
                if (config.BrokerCertPath == null)
                {
                    config.BrokerCertPath = jsonFile.SelectToken("MessageBrokerSettings.CertPath") != null ? jsonFile.SelectToken("MessageBrokerSettings.CertPath").ToString() : null;
                }

                config = item;
                if (config.BrokerCertPassphrase == null)
                {
                    config.BrokerCertPassphrase = jsonFile.SelectToken("MessageBrokerSettings.CertPassphrase") != null ? jsonFile.SelectToken("MessageBrokerSettings.CertPassphrase").ToString() : null;
                }
            }

            if (jsonFile.SelectToken("CORS") != null)
            {
                Item config = item;
                if (config.AllowedOrigins == null)
                {
                    // Only the first entry of the AllowedOrigins array is taken, so later origins
                    // in the file are not read into the item.
                    config.AllowedOrigins = jsonFile.SelectToken("CORS.AllowedOrigins[0]") != null ? jsonFile.SelectToken("CORS.AllowedOrigins[0]").ToString() : null;
                }
            }
            // BaseUrl is read from BlazorUISettings, where the web UI reads it and the save writes
            // it; RestUrl and ClientSite sit at the root of the file. All three are read whatever
            // sections are present.
            Item item2 = item;
            if (item2.BaseUrl == null)
            {
                item2.BaseUrl = jsonFile.SelectToken("BlazorUISettings.BaseUrl") != null ? jsonFile.SelectToken("BlazorUISettings.BaseUrl").ToString() : null;
            }
            item2 = item;
            if (item2.RestUrl == null)
            {
                item2.RestUrl = jsonFile.SelectToken("RestUrl") != null ? jsonFile.SelectToken("RestUrl").ToString() : null;
            }
            item2 = item;
            if (item2.ClientSite == null)
            {
                item2.ClientSite = jsonFile.SelectToken("ClientSite") != null ? jsonFile.SelectToken("ClientSite").ToString() : null;
            }
            // These two flags are assigned whether or not BlazorUISettings exists; a missing
            // section or key sets them to false, replacing any earlier value.
            item.AlarmNoteRequired = jsonFile.SelectToken("BlazorUISettings.AlarmNoteRequired") ?? false;
            item.LoggingEnabled = jsonFile.SelectToken("BlazorUISettings.LoggingEnabled") ?? false;

        }
    }
}
