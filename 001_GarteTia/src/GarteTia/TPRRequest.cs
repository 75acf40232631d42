using System;
using System.Net;
using System.Net.Sockets;

namespace GarteTia
{
    internal class TPRRequest
    {
        protected byte VersionHigh = 6;
        protected byte VersionLow = 96;
        protected byte SystemVersionDotNet = 13;
        private TPRSocket _socket;
        private byte _requestNr;

        internal TPRDataOutputStream DataOut;
        internal TPRDataInputStream DataIn;

        public System.Net.IPEndPoint ServerEndPoint { get; set; }
        public byte SystemVersion { get; set; }
        public string Status { get; set; }

        /// <summary>
        /// Returns true if the socket is connected
        /// </summary>
        public bool Connected
        {
            get
            {
                // False before the first ConnectToServer.
                if (_socket == null)
                    return false;
                return _socket.Connected;
            }
        }
        public int SessionId { get; set; }

        /// <summary>
        /// Constructor with parameterlist
        /// </summary>
        /// <param name="servEndPoint">Server and port</param>
        public TPRRequest(IPEndPoint servEndPoint)
        {
            ServerEndPoint = servEndPoint;
            // Session id 0 is used when none is given.
            DoInit(0);
        }
        public TPRRequest(int sessionId, IPEndPoint servEndPoint)
        {
            ServerEndPoint = servEndPoint;
            DoInit(sessionId);
        }

        private void DoInit(int sessionId)
        {
            // SystemVersion starts as SystemVersionDotNet and can be changed through the property
            // before a header is written.
            SystemVersion = SystemVersionDotNet;
            SessionId = sessionId;
            DataIn = new TPRDataInputStream();
            DataOut = new TPRDataOutputStream();
        }

        /// <summary>
        /// Open a TPR Request and write its header to the server
        /// </summary>
        /// <param name="requestId">The request id e.g. OPEN_SESSION</param>
        /// <param name="requestCommand"></param>
        /// <param name="bUseCurrentConnection"></param>
        public bool OpenRequest(TPRRequests requestId, int requestCommand, bool bUseCurrentConnection = false)
        {
            bool ok = true;
            // With bUseCurrentConnection the existing socket is reused as is. If none was ever
            // opened, WriteHeader throws and the exception is turned into false.
            if (bUseCurrentConnection == false)
                ok = ConnectToServer();

            if (ok == true)
            {
                // Must be set before WriteHeader, which puts it into the header.
                _requestNr = (byte)requestId;
                try
                {
                    WriteHeader(requestCommand, SessionId);
                }
                catch (Exception)
                {
                    ok = false;
                }
            }
            return ok;
        }

