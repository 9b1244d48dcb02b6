// Stands in for Azure Service Bus: a loopback broker that the real Azure.Messaging.ServiceBus
// client reaches over AMQP 1.0 on WebSockets (AMQPNetLite does the protocol work).
using Amqp;
using Amqp.Framing;
using Amqp.Handler;
using Amqp.Listener;
using Amqp.Sasl;
using Amqp.Types;
using System;
using System.Collections.Generic;
using System.Threading;

namespace ServiceBusStandIn
{
    public class Broker : ILinkProcessor, IHandler
    {
        public static readonly TimeSpan LockDuration = TimeSpan.FromSeconds(60);
        const int MaxDeliveryCount = 10;
        const uint BatchFormat = 0x80013700;

        [ThreadStatic]
        static byte[] _nextDeliveryTag;

        readonly object _sync = new object();
        readonly Dictionary<string, BrokerQueue> _queues = new Dictionary<string, BrokerQueue>(StringComparer.OrdinalIgnoreCase);
        readonly HashSet<string> _managementNodes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        ContainerHost _host;
        Timer _lockTimer;

        public static void Log(string format, params object[] args)
        {
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + string.Format(format, args));
        }

        public void Run(int port)
        {
            _host = new ContainerHost(new string[] { "ws://127.0.0.1:" + port });
            _host.CustomTransports["ws"] = new WebSocketTransportProvider(port);
            ConnectionListener listener = _host.Listeners[0];
            listener.SASL.EnableMechanism(new Symbol("MSSBCBS"), SaslProfile.Anonymous);
            listener.SASL.EnableAnonymousMechanism = true;
            listener.AMQP.MaxFrameSize = 256 * 1024;
            listener.HandlerFactory = l => this;
            _host.AddressResolver = ResolveAddress;
            _host.RegisterRequestProcessor("$cbs", new Management(this, null));
            _host.RegisterLinkProcessor(this);
            _host.Open();
            _lockTimer = new Timer(o => ExpireLocks(), null, 1000, 1000);
            Log("Service Bus stand-in listening on ws://127.0.0.1:{0}/$servicebus/websocket/", port);
            Log("Connection string: Endpoint=sb://127.0.0.1:{0};SharedAccessKeyName=RootManageSharedAccessKey;SharedAccessKey=SAS_KEY_VALUE;UseDevelopmentEmulator=true", port);
            Thread.Sleep(Timeout.Infinite);
        }

        // Every attach passes here: log it, strip the leading '/', and make the entity's management node on first use.
        string ResolveAddress(ContainerHost host, Attach attach)
        {
            string address = attach.Role ? ((Source)attach.Source)?.Address : ((Target)attach.Target)?.Address;
            Log("link attach '{0}' {1} {2}", attach.LinkName, attach.Role ? "receive from" : "send to", address);
            if (address == null)
            {
                return null;
            }
            address = address.TrimStart('/');
            if (address.EndsWith("/$management", StringComparison.OrdinalIgnoreCase))
            {
                lock (_sync)
                {
                    if (_managementNodes.Add(address))
                    {
                        _host.RegisterRequestProcessor(address, new Management(this, address.Substring(0, address.Length - "/$management".Length)));
                    }
                }
            }
            return address;
        }

        public void Process(AttachContext attachContext)
        {
            Attach attach = attachContext.Attach;
            string name = attach.Role ? ((Source)attach.Source).Address : ((Target)attach.Target).Address;
            // Any address opens a queue here, and a missing queue is created on first attach;
            // Service Bus instead refuses a link to an entity that does not exist.
            BrokerQueue queue = GetQueue(name.TrimStart('/'));
            if (attach.Role)
            {
                attachContext.Complete(new QueueSource(this, queue, attachContext.Link), 0);
            }
            else
            {
                attach.MaxMessageSize = 1024 * 1024;
                attachContext.Complete(new QueueTarget(this, queue), 100);
            }
        }

        BrokerQueue GetQueue(string name)
        {
            lock (_sync)
            {
                BrokerQueue queue;
                if (!_queues.TryGetValue(name, out queue))
                {
                    queue = new BrokerQueue(name);
                    _queues[name] = queue;
                    Log("queue '{0}' created", name);
                }
                return queue;
            }
        }

