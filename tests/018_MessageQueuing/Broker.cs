using System.Text;
using RabbitMQ.Client;

namespace SELDELOR.Tests.MessageQueuing
{
    /// <summary>
    /// The test's own look at the broker the queues live on (started and set up by host/queues.sh).
    /// </summary>
    public static class Broker
    {
        public static void Purge(string queueName) => Use(model => model.QueuePurge(queueName, false));

        /// <summary>
        /// The body of the next message on the queue, or null.
        /// </summary>
        public static string Take(string queueName)
        {
            string body = null;
            Use(model => { var result = model.BasicGet(queueName, true); body = result == null ? null : Encoding.UTF8.GetString(result.Body); });
            return body;
        }

        public static void Use(System.Action<IModel> action)
        {
            using (var connection = new ConnectionFactory().CreateConnection())
            using (var model = connection.CreateModel())
                action(model);
        }
    }
}