        /// <summary>
        /// When connected successfully, returns true, else returns false
        /// </summary>
        /// <returns>True if connected</returns>
        public bool ConnectToServer()
        {
            // close if open
            try
            {
                if (_socket != null)
                {
                    _socket.Close();
                }
                // The previous socket is closed and a new one is made on every call, so a
                // reconnect never reuses a socket.
                _socket = new TPRSocket(
                    AddressFamily.InterNetwork,
                    SocketType.Stream,
                    ProtocolType.Tcp);
                // Only SocketException is caught below. Other exceptions from Connect, e.g. for a
                // null ServerEndPoint, reach the caller.
                _socket.Connect(ServerEndPoint);
                _socket.Blocking = true;
                // Applies to each underlying Receive call, not to a whole framed read.
                _socket.ReceiveTimeout = 20000; // = 20 seconds
                // Resetting both streams drops data buffered for the previous connection.
                DataIn.Reset();
                DataOut.Reset();
                return true;
            }
            catch (SocketException e)
            {
                Status = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Closes the connection from server
        /// </summary>
        public void Close()
        {
            if (_socket != null)
            {
                _socket.Close();
            }
        }

        /// <summary>
        /// Write Header to server
        /// </summary>
        /// <param name="tpCommand">TPR command. Maybe (expect) an enum</param>
        public void WriteHeader(int tpCommand, int sessionId)
        {
            // Only the low 8 bits of tpCommand are kept, e.g. 300 becomes 44.
            byte reqCommand = (byte)tpCommand;
            TPRRequestHeader header = new TPRRequestHeader();
            // _requestNr is the value stored by the last OpenRequest.
            header.Set(SystemVersion, VersionHigh, VersionLow, _requestNr, reqCommand, sessionId);
            header.Swap();

            _socket.Send(header.Buffer, 8, SocketFlags.None);
            byte[] reads = new byte[1];
            reads[0] = 0;
            // After the 8-byte header is sent, bytes are read one at a time. Zero bytes are
            // skipped. The loop ends on the first nonzero byte, which is consumed and dropped, or
            // when Receive yields nothing. A silent server therefore holds this call for up to the
            // receive timeout on each byte.
            while (_socket.Receive(reads, 1, SocketFlags.None) != 0)
            {
                if (reads[0] == 0)
                {
                    reads[0] = 2;
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Write Header to server
        /// </summary>
        /// <param name="tpCommand">TPR command. Maybe (expect) an enum</param>
        public void WriteUpdateHeader(TPRRequests requestId, int tpCommand)
        {
            byte reqCommand = (byte)tpCommand;
            TPRUpdateRequestHeader header = new TPRUpdateRequestHeader();
            header.Set((byte)requestId, reqCommand);
            // Sends 2 bytes with no Swap and no session id, and does not wait for a reply byte as
            // WriteHeader does.
            _socket.Send(header.Buffer, 2, SocketFlags.None);
        }



        /// <summary>
        /// Write Data stream to server
        /// </summary>
        public bool WriteData()
        {
            // DataOut is reset only after a successful send, so on failure its content is kept for
            // another attempt.
            if (DataOut.WriteSize() == true
                && _socket.Send(DataOut.Buffer,
                                     DataOut.SendSize(),
                                     SocketFlags.None) > 0)
            {
                DataOut.Reset();
                return true;
            }
            return false;
        }

        public bool WriteShort(Int16 valueToSend)
        {
            Byte[] sendData = new byte[2];
            TPRDataStream.Swap(ref valueToSend, ref sendData);
            if (_socket.Send(sendData) > 0)
            {
                return true;
            }
            return false;
        }

        public bool WriteInt32(Int32 valueToSend)
        {
            Byte[] sendData = new byte[4];
            TPRDataStream.Swap(ref valueToSend, ref sendData);
            if (_socket.Send(sendData) > 0)
            {
                return true;
            }
            return false;
        }

        public bool WriteInt64(Int64 valueToSend)
        {
            // Not passed through Swap, so the 8 bytes go out in host byte order, matching
            // ReadInt64.
            Byte[] sendData = BitConverter.GetBytes(valueToSend);
            if (_socket.Send(sendData) > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Read Data stream from server
        /// Only use methods available in TPRDataInput...
        /// </summary>
        public virtual bool ReadData()
        {
            Int32 readSize;

            DataIn.Reset();

            // First read the 4 bytes size
            if (_socket.Receive(DataIn.Buffer,
                                       4,
                                       SocketFlags.None) > 0)
            {
                if (DataIn.ReadSize())
                {
                    // then read the rest of the data
                    readSize = _socket.Receive(DataIn.Buffer,
                                       4,
                                       DataIn.ReceivedSize,
                                       SocketFlags.None);
                    if (readSize > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public virtual bool ReadDataNK(ref int nk)
        {
            Int32 readSize;

            DataIn.Reset();

            // First read the 4 bytes size
            if (_socket.Receive(DataIn.Buffer,
                                       4,
                                       SocketFlags.None) > 0)
            {
                // Same sequence as ReadData, but the size is parsed by ReadSizeNK, which also
                // takes nk by reference.
                if (DataIn.ReadSizeNK(ref nk))
                {
                    // then read the rest of the data
                    readSize = _socket.Receive(DataIn.Buffer,
                                       4,
                                       DataIn.ReceivedSize,
                                       SocketFlags.None);
                    if (readSize > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public virtual bool ReadDataNibbleNK(ref int nk)
        {
            Int32 readSize;

            DataIn.Reset();

            // First read the 4 bytes size
            if (_socket.Receive(DataIn.Buffer,
                                       4,
                                       SocketFlags.None) > 0)
            {
                // Same sequence as ReadData, but the size is parsed by ReadSizeNibbleNK, which
                // also takes nk by reference.
                if (DataIn.ReadSizeNibbleNK(ref nk))
                {
                    // then read the rest of the data
                    readSize = _socket.Receive(DataIn.Buffer,
                                       4,
                                       DataIn.ReceivedSize,
                                       SocketFlags.None);
                    if (readSize > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public Int32 ReadInt32()
        {
            Int32 value = 0;

            byte[] data = new byte[4];
            int count = _socket.Receive(data, data.Length, SocketFlags.None);

            // A failed or empty read returns 0, the same as a received 0.
            if (count > 0)
            {
                // The 4 bytes go through Swap before BitConverter. ReadInt64 converts its 8 bytes
                // in host byte order instead, as WriteInt64 sends them.
                TPRDataStream.Swap(ref data, 4);
                value = BitConverter.ToInt32(data, 0);
                return value;
            }
            // Not found data
            return 0;
        }

        public Int64 ReadInt64()
        {
            Int64 value = 0;

            byte[] data = new byte[8];
            int count = _socket.Receive(data, data.Length, SocketFlags.None);
            if (count > 0)
            {
                value = BitConverter.ToInt64(data, 0);
                return value;
            }
            // Not found data
            return 0;
        }

        public bool ReadBool()
        {
            bool value = false;

            byte[] data = new byte[1];
            int count = _socket.Receive(data, data.Length, SocketFlags.None);
            if (count > 0)
            {
                // Any nonzero byte reads as true.
                value = BitConverter.ToBoolean(data, 0);
                return value;
            }
            // Not found data
            return false;
        }
    }

    /// <summary>
    /// Implements a TPR Socket.
    /// </summary>
    internal class TPRSocket
    {
        private int _currentReceivedBytes;
        private int _currentSentBytes;
        private int _receivedBytes;
        private int _sentBytes;
        private Socket _socket;

        #region Constructors

        /// <summary>
        /// The constructor sets up the socket.
        /// </summary>
        /// <param name="adressFamily">AddressFamily</param>
        /// <param name="socketType">Typ of socket</param>
        /// <param name="protocolType">Type of protocol</param>
        public TPRSocket(AddressFamily adressFamily, SocketType socketType, ProtocolType protocolType)
        {
            _socket = new Socket(adressFamily, socketType, protocolType);
        }

        /// <summary>
        /// The constructor with a parameter is used by the TPRSocketServer.
        /// </summary>
        /// <param name="socket">Reference to the client socket.</param>
        public TPRSocket(Socket socket)
        {
            _socket = socket;
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Property for bytes sent.
        /// </summary>
        public int SentBytes
        {
            get { return _sentBytes; }
            set
            {
                // A value of Int32.MaxValue is ignored and the previous count is kept.
                if (value < Int32.MaxValue)
                {
                    _sentBytes = value;
                }
            }
        }

        /// <summary>
        /// Property for bytes received.
        /// </summary>
        public int ReceivedBytes
        {
            get { return _receivedBytes; }
            set
            {
                if (value < Int32.MaxValue)
                {
                    _receivedBytes = value;
                }
            }
        }

        /// <summary>
        /// Get or set the connection socket.
        /// </summary>
        public Socket Socket
        {
            get { return _socket; }
            set { _socket = value; }
        }


        /// <summary>
        /// Returns true if the socket is connected
        /// </summary>
        public bool Connected
        {
            get { return _socket.Connected; }
        }

        /// <summary>
        /// True for synchronous mode.
        /// </summary>
        public bool Blocking
        {
            get
            {
                return _socket.Blocking;
            }
            set
            {
                _socket.Blocking = value;
            }
        }

        /// <summary>
        /// Set socket timeout.
        /// </summary>
        public int ReceiveTimeout
        {
            get
            {
                return _socket.ReceiveTimeout;
            }
            set
            {
                _socket.ReceiveTimeout = value;
            }
        }

        /// <summary>
        /// Set receive buffer size for the socket.
        /// </summary>
        public int ReceiveBufferSize
        {
            get
            {
                return _socket.ReceiveBufferSize;
            }

            set
            {
                _socket.ReceiveBufferSize = value;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Just close the connection.
        /// </summary>
        public void Close()
        {
            _socket.Close();
        }

        /// <summary>
        /// Connect to the socket listener.
        /// </summary>
        /// <param name="endPoint">IPEndPoint (IPAddress and port)</param>
        public void Connect(IPEndPoint endPoint)
        {
            _socket.Connect(endPoint);
        }

        /// <summary>
        /// Request a socket send.
        /// </summary>
        /// <param name="buffer">Reference to the databuffer.</param>
        /// <param name="size">How many bytes in the buffer to send.</param>
        /// <param name="socketFlags">Socket flags, e.g. sockets.DontRoute etc.</param>
        public int Send(byte[] buffer, int size, SocketFlags socketFlags)
        {
            try
            {
                // Exceptions are swallowed and reported as 0 bytes sent, which callers treat as
                // failure.
                _currentSentBytes = _socket.Send(buffer, size, socketFlags);
                SentBytes = SentBytes + _currentSentBytes;
                return _currentSentBytes;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Request a socket send.
        /// </summary>
        /// <param name="buffer">Reference to the databuffer.</param>
        /// <param name="socketFlags">Socket flags.</param>
        public int Send(byte[] buffer, SocketFlags socketFlags)
        {
            try
            {
                _currentSentBytes = _socket.Send(buffer, socketFlags);
                SentBytes = SentBytes + _currentSentBytes;
                return _currentSentBytes;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public int Send(byte[] buffer)
        {
            try
            {
                _currentSentBytes = _socket.Send(buffer);
                SentBytes = SentBytes + _currentSentBytes;
                return _currentSentBytes;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Request for socket receive.
        /// </summary>
        /// <param name="buffer">Reference to the databuffer.</param>
        /// <param name="offset">Offset from the buffer begin.</param>
        /// <param name="size">How many bytes to receive.</param>
        /// <param name="socketFlags">SocketFlags e.g. sockets.ReceiveAll</param>
        public int Receive(byte[] buffer, int offset, int size, SocketFlags socketFlags)
        {
            int totalRead = 0;
            int bytesRead;
            SocketError pSocketError = SocketError.Success;

            try
            {
                // One socket read may return only part of the requested bytes, hence the loop.
                // With size 0 the loop never runs and 0 is returned, which callers read as
                // failure.
                while (totalRead < size)
                {
                    // This overload reports socket errors through pSocketError instead of
                    // throwing. An error, a timeout or a closed connection all return 0 and end
                    // the loop with whatever was read so far, so the result can be shorter than
                    // size.
                    _currentReceivedBytes = bytesRead = _socket.Receive(buffer, offset + totalRead, size - totalRead, socketFlags, out pSocketError);
                    if (bytesRead <= 0)
                    {
                        break;
                    }
                    totalRead = totalRead + _currentReceivedBytes;
                }
            }
            catch (Exception)
            {
                // An exception returns 0 and discards any count already read.
                return 0;
            }

            ReceivedBytes = ReceivedBytes + totalRead;

            if (totalRead == 0)
            {
                return 0;
            }
            else
            {
                return totalRead;
            }

        }

        /// <summary>
        /// Request for socket receive. calls Receive(byte[] buffer, int offset, int size, SocketFlags socketFlags)
        /// </summary>
        /// <param name="buffer">Reference to the databuffer.</param>
        /// <param name="size">How many bytes to receive.</param>
        /// <param name="socketFlags">SocketFlags e.g. sockets.ReceiveAll</param>
        public int Receive(byte[] buffer, int size, SocketFlags socketFlags)
        {
            // Always reads into the buffer from offset 0.
            _currentReceivedBytes = Receive(buffer, 0, size, socketFlags);
            return _currentReceivedBytes;
        }

        #endregion
    }
}