        void Enqueue(BrokerQueue queue, Message message)
        {
            // Messages are held only in this process's memory, so ending the process loses them,
            // whereas Service Bus stores them durably.
            StoredMessage stored = new StoredMessage();
            ByteBuffer encoded = message.Encode();
            stored.Body = new byte[encoded.Length];
            Buffer.BlockCopy(encoded.Buffer, encoded.Offset, stored.Body, 0, encoded.Length);
            stored.EnqueuedTime = DateTime.UtcNow;
            lock (_sync)
            {
                stored.Sequence = ++queue.LastSequence;
                queue.Ready.Add(stored);
                Log("queue '{0}' message {1} (id {2}) enqueued, {3} waiting", queue.Name, stored.Sequence, message.Properties?.MessageId, queue.Ready.Count);
            }
            Pump(queue);
        }

        // Hands waiting messages to receivers with credit, each under a new lock; sends outside the broker lock.
        void Pump(BrokerQueue queue)
        {
            List<StoredMessage> picked = new List<StoredMessage>();
            List<QueueSource> drained = new List<QueueSource>();
            lock (_sync)
            {
                foreach (QueueSource source in queue.Sources.ToArray())
                {
                    while (source.Credit > 0 && queue.Ready.Count > 0 && !source.Closed)
                    {
                        queue.Sources.Remove(source);
                        queue.Sources.Add(source);
                        StoredMessage stored = queue.Ready[0];
                        queue.Ready.RemoveAt(0);
                        stored.LockToken = Guid.NewGuid();
                        stored.LockedUntil = DateTime.UtcNow + LockDuration;
                        stored.Holder = source;
                        stored.DeliveryCount++;
                        queue.Locked[stored.LockToken] = stored;
                        source.Credit--;
                        picked.Add(stored);
                    }
                    if (source.Link.IsDraining && queue.Ready.Count == 0)
                    {
                        source.Credit = 0;
                        drained.Add(source);
                    }
                }
            }
            foreach (StoredMessage stored in picked)
            {
                Message message = Message.Decode(new ByteBuffer(stored.Body, 0, stored.Body.Length, stored.Body.Length));
                message.Header = message.Header ?? new Header();
                message.Header.DeliveryCount = (uint)(stored.DeliveryCount - 1);
                message.MessageAnnotations = message.MessageAnnotations ?? new MessageAnnotations();
                message.MessageAnnotations[new Symbol("x-opt-sequence-number")] = stored.Sequence;
                message.MessageAnnotations[new Symbol("x-opt-enqueued-time")] = stored.EnqueuedTime;
                message.MessageAnnotations[new Symbol("x-opt-locked-until")] = stored.LockedUntil;
                _nextDeliveryTag = stored.LockToken.ToByteArray();
                try
                {
                    stored.Holder.Link.SendMessage(message);
                    Log("queue '{0}' message {1} delivered on '{2}', lock {3}", queue.Name, stored.Sequence, stored.Holder.Link.Name, stored.LockToken);
                }
                catch (Exception)
                {
                    stored.Holder.Closed = true;
                    Settle(queue, stored.LockToken, false, "released (link closed)");
                }
                finally
                {
                    _nextDeliveryTag = null;
                }
            }
            foreach (QueueSource source in drained)
            {
                source.Link.CompleteDrain();
            }
        }

        // Settles a locked message: complete removes it, anything else gives it back to the queue.
        void Settle(BrokerQueue queue, Guid lockToken, bool complete, string how)
        {
            lock (_sync)
            {
                StoredMessage stored;
                if (!queue.Locked.TryGetValue(lockToken, out stored))
                {
                    throw LockLost(lockToken);
                }
                queue.Locked.Remove(lockToken);
                // After 10 deliveries, an abandoned or expired message is simply discarded here;
                // Service Bus moves it to the queue's dead-letter subqueue, where it can still be
                // received.
                if (!complete && stored.DeliveryCount >= MaxDeliveryCount)
                {
                    how += ", dead-lettered (dropped) after " + MaxDeliveryCount + " deliveries";
                }
                else if (!complete)
                {
                    int at = 0;
                    while (at < queue.Ready.Count && queue.Ready[at].Sequence < stored.Sequence)
                    {
                        at++;
                    }
                    queue.Ready.Insert(at, stored);
                }
                Log("queue '{0}' message {1} {2}, {3} waiting", queue.Name, stored.Sequence, how, queue.Ready.Count);
            }
            Pump(queue);
        }

