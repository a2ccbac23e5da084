/*
 * Static helpers that each open a fresh connection and channel for one publish and dispose both
 * when it returns, sharing no state between calls. They take every broker setting as a parameter
 * with local-test defaults, and publish with no message properties.
 */
using RabbitMQ.Client;
using System.Text;

namespace Galvinia.Util.RabbitMQ
{
    public class RabbitMessageSenderService
    {
        public static void SendToExchange(string message = "test message from external source", string routingKey = "", string exchangeName = "inbound",
            string exchangeType = "fanout", string hostName = "localhost", bool useTLS = false, string certPath = "", string certPassphrase = "")
        {
            // Only the host name is set, so port, user name and password stay at the factory
            // defaults.
            var factory = new ConnectionFactory() { HostName = hostName };
            factory.Ssl = new SslOption
            {
                Enabled = useTLS,
                ServerName = hostName,
                CertPath = certPath,
                CertPassphrase = certPassphrase
            };
            using (var connection = factory.CreateConnection())
            using (var channel = connection.CreateModel())
            {
                // Declares the exchange with the given type before publishing; an exchange that
                // already exists with a different type makes the broker reject the declaration.
                channel.ExchangeDeclare(exchangeName, exchangeType);

                var body = Encoding.UTF8.GetBytes(message);

                channel.BasicPublish(
                    exchange: exchangeName,
                    routingKey: routingKey,
                    basicProperties: null,
                    body: body);
            }
        }

        /// <summary>
        /// Publishes to amq.topic, the broker's built-in topic exchange, so no declaration is
        /// needed; the dotted routing key is matched against topic bindings.
        /// </summary>
        public static void SendToMqtt(string message = "mqtt test message", string routingKey = "msg.messages", 
            string exchangeName = "amq.topic", int hostPort = 5672, string userName = "guest", string password = "guest", 
            string hostName = "localhost", bool useTLS = false, string certPath = "", string certPassphrase = "")
        {
            var factory = new ConnectionFactory() { HostName = hostName, Port = hostPort, UserName = userName, Password = password };
            factory.Ssl = new SslOption
            {
                Enabled = useTLS,
                ServerName = hostName,
                CertPath = certPath,
                CertPassphrase = certPassphrase
            };
            using (var connection = factory.CreateConnection())
            using (var channel = connection.CreateModel())
            {
                var body = Encoding.UTF8.GetBytes(message);

                channel.BasicPublish(
                    exchange: exchangeName,
                    routingKey: routingKey,
                    basicProperties: null,
                    body: body);
            }
        }

        /// <summary>
        /// Same as SendToMqtt but sends the caller's bytes without any UTF-8 encoding.
        /// </summary>
        public static void SendDataToMqtt(byte[] data, string routingKey = "msg.messages",
            string exchangeName = "amq.topic", int hostPort = 5672, string userName = "guest", string password = "guest",
            string hostName = "localhost", bool useTLS = false, string certPath = "", string certPassphrase = "")
        {
            var factory = new ConnectionFactory() { HostName = hostName, Port = hostPort, UserName = userName, Password = password };
            factory.Ssl = new SslOption
            {
                Enabled = useTLS,
                ServerName = hostName,
                CertPath = certPath,
                CertPassphrase = certPassphrase
            };
            using (var connection = factory.CreateConnection())
            using (var channel = connection.CreateModel())
            {
                channel.BasicPublish(
                    exchange: exchangeName,
                    routingKey: routingKey,
                    basicProperties: null,
                    body: data);
            }
        }
    }
}
