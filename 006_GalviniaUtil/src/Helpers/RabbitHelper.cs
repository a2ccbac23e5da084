/*
 * Extension methods on a RabbitMQ ConnectionFactory that probe a broker and set up a queue. Each
 * method opens its own short-lived connection, disposes it before returning, and turns any
 * exception into a false result; the out variants hand back the caught exception. TryCreateQueue
 * first checks that the exchange exists, then declares a durable classic queue with
 * dead-lettering. It then calls UpdateBindings, which lists the queue's current bindings from that
 * exchange through the management HTTP API, deletes them there, and rebinds the queue on the open
 * channel with each requested routing key.
 */
using RabbitMQ.Client;
using RabbitMQ.Client.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Threading.Tasks;
using System.Text;
using System.Text.Json;
using System.Threading.Channels;

namespace Galvinia.Util.Helpers
{
    public static class RabbitHelper
    {
        /// <summary>
        /// Returns true only if a connection could be opened; the exception is discarded, so use
        /// the out overload to see why a probe failed.
        /// </summary>
        public static bool CanConnect(this ConnectionFactory factory)
        {
            try
            {
                using var connection = factory.CreateConnection();
                connection.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same probe, but the caught exception comes back in e, which stays null on success.
        /// </summary>
        public static bool CanConnect(this ConnectionFactory factory, out Exception e)
        {
            e = null;
            try
            {
                using var connection = factory.CreateConnection();
                return true;
            }
            catch (BrokerUnreachableException ex)
            {
                e = ex;
            }
            catch (Exception ex)
            {
                e = ex;
            }

            return false;
        }

        /// <summary>
        /// True only when both the exchange and the queue exist: a passive declare throws on a
        /// missing entity and the catch maps that to false. The exchange is checked first, so a
        /// missing exchange gives false even if the queue exists.
        /// </summary>
        public static bool QueueExists(this ConnectionFactory factory, string exchangeName, string queueName)
        {
            try
            {
                using var connection = factory.CreateConnection();
                using var channel = connection.CreateModel();

                channel.ExchangeDeclarePassive(exchangeName);
                channel.QueueDeclarePassive(queueName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The exchange must already exist; otherwise ExchangeDeclarePassive throws, the queue is
        /// never declared, and the exception is returned in ex.
        /// </summary>
        public static bool TryCreateQueue(this ConnectionFactory factory, string exchangeName,
            string queueName, IEnumerable<string> bindings, out Exception ex)
        {
            ex = null;

            try
            {
                using IConnection connection = factory.CreateConnection();
                using IModel channel = connection.CreateModel();

                channel.ExchangeDeclarePassive(exchangeName);
                // Declares a durable, non-exclusive, non-auto-deleted classic queue whose
                // dead-lettered messages go to dlx_exchange with routing key dlx_key. Redeclaring
                // an existing queue with different arguments makes the broker reject the call, and
                // that exception ends up in ex.
                channel.QueueDeclare(queueName, true, false, false, new Dictionary<string, object>()
            {
                { "x-queue-type", "classic" },
                { "x-dead-letter-exchange", "dlx_exchange" },
                { "x-dead-letter-routing-key", "dlx_key" }
            });

                // Binding changes go through the management API as well as the channel, so both
                // must reach the same host; this blocks on the async call, and a false result
                // fails the create.
                if (!UpdateBindings(channel, factory, exchangeName, queueName, bindings).Result)
                    throw new InvalidOperationException("Queue bindings could not be updated for " + queueName + ".");

                return true;
            }
            catch (Exception e)
            {
                ex = e;
                return false;
            }
        }

        /// <summary>
        /// One entry of the management API's bindings list. Property names match the JSON fields
        /// literally because the serializer runs with default case-sensitive options;
        /// properties_key is what identifies a binding in the delete URL.
        /// </summary>
        private class BindingInfo
        {
            public string source { get; set; }
            public string vhost { get; set; }
            public string destination { get; set; }
            public string destination_type { get; set; }
            public string routing_key { get; set; }
            public string properties_key { get; set; }
        }

        /// <summary>
        /// Reports failure as false and writes the error to the console instead of throwing. Old
        /// bindings are removed over HTTP before new ones are added on the channel, so the order of
        /// these two loops matters.
        /// </summary>
        private static async Task<bool> UpdateBindings(this IModel channel, ConnectionFactory factory,
            string exchangeName, string queueName, IEnumerable<string> bindings)
        {
            try
            {
                // With TLS enabled on the factory, the management API is reached over HTTPS on
                // 15671, otherwise over HTTP on 15672, on the same host name as the AMQP
                // connection.
                var protocol = factory.Ssl.Enabled ? "https" : "http";
                var port = factory.Ssl.Enabled ? 15671 : 15672; // Admin plugin port

                var httpClient = new HttpClient
                {
                    BaseAddress = new Uri($"{protocol}://{factory.HostName}:{port}/")
                };

                // Basic authentication reuses the AMQP user name and password, joined by a colon
                // and base64-encoded.
                var byteArray = Encoding.ASCII.GetBytes(factory.UserName + ":" + factory.Password);
                httpClient.DefaultRequestHeaders.Authorization =
                    new AuthenticationHeaderValue("Basic", Convert.ToBase64String(byteArray));

                // %2F is the URL-encoded default virtual host "/", so only queues in that vhost
                // are looked up; a non-success status throws and yields false.
                var bindingsResponse = await httpClient.GetAsync("api/queues/%2F/" + queueName + "/bindings");
                bindingsResponse.EnsureSuccessStatusCode();

                var bindingsList = JsonSerializer.Deserialize<List<BindingInfo>>(await bindingsResponse.Content.ReadAsStringAsync());

                // A null deserialization result becomes an empty list. Only bindings whose source
                // is the target exchange are removed, so bindings from other exchanges stay in
                // place.
                var currentBindings = bindingsList?.Where(b => b.source == exchangeName).ToList() ?? new List<BindingInfo>();

                foreach (var binding in currentBindings)
                {
                    // Each binding is deleted by its properties_key, which tells apart several
                    // bindings between the same exchange and queue.
                    var deleteResponse = await httpClient.DeleteAsync($"api/bindings/%2F/e/{exchangeName}/q/{queueName}/{binding.properties_key}");
                    deleteResponse.EnsureSuccessStatusCode();
                }

                // New bindings go through AMQP on the caller's channel; an empty sequence leaves
                // the queue with no bindings from this exchange.
                foreach (var binding in bindings)
                {
                    channel.QueueBind(queueName, exchangeName, binding);
                }

                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in UpdateBindings: " + ex.Message);

                return false;
            }
        }
    }
}