        static AmqpException LockLost(Guid lockToken)
        {
            return new AmqpException(new Error(new Symbol("com.microsoft:message-lock-lost")) { Description = "The lock " + lockToken + " was lost." });
        }

        void ExpireLocks()
        {
            List<KeyValuePair<BrokerQueue, Guid>> expired = new List<KeyValuePair<BrokerQueue, Guid>>();
            lock (_sync)
            {
                foreach (BrokerQueue queue in _queues.Values)
                {
                    foreach (StoredMessage stored in queue.Locked.Values)
                    {
                        if (stored.LockedUntil < DateTime.UtcNow)
                        {
                            expired.Add(new KeyValuePair<BrokerQueue, Guid>(queue, stored.LockToken));
                        }
                    }
                }
            }
            foreach (KeyValuePair<BrokerQueue, Guid> lockToken in expired)
            {
                Settle(lockToken.Key, lockToken.Value, false, "lock expired");
            }
        }

        DateTime RenewLock(string entity, Guid lockToken)
        {
            lock (_sync)
            {
                BrokerQueue queue = GetQueue(entity);
                StoredMessage stored;
                if (!queue.Locked.TryGetValue(lockToken, out stored))
                {
                    throw LockLost(lockToken);
                }
                stored.LockedUntil = DateTime.UtcNow + LockDuration;
                Log("queue '{0}' message {1} lock renewed", queue.Name, stored.Sequence);
                return stored.LockedUntil;
            }
        }

        // IHandler: logs connections and gives each message sent to a receiver its lock token as delivery tag.
        public bool CanHandle(EventId id)
        {
            return id == EventId.SendDelivery || id == EventId.ConnectionRemoteOpen || id == EventId.ConnectionRemoteClose;
        }

        public void Handle(Event protocolEvent)
        {
            if (protocolEvent.Id == EventId.SendDelivery)
            {
                if (_nextDeliveryTag != null)
                {
                    ((IDelivery)protocolEvent.Context).Tag = _nextDeliveryTag;
                }
            }
            else if (protocolEvent.Id == EventId.ConnectionRemoteOpen)
            {
                Log("connection opened by container '{0}'", ((Open)protocolEvent.Context)?.ContainerId);
            }
            else if (protocolEvent.Id == EventId.ConnectionRemoteClose)
            {
                Log("connection closed");
            }
        }

        class BrokerQueue
        {
            public readonly string Name;
            public long LastSequence;
            public readonly List<StoredMessage> Ready = new List<StoredMessage>();
            public readonly Dictionary<Guid, StoredMessage> Locked = new Dictionary<Guid, StoredMessage>();
            public readonly List<QueueSource> Sources = new List<QueueSource>();

            public BrokerQueue(string name)
            {
                Name = name;
            }
        }

        class StoredMessage
        {
            public byte[] Body;
            public long Sequence;
            public DateTime EnqueuedTime;
            public int DeliveryCount;
            public Guid LockToken;
            public DateTime LockedUntil;
            public QueueSource Holder;
        }

        // A link on which the client sends to a queue.
        class QueueTarget : LinkEndpoint
        {
            readonly Broker _broker;
            readonly BrokerQueue _queue;

            public QueueTarget(Broker broker, BrokerQueue queue)
            {
                _broker = broker;
                _queue = queue;
            }

            public override void OnMessage(MessageContext messageContext)
            {
                Message message = messageContext.Message;
                if (message.Format == BatchFormat)
                {
                    DataList list = message.BodySection as DataList;
                    int count = list != null ? list.Count : 1;
                    for (int i = 0; i < count; i++)
                    {
                        byte[] bytes = list != null ? list[i].Binary : ((Data)message.BodySection).Binary;
                        _broker.Enqueue(_queue, Message.Decode(new ByteBuffer(bytes, 0, bytes.Length, bytes.Length)));
                    }
                }
                else
                {
                    _broker.Enqueue(_queue, message);
                }
                messageContext.Complete();
            }

            public override void OnFlow(FlowContext flowContext)
            {
            }

            public override void OnDisposition(DispositionContext dispositionContext)
            {
            }
        }

        // A link on which the client receives from a queue (peek-lock).
        class QueueSource : LinkEndpoint
        {
            readonly Broker _broker;
            readonly BrokerQueue _queue;
            public readonly ListenerLink Link;
            public int Credit;
            public bool Closed;

