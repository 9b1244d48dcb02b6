// Stands in for Azure Service Bus: the WebSocket endpoint ws://127.0.0.1:PORT/$servicebus/websocket/
// (sub-protocol amqp) over TcpListener, since AMQPNetLite's HttpListener one does not start under Mono.
using Amqp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace ServiceBusStandIn
{
    public class WebSocketTransportProvider : TransportProvider
    {
        readonly TcpListener _listener;
        readonly BlockingCollection<IAsyncTransport> _ready = new BlockingCollection<IAsyncTransport>();

        public WebSocketTransportProvider(int port)
        {
            // This listens with plain TCP on the loopback address without TLS, unlike Service Bus,
            // which accepts WebSocket connections only over TLS (wss).
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Task.Run(AcceptLoop);
        }

        public override Task<IAsyncTransport> CreateAsync(Address address)
        {
            return Task.Run(() => _ready.Take());
        }

        public override void Dispose()
        {
            _listener.Stop();
        }

        async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client = await _listener.AcceptTcpClientAsync();
                Task handshake = Task.Run(() => Upgrade(client));
            }
        }

        void Upgrade(TcpClient client)
        {
            try
            {
                client.NoDelay = true;
                NetworkStream stream = client.GetStream();
                StringBuilder request = new StringBuilder();
                while (!request.ToString().EndsWith("\r\n\r\n"))
                {
                    int b = stream.ReadByte();
                    if (b < 0 || request.Length > 16384)
                    {
                        throw new IOException("incomplete HTTP request");
                    }
                    request.Append((char)b);
                }
                string text = request.ToString();
                Match key = Regex.Match(text, @"^Sec-WebSocket-Key:\s*(\S+)", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                if (!text.StartsWith("GET /$servicebus/websocket") || !key.Success
                    || !Regex.IsMatch(text, @"^Sec-WebSocket-Protocol:.*\bamqp\b", RegexOptions.IgnoreCase | RegexOptions.Multiline))
                {
                    Broker.Log("websocket: refused '{0}'", text.Split('\r')[0]);
                    byte[] refusal = Encoding.ASCII.GetBytes("HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                    stream.Write(refusal, 0, refusal.Length);
                    client.Close();
                    return;
                }
                string accept;
                using (SHA1 sha1 = SHA1.Create())
                {
                    accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key.Groups[1].Value + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
                }
                byte[] response = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\n"
                    + "Sec-WebSocket-Accept: " + accept + "\r\nSec-WebSocket-Protocol: amqp\r\n\r\n");
                stream.Write(response, 0, response.Length);
                _ready.Add(new WebSocketTransport(client));
            }
            catch (Exception e)
            {
                Broker.Log("websocket: handshake failed: {0}", e.Message);
                client.Close();
            }
        }
    }

    // Binary WebSocket frames carrying the AMQP bytes (client frames are masked, server frames are not).
    public class WebSocketTransport : IAsyncTransport
    {
        readonly TcpClient _client;
        readonly NetworkStream _stream;
        readonly object _writeLock = new object();
        readonly byte[] _mask = new byte[4];
        long _remaining;
        long _position;
        bool _closed;

        public WebSocketTransport(TcpClient client)
        {
            _client = client;
            _stream = client.GetStream();
        }

        public void SetConnection(Connection connection)
        {
        }

        public Task SendAsync(IList<ByteBuffer> bufferList, int listSize)
        {
            byte[] payload = new byte[listSize];
            int at = 0;
            foreach (ByteBuffer buffer in bufferList)
            {
                Buffer.BlockCopy(buffer.Buffer, buffer.Offset, payload, at, buffer.Length);
                at += buffer.Length;
            }
            WriteFrame(0x2, payload, at);
            return Task.FromResult(0);
        }

        public void Send(ByteBuffer buffer)
        {
            byte[] payload = new byte[buffer.Length];
            Buffer.BlockCopy(buffer.Buffer, buffer.Offset, payload, 0, buffer.Length);
            WriteFrame(0x2, payload, payload.Length);
        }

        public int Receive(byte[] buffer, int offset, int count)
        {
            return ReceiveAsync(buffer, offset, count).GetAwaiter().GetResult();
        }

        public async Task<int> ReceiveAsync(byte[] buffer, int offset, int count)
        {
            while (_remaining == 0)
            {
                if (_closed)
                {
                    return 0;
                }
                byte[] head = await ReadExactly(2);
                int opcode = head[0] & 0x0F;
                long length = head[1] & 0x7F;
                if (length == 126)
                {
                    byte[] ext = await ReadExactly(2);
                    length = (ext[0] << 8) | ext[1];
                }
                else if (length == 127)
                {
                    byte[] ext = await ReadExactly(8);
                    length = 0;
                    for (int i = 0; i < 8; i++)
                    {
                        length = (length << 8) | ext[i];
                    }
                }
                byte[] mask = (head[1] & 0x80) != 0 ? await ReadExactly(4) : new byte[4];
                Buffer.BlockCopy(mask, 0, _mask, 0, 4);
                _position = 0;
                if (opcode >= 0x8)
                {
                    byte[] control = await ReadExactly((int)length);
                    for (int i = 0; i < control.Length; i++)
                    {
                        control[i] ^= _mask[i % 4];
                    }
                    if (opcode == 0x8)
                    {
                        WriteFrame(0x8, control, control.Length);
                        _closed = true;
                        return 0;
                    }
                    if (opcode == 0x9)
                    {
                        WriteFrame(0xA, control, control.Length);
                    }
                    continue;
                }
                _remaining = length;
            }
            int read = await _stream.ReadAsync(buffer, offset, (int)Math.Min(count, _remaining));
            if (read == 0)
            {
                return 0;
            }
            for (int i = 0; i < read; i++)
            {
                buffer[offset + i] ^= _mask[(_position + i) % 4];
            }
            _position += read;
            _remaining -= read;
            return read;
        }

        public void Close()
        {
            _closed = true;
            _client.Close();
        }

        async Task<byte[]> ReadExactly(int count)
        {
            byte[] bytes = new byte[count];
            int at = 0;
            while (at < count)
            {
                int read = await _stream.ReadAsync(bytes, at, count - at);
                if (read == 0)
                {
                    throw new IOException("connection closed");
                }
                at += read;
            }
            return bytes;
        }

        void WriteFrame(int opcode, byte[] payload, int length)
        {
            byte[] head;
            if (length < 126)
            {
                head = new byte[] { (byte)(0x80 | opcode), (byte)length };
            }
            else if (length < 65536)
            {
                head = new byte[] { (byte)(0x80 | opcode), 126, (byte)(length >> 8), (byte)length };
            }
            else
            {
                head = new byte[] { (byte)(0x80 | opcode), 127, 0, 0, 0, 0, (byte)(length >> 24), (byte)(length >> 16), (byte)(length >> 8), (byte)length };
            }
            lock (_writeLock)
            {
                _stream.Write(head, 0, head.Length);
                _stream.Write(payload, 0, length);
            }
        }
    }
}
