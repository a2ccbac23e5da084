using System.Security.Cryptography;
using System.Security.Principal;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Galvinia.TraceNetCloud.Configurator.Models;

namespace Galvinia.TraceNetCloud.Configurator
{
    public static partial class Functions
    {
        /// <summary>
        /// Writes the entered values into an already parsed settings document, and only where the
        /// path already exists. SelectToken returns null for a missing path, so absent sections and
        /// keys are never created and the file keeps its shape. Each check is independent, so one
        /// missing key does not stop the others. A section the item holds no value for (null, as
        /// for a section not edited) is left as it is. Nothing is saved here; the caller must
        /// serialize the document afterwards.
        /// </summary>
        private static void SaveValuesToItem(dynamic jsonFile, Item item)
        {
            #region CONNECTION STRINGS

            // SECTION
            if (null != jsonFile.SelectToken("ConnectionStrings") && item.DefaultConnection != null)
            {
                // ITEM
                if (jsonFile.SelectToken("ConnectionStrings.DefaultConnection") != null)
                    jsonFile["ConnectionStrings"]["DefaultConnection"] = item.DefaultConnection;

                // ITEM
                if (jsonFile.SelectToken("ConnectionStrings.TraceNetIdentityContextConnection") != null)
                    jsonFile["ConnectionStrings"]["TraceNetIdentityContextConnection"] = item.TraceNetIdentityContextConnection;

                // ITEM
                if (jsonFile.SelectToken("ConnectionStrings.OpcDataConnection") != null)
                    jsonFile["ConnectionStrings"]["OpcDataConnection"] = item.OpcDataConnection;
            }

            #endregion

            #region MQTT

            // SECTION
            if (null != jsonFile.SelectToken("MessageBrokerSettings") && item.MqttHostName != null)
            {
                // ITEM
                if (jsonFile.SelectToken("MessageBrokerSettings.HostName") != null)
                    jsonFile["MessageBrokerSettings"]["HostName"] = item.MqttHostName;

                // ITEM
                if (jsonFile.SelectToken("MessageBrokerSettings.Port") != null)
                    jsonFile["MessageBrokerSettings"]["Port"] = item.MqttPort;

                // ITEM
                if (jsonFile.SelectToken("MessageBrokerSettings.UserName") != null)
                    jsonFile["MessageBrokerSettings"]["UserName"] = item.MqttUserName;

                // ITEM
                if (jsonFile.SelectToken("MessageBrokerSettings.Password") != null)
                    jsonFile["MessageBrokerSettings"]["Password"] = item.MqttPassword;

                // ITEM
                if (jsonFile.SelectToken("MessageBrokerSettings.UseTLS") != null)
                    jsonFile["MessageBrokerSettings"]["UseTLS"] = item.BrokerUseTLS;

                // ITEM
                if (jsonFile.SelectToken("MessageBrokerSettings.CertPath") != null)
                    jsonFile["MessageBrokerSettings"]["CertPath"] = item.BrokerCertPath;

                // ITEM
                if (jsonFile.SelectToken("MessageBrokerSettings.CertPassphrase") != null)
                    jsonFile["MessageBrokerSettings"]["CertPassphrase"] = item.BrokerCertPassphrase;
            }

            #endregion

            #region UI

            // SECTION
            if (null != jsonFile.SelectToken("BlazorUISettings") && item.BaseUrl != null)
            {
                // ITEM
                if (jsonFile.SelectToken("BlazorUISettings.BaseUrl") != null)
                    jsonFile["BlazorUISettings"]["BaseUrl"] = item.BaseUrl;

                // ITEM
                if (jsonFile.SelectToken("BlazorUISettings.RestUrl") != null)
                    jsonFile["BlazorUISettings"]["RestUrl"] = item.RestUrl;
            }

            #endregion

            #region API

            // SECTION
            if (jsonFile.SelectToken("RestUrl") != null && item.RestUrl != null)
            {
                // This is the top-level RestUrl key and is separate from BlazorUISettings.RestUrl
                // above. The whole token is replaced, whatever type it held before.
                jsonFile["RestUrl"] = item.RestUrl;
            }

            #endregion

            #region CLIENT SETTINGS

            // SECTION
            if (jsonFile.SelectToken("ClientSite") != null && item.ClientSite != null)
            {
                // ClientSite is replaced as a single value, so any nested content it had is
                // dropped.
                jsonFile["ClientSite"] = item.ClientSite;
            }

            #endregion

            #region CORS

            // SECTION
            if (jsonFile.SelectToken("CORS") != null && jsonFile.SelectToken("CORS.AllowedOrigins[0]") != null && item.AllowedOrigins != null)
            {
                // Only the first entry of AllowedOrigins is overwritten, so any further origins in
                // the file stay as they were. An empty array fails the [0] check and is left
                // empty, because nothing is ever appended.
                jsonFile["CORS"]["AllowedOrigins"][0] = item.AllowedOrigins;
            }

            #endregion

            #region ALARM

            // SECTION
            // The web UI reads both switches from BlazorUISettings; they are written with the web
            // section's address.
            if (jsonFile.SelectToken("BlazorUISettings.AlarmNoteRequired") != null && item.BaseUrl != null)
            {
                // The existing token is replaced by the item's value, so the file takes that
                // value's JSON type.
                jsonFile["BlazorUISettings"]["AlarmNoteRequired"] = item.AlarmNoteRequired;
            }

            #endregion

            #region LOGGING

            // SECTION
            if (jsonFile.SelectToken("BlazorUISettings.LoggingEnabled") != null && item.BaseUrl != null)
            {
                // This follows the same replacement rule as AlarmNoteRequired.
                jsonFile["BlazorUISettings"]["LoggingEnabled"] = item.LoggingEnabled;
            }

            #endregion
        }
    }
}
