// Stands in for the game's own server: a TCP server on 127.0.0.1 that accepts NetService's link,
// reads the frames (QualeZo.Package), records every message it receives and answers plainly, so the
// code that waits for a reply can run. No game rules: a received X_tos is answered with X_toc
// carrying the fields of the same name, when the schema has an X_toc. Any message can be pushed
// to the client. It plays the room's other seat (OtherSeat), and to a watcher it can mirror a
// recorded match (Mirror).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using GameMain;
using QualeZo;

namespace LocalServer
{
    public sealed class GameServer : IDisposable
    {
        readonly TcpListener mListener;
        readonly List<IMessage> mReceived = new List<IMessage>();
        readonly List<NetworkStream> mClients = new List<NetworkStream>();

        /// <summary>The port it listens on (a free one when 0 was asked).</summary>
        public readonly int Port;

        /// <summary>
        /// How a received message is answered, by its type: the answer, or null for none. Built
        /// from the schema: each X_tos that has an X_toc is relayed as that X_toc.
        /// </summary>
        public readonly Dictionary<Type, Func<IMessage, IMessage>> Rules = new Dictionary<Type, Func<IMessage, IMessage>>();

        /// <summary>The room's other seat, played by the stand-in.</summary>
        public readonly OtherSeat Seat = new OtherSeat();

        /// <summary>
        /// A recorded match (GameMain's PlayBackData file) sent to each client that connects, as the
        /// server sends a watched match: the messages at their recorded times, from MirrorDelay after
        /// the client connects (time for the client to enter the table). Null: none.
        /// </summary>
        public List<PlayBackMsg> Mirror;
        public TimeSpan MirrorDelay = TimeSpan.FromSeconds(2);

        public GameServer(int port = 0)
        {
            Dictionary<string, MessageDescriptor> byName = new Dictionary<string, MessageDescriptor>();
            foreach (MessageDescriptor descriptor in NetMsgTable.All)
            {
                byName[descriptor.FullName] = descriptor;
            }
            foreach (MessageDescriptor tos in byName.Values)
            {
                MessageDescriptor toc;
                if (tos.FullName.EndsWith("_tos", StringComparison.Ordinal)
                    && byName.TryGetValue(tos.FullName.Substring(0, tos.FullName.Length - 4) + "_toc", out toc))
                {
                    Rules[tos.ClrType] = msg => Relay(msg, toc);
                }
            }
            Seat.SetRules(Rules);
            mListener = new TcpListener(IPAddress.Loopback, port);
            mListener.Start();
            Port = ((IPEndPoint)mListener.LocalEndpoint).Port;
            Thread thread = new Thread(Accept);
            thread.IsBackground = true;
            thread.Name = "GameServer";
            thread.Start();
        }

        /// <summary>Every message received so far, in arrival order.</summary>
        public List<IMessage> Received
        {
            get
            {
                lock (mReceived)
                {
                    return new List<IMessage>(mReceived);
                }
            }
        }

        /// <summary>Sends a message to every connected client.</summary>
        public void Push(IMessage msg)
        {
            NetworkStream[] clients;
            lock (mClients)
            {
                clients = mClients.ToArray();
            }
            foreach (NetworkStream client in clients)
            {
                Send(client, msg);
            }
        }

        /// <summary>An X_toc holding the fields of the X_tos that have the same name and type.</summary>
        public static IMessage Relay(IMessage tos, MessageDescriptor toc)
        {
            IMessage reply = (IMessage)Activator.CreateInstance(toc.ClrType);
            foreach (FieldDescriptor to in toc.Fields.InDeclarationOrder())
            {
                FieldDescriptor from = tos.Descriptor.FindFieldByName(to.Name);
                if (from == null || from.FieldType != to.FieldType || from.IsRepeated != to.IsRepeated
                    || (to.FieldType == FieldType.Message && from.MessageType != to.MessageType))
                {
                    continue;
                }
                object value = from.Accessor.GetValue(tos);
                if (to.IsRepeated)
                {
                    IList list = (IList)to.Accessor.GetValue(reply);
                    foreach (object item in (IList)value)
                    {
                        list.Add(item);
                    }
                }
                else
                {
                    to.Accessor.SetValue(reply, value);
                }
            }
            return reply;
        }

