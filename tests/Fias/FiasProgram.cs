using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Core.Common.Constants;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services;
using Unity;

namespace Telbebex.Tests.Fias
{
    /// <summary>
    /// Runs the program's start with the in-memory data and the FIAS server on a free loopback port;
    /// disposing it stops the server and deletes the local configuration.
    /// </summary>
    internal sealed class FiasProgram : IDisposable
    {
        private readonly LocalProgram program;

        private FiasProgram(int port)
        {
            this.Port = port;
            this.program = new LocalProgram(
                (ConfigurationKey.PortsConfigurationIsActive, "True"),
                (ConfigurationKey.PortsConfiguration, "[{\"Name\":\"FIAS\",\"Port\":" + port + ",\"Address\":\"127.0.0.1\"}]"));
        }

        public IUnityContainer Container => this.program.Container;

        public int Port { get; }

        public static FiasProgram Start()
        {
            return new FiasProgram(LocalProgram.FreePort());
        }

        /// <summary>
        /// Connects a FIAS client to the program's server.
        /// </summary>
        public FiasClient Connect()
        {
            return new FiasClient(this.Port);
        }

        public void Dispose()
        {
            ((TCPServerServicesPool)this.Container.Resolve<ITCPComunicationPool>()).Stop().Wait();
            this.program.Dispose();
        }
    }

    /// <summary>
    /// A TCP client speaking FIAS: records go out as STX record ETX; a reply starting with STX ends
    /// at ETX, any other at the end of the line.
    /// </summary>
    internal sealed class FiasClient : IDisposable
    {
        private const char Stx = '\x02';
        private const char Etx = '\x03';
        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly byte[] buffer = new byte[4096];
        private int read;
        private int available;

        public FiasClient(int port)
        {
            this.client = new TcpClient();
            this.client.Connect(IPAddress.Loopback, port);
            this.stream = this.client.GetStream();
        }

        public void Send(string record)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(Stx + record + Etx);
            this.stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Sends the record in two writes two seconds apart, so the server reads it in two parts; the
        /// first part is its first given number of bytes.
        /// </summary>
        public void SendInTwoParts(string record, int firstPartBytes)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(Stx + record + Etx);
            this.stream.Write(bytes, 0, firstPartBytes);
            System.Threading.Thread.Sleep(2000);
            this.stream.Write(bytes, firstPartBytes, bytes.Length - firstPartBytes);
        }

        /// <summary>
        /// The next reply without its STX, ETX or line end; null when none comes within the time.
        /// </summary>
        public string Read(int milliseconds = 5000)
        {
            var record = new List<byte>();
            DateTime deadline = DateTime.Now.AddMilliseconds(milliseconds);
            while (true)
            {
                if (this.read == this.available)
                {
                    int wait = (int)(deadline - DateTime.Now).TotalMilliseconds;
                    if (wait <= 0 || !this.client.Client.Poll(wait * 1000, SelectMode.SelectRead))
                    {
                        return null;
                    }

                    this.available = this.stream.Read(this.buffer, 0, this.buffer.Length);
                    this.read = 0;
                    if (this.available == 0)
                    {
                        return null;
                    }
                }

                byte next = this.buffer[this.read++];
                bool framed = record.Count > 0 && record[0] == Stx;
                if ((framed && next == Etx) || (!framed && next == '\n'))
                {
                    return Encoding.UTF8.GetString(record.ToArray()).TrimStart(Stx).TrimEnd('\r');
                }

                record.Add(next);
            }
        }

        /// <summary>
        /// Sends the record and reads the replies up to the one that starts with the given code.
        /// </summary>
        public IList<string> Exchange(string record, string lastCode)
        {
            this.Send(record);
            var replies = new List<string>();
            string reply;
            do
            {
                reply = this.Read();
                if (reply == null)
                {
                    break;
                }

                replies.Add(reply);
            }
            while (!reply.StartsWith(lastCode));
            return replies;
        }

        public void Dispose()
        {
            this.client.Close();
        }
    }
}
