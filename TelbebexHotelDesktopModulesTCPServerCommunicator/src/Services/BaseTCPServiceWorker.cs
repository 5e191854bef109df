/*
 * Runs a TCP listener that serves one client at a time: it reads UTF-8 text, splits it into
 * records and hands them to a caller-supplied handler, whose answer goes back on the same socket.
 * The constructor starts binding without awaiting it and exposes the task as Initializer, which
 * must finish before Start or SendMessage use the endpoint and listener. Start feeds each record
 * into both a FIFO queue drained by TryGetMessage and a stack whose top TryCheckLastMessage peeks.
 * The handler takes no arguments and reads from these collections. Records that start with STX are
 * framed with ETX, and all others with a newline.
 */
using Telbebex.Core.Interfaces.Common;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services
{
    class BaseTCPServiceWorker : IListenerService, IAsyncConstructorPattern, ICommunicationContainer
    {
        #region Constructors

        public BaseTCPServiceWorker(string workerName, int tcpPort, Func<Task<MessageAnswer>> handleRecievedMessages, string address)
        {
            _name = workerName;
            _tcpPort = tcpPort;
            _exceptions = new List<Exception>();
            // Exceptions is the same list object as _exceptions, so errors that SendMessage
            // records become visible through the property.
            Exceptions = _exceptions;

            // The binding task is stored rather than awaited, so a bind or DNS failure surfaces
            // only when Initializer is awaited.
            Initializer = InitialzieAsync(tcpPort, address);
            _recievedMessages = new ConcurrentQueue<string>();
            _groupOfMessages = new ConcurrentStack<string>();
            _handleRecievedMessages = handleRecievedMessages;
        }

        #endregion

        #region Properties

        public IEnumerable<Exception> Exceptions { get; private set; }

        public Task Initializer { get; private set; }

        #endregion

        #region Private Methods

        /// <summary>
        /// With a null or empty address, resolves the machine's own host name and takes the last
        /// IPv4 address whose text begins with "192". It then binds and listens with a backlog of
        /// 10 pending connections.
        /// </summary>
        private async Task InitialzieAsync(int tcpPort, string address)
        {
            IPAddress ipAddress = string.IsNullOrEmpty(address) ? null : IPAddress.Parse(address);
            if (ipAddress == null)
            {
                IPHostEntry ipHostInfo = await Dns.GetHostEntryAsync(Environment.MachineName);

                ipAddress = ipHostInfo.AddressList.LastOrDefault(prop =>
                    prop.AddressFamily == AddressFamily.InterNetwork && prop.ToString().StartsWith(192.ToString()));
            }
            this._endPoint = new IPEndPoint(ipAddress, tcpPort);
            this._listener = new Socket(_endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            this._listener.Bind(_endPoint);
            this._listener.Listen(10);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Has no exit path of its own. Each pass either accepts a client, while none is considered
        /// connected, or waits one second and performs a single receive. A new accept happens only
        /// after the current connection is judged lost.
        /// </summary>
        public virtual async Task Start()
        {
            Trace.WriteLine($"Listener started Name: {_name} Port:{this._endPoint.Address.ToString()} Remote: {_cachedHandler?.RemoteEndPoint}");

            bool connectionState = false;
            int invalidValidationCounter = 0;

            while (true)
            {
                if (!connectionState)
                {
                    Trace.WriteLine($"Client waiting to connect Name: {_name} Port:{this._endPoint.Address.ToString()} Remote: {_cachedHandler?.RemoteEndPoint}");
                    var handler = await this._listener.AcceptAsync();
                    _cachedHandler = handler;
                    // A fresh decoder and empty carry-over text for each client keep partial bytes
                    // or records from a previous connection out of the next one.
                    _decoder = Encoding.UTF8.GetDecoder();
                    _pendingText = string.Empty;
                    Trace.WriteLine($"Client Connected Name: {_name} Port:{this._endPoint.Address.ToString()} Remote: {_cachedHandler?.RemoteEndPoint}");
                    connectionState = true;
                }

                try
                {
                    await Task.Delay(1000);
                    // At most 2048 bytes are read per pass. Longer input is completed on later
                    // passes through the decoder and _pendingText.
                    ArraySegment<byte> data = new ArraySegment<byte>(new byte[2048]);

                    Trace.WriteLine($"Read stream started  Name: {_name} Port:{this._endPoint.Address.ToString()} Remote: {_cachedHandler?.RemoteEndPoint}");
                    var readResult = await _cachedHandler.ReceiveAsync(data, SocketFlags.None);
                    Trace.WriteLine($"Read stream ended Name: {_name} Port:{this._endPoint.Address.ToString()} Remote: {_cachedHandler?.RemoteEndPoint}");

                    LogReading(readResult);

                    if (readResult > 0)
                    {
                        // Any read that returned bytes resets the run of empty reads.
                        invalidValidationCounter = 0;

                        // A message may arrive over several reads: the bytes of a character cut at the end
                        // of a read wait in the decoder, and a record opened with STX but not yet ended
                        // (ETX or line end) waits for the next read.
                        char[] chars = new char[_decoder.GetCharCount(data.Array, 0, readResult)];
                        _decoder.GetChars(data.Array, 0, readResult, chars, 0);
                        // Splitting on CR, LF and ETX drops the terminators. For example,
                        // "\x02A\x03\x02B" gives ["\x02A", "\x02B"]. The last piece starts with
                        // STX, so it is held in _pendingText and left out of the queue until a
                        // later read ends it. A trailing piece without STX counts as complete.
                        var result = (_pendingText + new string(chars)).Split('\n', '\r', '\x03');
                        _pendingText = result.Last().StartsWith("\x02") ? result.Last() : string.Empty;
                        LogReading(result);
                        // Blank pieces, such as the empty string between CR and LF or after a
                        // final ETX, are skipped.
                        foreach (var item in result.Take(result.Length - (_pendingText.Length > 0 ? 1 : 0)).Where(p => !string.IsNullOrWhiteSpace(p)))
                        {
                            _recievedMessages.Enqueue(item);
                            _groupOfMessages.Push(item);
                        }

                        // The handler runs once per non-empty read, even when no complete record
                        // was queued. Only answers with CanHandle set are written back.
                        var response = await _handleRecievedMessages();

                        if (response.CanHandle)
                        {
                            await SendMessageInternal(response, _cachedHandler);
                        }
                    }
                    else
                    {
                        Trace.WriteLine($"Invalid Reads: {invalidValidationCounter} Name: {_name} Port:{this._endPoint.Address.ToString()} Remote: {_cachedHandler?.RemoteEndPoint}");
                        invalidValidationCounter++;
                    }
                }
                catch (Exception e)
                {

                }
                finally
                {
                    try
                    {
                        // Connected reflects the last socket operation, so a false value here
                        // makes the next pass accept a new client.
                        connectionState = _cachedHandler.Connected;
                    }
                    catch (Exception ex) { }
                    // On the seventh consecutive empty read, the client socket is closed and
                    // dropped, sending the loop back to accepting.
                    if (invalidValidationCounter > 6)
                    {
                        try
                        {
                            Trace.WriteLine($"Connected State Changed Name: {_name} Port:{this._endPoint.Address.ToString()} Remote: {_cachedHandler?.RemoteEndPoint}");
                            connectionState = false;
                            this._cachedHandler.Close();
                            _cachedHandler = null;
                        }
                        catch (Exception ex)
                        { }
                    }
                }
            }

        }

        protected readonly string _name;
        protected readonly int _tcpPort;
        protected readonly Func<Task<MessageAnswer>> _handleRecievedMessages;
        private readonly ConcurrentQueue<string> _recievedMessages;
        private readonly ConcurrentStack<string> _groupOfMessages;

        /// <summary>
        /// Splits the text on line breaks, drops blank lines and sends each line in its own
        /// SendAsync call. Lines starting with STX get ETX appended, and the rest get
        /// Environment.NewLine. For example, "\x02X\r\nY" sends "\x02X\x03" followed by "Y" and a
        /// newline.
        /// </summary>
        private async Task SendMessageInternal(MessageAnswer data, Socket handler)
        {
            string[] result = data.Result.Split('\n', '\r');
            result = result.Where(        p => !string.IsNullOrWhiteSpace(p)).ToArray();
            
            foreach (var item in result)
            {
                if (item.StartsWith('\x02'.ToString()))
                {
                    byte[] messageSent = Encoding.UTF8.GetBytes(item + '\x03');
                    LogWriting(item + '\x03');
                    await handler.SendAsync(new ArraySegment<byte>(messageSent, 0, messageSent.Length), SocketFlags.None);
                }
                else
                {
                    byte[] messageSent = Encoding.UTF8.GetBytes(item + Environment.NewLine);
                    LogWriting(item + Environment.NewLine);
                    await handler.SendAsync(new ArraySegment<byte>(messageSent, 0, messageSent.Length), SocketFlags.None);
                }
                
                
            }
        }
        private void LogWriting(string data)
        {
            Trace.WriteLine($"Client Data Writed to the stream: {data} bytes of data; Name: {_name} Port:{this._endPoint.Address.ToString()} Remote: {_cachedHandler?.RemoteEndPoint}");
        }
        private void LogReading(int readResult)
        {
            if (readResult > 0)
            {
                Trace.WriteLine($"Client Data Readed {readResult} bytes of data; Name: {_name} Port:{this._endPoint.Address.ToString()} Remote: {_cachedHandler?.RemoteEndPoint}");
            }
            else
            {
                Trace.WriteLine($"No data readed Name: {_name} Port:{this._endPoint.Address.ToString()} Remote: {_cachedHandler?.RemoteEndPoint}");
            }
        }
        /// <summary>
        /// Traces every split piece, including blank pieces and a held-back partial record.
        /// </summary>
        private void LogReading(string[] readResult)
        {
            foreach (var item in readResult)
            {
                Trace.WriteLine($"Client Data Readed {item} bytes of data; Name: {_name} Port:{this._endPoint.Address.ToString()} Remote: {_cachedHandler?.RemoteEndPoint}");
            }
        }

        /// <summary>
        /// Acts only on the listening socket. The client socket in _cachedHandler is left as it is.
        /// </summary>
        public virtual async Task Stop()
        {
            await Task.Yield();
            _listener.Close();
            _listener.Shutdown(SocketShutdown.Both);
        }

        /// <summary>
        /// Dequeues the oldest record. If its text equals the top of the stack, the whole stack is
        /// cleared, and TryCheckLastMessage returns false until new records arrive. A duplicate of
        /// the newest text reaching the front of the queue clears the stack the same way.
        /// </summary>
        public bool TryGetMessage(out string message)
        {
            bool isDequeued = _recievedMessages.TryDequeue(out message);
            
            if (isDequeued && _groupOfMessages.TryPeek(out var item) && item == message)
            {
                _groupOfMessages.Clear();
            }

            return isDequeued;
        }

        public bool TryCheckLastMessage(out string message)
        {
            return _groupOfMessages.TryPeek(out message);
        }

        /// <summary>
        /// Returns false without sending when initialization has not yet set the endpoint or no
        /// client is connected. The message uses the same framing as handler answers. Any exception
        /// during sending is added to _exceptions and also yields false.
        /// </summary>
        public async Task<bool> SendMessage(string message)
        {
            if (this._endPoint == null || !(this._cachedHandler?.Connected ?? false))
            {
                return false;
            }

            try
            {
                var messageAnswer = new MessageAnswer
                {
                    Result = message,
                    CanHandle = true
                };
                await SendMessageInternal(messageAnswer, this._cachedHandler);
                return true;
            }
            catch (SocketException e)
            {
                _exceptions.Add(e);
                return false;
            }
            catch (Exception e)
            {
                _exceptions.Add(e);
                return false;
            }

        }
        #endregion

        #region Private Members
        protected IList<Exception> _exceptions;

        private IPEndPoint _endPoint;
        private Socket _listener;

        /// <summary>
        /// The single accepted client socket is shared by Start and SendMessage. It is replaced on
        /// each accept and set to null after too many empty reads.
        /// </summary>
        private Socket _cachedHandler;
        /// <summary>
        /// Holds the bytes of a UTF-8 character split across two reads, so the character is decoded
        /// whole on the next read.
        /// </summary>
        private Decoder _decoder;
        /// <summary>
        /// Carries an STX record that has not yet been terminated over to the next read.
        /// </summary>
        private string _pendingText;

        #endregion
    }
    /// <summary>
    /// Result of a handler call: Start sends Result only when CanHandle is true.
    /// EndOfMessageNotAvailable is one shared static instance with nothing to send, so setting its
    /// properties changes it for every user.
    /// </summary>
    class MessageAnswer
    {
        public bool CanHandle { get; set; }
        public string Result { get; set; }

        public static MessageAnswer EndOfMessageNotAvailable =
            new MessageAnswer()
            {
                CanHandle = false,
                Result = string.Empty,
            };
    }
}
