// Stand-in for the MqttLib MQTT client library: the calls MqttHelper makes, handed on to MQTTnet.
// Connect does not block: it starts one attempt, and a later call tries again if that one failed.
using System;
using System.Threading.Tasks;
using MQTTnet;
using MQTTnet.Protocol;

namespace MqttLib
{
    public enum QoS { FireAndForget }

    public class PublishArrivedArgs : EventArgs
    {
        public string Topic { get; }
        public string Payload { get; }
        public PublishArrivedArgs(string topic, string payload) { Topic = topic; Payload = payload; }
    }

    public delegate bool PublishArrivedDelegate(object sender, PublishArrivedArgs e);

    public interface IMqtt
    {
        event EventHandler Connected;
        event EventHandler ConnectionLost;
        event PublishArrivedDelegate PublishArrived;
        bool IsConnected { get; }
        void Connect(bool cleanStart);
        void Subscribe(string topic, QoS qos);
        void Publish(string topic, string payload, QoS qos, bool retained);
        void Disconnect();
    }

    public static class MqttClientFactory
    {
        public static IMqtt CreateClient(string connString, string clientId, string user, string password, object persistence)
        {
            return new Client(new Uri(connString), clientId, user, password);
        }
    }

    class Client : IMqtt
    {
        readonly IMqttClient client = new MQTTnet.MqttClientFactory().CreateMqttClient();
        readonly MqttClientOptionsBuilder options;
        Task connecting = Task.CompletedTask;

        public event EventHandler Connected;
        public event EventHandler ConnectionLost;
        public event PublishArrivedDelegate PublishArrived;

        public Client(Uri server, string clientId, string user, string password)
        {
            options = new MqttClientOptionsBuilder().WithTcpServer(server.Host, server.Port).WithClientId(clientId).WithCredentials(user, password);
            client.ApplicationMessageReceivedAsync += e =>
            {
                PublishArrived?.Invoke(this, new PublishArrivedArgs(e.ApplicationMessage.Topic, e.ApplicationMessage.ConvertPayloadToString()));
                return Task.CompletedTask;
            };
            client.DisconnectedAsync += e =>
            {
                if (e.ClientWasConnected) ConnectionLost?.Invoke(this, EventArgs.Empty);
                return Task.CompletedTask;
            };
        }

        public bool IsConnected { get { return client.IsConnected; } }

        public void Connect(bool cleanStart)
        {
            if (!connecting.IsCompleted) return;
            connecting = Task.Run(async () =>
            {
                await client.ConnectAsync(options.WithCleanSession(cleanStart).Build());
                Connected?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Subscribe(string topic, QoS qos)
        {
            Run(() => client.SubscribeAsync(topic, MqttQualityOfServiceLevel.AtMostOnce));
        }

        public void Publish(string topic, string payload, QoS qos, bool retained)
        {
            Run(() => client.PublishStringAsync(topic, payload, MqttQualityOfServiceLevel.AtMostOnce, retained));
        }

        public void Disconnect()
        {
            Run(() => client.DisconnectAsync());
        }

        static void Run(Func<Task> call)
        {
            Task.Run(call).GetAwaiter().GetResult();
        }
    }
}
