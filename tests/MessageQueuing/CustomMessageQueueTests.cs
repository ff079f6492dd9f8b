/*
 * Checks the message queue wrapper over the broker. A message sent through one CustomMessageQueue
 * object reaches the receive callback of another object on the same queue, in send order, and
 * AllQueuesInstalled reports whether every expected queue exists. Broker is used to purge, delete
 * and redeclare queues directly.
 */
using System.Threading;
using SELDELOR.ZALVELIX.MessageQueuing;
using Xunit;

namespace SELDELOR.Tests.MessageQueuing
{
    public class CustomMessageQueueTests
    {
        [Fact]
        public void Send_ReachesTheCallbackOfAnotherQueueObjectOnTheSameQueue()
        {
            // Purging first keeps messages left over from earlier runs from being taken as the
            // first body.
            Broker.Purge(@"private$\fromstateenginedisplay");
            var received = new BlockingCollectionOfBodies();
            // The receiving object is created before anything is sent; its callback adds each body
            // to a blocking collection so the test thread can wait for it.
            new CustomMessageQueue(new CustomMessageQueueArgs { QueueName = MessageQueueType.FromStateEngineDisplay, MessageReceivedCallback = (source, e) => received.Add(e.MessageBody) });

            new CustomMessageQueue(new CustomMessageQueueArgs { QueueName = MessageQueueType.FromStateEngineDisplay }).Send("{\"IsActive\":true}");
            new CustomMessageQueue(new CustomMessageQueueArgs { QueueName = MessageQueueType.FromStateEngineDisplay }).Send("second");

            Assert.Equal("{\"IsActive\":true}", received.Take());
            Assert.Equal("second", received.Take());
        }

        [Fact]
        public void AllQueuesInstalled_IsFalseWhileOneQueueIsMissing()
        {
            Assert.True(CustomMessageQueue.AllQueuesInstalled());
            // Passing false for both ifUnused and ifEmpty deletes the queue even if it has
            // consumers or messages.
            Broker.Use(model => model.QueueDelete(@"private$\updater", false, false));
            try
            {
                Assert.False(CustomMessageQueue.AllQueuesInstalled());
            }
            finally
            {
                // The queue is redeclared in finally so that later tests find every queue even
                // when the assertion above fails.
                Broker.Use(model => model.QueueDeclare(@"private$\updater", false, false, false, null));
            }
            Assert.True(CustomMessageQueue.AllQueuesInstalled());
        }

        /// <summary>
        /// Take hides the base method and waits at most ten seconds, failing with a message rather
        /// than blocking forever when nothing arrives.
        /// </summary>
        private class BlockingCollectionOfBodies : System.Collections.Concurrent.BlockingCollection<string>
        {
            public new string Take()
            {
                Assert.True(TryTake(out var body, 10000), "no message arrived");
                return body;
            }
        }
    }
}
