/*
 * Serializes requests into a fixed 4096-byte buffer and decodes broker replies. TPRDataStream owns
 * the buffer, the write position and the Windows-1252 encoding. TPRDataOutputStream appends
 * big-endian integers and floats, zero-terminated strings and tagged variable-length integers
 * after a reserved length prefix, and WriteSize backfills that prefix last, so the order is Reset,
 * writes, then WriteSize. The header classes pack version, request number, command and user number
 * into small byte arrays. TPRListenRequest opens a request, writes its arguments through DataOut,
 * sends it with WriteData and reads an Int32 reply, while TPRBrokerRequest decodes one broker
 * record from DataIn into a TPRBrokerlist.
 */
using System.Text;
using System.Net;
using System;
using System.Net.Sockets;

namespace GarteTia
{
    /// <summary>
    /// Every Write method checks for room against dataStreamLen, writes at pBuffer + index and
    /// advances index past the bytes it wrote; on false nothing has been written.
    /// </summary>
    internal class TPRDataOutputStream : TPRDataStream
    {
        /// <summary>
        /// Counts the reserved prefix too, because Reset starts index at 4; after Reset and one
        /// WriteInt32 this returns 8.
        /// </summary>
        public int SendSize()
        {
            return index;
        }

        /// <summary>
        /// Measured against the bufferLength constant rather than dataStreamLen; the constructor
        /// sets both to 4096.
        /// </summary>
        public int BytesAvailable()
        {
            return bufferLength - SendSize();
        }

        public bool WriteByte(byte valueToWrite)
        {
            // With dataStreamLen 4096 the last accepted index is 4095.
            if (index > (dataStreamLen - 1)) { return false; }

            buffer[pBuffer + index++] = valueToWrite;
            return true;
        }

        /// <summary>
        /// Encodes true as one byte 0x01 and false as 0x00.
        /// </summary>
        public bool WriteBool(bool valueToWrite)
        {
            if (index > (dataStreamLen - 1)) { return false; }

            if (valueToWrite)
                buffer[pBuffer + index++] = 0x01;
            else
                buffer[pBuffer + index++] = 0x00;

            return true;
        }

        /// <summary>
        /// BitConverter returns host byte order; writing element 1 before element 0 puts the high
        /// byte first on little-endian hosts, so 0x1234 becomes 12 34.
        /// </summary>
        public bool WriteShort(short valueToWrite)
        {
            if (index > (dataStreamLen - 2)) { return false; }

            byte[] valueToWriteARY = BitConverter.GetBytes(valueToWrite);
            if (valueToWriteARY.Length != 2) { return false; }

            buffer[pBuffer + index++] = valueToWriteARY[1];
            buffer[pBuffer + index++] = valueToWriteARY[0];
            return true;
        }

