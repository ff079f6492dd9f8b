// Host setup, as an installer does on Windows: creates every private queue of SELDELOR.ZALVELIX.MessageQueuing on the
// broker (.\private$\name is the broker queue private$\name).
// Run with the broker up: csharp -r:<RabbitMQ.Client dll> -r:<MessageQueuing dll> host/create-queues.cs
// (csharp reads a script statement by statement: each statement stays on one line.)
using RabbitMQ.Client;
using SELDELOR.ZALVELIX.MessageQueuing;
var connection = new ConnectionFactory().CreateConnection();
var model = connection.CreateModel();
foreach (var name in System.Enum.GetNames(typeof(MessageQueueType))) model.QueueDeclare(@"private$\" + name.ToLowerInvariant(), false, false, false, null);
connection.Close();
System.Console.WriteLine("All queues installed: " + CustomMessageQueue.AllQueuesInstalled());