        void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = mListener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                client.NoDelay = true;
                NetworkStream stream = client.GetStream();
                lock (mClients)
                {
                    mClients.Add(stream);
                }
                Console.WriteLine("GameServer: client connected");
                Thread thread = new Thread(Serve);
                thread.IsBackground = true;
                thread.Name = "GameServer client";
                thread.Start(stream);
                if (Mirror != null)
                {
                    Thread mirror = new Thread(SendMirror);
                    mirror.IsBackground = true;
                    mirror.Name = "GameServer mirror";
                    mirror.Start(stream);
                }
            }
        }

        /// <summary>Sends the recorded match to one client at the recorded times.</summary>
        void SendMirror(object state)
        {
            NetworkStream stream = (NetworkStream)state;
            DateTime start = DateTime.UtcNow + MirrorDelay;
            Console.WriteLine("GameServer: mirroring a recorded match of " + Mirror.Count + " messages");
            foreach (PlayBackMsg data in Mirror)
            {
                TimeSpan wait = start + TimeSpan.FromSeconds(data.Time) - DateTime.UtcNow;
                if (wait > TimeSpan.Zero)
                {
                    Thread.Sleep(wait);
                }
                if (!stream.CanWrite)
                {
                    return;
                }
                Send(stream, data.Msg);
            }
        }

        void Serve(object state)
        {
            NetworkStream stream = (NetworkStream)state;
            while (true)
            {
                PackageIn pkg;
                try
                {
                    pkg = Package.Read(stream);
                }
                catch (Exception)
                {
                    pkg = null;
                }
                if (pkg == null)
                {
                    break;
                }
                IMessage msg = NetMsgTable.Parse(pkg.Cmd, pkg.Body);
                if (msg == null)
                {
                    Console.WriteLine("GameServer: unknown cmd " + pkg.Cmd);
                    continue;
                }
                Console.WriteLine("GameServer: <- " + msg.Descriptor.Name + " " + msg);
                lock (mReceived)
                {
                    mReceived.Add(msg);
                }
                Func<IMessage, IMessage> rule;
                if (Rules.TryGetValue(msg.GetType(), out rule))
                {
                    IMessage reply = rule(msg);
                    if (reply != null)
                    {
                        Send(stream, reply);
                    }
                }
                List<IMessage> shot;
                foreach (IMessage answer in Seat.Answer(msg, out shot))
                {
                    Send(stream, answer);
                }
                if (shot != null)
                {
                    Thread seat = new Thread(() =>
                    {
                        Thread.Sleep(OtherSeat.AimTime);
                        foreach (IMessage m in shot)
                        {
                            Send(stream, m);
                        }
                        Seat.Shot();
                    });
                    seat.IsBackground = true;
                    seat.Name = "GameServer seat";
                    seat.Start();
                }
            }
            lock (mClients)
            {
                mClients.Remove(stream);
            }
            stream.Close();
            Console.WriteLine("GameServer: client left");
        }

        void Send(NetworkStream stream, IMessage msg)
        {
            Console.WriteLine("GameServer: -> " + msg.Descriptor.Name + " " + msg);
            try
            {
                lock (stream)
                {
                    Package.Write(stream, new PackageOut(NetMsgTable.CmdOf(msg.Descriptor), msg.ToByteArray()));
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Dispose()
        {
            mListener.Stop();
            lock (mClients)
            {
                foreach (NetworkStream client in mClients)
                {
                    client.Close();
                }
                mClients.Clear();
            }
        }
    }
}