        /// <summary>
        /// Null, empty and whitespace-only strings, such as "  ", are all sent as just the zero
        /// terminator.
        /// </summary>
        public bool WriteString(string stringToWrite)
        {
            if (string.IsNullOrWhiteSpace(stringToWrite)) { stringToWrite = string.Empty; }
            int length = stringToWrite.Length;
            // Needs room for the characters plus the terminator. With dataStreamLen 4096 and
            // "abc", index must be below 4092, and it then advances by 4.
            if (index < (dataStreamLen - length - 1))
            {
                // Code page 1252 encodes each character as one byte, so the loop can copy
                // stringToWrite.Length bytes.
                byte[] tempARY = encoding.GetBytes(stringToWrite);
                for (int i = 0; i < length; i++)
                {
                    buffer[pBuffer + index + i] = tempARY[i];
                }
                index += length;
                buffer[pBuffer + index] = 0;
                index++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Most significant byte first: 0x01020304 is written as 01 02 03 04.
        /// </summary>
        public bool WriteInt32(int valueToWrite)
        {
            if (index > (dataStreamLen - 4)) { return false; }

            byte[] valueToWriteARY = BitConverter.GetBytes(valueToWrite);
            if (valueToWriteARY.Length != 4) { return false; }

            buffer[pBuffer + index++] = valueToWriteARY[3];
            buffer[pBuffer + index++] = valueToWriteARY[2];
            buffer[pBuffer + index++] = valueToWriteARY[1];
            buffer[pBuffer + index++] = valueToWriteARY[0];
            return true;
        }

        /// <summary>
        /// Same big-endian layout as WriteInt32, applied to the unsigned bit pattern.
        /// </summary>
        public bool WriteUInt32(uint valueToWrite)
        {
            if (index > (dataStreamLen - 4)) { return false; }

            byte[] valueToWriteARY = BitConverter.GetBytes(valueToWrite);
            if (valueToWriteARY.Length != 4) { return false; }

            buffer[pBuffer + index++] = valueToWriteARY[3];
            buffer[pBuffer + index++] = valueToWriteARY[2];
            buffer[pBuffer + index++] = valueToWriteARY[1];
            buffer[pBuffer + index++] = valueToWriteARY[0];
            return true;
        }

        /// <summary>
        /// Writes eight bytes, most significant first, so 1 becomes seven zero bytes followed by
        /// 01.
        /// </summary>
        public bool WriteInt64(long valueToWrite)
        {
            if (index > (dataStreamLen - 8)) { return false; }

            byte[] valueToWriteARY = BitConverter.GetBytes(valueToWrite);
            if (valueToWriteARY.Length != 8) { return false; }

            buffer[pBuffer + index++] = valueToWriteARY[7];
            buffer[pBuffer + index++] = valueToWriteARY[6];
            buffer[pBuffer + index++] = valueToWriteARY[5];
            buffer[pBuffer + index++] = valueToWriteARY[4];
            buffer[pBuffer + index++] = valueToWriteARY[3];
            buffer[pBuffer + index++] = valueToWriteARY[2];
            buffer[pBuffer + index++] = valueToWriteARY[1];
            buffer[pBuffer + index++] = valueToWriteARY[0];
            return true;
        }

        /// <summary>
        /// Same eight-byte big-endian layout as WriteInt64.
        /// </summary>
        public bool WriteUInt64(UInt64 valueToWrite)
        {
            if (index > (dataStreamLen - 8)) { return false; }

            byte[] valueToWriteARY = BitConverter.GetBytes(valueToWrite);
            if (valueToWriteARY.Length != 8) { return false; }

            buffer[pBuffer + index++] = valueToWriteARY[7];
            buffer[pBuffer + index++] = valueToWriteARY[6];
            buffer[pBuffer + index++] = valueToWriteARY[5];
            buffer[pBuffer + index++] = valueToWriteARY[4];
            buffer[pBuffer + index++] = valueToWriteARY[3];
            buffer[pBuffer + index++] = valueToWriteARY[2];
            buffer[pBuffer + index++] = valueToWriteARY[1];
            buffer[pBuffer + index++] = valueToWriteARY[0];
            return true;
        }

        /// <summary>
        /// Copies as many bytes from data[offsetData..] as still fit and reports the count in
        /// bytesOut, so a caller can resume at offsetData + bytesOut. With 100 bytes free and a
        /// 250-byte array at offset 0, it copies 100. When the buffer is already full it returns
        /// false and leaves bytesOut unchanged.
        /// </summary>
        public bool WriteBlobData(byte[] data, int offsetData, ref int bytesOut)
        {
            int length = (dataStreamLen - index);
            if (length > 0)
            {
                if (length > (data.GetLength(0) - offsetData))
                    length = (data.GetLength(0) - offsetData);

                System.Buffer.BlockCopy(data, offsetData, buffer, pBuffer + index, length);
                index += length;
                bytesOut = length;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the IEEE 754 single-precision bits, most significant byte first.
        /// </summary>
        public bool WriteFloat(float valueToWrite)
        {
            if (index > (dataStreamLen - 4)) { return false; }

            byte[] valueToWriteARY = BitConverter.GetBytes(valueToWrite);
            if (valueToWriteARY.Length != 4) { return false; }

            buffer[pBuffer + index++] = valueToWriteARY[3];
            buffer[pBuffer + index++] = valueToWriteARY[2];
            buffer[pBuffer + index++] = valueToWriteARY[1];
            buffer[pBuffer + index++] = valueToWriteARY[0];
            return true;
        }

        /// <summary>
        /// Any value at or below zero is sent as a single 0x80 byte instead of four. NaN fails the
        /// comparison, so it is written as a full float.
        /// </summary>
        public bool WriteFloatSigned(float valueToWrite)
        {
            if (index > (dataStreamLen - 4)) { return false; }

            if (valueToWrite <= 0.0)
            {
                buffer[pBuffer + index++] = 0x80;
                return true;
            }

            byte[] valueToWriteARY = BitConverter.GetBytes(valueToWrite);
            if (valueToWriteARY.Length != 4) { return false; }

            buffer[pBuffer + index++] = valueToWriteARY[3];
            buffer[pBuffer + index++] = valueToWriteARY[2];
            buffer[pBuffer + index++] = valueToWriteARY[1];
            buffer[pBuffer + index++] = valueToWriteARY[0];
            return true;
        }

        /// <summary>
        /// The top two bits of the first byte give the length: 00 is one byte (below 0x40), 01 is
        /// two (below 0x4000), 10 is three (below 0x400000) and 11 is four. For example, 300
        /// (0x012C) becomes 0x41 0x2C. Negative values are rejected.
        /// </summary>
        public bool WriteInt32Compress(int valueToWrite)
        {
            // Four bytes of room are required even when the shorter forms are used.
            if (valueToWrite < 0 || index > (dataStreamLen - 4)) { return false; }

            byte[] valueToWriteARY = BitConverter.GetBytes(valueToWrite);
            if (valueToWriteARY.Length != 4) { return false; }

            if (valueToWrite < 0x40)
            {
                buffer[pBuffer + index++] = valueToWriteARY[0];
            }
            else if (valueToWrite < 0x4000)
            {
                buffer[pBuffer + index++] = (byte)(valueToWriteARY[1] | 0x40);
                buffer[pBuffer + index++] = valueToWriteARY[0];
            }
            else if (valueToWrite < 0x400000)
            {
                buffer[pBuffer + index++] = (byte)(valueToWriteARY[2] | 0x80);
                buffer[pBuffer + index++] = valueToWriteARY[1];
                buffer[pBuffer + index++] = valueToWriteARY[0];
            }
            else
            {
                buffer[pBuffer + index++] = (byte)(valueToWriteARY[3] | 0xC0);
                buffer[pBuffer + index++] = valueToWriteARY[2];
                buffer[pBuffer + index++] = valueToWriteARY[1];
                buffer[pBuffer + index++] = valueToWriteARY[0];
            }

            return true;
        }

        /// <summary>
        /// Uses the same two-bit length tag as WriteInt32Compress, but bit 0x20 of the first byte
        /// carries the sign, and the magnitude follows with one bit fewer per form. For example, -5
        /// becomes 0x25 and -300 becomes 0x61 0x2C.
        /// </summary>
        public bool WriteInt32CompressSigned(int valueToWrite)
        {
            if (index > (dataStreamLen - 4)) { return false; }

            byte tempHigh = 0;

            if (valueToWrite < 0)
            {
                tempHigh = 0x20;
                // The magnitude, not the two's-complement value, is what gets encoded.
                valueToWrite = -valueToWrite;
            }

            byte[] valueToWriteARY = BitConverter.GetBytes(valueToWrite);
            if (valueToWriteARY.Length != 4)
            {
                return false;
            }

            if (valueToWrite < 0x20)
            {
                buffer[pBuffer + index++] = (byte)(valueToWriteARY[0] | tempHigh);
            }
            else if (valueToWrite < 0x2000)
            {
                buffer[pBuffer + index++] = (byte)(valueToWriteARY[1] | 0x40 | tempHigh);
                buffer[pBuffer + index++] = valueToWriteARY[0];
            }
            else if (valueToWrite < 0x200000)
            {
                buffer[pBuffer + index++] = (byte)(valueToWriteARY[2] | 0x80 | tempHigh);
                buffer[pBuffer + index++] = valueToWriteARY[1];
                buffer[pBuffer + index++] = valueToWriteARY[0];
            }
            else
            {
                buffer[pBuffer + index++] = (byte)(valueToWriteARY[3] | 0xC0 | tempHigh);
                buffer[pBuffer + index++] = valueToWriteARY[2];
                buffer[pBuffer + index++] = valueToWriteARY[1];
                buffer[pBuffer + index++] = valueToWriteARY[0];
            }

            return true;
        }

        /// <summary>
        /// Backfills the first four bytes at pBuffer with the payload length, index - 4,
        /// big-endian, so it must run after all writes. After Reset and one WriteInt32, index is 8
        /// and the prefix is 00 00 00 04. It returns false when nothing follows the prefix. It
        /// assumes the 4-byte prefix laid out by Reset.
        /// </summary>
        public bool WriteSize()
        {
            if (index > dataStreamLen) { return false; }

            int length = index - 4;
            if (length > 0)
            {
                byte[] valueToWriteARY = BitConverter.GetBytes(length);
                buffer[pBuffer] = valueToWriteARY[3];
                buffer[pBuffer + 1] = valueToWriteARY[2];
                buffer[pBuffer + 2] = valueToWriteARY[1];
                buffer[pBuffer + 3] = valueToWriteARY[0];
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Exception type that carries only a message.
    /// </summary>
    internal class TPRIOException : Exception
    {
        public TPRIOException(string message) : base(message) { }
    }

    /// <summary>
    /// Shared state for the stream classes. index is the write offset relative to pBuffer,
    /// dataStreamLen is the usable limit and encoding converts strings.
    /// </summary>
    internal class TPRDataStream
    {
        protected const int bufferLength = 4096;
        protected byte[] buffer;
        protected int dataStreamLen;
        protected Encoding encoding;
        protected int index;
        protected bool nibble;
        protected bool nibbleAlign;
        protected int pBuffer;

        public TPRDataStream()
        {
            // On .NET Core and later, code page 1252 is only available after
            // CodePagesEncodingProvider has been registered.
            encoding = Encoding.GetEncoding(1252);
            buffer = new byte[bufferLength];
            Array.Clear(buffer, 0, buffer.Length);
            dataStreamLen = bufferLength;
            Reset();
        }

        public int Index
        {
            get { return index; }
        }

        public byte[] Buffer
        {
            get { return buffer; }
        }

        /// <summary>
        /// Reserves four bytes at the start for the length that WriteSize fills in. It also clears
        /// the whole buffer, so no bytes from an earlier message remain.
        /// </summary>
        public void Reset()
        {
            index = 4;
            nibble = false;
            nibbleAlign = false;
            pBuffer = 0;
            Array.Clear(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Same as Reset but reserves only a two-byte prefix.
        /// </summary>
        public void ResetShort()
        {
            index = 2;
            nibble = false;
            nibbleAlign = false;
            pBuffer = 0;
            Array.Clear(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Reverses the array in place for lengths 4 and 2 only; any other length leaves it
        /// untouched.
        /// </summary>
        public static void Swap(ref byte[] valueToSwap, int Length)
        {
            if (Length == 4)
            {
                byte temp = valueToSwap[0];
                valueToSwap[0] = valueToSwap[3];
                valueToSwap[3] = temp;
                temp = valueToSwap[1];
                valueToSwap[1] = valueToSwap[2];
                valueToSwap[2] = temp;
            }
            else if (Length == 2)
            {
                byte temp = valueToSwap[0];
                valueToSwap[0] = valueToSwap[1];
                valueToSwap[1] = temp;
            }
        }

        /// <summary>
        /// Reverses the two bytes of the value, so 0x1234 becomes 0x3412. ByteArray is replaced by
        /// a new array holding the reversed bytes.
        /// </summary>
        public static void Swap(ref short valueToSwap, ref byte[] ByteArray)
        {
            ByteArray = BitConverter.GetBytes(valueToSwap);
            byte temp = ByteArray[0];
            ByteArray[0] = ByteArray[1];
            ByteArray[1] = temp;
            valueToSwap = BitConverter.ToInt16(ByteArray, 0);
        }

        /// <summary>
        /// Reverses all four bytes of the value, so 1 becomes 0x01000000. The reversed bytes are
        /// left in ByteArray.
        /// </summary>
        public static void Swap(ref int valueToSwap, ref byte[] ByteArray)
        {
            ByteArray = BitConverter.GetBytes(valueToSwap);
            byte temp = ByteArray[0];
            ByteArray[0] = ByteArray[3];
            ByteArray[3] = temp;
            temp = ByteArray[2];
            ByteArray[2] = ByteArray[1];
            ByteArray[1] = temp;
            valueToSwap = BitConverter.ToInt32(ByteArray, 0);
        }
    }

    /// <summary>
    /// Each method returns -1 without sending anything while SessionId is 0. Otherwise it returns
    /// the Int32 read back after WriteData.
    /// </summary>
    internal class TPRListenRequest : TPRRequest
    {
        public TPRListenRequest(int sessionId, IPEndPoint servEndPoint)
            :
            base(sessionId, servEndPoint)
        { }

        public int AddList(string name, int CatalogID)
        {
            int returnVal = -1;

            if (SessionId == 0) { return -1; }

            // The field order written after OpenRequest is the message layout; reordering changes
            // what the receiver reads.
            OpenRequest(TPRRequests.WatchListen, (byte)TPRListenRequestCommands.AddList, false);
            DataOut.WriteString(name);
            // The catalog ID goes out as a fixed four-byte value, while list IDs below use the
            // compressed form.
            DataOut.WriteInt32(CatalogID);

            WriteData();
            returnVal = ReadInt32();
            return returnVal;
        }

        public int RenameList(int ListID, string name)
        {
            int returnVal = -1;

            if (SessionId == 0) { return -1; }

            OpenRequest(TPRRequests.WatchListen, (byte)TPRListenRequestCommands.RenameList, false);
            // Must be non-negative, because WriteInt32Compress rejects negative values and writes
            // nothing.
            DataOut.WriteInt32Compress(ListID);
            DataOut.WriteString(name);

            WriteData();
            returnVal = ReadInt32();
            return returnVal;
        }

        public int DeleteList(int ListID)
        {
            int returnVal = -1;

            if (SessionId == 0) { return -1; }
            OpenRequest(TPRRequests.WatchListen, (byte)TPRListenRequestCommands.DeleteList, false);
            // Only the compressed list ID follows the command.
            DataOut.WriteInt32Compress(ListID);

            WriteData();
            returnVal = ReadInt32();
            return returnVal;
        }
    }

    /// <summary>
    /// Two-byte header holding the request number and the command.
    /// </summary>
    internal class TPRUpdateRequestHeader
    {
        private byte _requestNr;
        private byte _cmd;
        private readonly byte[] _buffer;
        public byte[] Buffer
        {
            // Every read refreshes bytes 0 and 1 from the fields, so values assigned through the
            // setter are overwritten by the next get.
            get
            {
                _buffer[0] = _requestNr;
                _buffer[1] = _cmd;

                return _buffer;
            }
            // Array.CopyTo throws if value is longer than two bytes.
            set { value.CopyTo(_buffer, 0); }
        }

        public TPRUpdateRequestHeader()
        {
            _requestNr = _cmd = 0;
            _buffer = new byte[2];
            Array.Clear(_buffer, 0, _buffer.Length);
        }

        public void Set(byte reqNr, byte cmd)
        {
            _requestNr = reqNr;
            _cmd = cmd;
        }
    }

    /// <summary>
    /// Eight-byte header laid out as version high, version low, request number, command and then
    /// the user number.
    /// </summary>
    internal class TPRRequestHeader
    {
        private byte _versionHigh;
        private byte _versionLow;
        private byte _requestNr;
        private byte _cmd;
        private int _userNr;
        private readonly byte[] _buffer;

        public byte[] Buffer
        {
            get
            {
                _buffer[0] = _versionHigh;
                _buffer[1] = _versionLow;
                _buffer[2] = _requestNr;
                _buffer[3] = _cmd;

                // The user number is copied in host byte order; call Swap first to send it most
                // significant byte first on little-endian hosts.
                byte[] iArray = BitConverter.GetBytes(_userNr);
                _buffer[4] = iArray[0];
                _buffer[5] = iArray[1];
                _buffer[6] = iArray[2];
                _buffer[7] = iArray[3];

                return _buffer;
            }
            set { value.CopyTo(_buffer, 0); }
        }

        public TPRRequestHeader()
        {
            _versionHigh = _versionLow = _requestNr = _cmd = 0;
            _userNr = 0;
            _buffer = new byte[8];
            Array.Clear(_buffer, 0, _buffer.Length);
        }

        /// <summary>
        /// sysVersion is shifted into the high nibble of the first byte: sysVersion 2 with verHigh
        /// 3 gives 0x23. A sysVersion of 16 or more makes Convert.ToByte throw OverflowException.
        /// </summary>
        public void Set(byte sysVersion, byte verHigh, byte verLow, byte reqNr, byte cmd, int usrNr)
        {
            _versionHigh = verHigh;
            _versionHigh |= Convert.ToByte((sysVersion << 4)); // version von 8 auf 4 bit reduziert
            _versionLow = verLow;
            _requestNr = reqNr;
            _cmd = cmd;
            _userNr = usrNr;
        }

        /// <summary>
        /// Reverses the byte order of the stored user number; calling it twice restores the
        /// original.
        /// </summary>
        public void Swap()
        {
            byte[] tempArray = BitConverter.GetBytes(_userNr);
            byte temp = tempArray[0];
            tempArray[0] = tempArray[3];
            tempArray[3] = temp;
            temp = tempArray[1];
            tempArray[1] = tempArray[2];
            tempArray[2] = temp;
            _userNr = BitConverter.ToInt32(tempArray, 0);
        }
    }

    /// <summary>
    /// Same as TPRRequestHeader without the request number and command. The getter fills bytes 0 to
    /// 5, and bytes 6 and 7 keep whatever they last held.
    /// </summary>
    internal class RealtimeRequestHeader
    {
        private byte _versionHigh;
        private byte _versionLow;
        private int _userNr;
        private readonly byte[] _buffer;

        public byte[] Buffer
        {
            get
            {
                _buffer[0] = _versionHigh;
                _buffer[1] = _versionLow;
                byte[] iArray = BitConverter.GetBytes(_userNr);
                _buffer[2] = iArray[0];
                _buffer[3] = iArray[1];
                _buffer[4] = iArray[2];
                _buffer[5] = iArray[3];

                return _buffer;
            }
            set { value.CopyTo(_buffer, 0); }
        }

        public RealtimeRequestHeader()
        {
            _versionHigh = _versionLow = 0;
            _userNr = 0;
            _buffer = new byte[8];
            Array.Clear(_buffer, 0, _buffer.Length);
        }

        public void Set(byte sysVersion, byte verHigh, byte verLow, int userNr)
        {
            _versionHigh = verHigh;
            // The high nibble holds sysVersion, with the same overflow rule as
            // TPRRequestHeader.Set.
            _versionHigh |= Convert.ToByte((sysVersion << 4)); // version von 8 auf 4 bit reduziert
            _versionLow = verLow;
            _userNr = userNr;
        }

        /// <summary>
        /// Converts the user number between host and reversed byte order; two calls cancel out.
        /// </summary>
        public void Swap()
        {
            byte[] tempArray = BitConverter.GetBytes(_userNr);
            byte temp = tempArray[0];
            tempArray[0] = tempArray[3];
            tempArray[3] = temp;
            temp = tempArray[1];
            tempArray[1] = tempArray[2];
            tempArray[2] = temp;
            _userNr = BitConverter.ToInt32(tempArray, 0);
        }
    }

    internal class RealtimeRequestPingHeader : RealtimeRequestHeader
    {
        /// <summary>
        /// The inherited Buffer getter does not write this value into the header bytes.
        /// </summary>
        public byte Ping { get; set; }
        public RealtimeRequestPingHeader()
        {
            Ping = 0;
        }
    }

    /// <summary>
    /// Reads broker order records from the reply stream.
    /// </summary>
    internal class TPRBrokerRequest : TPRRequest
    {
        private int m_iUserNr;
        public string LastError { get; private set; }

        public TPRBrokerRequest(int usernr, IPEndPoint servEndPoint)
            : base(usernr, servEndPoint) { m_iUserNr = usernr; }

        /// <summary>
        /// Returns false and leaves brokerLst unchanged when no input is pending. Otherwise it
        /// reads every field in wire order and returns true.
        /// </summary>
        private bool ReadData(ref TPRBrokerlist brokerLst)
        {
            if (DataIn.DataAvailable() == true)
            {
                int time = 0;
                double price = 0;
                long volume = 0;
                byte[] chartArray = new byte[TPRConstant.TPRPapertraderChartDataLength];

                brokerLst.SymbolNo = DataIn.ReadInt32Compress();

                // The instrument block is present only when SymbolNo is positive; the order fields
                // after it are always read.
                if (brokerLst.SymbolNo > 0)
                {
                    brokerLst.WPArt = DataIn.ReadShort();
                    brokerLst.BoerseNr = DataIn.ReadShort();
                    brokerLst.Symbol = DataIn.ReadString(TPRConstant.TPRPapertraderSymbolSize);
                    brokerLst.WKN = DataIn.ReadString(TPRConstant.WPKSize);
                    brokerLst.ISIN = DataIn.ReadString(TPRConstant.TPRPapertraderISINSize);
                    brokerLst.FullSymbol = DataIn.ReadString(TPRConstant.TPRPapertraderFullSymbolSize);
                    brokerLst.EDV = DataIn.ReadString(TPRConstant.EDVSize);
                    brokerLst.UPC = DataIn.ReadByte();
                    brokerLst.Name = DataIn.ReadString(TPRConstant.TPRPapertraderNameSize);
                    brokerLst.Waehrung = DataIn.ReadString(TPRConstant.WaehrungSize);
                    brokerLst.NKServer = DataIn.ReadByte();
                    // Kurse must hold at least TPRPapertraderChartDataLength elements.
                    DataIn.ReadChartData(ref chartArray);

                    for (int i = 0; i < TPRConstant.TPRPapertraderChartDataLength; i++)
                    {
                        brokerLst.Kurse[i] = chartArray[i];
                    }

                    // Resetting before each ReadTick keeps any value ReadTick does not assign at
                    // zero instead of carrying over from the previous tick.
                    time = 0;
                    price = 0;
                    volume = 0;
                    DataIn.ReadTick(ref time, ref price, ref volume);
                    brokerLst.BezahltZeit = time;
                    brokerLst.BezahltKurs = price;
                    brokerLst.BezahltVolume = volume;

                    // The second tick fills the Brief fields.
                    time = 0;
                    price = 0;
                    volume = 0;
                    DataIn.ReadTick(ref time, ref price, ref volume);
                    brokerLst.BriefZeit = time;
                    brokerLst.BriefKurs = price;
                    brokerLst.BriefVolume = volume;

                    // The third tick fills the Geld fields.
                    time = 0;
                    price = 0;
                    volume = 0;
                    DataIn.ReadTick(ref time, ref price, ref volume);
                    brokerLst.GeldZeit = time;
                    brokerLst.GeldKurs = price;
                    brokerLst.GeldVolume = volume;

                    brokerLst.Volume = DataIn.ReadInt32();
                    brokerLst.Open = DataIn.ReadFloat();
                    brokerLst.Low = DataIn.ReadFloat();
                    brokerLst.High = DataIn.ReadFloat();
                    brokerLst.Prev = DataIn.ReadFloat();
                    brokerLst.Handel = DataIn.ReadInt32Compress();
                    brokerLst.OpenInterest = DataIn.ReadInt32Compress();
                    brokerLst.Marktkapitalisierung = DataIn.ReadDouble();
                    brokerLst.EntryNr = DataIn.ReadInt32Compress();

                    brokerLst.StopStatus = DataIn.ReadByte();
                    brokerLst.Stop = DataIn.ReadFloat();

                    brokerLst.ZielStatus = DataIn.ReadByte();
                    brokerLst.Ziel = DataIn.ReadFloat();
                }

                // Order fields follow the optional instrument block, whose presence depends only
                // on SymbolNo.
                brokerLst.OrderID = DataIn.ReadInt32();
                brokerLst.dummy1 = DataIn.ReadInt32();
                brokerLst.dummy2 = DataIn.ReadInt32();
                brokerLst.dummy3 = DataIn.ReadInt32();

                brokerLst.OrdeSide = DataIn.ReadInt32();

                // Quantities and prices in this part are read as doubles, not as the floats used
                // for the instrument prices above.
                brokerLst.StueckExecuted = DataIn.ReadDouble();
                brokerLst.KursExecuted = DataIn.ReadDouble();
                brokerLst.StueckNominal = DataIn.ReadDouble();

                brokerLst.OrderType = DataIn.ReadInt32();
                brokerLst.OrderExpireType = DataIn.ReadInt32();
                brokerLst.LimitID = DataIn.ReadInt32();
                brokerLst.LimitKurs = DataIn.ReadDouble();
                brokerLst.StopKurs = DataIn.ReadDouble();
                brokerLst.CreationDate = DataIn.ReadInt32();
                brokerLst.ExecutionDate = DataIn.ReadInt32();
                brokerLst.ExpireDate = DataIn.ReadInt32();
                brokerLst.CancellationDate = DataIn.ReadInt32();
                brokerLst.Status = DataIn.ReadInt32();
                brokerLst.CreationTime = DataIn.ReadInt32();
                brokerLst.ExecutionTime = DataIn.ReadInt32();
                brokerLst.ExpireTime = DataIn.ReadInt32();
                brokerLst.CancellationTime = DataIn.ReadInt32();

                return true;
            }
            return false;
        }
    }
}
