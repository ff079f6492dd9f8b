using System;
using System.Linq;
using System.Text;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using RabbitMQ.Client.Exceptions;

namespace SELDELOR.ZALVELIX.MessageQueuing
{
    public class CustomMessageQueueArgs
    {
        public MessageQueueType QueueName { get; set; }
        public EventHandler<MessageEventArgs> MessageReceivedCallback { get; set; }
    }

    public class MessageEventArgs : EventArgs
    {
        public string MessageBody { get; set; }
    }

    /// <summary>
    /// A private queue carrying string bodies, on the broker that stands in for MSMQ here. It speaks to the broker
    /// through the RabbitMQ.Client package: Mono's own System.Messaging, over the same broker, knows only the queues
    /// its own process created, and its pooled connections keep a program that sent a message from ever exiting.
    /// Given a callback, it consumes the queue and hands each message's body to the callback; the consumer, held by
    /// its connection, keeps the object alive, so callers may drop it.
    /// </summary>
    public class CustomMessageQueue
    {
        private readonly string _queueName;
        private readonly EventHandler<MessageEventArgs> _messageReceivedCallback;

        public CustomMessageQueue(CustomMessageQueueArgs args)
        {
            _queueName = QueueName(args.QueueName);
            _messageReceivedCallback = args.MessageReceivedCallback;
            if (_messageReceivedCallback == null) return;

            var model = new ConnectionFactory().CreateConnection().CreateModel();
            var consumer = new EventingBasicConsumer(model);
            consumer.Received += (sender, e) => _messageReceivedCallback(this, new MessageEventArgs { MessageBody = Encoding.UTF8.GetString(e.Body.ToArray()) });
            model.BasicConsume(_queueName, true, consumer);
        }

        public void Send(string messageBody)
        {
            using (var connection = new ConnectionFactory().CreateConnection())
            using (var model = connection.CreateModel())
            {
                model.BasicPublish(string.Empty, _queueName, null, Encoding.UTF8.GetBytes(messageBody));
            }
        }

        public static bool AllQueuesInstalled()
        {
            using (var connection = new ConnectionFactory().CreateConnection())
            {
                return Enum.GetValues(typeof(MessageQueueType)).Cast<MessageQueueType>().All(type => QueueExists(connection, QueueName(type)));
            }
        }

        /// <summary>
        /// The broker queue of the private queue .\private$\&lt;name&gt;.
        /// </summary>
        private static string QueueName(MessageQueueType type)
        {
            return @"private$\" + type.ToString().ToLowerInvariant();
        }

        private static bool QueueExists(IConnection connection, string queueName)
        {
            // A passive declare fails, closing its channel, when the queue does not exist.
            using (var model = connection.CreateModel())
            {
                try
                {
                    model.QueueDeclarePassive(queueName);
                    return true;
                }
                catch (OperationInterruptedException)
                {
                    return false;
                }
            }
        }
    }
}
