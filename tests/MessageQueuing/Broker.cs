using System.Text;
using RabbitMQ.Client;

namespace SELDELOR.Tests.MessageQueuing
{
    /// <summary>
    /// The test's own look at the broker the queues live on (started and set up by host/queues.sh).
    /// </summary>
    public static class Broker
    {
        public static void Purge(string queueName) => Use(model => model.QueuePurge(queueName));

        /// <summary>
        /// The body of the next message on the queue, or null.
        /// </summary>
        public static string Take(string queueName)
        {
            string body = null;
            Use(model => { var result = model.BasicGet(queueName, true); body = result == null ? null : Encoding.UTF8.GetString(result.Body.ToArray()); });
            return body;
        }

        /// <summary>
        /// The body of the next message to arrive on the queue within the time given, or null.
        /// </summary>
        public static string Next(string queueName, int milliseconds = 5000)
        {
            for (var waited = 0; waited < milliseconds; waited += 50)
            {
                var body = Take(queueName);
                if (body != null) return body;
                System.Threading.Thread.Sleep(50);
            }
            return null;
        }

        public static void Publish(string queueName, string body) => Use(model => model.BasicPublish(string.Empty, queueName, null, Encoding.UTF8.GetBytes(body)));

        public static void Use(System.Action<IModel> action)
        {
            using (var connection = new ConnectionFactory().CreateConnection())
            using (var model = connection.CreateModel())
                action(model);
        }
    }
}