            public QueueSource(Broker broker, BrokerQueue queue, ListenerLink link)
            {
                _broker = broker;
                _queue = queue;
                Link = link;
                lock (broker._sync)
                {
                    queue.Sources.Add(this);
                }
            }

            public override void OnFlow(FlowContext flowContext)
            {
                lock (_broker._sync)
                {
                    Credit = flowContext.Messages > 0 ? Credit + flowContext.Messages : 0;
                }
                _broker.Pump(_queue);
            }

            public override void OnDisposition(DispositionContext dispositionContext)
            {
                byte[] tag = dispositionContext.Message.DeliveryTag;
                if (tag == null || tag.Length != 16)
                {
                    return;
                }
                DeliveryState state = dispositionContext.DeliveryState;
                bool complete = state is Accepted || state is Rejected;
                string how = state is Accepted ? "completed" : state is Rejected ? "dead-lettered (dropped)" : state is Released ? "released" : "abandoned";
                try
                {
                    _broker.Settle(_queue, new Guid(tag), complete, how);
                }
                catch (AmqpException e)
                {
                    Log("queue '{0}' lock {1} already expired or settled", _queue.Name, new Guid(tag));
                    state = new Rejected() { Error = e.Error };
                }
                if (!dispositionContext.Settled)
                {
                    Link.DisposeMessage(dispositionContext.Message, state, true);
                }
            }

            public override void OnLinkClosed(ListenerLink link, Error error)
            {
                Log("link detach '{0}' from '{1}'", link.Name, _queue.Name);
                lock (_broker._sync)
                {
                    Closed = true;
                    _queue.Sources.Remove(this);
                }
            }
        }

        // Request/response nodes: $cbs (put-token, always accepted) and ENTITY/$management (lock renewal, settlement).
        class Management : IRequestProcessor
        {
            readonly Broker _broker;
            readonly string _entity;

            public Management(Broker broker, string entity)
            {
                _broker = broker;
                _entity = entity;
            }

            public int Credit
            {
                get { return 100; }
            }

            public void Process(RequestContext requestContext)
            {
                Message request = requestContext.Message;
                string operation = request.ApplicationProperties?["operation"] as string;
                Message response = new Message();
                response.ApplicationProperties = new ApplicationProperties();
                if (_entity == null)
                {
                    Log("$cbs {0} for '{1}' accepted", operation, request.ApplicationProperties?["name"]);
                    response.ApplicationProperties["status-code"] = 202;
                    response.ApplicationProperties["status-description"] = "Accepted";
                    requestContext.Complete(response);
                    return;
                }
                Map body = request.Body as Map;
                Map result = new Map();
                int status = 200;
                string description = "OK";
                try
                {
                    if (operation == "com.microsoft:renew-lock")
                    {
                        Guid[] tokens = (Guid[])body["lock-tokens"];
                        DateTime[] expirations = new DateTime[tokens.Length];
                        for (int i = 0; i < tokens.Length; i++)
                        {
                            expirations[i] = _broker.RenewLock(_entity, tokens[i]);
                        }
                        result["expirations"] = expirations;
                    }
                    else if (operation == "com.microsoft:update-disposition")
                    {
                        Guid[] tokens = (Guid[])body["lock-tokens"];
                        string disposition = body["disposition-status"] as string;
                        foreach (Guid token in tokens)
                        {
                            // "suspended", the management form of dead-lettering, is treated like
                            // "completed" and removes the message, while Service Bus keeps it in
                            // the dead-letter subqueue.
                            _broker.Settle(_broker.GetQueue(_entity), token, disposition == "completed" || disposition == "suspended", disposition);
                        }
                    }
                    else
                    {
                        // Only lock renewal and settlement by lock token are served; other
                        // management operations that Service Bus offers, such as peeking or
                        // scheduling messages, get status 501 here.
                        status = 501;
                        description = "The stand-in does not support " + operation;
                    }
                }
                catch (AmqpException e)
                {
                    status = 410;
                    description = e.Error.Description;
                    response.ApplicationProperties["errorCondition"] = e.Error.Condition;
                }
                catch (Exception e)
                {
                    status = 400;
                    description = e.Message;
                }
                Log("{0}/$management {1}: {2} {3}", _entity, operation, status, description);
                response.ApplicationProperties["statusCode"] = status;
                response.ApplicationProperties["statusDescription"] = description;
                response.BodySection = new AmqpValue() { Value = result };
                requestContext.Complete(response);
            }
        }
    }
}
