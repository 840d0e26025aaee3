/*
 * Keeps two TCP links to the host the application was loaded from. The message socket carries XML
 * requests and responses, and the stream socket only reports how many bytes it receives. Requests
 * wait in a FIFO list and only the head is sent; the next one goes out after a reply with the same
 * CMD, or after a time-out. Received text builds up until the closing response tag, then it is
 * deserialized and raised to the UI. Timers poll system status and check the links, and with
 * AutoReconnect a dropped link is retried. Socket callbacks run off the UI thread, so every
 * notification goes through Caller.Dispatcher.BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Windows;
using System.Net;
using System.Windows.Threading;
using System.Xml.Serialization;
using System.IO;
using TDXGui.DataModel;
using System.Threading;

namespace TDXGui.TDXSocket
{
    public class TDXSocketConnection
    {
        /// <summary>
        /// These private delegate types exist only to marshal socket-thread callbacks onto the UI
        /// thread through Caller.Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void MsgConnectionChangeDelegate(bool connected);
        private delegate void StreamConnectionChangeDelegate(bool connected);
        private delegate void ResponseRecieveDelegate(TDXResponse msg);
        private delegate void StreamRecieveDelegate(int bytes);
        private delegate void ShowMessageDelegate(string msg, string title);
        private delegate void WorkingDelegate(bool working);

        #region deklarationer 
        /// <summary>
        /// When the queue already holds this many requests, AddRequestToList empties it before
        /// adding the new one.
        /// </summary>
        private const int MAXSENDQUESIZE = 100;
        private const int TDXMAXTIMEOUT = 20000;
        /// <summary>
        /// Milliseconds the head request may wait for its reply before ResponseTimeOut drops it and
        /// sends the next request.
        /// </summary>
        private const int WAITINGFORRESPONSETIME = 21000;
        /// <summary>
        /// 200000 bytes; the size of the message socket's receive buffer and the first size of
        /// rawBuf.
        /// </summary>
        private const int READBUFSIZE = 20000 * 10;
        private const int SYSTEMSTATUSINTERVAL = 5000;
        private const int CHECKCONNECTIONINTERVAL = 2000;
        /// <summary>
        /// Closing tag that marks the end of one complete response on the message socket.
        /// </summary>
        private const string EOF = "</TDXResponse>";

        public event OnMsgConnectionChangeEventHandler OnMsgConnectionChange;
        public event OnStreamConnectionChangeEventHandler OnStreamConnectionChange;
        public event OnResponseRecieveEventHandler OnResponseRecieve;
        public event OnStreamRecieveEventHandler OnStreamRecieve;

        /// <summary>
        /// Set when the stream receive loop starts and cleared by CloseStream; while it is true,
        /// SystemStatus polls are skipped and CheckConnection watches the stream socket.
        /// </summary>
        bool _isStreaming = false;
        public bool IsStreaming
        {
            get { return _isStreaming; }
            set { _isStreaming = value; }
        }

        /// <summary>
        /// While true, SystemStatus sends no status polls.
        /// </summary>
        bool _isUpdateting = false;
        public bool IsUpdateting
        {
            get { return _isUpdateting; }
            set { _isUpdateting = value; }
        }

        /// <summary>
        /// ConnectionLock guards socket setup and teardown, MessageLock serializes receive handling
        /// with SendRequest, and SendRequestListLock guards TDXRequestList together with
        /// waitingForResponse.
        /// </summary>
        private object ConnectionLock = new object();
        private object SendStreamDataLock = new object();
        private object StreamReceivedLock = new object();
        private object MessageLock = new object();
        private object SendRequestListLock = new object();

        /// <summary>
        /// Static, so all instances share these sockets and the msgsocketActive flag.
        /// </summary>
        private static Socket msgsocket;       
        private static Socket streamsocket;
        
        /// <summary>
        /// FIFO of pending requests; index 0 is the request that has been sent and is awaiting its
        /// reply.
        /// </summary>
        private List<TDXRequest> TDXRequestList = new List<TDXRequest>();
      
        /// <summary>
        /// Set by Connect so another call makes no second socket while one is open or connecting;
        /// cleared whenever the message socket is closed.
        /// </summary>
        private static bool msgsocketActive = false;
     
        private int msgport;
        private int streamport;
        private string host;

        private MainPage Caller;
        private bool _autoreconnection = true;

        /// <summary>
        /// Decoded text received since the last complete response; it is used to detect EOF, and
        /// the text after EOF becomes _leftOvers.
        /// </summary>
        private string _receivebuffer = "";
        /// <summary>
        /// Text that followed EOF in the previous chunk, put in front of the next response when it
        /// is assembled.
        /// </summary>
        private string _leftOvers = "";
        /// <summary>
        /// Raw received bytes, decoded in one piece once EOF is seen, so a multi-byte UTF-8
        /// character split across two reads still decodes correctly.
        /// </summary>
        private byte[] rawBuf = new byte[READBUFSIZE];
        private int rawLength = 0;

        /// <summary>
        /// Last state reported to the UI; MsgConnectionChange raises its event only when the new
        /// state differs.
        /// </summary>
        private bool IsMsgConnected = false;

        Timer CheckConnectionTimer = null;
        Timer SystemStatusTimer = null;

        /// <summary>
        /// True from sending the head request until its reply, its time-out or a clear; while true,
        /// SendRequestFromList sends nothing.
        /// </summary>
        private bool waitingForResponse = false;
        /// <summary>
        /// One-shot timer armed for each sent request and disarmed by a matching reply or a clear.
        /// </summary>
        System.Threading.Timer WaitingForResponseTimeOutTimer = null;
        /// <summary>
        /// Held in a field so the pending reconnect is not collected before it fires.
        /// </summary>
        Timer reconnectTimer = null;

        #endregion
        #region konstruktor
        
        /// <summary>
        /// Only stores the ports, the caller and the host; no socket is opened until Connect or
        /// StreamConnect is called.
        /// </summary>
        public TDXSocketConnection(MainPage _caller, int _port, int _streamport)
        {            
            msgport = _port;
            streamport = _streamport;

            // DNS-safe host name of the URI the application was downloaded from, so both sockets
            // connect back to that server.
            host = Application.Current.Host.Source.DnsSafeHost;

            Caller = _caller;
        }

        public string tdxHost
        {
            get { return host; }
        }
        #endregion
        /// <summary>
        /// Read when a connect fails and when CheckConnection finds the message socket down, to
        /// decide whether a reconnect is scheduled.
        /// </summary>
        public bool AutoReconnect
        {
            get
            {
                return _autoreconnection;
            }
            set
            {
                _autoreconnection = value;
            }
        }

        // set working status
        private bool Working
        {
            set
            {
                // Setter only: posts the value to the UI thread, where WorkingHandler copies it to
                // Caller.IsWorking.
                Caller.Dispatcher.BeginInvoke(new WorkingDelegate(WorkingHandler), value);
            }
        }

        #region connectcallbacks
        /// <summary>
        /// Starts an asynchronous connect of the message socket; OnConnectedCompleted then either
        /// starts receiving and the timers, or closes the socket and may schedule a retry.
        /// </summary>
        public void Connect()
        {
            lock (ConnectionLock)
            {
                if (!msgsocketActive)
                {
                    msgsocketActive = true;
                    msgsocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    // UserToken carries the socket so the completion handlers can get it back from
                    // the event args.
                    SocketAsyncEventArgs connectToMsg = new SocketAsyncEventArgs() { UserToken = msgsocket, RemoteEndPoint = new System.Net.DnsEndPoint(host, msgport) };
                    connectToMsg.Completed += OnConnectedCompleted;

                    // The busy state stays on until a successful connect clears it.
                    Working = true;
                    msgsocket.ConnectAsync(connectToMsg);
                }
            }
        }

        /// <summary>
        /// Unlike Connect it has no active flag; each call creates a new socket and stores it in
        /// streamsocket before connecting.
        /// </summary>
        public void StreamConnect()
        {            
            streamsocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            lock (ConnectionLock)
            {
                SocketAsyncEventArgs connectToStream = new SocketAsyncEventArgs() { UserToken = streamsocket, RemoteEndPoint = new System.Net.DnsEndPoint(host, streamport) };
                connectToStream.Completed += OnStreamConnectedCompleted;
                streamsocket.ConnectAsync(connectToStream);
            }
        }

        /// <summary>
        /// Empties the queue and disposes the three timers before the socket is shut down, so no
        /// poll or time-out fires against a closed socket.
        /// </summary>
        public void CloseMsg()
        {
            ClearRequestList();

            if (CheckConnectionTimer != null)
            {
                CheckConnectionTimer.Dispose();
            }

            if (SystemStatusTimer != null)
            {
                SystemStatusTimer.Dispose();
            }

            if (WaitingForResponseTimeOutTimer != null)
            {
                WaitingForResponseTimeOutTimer.Dispose();
                WaitingForResponseTimeOutTimer = null;
            }

            if (msgsocket != null)
            {
                lock (ConnectionLock)
                {
                    if (msgsocket.Connected)
                    {
                        msgsocket.Shutdown(SocketShutdown.Both);
                    }
                    // Close(1) lets queued data linger up to one second before the socket is
                    // released.
                    msgsocket.Close(1);
                    msgsocket.Dispose();
                    // Clearing the flag lets a later Connect create a new socket.
                    msgsocketActive = false;
                }
            }
        }

        public void CloseStream()
        {
            if (streamsocket != null)
            {
                // A socket that never connected cannot be shut down.
                if (streamsocket.Connected)
                {
                    streamsocket.Shutdown(SocketShutdown.Both);
                }
                // Close(10) lets queued data linger up to ten seconds.
                streamsocket.Close(10);
                streamsocket.Dispose();
            }

            _isStreaming = false;
        }

        /// <summary>
        /// On success the same SocketAsyncEventArgs is reused for receiving: it gets a buffer and
        /// its handler is swapped from connect to receive. On failure the socket is either closed
        /// with a retry or just released.
        /// </summary>
        void OnConnectedCompleted(object sender, SocketAsyncEventArgs e)
        {
            lock (ConnectionLock)
            {
                if (e.SocketError == SocketError.Success)
                {
                    Working = false;

                    var myBuf = new byte[READBUFSIZE];
                    e.SetBuffer(myBuf, 0, myBuf.Length);
                    // Swapping the handler sends every later completion of these args to
                    // OnReceivedCompleted.
                    e.Completed -= OnConnectedCompleted;
                    e.Completed += OnReceivedCompleted;

                    Socket s = (Socket)e.UserToken;
                    // A receive that completes at once raises no Completed event.
                    if (!s.ReceiveAsync(e)) OnReceivedCompleted(s, e);

                    // The timers of an earlier connection are stopped before new ones start.
                    if (SystemStatusTimer != null) SystemStatusTimer.Dispose();
                    if (CheckConnectionTimer != null) CheckConnectionTimer.Dispose();
                    if (WaitingForResponseTimeOutTimer != null) WaitingForResponseTimeOutTimer.Dispose();
                    SystemStatusTimer = new Timer(new TimerCallback(SystemStatus));
                    SystemStatusTimer.Change(SYSTEMSTATUSINTERVAL, SYSTEMSTATUSINTERVAL);

                    CheckConnectionTimer = new Timer(new TimerCallback(CheckConnection));
                    CheckConnectionTimer.Change(CHECKCONNECTIONINTERVAL, CHECKCONNECTIONINTERVAL);
                    
                    // Created unarmed; SendRequestFromList arms it for each request it sends.
                    WaitingForResponseTimeOutTimer = new Timer(new TimerCallback(ResponseTimeOut));
                    
                }
                else  if (AutoReconnect)
                {
                    // Closes the failed socket and schedules Connect again after
                    // CHECKCONNECTIONINTERVAL.
                    DisconnectCallback();
                }
                else
                {
                    // Without a reconnect the failed socket is still released, so a later Connect
                    // opens a new one.
                    msgsocket.Dispose();
                    msgsocketActive = false;
                }

                // Reports the result on the UI thread; the event is raised only if the state
                // changed.
                Caller.Dispatcher.BeginInvoke(new MsgConnectionChangeDelegate(MsgConnectionChange), e.SocketError == SocketError.Success);
            }
        }

        /// <summary>
        /// The connect handler is detached first, so the same args can serve the receive loop.
        /// </summary>
        void OnStreamConnectedCompleted(object sender, SocketAsyncEventArgs e)
        {
            e.Completed -= OnStreamConnectedCompleted;
            lock (ConnectionLock)
            {
                if (e.SocketError == SocketError.Success)
                {
                    // Stream data is only counted, not kept, so a 4096-byte buffer is enough.
                    var myBuf = new byte[4096];
                    e.SetBuffer(myBuf, 0, myBuf.Length);
                    e.Completed += OnStreamReceivedCompleted;
                    Socket s = (Socket)e.UserToken;
                    // Set before the first receive, so CheckConnection begins watching the stream
                    // socket.
                    _isStreaming = true;                    
                    if (!s.ReceiveAsync(e)) OnStreamReceivedCompleted(s, e);
                }
                else
                {
                    // A failed stream connect shows a message box and releases the socket; it is
                    // never retried here.
                    Caller.Dispatcher.BeginInvoke(new ShowMessageDelegate(ShowMessage), "Error on connection to TDX", "Stream connection to TDX");
                    CloseStream();

                }

                Caller.Dispatcher.BeginInvoke(new StreamConnectionChangeDelegate(StreamConnectionChange), e.SocketError == SocketError.Success); 
            }
        }

        // ***************
        // System status timer for checking status of the TDX
        // ***************
        private void SystemStatus(object state)
        {
            // Sent with allowCopyInList false, so at most one SystemStatus request waits in the
            // queue.
            if (!_isStreaming && !_isUpdateting)
            {
                TDXRequest request = new TDXRequest();
                request.CMD = Commands.SystemStatus;
                SendRequest(request, false);
            }
        }

        // ***************
        // Check if the TDX socket is connected
        // ***************

        int connectionWarning = 0;
        /// <summary>
        /// Runs every CHECKCONNECTIONINTERVAL. A dropped message socket is reported at once. A
        /// dropped stream is reported only after the counter passes 5: from 0 it counts up on six
        /// ticks and reports on the seventh, about 14 s at 2000 ms. The counter is not reset while
        /// the stream is up, so the counted ticks need not follow each other.
        /// </summary>
        private void CheckConnection(object state)
        {
            if (!msgsocket.Connected)
            {
                // state is this timer itself, because the one-argument constructor passes the new
                // timer as its state.
                Timer t = (System.Threading.Timer)state;
                // This check timer stops for good; OnConnectedCompleted creates a new one after a
                // successful reconnect.
                t.Dispose();
                Caller.Dispatcher.BeginInvoke(new MsgConnectionChangeDelegate(MsgConnectionChange), false);

                if (AutoReconnect)
                {
                    DisconnectCallback();
                }

                // The queue is cleared because requests sent on the lost socket will get no reply.
                ClearRequestList();
            }

            // _isStreaming is tested first, so streamsocket is not touched when no stream was
            // started.
            if (_isStreaming && !streamsocket.Connected)
            {
                if (connectionWarning > 5)
                {
                    // Only the stream link is reported down; the message link keeps running.
                    connectionWarning = 0;
                    Caller.Dispatcher.BeginInvoke(new StreamConnectionChangeDelegate(StreamConnectionChange), false);
                }
                else
                {
                    connectionWarning++;
                }                
            }
        }

        /// <summary>
        /// Runs under MessageLock for each completed receive. Zero bytes means the peer closed the
        /// link; then no new receive is posted and the loop ends until CheckConnection notices.
        /// Each chunk is added both as raw bytes and as decoded text.
        /// </summary>
        void OnReceivedCompleted(object sender, SocketAsyncEventArgs e)
        {
            lock (MessageLock)
            {
                // if we have recived something
                if (e.BytesTransferred > 0)
                {
                    try
                    {           
                        bool skip = false;
                        XmlSerializer TDXResponseSerializer = new XmlSerializer(typeof(TDXResponse));
                        string localmsg = Encoding.UTF8.GetString(e.Buffer, e.Offset, e.BytesTransferred);
                                               
                        // Resize the raw buffer if needed

                        if (rawLength + e.BytesTransferred > rawBuf.Length)
                        {
                            // Example: rawBuf of 200000 bytes holding 150000 when 60000 more
                            // arrive; 210000 exceeds 200000, so it grows to max(300000, 210000) =
                            // 300000.
                            Array.Resize(ref rawBuf, Math.Max(rawBuf.Length + 100000, rawLength + e.BytesTransferred));
                        }

                        // Copy the data to the raw buffer.
                        Buffer.BlockCopy(e.Buffer, e.Offset, rawBuf, rawLength, e.BytesTransferred);
                        rawLength += e.BytesTransferred;
                        // Add to string
                        _receivebuffer += localmsg;

                        // if the string contains EOF we have a complet answer
                        if (_receivebuffer.Contains(EOF))
                        {
                            // The response is rebuilt from the raw bytes, after the leftover text,
                            // and cut just after the first EOF.
                            localmsg = _leftOvers + Encoding.UTF8.GetString(rawBuf, 0, rawLength);
                            localmsg = localmsg.Substring(0, localmsg.IndexOf(EOF) + EOF.Length);

                            // Reset raw buffer, size and receive buffer
                            rawBuf = new byte[100000];
                            // The new rawBuf is 100000 bytes; any raw bytes after EOF are dropped
                            // here and survive only as decoded text in _leftOvers.
                            rawLength = 0;
                            // Keeps only the text after the first EOF. Example:
                            // "...</TDXResponse><TDXRe" leaves "<TDXRe", which also becomes
                            // _leftOvers.
                            _receivebuffer = _receivebuffer.Substring((_receivebuffer.IndexOf(EOF) + EOF.Length), _receivebuffer.Length - (_receivebuffer.IndexOf(EOF) + EOF.Length));

                            _leftOvers = _receivebuffer;
                            
                            // The contents of the Result element are escaped below, so XML inside
                            // it deserializes as the string response.Result and not as child
                            // elements.
                            int resultStart = localmsg.IndexOf("<Result>");
                            int resultEnd = localmsg.IndexOf("</Result>");
                            // No result in the answer

                            if (resultStart == -1 || resultEnd == -1)
                            {
                                // Deserialize the answer
                                TDXResponse response = (TDXResponse)TDXResponseSerializer.Deserialize(new StringReader(localmsg));

                                // remove CMD from queue
                                ClearRequestFromListOnRecieve(response.CMD);
                            }
                            // There is a result in the answer
                            else
                            {
                                // Get the response string and remove any < and >
                                string responseString = "";
                                string preString = "";
                                string postString = "";

                                // 8 is the length of "<Result>". Example: resultStart 50 and
                                // resultEnd 70 give 70 - 50 - 8 = 12 content characters starting
                                // at index 58.
                                int len = resultEnd - resultStart - 8;

                                // A negative length means "</Result>" came before the end of
                                // "<Result>"; the response is then skipped.
                                if (len >= 0 && resultStart + 8 >= 0)
                                {
                                    responseString = localmsg.Substring(resultStart + 8, len);
                                }
                                else
                                {
                                    skip = true;
                                }

                                // Get the prestring 
                                preString = localmsg.Substring(0, resultStart + 8);

                                // Get the post string
                                len = localmsg.Length - resultEnd;
                                // The post string starts at "</Result>" itself and runs to the end
                                // of the message.
                                if (len >= 0 && resultEnd >= 0)
                                {
                                    postString = localmsg.Substring(resultEnd, len);
                                }
                                else
                                {
                                    skip = true;
                                }

                                // Remove brackets
                                responseString = responseString.Replace("<", "&lt;");
                                responseString = responseString.Replace(">", "&gt;");

                                // Reassembly the string
                                localmsg = preString + responseString + postString;

                                // A skipped response is not deserialized, so its request stays at
                                // the head until ResponseTimeOut removes it.
                                if (localmsg.Length > 0 && !skip)
                                {
                                    // Deserialize the answer
                                    TDXResponse response = (TDXResponse)TDXResponseSerializer.Deserialize(new StringReader(localmsg));

                                    // remove CMD from queue
                                    ClearRequestFromListOnRecieve(response.CMD);

                                    // If there is a system status responce
                                    if (response.CMD == Commands.SystemStatus)
                                    {
                                        // System status replies go to a message box and are not
                                        // raised as OnResponseRecieve.
                                        ShowSystemStatusMessage(response);
                                    }
                                    else
                                    {
                                        // tell the GUI 
                                        Caller.Dispatcher.BeginInvoke(new ResponseRecieveDelegate(ResponseRecieve), response);
                                    }

                                }

                            }

                        }

                        // The busy state is cleared once the queue is empty or holds only
                        // status-type requests.
                        if (!RequestStatusInList())
                        {
                            Working = false;
                        }
                                            
                    }
                    catch (Exception Exception)
                    {
                        // XmlSerializer reports parse errors wrapped in an exception with an
                        // InnerException, so that inner message is shown when present.
                        if (Exception.InnerException != null)
                        {
                            Console.WriteLine(Exception.InnerException.Message);
                            Caller.Dispatcher.BeginInvoke(new ShowMessageDelegate(ShowMessage), Exception.InnerException.Message, "Error in TDX communication");
                        }
                        else
                        {
                            Console.WriteLine(Exception.Message);
                            Caller.Dispatcher.BeginInvoke(new ShowMessageDelegate(ShowMessage), Exception.Message, "Error in TDX communication");
                        }
                    }

                    Socket s = (Socket)e.UserToken;
                    // The next receive is posted even after an exception. A receive that completes
                    // at once is handled by a direct call, which re-enters MessageLock on the same
                    // thread.
                    if (!s.ReceiveAsync(e)) OnReceivedCompleted(s, e); // start another recive

                    // A reply handled above has cleared waitingForResponse, so the next queued
                    // request can go out now.
                    SendRequestFromList();
                }
            }
        }

        /// <summary>
        /// response.Result is itself XML for a SystemStatus; an ID that int.Parse cannot read
        /// throws into the catch of OnReceivedCompleted. An ID of 0 or less shows nothing.
        /// </summary>
        private void ShowSystemStatusMessage(TDXResponse response)
        {
            XmlSerializer SystemStatusSerializer = new XmlSerializer(typeof(SystemStatus));
            SystemStatus sys = (SystemStatus)SystemStatusSerializer.Deserialize(new StringReader(response.Result));

            // Only give message if there is an ID reported
            if (int.Parse(sys.ID) > 0)
            {
                string msg = string.Format("ID: {0} Message: {1}", sys.ID, sys.Message);
                Caller.Dispatcher.BeginInvoke(new ShowMessageDelegate(ShowMessage), msg, "System Status Message from TDX");
            }
        }

        void OnStreamReceivedCompleted(object sender, SocketAsyncEventArgs e)
        {
            // Only the byte count reaches the UI. Zero bytes ends the loop, and an exception from
            // ReceiveAsync, such as on a disposed socket, ends it silently.
            if (e.BytesTransferred > 0)
            {
                lock (StreamReceivedLock)
                {
                    try
                    {
                       
                        Caller.Dispatcher.BeginInvoke(new StreamRecieveDelegate(StreamRecieve), e.BytesTransferred);                        
                    }
                    catch (Exception Exception)
                    {
                        Console.WriteLine(Exception.Message);
                        Caller.Dispatcher.BeginInvoke(new ShowMessageDelegate(ShowMessage), Exception.Message, "Error in OnStreamReceivedCompleted");
                    }
                    try
                    {
                        Socket s = (Socket)e.UserToken;
                        if (!s.ReceiveAsync(e)) OnStreamReceivedCompleted(s, e); // start another recive
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
            }
        }

        #endregion

        #region IOcallbacks

        // Message Queue handling
        private void AddRequestToList(TDXRequest request, bool allowCopyInList)
        {
            // not unlimited queue size
            if (TDXRequestList.Count >= MAXSENDQUESIZE)
            {
                // A full queue is emptied entirely, including the head awaiting its reply; the
                // clear also disarms the time-out.
                ClearRequestList();
            }

            lock (SendRequestListLock)
            {
                // No dublicates!
                if (allowCopyInList || !CMDInList(request.CMD))
                {
                    // Duplicates are refused only when allowCopyInList is false, and then by CMD
                    // alone.
                    TDXRequestList.Add(request);
                }
            }
        }

        /// <summary>
        /// Also resets waitingForResponse and disarms the time-out, so the next SendRequestFromList
        /// sends at once.
        /// </summary>
        private void ClearRequestList()
        {
            lock (SendRequestListLock)
            {
                waitingForResponse = false;
                TDXRequestList.Clear();               

                if (WaitingForResponseTimeOutTimer != null)
                {
                    // Change(-1, -1) stops the timer without disposing it, so it can be armed
                    // again.
                    WaitingForResponseTimeOutTimer.Change(-1, -1);
                }
            }
        }

        private void ClearRequestFromListOnRecieve(Commands CMD)
        {
            lock (SendRequestListLock)
            {
                // Only the head is matched; a reply whose CMD differs from the head's leaves the
                // queue unchanged.
                if (TDXRequestList.Count > 0)
                {
                    if (TDXRequestList[0].CMD == CMD)
                    {
                        WaitingForResponseTimeOutTimer.Change(-1, -1);
                        waitingForResponse = false;
                        TDXRequestList.RemoveAt(0);
                    }
                }
            }
        }

        /// <summary>
        /// Fires when the head request got no reply within WAITINGFORRESPONSETIME. It drops the head
        /// and sends the next request.
        /// </summary>
        private void ResponseTimeOut(object state)
        {
            // The head's CMD is read under the lock and then removed through
            // ClearRequestFromListOnRecieve, which removes it only if it still heads the queue.
            Commands cmd;

            lock (SendRequestListLock)
            {
                WaitingForResponseTimeOutTimer.Change(-1, -1);
                // The reply or a clear may have emptied the queue just before the time-out fired.
                if (TDXRequestList.Count == 0)
                {
                    return;
                }
                cmd = TDXRequestList[0].CMD;
            }

            ClearRequestFromListOnRecieve(cmd);
            SendRequestFromList();
        }

        // send a message to the TDX
        private void SendRequestFromList()
        {
            // Keeps at most one request in flight; the head stays in the list until its reply or
            // its time-out removes it.
            lock (SendRequestListLock)
            {
                if (TDXRequestList.Count > 0 && !waitingForResponse)
                {
                    waitingForResponse = true;
                    TDXRequest request = TDXRequestList[0];

                    StringBuilder TDXrequest = new StringBuilder();
                    XmlSerializer TDXRequestSerializer = new XmlSerializer(typeof(TDXRequest));
                    TDXRequestSerializer.Serialize(System.Xml.XmlWriter.Create(TDXrequest), request);

                    // fix CDATA quickfix 
                    if (request.XMLSpec != null)
                    {
                        // When XMLSpec is set, the markup escaped by the serializer is restored
                        // and XMLSpec is wrapped in CDATA, so its content is sent as raw XML. The
                        // replacements apply to the whole request text, not only to XMLSpec.
                        TDXrequest.Replace("&lt;", "<");
                        TDXrequest.Replace("&gt;", ">");
                        TDXrequest.Replace("<XMLSpec>", "<XMLSpec><![CDATA[");
                        TDXrequest.Replace("</XMLSpec>", "]]></XMLSpec>");
                    }

                    List<ArraySegment<byte>> toSend = new List<ArraySegment<byte>>();
                    toSend.Add(new ArraySegment<byte>(Encoding.UTF8.GetBytes(TDXrequest.ToString())));
                    SocketAsyncEventArgs sendMessageThread = new SocketAsyncEventArgs();
                    sendMessageThread.BufferList = toSend;
                    // Sent asynchronously with no Completed handler; the reply or the time-out
                    // decides what happens next.
                    msgsocket.SendAsync(sendMessageThread);

                    if (WaitingForResponseTimeOutTimer != null)
                    {
                        // One-shot: fires once after WAITINGFORRESPONSETIME and does not repeat.
                        WaitingForResponseTimeOutTimer.Change(WAITINGFORRESPONSETIME, -1);
                    }
                }
            }
        }

        // Check if a request is a status call
        bool RequestStatus(TDXRequest request)
        {
            // True when the command is none of the four status commands; such requests drive the
            // busy state.
            return ((request.CMD != Commands.LoadFrontendStatus) && (request.CMD != Commands.LoadBackendStatus) && (request.CMD != Commands.SystemStatus) && (request.CMD != Commands.LoadCAModuleStatus));
        }

        // are there active requests and waiting requests or just status requests ?
        bool RequestStatusInList()
        {
            // True if any queued request is not a status-type request.
            lock (SendRequestListLock)
            {
                foreach (TDXRequest request in TDXRequestList)
                {
                    if (RequestStatus(request))
                    {
                        return true;
                    }

                }
            }
            return false;
        }

        /// <summary>
        /// Reads the list without locking, so callers must hold SendRequestListLock, as
        /// AddRequestToList does.
        /// </summary>
        bool CMDInList(Commands CMD)
        {
            foreach (TDXRequest request in TDXRequestList)
            {
                if (request.CMD == CMD)
                {
                    return true;
                }
            }
            return false;
        }

        // add an request and then send it.
        public void SendRequest(TDXRequest request, bool allowCopyInList)
        {
            lock (MessageLock)
            {
                // msgsocket must already exist, so Connect has to be called first; while
                // disconnected the request is dropped, not queued.
                if (!msgsocket.Connected)
                {
                    Caller.Dispatcher.BeginInvoke(new MsgConnectionChangeDelegate(MsgConnectionChange), false);
                    return;
                }

                AddRequestToList(request, allowCopyInList);
                SendRequestFromList();

                // set the working status
                if (RequestStatusInList())
                {
                    // Set only for non-status requests; OnReceivedCompleted clears it once none
                    // remain.
                    Working = true;
                }
            }
        }

        public void SendRequest(TDXRequest request)
        {
            // This overload always allows duplicate commands in the queue.
            SendRequest(request, true);
        }



        /// <summary>
        /// Sends the bytes as they are, with no framing. A null or disconnected stream socket is
        /// reported to the UI as a dropped stream.
        /// </summary>
        public void SendStreamData(byte[] data)
        {
            lock (SendStreamDataLock)
            {
                try
                {
                    if (!streamsocket.Connected)
                    {
                        Caller.Dispatcher.BeginInvoke(new StreamConnectionChangeDelegate(StreamConnectionChange), false);
                        return;
                    }

                    List<ArraySegment<byte>> toSend = new List<ArraySegment<byte>>();
                    toSend.Add(new ArraySegment<byte>(data));

                    SocketAsyncEventArgs sendStreamThread = new SocketAsyncEventArgs();
                    sendStreamThread.BufferList = toSend;
                    streamsocket.SendAsync(sendStreamThread);
                }
                catch (Exception Exception)
                {
                    Console.WriteLine(Exception.Message);
                    // The sender learns of the failure the same way as of a dropped link.
                    Caller.Dispatcher.BeginInvoke(new StreamConnectionChangeDelegate(StreamConnectionChange), false);
                }
                
            }
        }
        #endregion

        #region callback
        /// <summary>
        /// Runs on the UI thread. IsMsgConnected starts false, so a first report of false raises
        /// nothing.
        /// </summary>
        private void MsgConnectionChange(bool connected)
        {
            // only call event if status has changed
            if (IsMsgConnected != connected)
            {
                IsMsgConnected = connected;
                if (OnMsgConnectionChange != null)
                {
                    OnMsgConnectionChange(this, connected);
                }
            }
        }

        /// <summary>
        /// Raised on every report, even when the state has not changed.
        /// </summary>
        private void StreamConnectionChange(bool connected)
        {
            if (OnStreamConnectionChange != null)
            {
                OnStreamConnectionChange(this, connected);
            }
        }

        private void ResponseRecieve(TDXResponse msg)
        {
            if (OnResponseRecieve != null)
            {
                OnResponseRecieve(this, msg);
            }
        }

        private void StreamRecieve(int bytes)
        {
            if (OnStreamRecieve != null)
            {
                OnStreamRecieve(this, bytes);
            }
        }

        void ShowMessage(String msg, String title)
        {
            MessageBox.Show(msg, title, MessageBoxButton.OK);
        }

        void WorkingHandler(bool working)
        {
            Caller.IsWorking = working;
        }
                       
        /// <summary>
        /// Closes the message socket with a 10-second linger, clears msgsocketActive and schedules
        /// one Reconnect after CHECKCONNECTIONINTERVAL.
        /// </summary>
        private void DisconnectCallback()
        {
            if (msgsocket != null)
            {
                msgsocket.Close(10);
                msgsocket.Dispose();

                msgsocketActive = false;
            }
            reconnectTimer = new System.Threading.Timer(new System.Threading.TimerCallback(Reconnect), null, CHECKCONNECTIONINTERVAL, -1);
        }

        private void Reconnect(object state)
        {
            // Reconnects only while the App reports LoggedIn; otherwise no further attempt is
            // scheduled. A failed connect with AutoReconnect comes back here through
            // DisconnectCallback about every 2 s.
            if (((App)Application.Current).LoggedIn)
            {
                Connect();
            }
        }
        #endregion
    }
}
