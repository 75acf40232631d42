/*
 * Decodes values from a received byte buffer inherited from TPRDataStream, advancing the shared
 * index as each field is consumed. The first four bytes form a size header. ReadSize, ReadSizeNK
 * or ReadSizeNibbleNK pass it through Swap and write it back. ReceivedSize, DataAvailable,
 * RecvSize, ReadStringLen, ReadBlobData and ReadKursTickCompressed later read those bytes with
 * BitConverter and no swap of their own, so they depend on a size method having processed the
 * header first. Multi-byte fields are copied most significant byte first into the scratch array
 * TmpDataArray, which on a little-endian host hands BitConverter the big-endian value. Tick,
 * candle and volume readers build on the compact integer readers, and AddDelta turns integer
 * deltas into prices with a given number of decimals.
 */
using System;
using System.Text;
using System.Timers;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.IO;

namespace GarteTia
{
    class TPRDataInputStream : TPRDataStream
    {
        /// <summary>
        /// Scratch array reused by every read method. Each call overwrites it before BitConverter
        /// reads from it, so a decoded value must be taken out before the next read. Its 200 bytes
        /// cover the eight-byte readers and let ReadString decode terminated strings shorter than
        /// 200 bytes without allocating.
        /// </summary>
        private byte[] TmpDataArray = null;

        public TPRDataInputStream()
            : base()
        {
            TmpDataArray = new byte[200];
        }

        /// <summary>
        /// Reads the four header bytes at the very start of buffer in host byte order, without the
        /// pBuffer offset and without moving index. Callers here add 4 to the result to get the
        /// first position after the data.
        /// </summary>
        public int ReceivedSize
        {
            get
            {
                int i = 0;
                TmpDataArray[0] = buffer[i++];
                TmpDataArray[1] = buffer[i++];
                TmpDataArray[2] = buffer[i++];
                TmpDataArray[3] = buffer[i];
                return BitConverter.ToInt32(TmpDataArray, 0);
            }
        }

        /// <summary>
        /// Two-byte counterpart of ReceivedSize for headers handled by ReadSizeShort; only
        /// TmpDataArray[0] and [1] feed ToInt16.
        /// </summary>
        public int ReceivedSizeShort
        {
            get
            {
                int i = 0;
                TmpDataArray[0] = buffer[i++];
                TmpDataArray[1] = buffer[i];
                return BitConverter.ToInt16(TmpDataArray, 0);
            }
        }

        /// <summary>
        /// liest die 2 Bytes für die Sendegröße ein
        /// speziell für Lizenznachrichten
        /// </summary>
        /// <returns></returns>
        public bool ReadSizeShort(ref byte nArt)
        {
            // The high nibble of the first byte is split off into nArt and cleared in the buffer,
            // so only the remaining 12 bits of the two header bytes form the size. Example: header
            // bytes 0x31 0x20 give nArt 3 and leave 0x01 0x20 for Swap.
            nArt = (byte)(Buffer[0] >> 4);
            Buffer[0] = (byte) (Buffer[0] & 0x0F);
            Array.Copy(buffer, 0, TmpDataArray, 0, 2);
            Swap(ref TmpDataArray, 2);
            short nGroese = BitConverter.ToInt16(TmpDataArray, 0);

            // A non-positive size returns before the write-back, so the buffer then keeps the
            // masked but unswapped header; only a positive size is copied back for
            // ReceivedSizeShort and DataAvailableShort to read.
            if (nGroese <= 0)
                return false;

            Array.Copy(TmpDataArray, 0, buffer, 0, 2);
            return nGroese > 0 ? true : false;
        }

        /// <summary>
        /// liest die NachrichtenInfo im Resultbaustein aus
        /// </summary>
        /// <returns></returns>
        public int ReadResultInfo()
        {
            // Reads the first four bytes of buffer in host order, with no swap and without moving
            // index, so the result depends on whether a size method has already rewritten the
            // header.
            Array.Copy(buffer, 0, TmpDataArray, 0, 4);
            int retResult = BitConverter.ToInt32(TmpDataArray, 0);
            return retResult;

        }

        /// <summary>
        /// Ließt die Sendungsgröße ,dreht sie um, und kopiert den umgedrehten Wert in den Buffer zurück.
        /// Wird verwendet um einen Record informell an den AuskunftsProzess
        /// zu senden
        /// </summary>
        /// <returns></returns>
        public bool ReadSize()
        {
            // Only the first four bytes are touched and index is not moved. The rewrite happens
            // even when the size is not positive; the return value only reports whether the
            // rewritten header, read in host order, is above zero.
            int len = 4;
            Array.Copy(buffer, 0, TmpDataArray, 0, len);
            Swap(ref TmpDataArray, len);
            Array.Copy(TmpDataArray, 0, buffer, 0, len);
            return BitConverter.ToInt32(TmpDataArray, 0) > 0 ? true : false;
        }

        /// <summary>
        /// Ließt die Sendungsgröße ,dreht sie um, und kopiert den umgedrehten Wert in den Buffer zurück.
        /// Wird verwendet um einen Record informell an den AuskunftsProzess
        /// zu senden
        /// </summary>
        /// <returns></returns>
        public bool ReadSizeNK(ref int nk)
        {
            // nk is taken from the first header byte before Swap. Byte 3 of the swapped copy is
            // then cleared before the write-back, so the size later read by ReceivedSize or
            // DataAvailable comes from the other three bytes only.
            int len = 4;               
            Array.Copy(buffer, 0, TmpDataArray, 0, len);
            nk = TmpDataArray[0];
            Swap(ref TmpDataArray, len);
            TmpDataArray[3] = 0;
            Array.Copy(TmpDataArray, 0, buffer, 0, len);
            return BitConverter.ToInt32(TmpDataArray, 0) > 0 ? true : false;
        }

        /// <summary>
        /// Wird für die Nibblesenblock verwendet
        /// </summary>
        /// <param name="nk"></param>
        /// <returns></returns>
        public bool ReadSizeNibbleNK(ref int nk)
        {
            int len = 4;
            Array.Copy(buffer, 0, TmpDataArray, 0, len);
            nk = TmpDataArray[0];
            Swap(ref TmpDataArray, len);
            TmpDataArray[3] = 0;
            Array.Copy(TmpDataArray, 0, buffer, 0, len);
            int nLen = BitConverter.ToInt32(TmpDataArray, 0);

            // Same header handling as ReadSizeNK, plus the top bit of that first byte sets
            // nibbleAlign, which ReadKursTickCompressed uses to pull its end bound back by one
            // byte. nk is returned with that bit removed, so a first byte 0x83 yields nibbleAlign
            // true and nk 3.
            if ((nk & 0x80) != 0)
                this.nibbleAlign = true;
            else
                this.nibbleAlign = false;


            nk = nk & 0x7F;
            return nLen > 0 ? true : false;
        }

        /// <summary>
        /// läd die Kurse in den übergebenen Kursebuffer
        /// verwendet für Mini-Chart
        /// </summary>
        /// <param name="kurse"></param>
        public void ReadChartData(ref byte[] kurse)
        {
            // Each of WatchListByteLen4MiniChart / 2 bytes from index is split into its high
            // nibble and then its low nibble, so kurse needs at least twice that many entries. A
            // byte 0x3A becomes 3 and 10. index moves one byte per pair of values, and pBuffer is
            // not added.
            for (int i = 0; i < TPRConstant.WatchListByteLen4MiniChart / 2; ++i)
            {
                kurse[i * 2] = (byte)(buffer[index] >> 4);
                kurse[i * 2 + 1] = (byte)(buffer[index] & 0x0F);
                index++;
            }

        }

        /// <summary>
        /// Volumen wird aus dem Stream ausgelesen
        /// </summary>
        /// <returns></returns>
        public Int64 ReadVolume()
        {
            // The top bits of the first byte pick the width: 0 means one byte, 10 two, 110 three,
            // 111 four. The bit right after the prefix flags a factor of 100, and the remaining
            // bits hold the value, most significant byte first. Four bytes must remain even when
            // fewer are used.
            if (index > dataStreamLen - 4)
                throw new TPRIOException("readVolume");

            bool bVolume = false;
            byte bFirstByte = buffer[pBuffer + index];
            Int64 nResult = 0;
            TmpDataArray[0] = 0; TmpDataArray[1] = 0; TmpDataArray[2] = 0; TmpDataArray[3] = 0;
            // One byte: bit 0x40 is the factor flag and the low 6 bits are the value, so 0x45
            // returns 5 * 100 = 500.
            if ((bFirstByte & 0x80) == 0)
            {
                TmpDataArray[0] = buffer[pBuffer + index++];
                nResult = BitConverter.ToInt32(TmpDataArray, 0);
                bVolume = ((nResult & 0x40) == 0x40);
                nResult = nResult & 0x3F;
            }
            else if ((bFirstByte & 0x40) == 0)
            {
                // Two bytes: the flag is bit 0x2000 and the value has 13 bits. Values below 0x40
                // come back negated, so 0x80 0x10 gives -16. 0xA0 0x64 has the flag set and value
                // 100, giving 10000.
                TmpDataArray[1] = buffer[pBuffer + index++];
                TmpDataArray[0] = buffer[pBuffer + index++];
                nResult = BitConverter.ToInt32(TmpDataArray, 0);
                bVolume = ((nResult & 0x2000) == 0x2000);
                nResult = nResult & 0x1FFF;
                if (nResult < 0x40)
                    nResult = -nResult;
            }
            else if ((bFirstByte & 0x20) == 0)
            {
                // Three bytes: the flag is bit 0x100000 and the value has 20 bits. The zero bit
                // ending the 110 prefix sits at 0x200000 and is dropped by the mask.
                TmpDataArray[2] = buffer[pBuffer + index++];
                TmpDataArray[1] = buffer[pBuffer + index++];
                TmpDataArray[0] = buffer[pBuffer + index++];
                nResult = BitConverter.ToInt32(TmpDataArray, 0);
                bVolume = ((nResult & 0x100000) == 0x100000);
                nResult = nResult & 0x0FFFFF;
            }
            else
            {
                // Four bytes: the 111 prefix fills the top three bits, the flag is 0x10000000 and
                // the value is the low 28 bits.
                TmpDataArray[3] = buffer[pBuffer + index++];
                TmpDataArray[2] = buffer[pBuffer + index++];
                TmpDataArray[1] = buffer[pBuffer + index++];
                TmpDataArray[0] = buffer[pBuffer + index++];
                nResult = BitConverter.ToInt32(TmpDataArray, 0);
                bVolume = ((nResult & 0x10000000) == 0x10000000);
                nResult = nResult & 0x0FFFFFFF;
            }
            // The factor is applied after the sign change, so a flagged two-byte value below 0x40
            // becomes a negative multiple of 100.
            if (bVolume)
                nResult = nResult * 100;

            return nResult;

        }

        public bool ReadVolume(ref Int64 nVolume)
        {
            // Same decoding as ReadVolume() with the result placed in nVolume. Short data throws
            // rather than returning false, so true is the only return value. Because nVolume is
            // zeroed first, a throw leaves it at 0.
            nVolume = 0;
            if (index > dataStreamLen - 4)
                throw new TPRIOException("ReadVolume");

            bool bVolume = false;
            byte bFirstByte = buffer[pBuffer + index];
            Int64 nResult = 0;
            TmpDataArray[0] = 0;
            TmpDataArray[1] = 0;
            TmpDataArray[2] = 0;
            TmpDataArray[3] = 0;
            if ((bFirstByte & 0x80) == 0)
            {
                TmpDataArray[0] = buffer[pBuffer + index++];
                nResult = BitConverter.ToInt32(TmpDataArray, 0);
                bVolume = ((nResult & 0x40) == 0x40);
                nResult = nResult & 0x3F;
            }
            else if ((bFirstByte & 0x40) == 0)
            {
                TmpDataArray[1] = buffer[pBuffer + index++];
                TmpDataArray[0] = buffer[pBuffer + index++];
                nResult = BitConverter.ToInt32(TmpDataArray, 0);
                bVolume = ((nResult & 0x2000) == 0x2000);
                nResult = nResult & 0x1FFF;
                if (nResult < 0x40)
                    nResult = -nResult;
            }
            else if ((bFirstByte & 0x20) == 0)
            {
                TmpDataArray[2] = buffer[pBuffer + index++];
                TmpDataArray[1] = buffer[pBuffer + index++];
                TmpDataArray[0] = buffer[pBuffer + index++];
                nResult = BitConverter.ToInt32(TmpDataArray, 0);
                bVolume = ((nResult & 0x100000) == 0x100000);
                nResult = nResult & 0x0FFFFF;
            }
            else
            {
                TmpDataArray[3] = buffer[pBuffer + index++];
                TmpDataArray[2] = buffer[pBuffer + index++];
                TmpDataArray[1] = buffer[pBuffer + index++];
                TmpDataArray[0] = buffer[pBuffer + index++];
                nResult = BitConverter.ToInt32(TmpDataArray, 0);
                bVolume = ((nResult & 0x10000000) == 0x10000000);
                nResult = nResult & 0x0FFFFFFF;
            }
            if (bVolume)
                nResult = nResult * 100;

            nVolume = nResult;
            return true;
        }


        /// <summary>
        /// liestTick aus dem Stream
        /// </summary>
        /// <param name="CurrentDate"></param>
        /// <returns></returns>
        public TPRQuoteTick ReadTick(DateTime CurrentDate)
        {
            TPRQuoteTick quoteTick = new TPRQuoteTick();
            // Six bytes must remain before a record is read, although a full record can use up to
            // eleven: four for the volume, four for the price and three for the time.
            if (index > dataStreamLen - 6)
                throw new TPRIOException("ReadTick");

            Int64 tmpVolume = 0;
            int tmpTime = 0;
            double tmpClose = 0;

            // A lead byte of exactly 0x40 marks an empty record one byte long, yielding price 0,
            // volume 0 and midnight of CurrentDate. ReadVolume would decode that byte as a flagged
            // zero, but on this path it is never passed to ReadVolume.
            if (buffer[pBuffer + index] != 0x40)
            {
                tmpVolume = ReadVolume();
                TmpDataArray[0] = 0; // Zeit (Bereich 1 Byte, Max 4 Byte)
                TmpDataArray[1] = 0;
                TmpDataArray[2] = 0;
                TmpDataArray[3] = 0;
                bool wasExt = false;
                // The price is four big-endian float bytes. The top bit of the first byte is not
                // part of the price but an extension flag for the time field. Clearing it zeroes
                // the float's sign bit, so the price is never negative.
                TmpDataArray[3] = buffer[pBuffer + index++];
                if ((TmpDataArray[3] & 0x80) == 0x80)
                {
                    wasExt = true;
                    TmpDataArray[3] &= 0x7F;
                }
                TmpDataArray[2] = buffer[pBuffer + index++];
                TmpDataArray[1] = buffer[pBuffer + index++];
                TmpDataArray[0] = buffer[pBuffer + index++];
                tmpClose = BitConverter.ToSingle(TmpDataArray, 0);
                TmpDataArray[0] = 0; // Zeit (Bereich 1 Byte, Max 4 Byte)
                TmpDataArray[3] = 0;
                // Two time bytes follow. With the extension flag set and the top bit of the first
                // time byte set, that bit is cleared and a third byte completes a 23-bit value:
                // 0x81 0x51 0x80 gives 0x015180 = 86400. Otherwise the two bytes form a 16-bit
                // value, plus 65536 when the extension flag was set: 0x0E 0x10 gives 3600.
                TmpDataArray[2] = buffer[pBuffer + index++];
                TmpDataArray[1] = buffer[pBuffer + index++];
                if (wasExt && ((TmpDataArray[2] & 0x80) == 0x80))
                {
                    TmpDataArray[2] &= 0x7F;
                    TmpDataArray[0] = buffer[pBuffer + index++];
                }
                else
                {
                    TmpDataArray[0] = TmpDataArray[1];
                    TmpDataArray[1] = TmpDataArray[2];
                    TmpDataArray[2] = 0;
                    if (wasExt)
                        TmpDataArray[2] = 1;
                }
                tmpTime = BitConverter.ToInt32(TmpDataArray, 0);
            }
            else // leerer Datensatz, nur der Zeiger auf den Buffer zu schieben
            {
                index++;
            }
            quoteTick.Quote = tmpClose;
         
            // Values up to 86400 are taken as seconds after midnight of CurrentDate, so 86400
            // itself lands on the next midnight. Larger values are handed to
            // TPRLPDateTimeConverter.LPDate2DateTime instead.
            quoteTick.Time = tmpTime > 24 * 3600 ? 
                TPRLPDateTimeConverter.LPDate2DateTime(tmpTime) : CurrentDate.Date.AddSeconds(tmpTime);
            quoteTick.Volume = tmpVolume;
            return quoteTick;
        }

        /// <summary>
        /// Liest einen Tick
        /// </summary>
        /// <param name="Zeit"></param>
        /// <param name="nClose"></param>
        /// <param name="nVolume"></param>
        /// <returns></returns>
        public bool ReadTick(ref int Zeit, ref double nClose, ref Int64 nVolume)
        {
            // Uses the same encoding as ReadTick(DateTime): the 0x40 empty marker, a volume, the
            // flagged price and a two- or three-byte time. Short data returns false instead of
            // throwing, and Zeit stays the decoded integer with no date conversion.
            if (index > dataStreamLen - 6)
                return false;

            if (buffer[pBuffer + index] != 0x40)
            {
                ReadVolume(ref nVolume);
                Zeit = 0;
                bool wasExt = false;
                TmpDataArray[3] = buffer[pBuffer + index++];
                if ((TmpDataArray[3] & 0x80) == 0x80)
                {
                    wasExt = true;
                    TmpDataArray[3] &= 0x7F;
                }
                TmpDataArray[2] = buffer[pBuffer + index++];
                TmpDataArray[1] = buffer[pBuffer + index++];
                TmpDataArray[0] = buffer[pBuffer + index++];
                nClose = BitConverter.ToSingle(TmpDataArray, 0);
                TmpDataArray[0] = 0; // Zeit (Bereich 1 Byte, Max 4 Byte)
                TmpDataArray[3] = 0;
                TmpDataArray[2] = buffer[pBuffer + index++];
                TmpDataArray[1] = buffer[pBuffer + index++];
                if (wasExt && ((TmpDataArray[2] & 0x80) == 0x80))
                {
                    TmpDataArray[2] &= 0x7F;
                    TmpDataArray[0] = buffer[pBuffer + index++];
                }
                else
                {
                    TmpDataArray[0] = TmpDataArray[1];
                    TmpDataArray[1] = TmpDataArray[2];
                    TmpDataArray[2] = 0;
                    if (wasExt)
                        TmpDataArray[2] = 1;
                }
                Zeit = BitConverter.ToInt32(TmpDataArray, 0);
            }
            else // leerer Datensatz, nur der Zeiger auf den Buffer zu schieben
            {
                // An empty record still returns true, with time, price and volume all set to 0.
                index++;
                Zeit = 0;
                nClose = 0;
                nVolume = 0;
            }
            return true;
        }

        /// <summary>
        /// ließt RealtimeTick
        /// </summary>
        /// <param name="symbolNo"></param>
        /// <param name="zeit"></param>
        /// <param name="close"></param>
        /// <param name="volume"></param>
        /// <returns></returns>
        public bool ReadRealtimeTick(out int symbolNo, out int zeit, out double close, out Int64 volume)
        {
            close = 0;
            volume = 0;
            // The symbol is a sign-carrying compact integer. A positive value is followed by a
            // time field. Zero or a negative value is turned positive and means no time field
            // follows. Example: a symbol byte 0x25 decodes to -5, giving symbolNo 5 and zeit 0.
            symbolNo = ReadInt32Signed();
            if (symbolNo <= 0)
            {
                symbolNo = -symbolNo;
                zeit = 0;
            }
            else
            {
                zeit = ReadInt32Signed();
            }

            // This check comes only after the symbol and time are consumed, so a false return
            // leaves index past them.
            if (index > dataStreamLen - 4)
                return false;

            // The top bit of the first price byte is a no-volume flag. It is cleared in the
            // scratch copy used for the float, then tested on the unchanged byte in buffer at
            // index - 4. When that bit is clear, a ReadVolume field follows the price.
            TmpDataArray[3] = buffer[pBuffer + index++];
            TmpDataArray[3] &= 0x7F;
            TmpDataArray[2] = buffer[pBuffer + index++];
            TmpDataArray[1] = buffer[pBuffer + index++];
            TmpDataArray[0] = buffer[pBuffer + index++];
            close = BitConverter.ToSingle(TmpDataArray, 0);
            volume = 0;
            if ((buffer[pBuffer + index - 4] & 0x80) == 0)
                volume = ReadVolume();
         
            return true;
        }

        /// <summary>
        /// ließt RealtimeTick
        /// </summary>
        /// <param name="symbolId"></param>
        /// <param name="quoteTick"></param>
        /// <returns></returns>
        public bool _ReadRealtimeTick(out int symbolId, out TPRQuoteTick quoteTick)
        {
            quoteTick = new TPRQuoteTick();
            // Same wire layout as ReadRealtimeTick, returned as a TPRQuoteTick instead of separate
            // values.
            symbolId = ReadInt32Signed();         
            int iTime;
            if (symbolId <= 0)
            {
                symbolId = -symbolId;
                iTime = 0;
            }
            else
            {
                iTime = ReadInt32Signed();
            }

            if (index > dataStreamLen - 4)
                return false;
            double close = 0d;
            TmpDataArray[3] = buffer[pBuffer + index++];
            TmpDataArray[3] &= 0x7F;
            TmpDataArray[2] = buffer[pBuffer + index++];
            TmpDataArray[1] = buffer[pBuffer + index++];
            TmpDataArray[0] = buffer[pBuffer + index++];
            close = BitConverter.ToSingle(TmpDataArray, 0);
            Int64 volume = 0;
            if ((buffer[pBuffer + index - 4] & 0x80) == 0)
                volume = ReadVolume();
            quoteTick.Quote = close;
            quoteTick.Volume = volume;
            // Only a positive time is applied, added as seconds to whatever Time a new
            // TPRQuoteTick holds. A zero time, which comes from a non-positive symbol, leaves Time
            // at that starting value.
            if (iTime > 0)
                quoteTick.Time = (quoteTick.Time).AddSeconds(iTime);

            return true;
        }

        /// <summary>
        /// ließt RealtimeTick
        /// </summary>
        /// <param name="symbolNo"></param>
        /// <param name="zeit"></param>
        /// <param name="close"></param>
        /// <param name="volume"></param>
        /// <returns></returns>
        public bool ReadRealtimeTickWorkNode(out int symbolNo, out int zeit, out double close, out Int64 volume)
        {
            // Decodes the record as ReadRealtimeTick does, then consumes and discards one trailing
            // byte. ReadByte throws if that byte is missing.
            if (!ReadRealtimeTick(out symbolNo, out zeit, out close, out volume))
                return false;
            ReadByte();
            return true;
        }

        /// <summary>
        /// liest Werte vom Markttiefenrechner
        /// </summary>
        /// <param name="position"></param>
        /// <param name="symbolNo"></param>
        /// <param name="time"></param>
        /// <param name="tick"></param>
        /// <param name="volume"></param>
        /// <returns></returns>
        public bool ReadMarktTiefeTick(out int position, out int symbolNo, out int time, out double tick, out Int64 volume)
        {
            tick = 0;
            volume = 0;
            // Layout: one position byte, then the symbol and optional time as in ReadRealtimeTick,
            // then the price with its no-volume flag.
            position = ReadByte();
            symbolNo = ReadInt32Signed();
            if (symbolNo <= 0)
            {
                symbolNo = -symbolNo;
                time = 0;
            }
            else
            {
                time = ReadInt32Signed();
            }

            if (index > dataStreamLen - 4)
                return false;

            // When the flag bit is set, it is masked out of the float and volume stays 0.
            // Otherwise the four bytes are used as they are, since their top bit is already zero,
            // and a volume field follows.
            if ((this.Buffer[index] & 0x80) == 0x80)
            {
                TmpDataArray[3] = (byte)(this.Buffer[index++] & 0x7F);
                TmpDataArray[2] = this.Buffer[index++];
                TmpDataArray[1] = this.Buffer[index++];
                TmpDataArray[0] = this.Buffer[index++];
                tick = BitConverter.ToSingle(TmpDataArray, 0);
                volume = 0;
            }
            else
            {
                TmpDataArray[3] = this.Buffer[index++];
                TmpDataArray[2] = this.Buffer[index++];
                TmpDataArray[1] = this.Buffer[index++];
                TmpDataArray[0] = this.Buffer[index++];
                tick = BitConverter.ToSingle(TmpDataArray, 0);
                volume = ReadVolume();
            }
            return true;
        }

        /// <summary>
        /// liest Candle komprimiert
        /// </summary>
        /// <param name="zeit"></param>
        /// <param name="open"></param>
        /// <param name="high"></param>
        /// <param name="low"></param>
        /// <param name="close"></param>
        /// <param name="volume"></param>
        /// <param name="nk"></param>
        public bool ReadCandleCompressed(ref int zeit, ref double open, ref double high, ref double low, ref double close, ref Int64 volume, int nk)
        {
            // Returns false once index reaches the end given by the header at pBuffer, leaving
            // every ref value untouched.
            if (!DataAvailable())
                return false;

            // Fields arrive as a time delta, then signed deltas for close, open, low and high,
            // then an absolute four-byte volume. The ref values must hold the previous candle,
            // because each price is rebuilt by AddDelta in units of 10^-nk. With nk 2 and a
            // previous close of 12.34, a delta of -6 gives 12.28. Volume is replaced, not
            // accumulated.
            zeit = zeit + ReadInt32Compress();
            close = AddDelta(close, ReadInt32Signed(), nk);
            open = AddDelta(open, ReadInt32Signed(), nk);
            low = AddDelta(low, ReadInt32Signed(), nk);
            high = AddDelta(high, ReadInt32Signed(), nk);
            volume = ReadInt32();
            return true;
        }
        /// <summary>
        /// liest Kurse komprimiert ein
        /// </summary>
        /// <param name="time"></param>
        /// <param name="quote"></param>
        /// <param name="volume"></param>
        /// <param name="decimals"></param>
        public bool ReadKursTickCompressed(ref int time, ref double quote, ref Int64 volume, int decimals)
        {
            // startPosition is the exclusive end of the data: the header size plus the four header
            // bytes, one byte less when the next nibble is a low half and nibbleAlign is set.
            // Reaching it, or bufferLength, returns false without touching the outputs.
            int startPosition = ReceivedSize + 4;
            if (this.nibble && this.nibbleAlign)
                startPosition--;
            if (index >= startPosition)
                return false;
            if (index >= bufferLength)
                return false;

            // The record is read four bits at a time. nibble is kept between calls and says
            // whether the next four bits are the low half of Buffer[index]. Only consuming a low
            // half advances index, so a record may start and end in the middle of a byte.
            byte markierung = Buffer[index];

            // The first nibble is a marker: 0x08 means a time delta follows, 0x04 a price delta,
            // 0x02 a volume, and 0x01 multiplies that volume by 100. Example: with nibble false
            // and byte 0x84, the marker is 8 (time only), and the 4 in the low half starts the
            // time field.
            if (this.nibble)
            {
                markierung &= 0x0F;
                index++;
            }
            else
            {
                markierung >>= 4;
            }
            nibble = !nibble;
            // Each field begins with a length prefix in its first nibble. For time, a leading 0
            // bit means one nibble holding 3 bits, 10 means two nibbles holding 6 bits, and 11
            // means five nibbles holding 18 bits. The stored value is one less than the delta, so
            // time always moves forward by at least 1.
            if ((markierung & 0x08) == 0x08)
            {
                int delta = 0;
                byte lengthPrefix = Buffer[index];
                if (!nibble)
                    lengthPrefix >>= 4;
                else
                    lengthPrefix &= 0x0F;
                int mask = 0;
                bool wasNibble = false;
                TmpDataArray[0] = 0;
                TmpDataArray[1] = 0;
                TmpDataArray[2] = 0;
                TmpDataArray[3] = 0;
                // Single nibble: a low half is read by taking the whole byte and advancing; a high
                // half takes the byte in place and is shifted right by 4 later. Continuing 0x84:
                // prefix 4 is 0100, the 3-bit value is 4, and time grows by 5. One nibble flips
                // the byte position, hence the toggle.
                if ((lengthPrefix & 0x08) != 0x08)
                {
                    if (nibble)
                        TmpDataArray[0] = this.Buffer[index++];
                    else
                    {
                        TmpDataArray[0] = this.Buffer[index];
                        wasNibble = true;
                    }
                    mask = 0x07;
                    nibble = !nibble;
                }
                else if ((lengthPrefix & 0x04) != 0x04)
                {
                    // Two nibbles: from a low half, the field runs into the next byte's high half,
                    // which is read in place and shifted; from a high half, it is exactly one
                    // byte. An even nibble count keeps the position, so nibble is not toggled.
                    if (nibble)
                    {
                        TmpDataArray[1] = this.Buffer[index++];
                        TmpDataArray[0] = this.Buffer[index];
                        wasNibble = true;
                    }
                    else
                        TmpDataArray[0] = this.Buffer[index++];
                    mask = 0x3F;

                }
                else
                {
                    // Five nibbles: three bytes are read. From a low half, all three are consumed
                    // and the field ends on the low half of the third byte. From a high half, the
                    // third byte stays current and the shift drops its low half. An odd count
                    // flips the position.
                    if (nibble)
                    {
                        TmpDataArray[2] = this.Buffer[index++];
                        TmpDataArray[1] = this.Buffer[index++];
                        TmpDataArray[0] = this.Buffer[index++];
                    }
                    else
                    {
                        TmpDataArray[2] = this.Buffer[index++];
                        TmpDataArray[1] = this.Buffer[index++];
                        TmpDataArray[0] = this.Buffer[index];
                        wasNibble = true;
                    }
                    mask = 0x3FFFF;
                    nibble = !nibble;
                }

                // The shift drops the unread low half when the field ended on a high half. The
                // mask then strips the length prefix, and the +1 restores the offset used in the
                // encoding.
                delta = BitConverter.ToInt32(TmpDataArray, 0);
                if (wasNibble)
                    delta = delta >> 4;
                delta = delta & mask;
                delta++;
                time = time + delta;

            }

            // Price field: prefixes 0, 10, 110, 1110 and 1111 select 2, 3, 4, 6 or 8 nibbles. The
            // bit right after the prefix is the sign (mask) and the rest is the magnitude
            // (lengthm). The result is magnitude + 1, negated when the sign is set, so a present
            // price delta is never 0. Example: aligned byte 0x45 has prefix 0, the 0x40 sign set
            // and magnitude 5, giving -6.
            if ((markierung & 0x04) == 0x04)
            {
                int delta = 0;
                byte lengthPrefix = Buffer[index];
                if (!nibble)
                    lengthPrefix >>= 4;
                else
                    lengthPrefix &= 0x0F;
                int mask = 0;
                int lengthm = 0;
                int vorzeichenBit = 0;
                bool wasNibble = false;
                TmpDataArray[0] = 0;
                TmpDataArray[1] = 0;
                TmpDataArray[2] = 0;
                TmpDataArray[3] = 0;
                if ((lengthPrefix & 0x08) != 0x08)
                {
                    if (nibble)
                    {
                        TmpDataArray[1] = this.Buffer[index++];
                        TmpDataArray[0] = this.Buffer[index];
                        wasNibble = true;
                    }
                    else
                        TmpDataArray[0] = this.Buffer[index++];

                    lengthm = 0x03F;
                    mask = 0x40;


                }
                else if ((lengthPrefix & 0x04) != 0x04)
                {
                    if (nibble)
                    {
                        TmpDataArray[1] = this.Buffer[index++];
                        TmpDataArray[0] = this.Buffer[index++];
                    }
                    else
                    {
                        TmpDataArray[1] = this.Buffer[index++];
                        TmpDataArray[0] = this.Buffer[index];
                        wasNibble = true;
                    }
                    lengthm = 0x01FF;
                    mask = 0x0200;

                    nibble = !nibble;
                }

                else if ((lengthPrefix & 0x02) != 0x02)
                {
                    if (nibble)
                    {
                        TmpDataArray[2] = this.Buffer[index++];
                        TmpDataArray[1] = this.Buffer[index++];
                        TmpDataArray[0] = this.Buffer[index];
                        wasNibble = true;
                    }
                    else
                    {
                        TmpDataArray[1] = this.Buffer[index++];
                        TmpDataArray[0] = this.Buffer[index++];
                    }
                    lengthm = 0x0FFF;
                    mask = 0x1000;
                }

                else if ((lengthPrefix & 0x01) != 0x01)
                {
                    if (nibble)
                    {
                        TmpDataArray[3] = this.Buffer[index++];
                        TmpDataArray[2] = this.Buffer[index++];
                        TmpDataArray[1] = this.Buffer[index++];
                        TmpDataArray[0] = this.Buffer[index];
                        wasNibble = true;
                    }
                    else
                    {
                        TmpDataArray[2] = this.Buffer[index++];
                        TmpDataArray[1] = this.Buffer[index++];
                        TmpDataArray[0] = this.Buffer[index++];
                    }
                    lengthm = 0x0007FFFF;
                    mask = 0x00080000;
                }
                else
                {
                    // Eight nibbles from a low half: the byte holding the prefix is skipped and
                    // the next four bytes are read, the last in place. After the shift, the value
                    // holds the seven nibbles after the prefix, with the sign at bit 27, as in the
                    // aligned case where the prefix stays in the top four bits.
                    if (nibble)
                    {
                        index++;
                        TmpDataArray[3] = this.Buffer[index++];
                        TmpDataArray[2] = this.Buffer[index++];
                        TmpDataArray[1] = this.Buffer[index++];
                        TmpDataArray[0] = this.Buffer[index];
                        wasNibble = true;
                    }
                    else
                    {
                        TmpDataArray[3] = this.Buffer[index++];
                        TmpDataArray[2] = this.Buffer[index++];
                        TmpDataArray[1] = this.Buffer[index++];
                        TmpDataArray[0] = this.Buffer[index++];
                    }
                    lengthm = 0x07FFFFFF;
                    mask = 0x8000000;
                }

                // When the top copied byte has its high bit set, the right shift pulls in ones,
                // but the masks keep only the sign and magnitude bits, so the result is
                // unaffected.
                delta = BitConverter.ToInt32(TmpDataArray, 0);
                if (wasNibble)
                    delta = delta >> 4;
                vorzeichenBit = delta & mask;
                delta = delta & lengthm;
                delta++;
                if (vorzeichenBit != 0)
                    delta = -delta;

                // The price is rebuilt from the value passed in, in units of 10^-decimals.
                quote = AddDelta(quote, delta, decimals);
            }
            // Volume field: prefixes 0, 10, 110, 1110 and 1111 give 1, 2, 4, 6 or 8 nibbles
            // holding 3, 6, 13, 20 or 28 bits, read with the same nibble handling as time and
            // price. The result is value + 1, times 100 when marker bit 0x01 is set. With 0x02 and
            // 0x01 both set, a field nibble 0x2 decodes to (2 + 1) * 100 = 300.
            if ((markierung & 0x02) == 0x02)
            {
                int delta = 0;
                byte lengthPrefix = Buffer[index];
                if (!nibble)
                    lengthPrefix >>= 4;
                else
                    lengthPrefix &= 0x0F;
                int mask = 0;
                bool wasNibble = false;
                TmpDataArray[0] = 0;
                TmpDataArray[1] = 0;
                TmpDataArray[2] = 0;
                TmpDataArray[3] = 0;
                if ((lengthPrefix & 0x08) != 0x08)
                {
                    if (nibble)
                        TmpDataArray[0] = this.Buffer[index++];
                    else
                    {
                        TmpDataArray[0] = this.Buffer[index];
                        wasNibble = true;
                    }
                    mask = 0x07;
                    nibble = !nibble;
                }
                else if ((lengthPrefix & 0x04) != 0x04)
                {
                    if (nibble)
                    {
                        TmpDataArray[1] = this.Buffer[index++];
                        TmpDataArray[0] = this.Buffer[index];
                        wasNibble = true;
                    }
                    else
                        TmpDataArray[0] = this.Buffer[index++];
                    mask = 0x3F;

                }
                else if ((lengthPrefix & 0x02) != 0x02)
                {
                    if (nibble)
                    {
                        TmpDataArray[2] = this.Buffer[index++];
                        TmpDataArray[1] = this.Buffer[index++];
                        TmpDataArray[0] = this.Buffer[index];
                        wasNibble = true;
                    }
                    else
                    {
                        TmpDataArray[1] = this.Buffer[index++];
                        TmpDataArray[0] = this.Buffer[index++];
                    }
                    mask = 0x1FFF;
                }

                else if ((lengthPrefix & 0x01) != 0x01)
                {
                    if (nibble)
                    {
                        TmpDataArray[3] = this.Buffer[index++];
                        TmpDataArray[2] = this.Buffer[index++];
                        TmpDataArray[1] = this.Buffer[index++];
                        TmpDataArray[0] = this.Buffer[index];
                        wasNibble = true;
                    }
                    else
                    {
                        TmpDataArray[2] = this.Buffer[index++];
                        TmpDataArray[1] = this.Buffer[index++];
                        TmpDataArray[0] = this.Buffer[index++];
                    }
                    mask = 0x000FFFFF;
                }
                else
                {
                    if (nibble)
                    {
                        index++;
                        TmpDataArray[3] = this.Buffer[index++];
                        TmpDataArray[2] = this.Buffer[index++];
                        TmpDataArray[1] = this.Buffer[index++];
                        TmpDataArray[0] = this.Buffer[index];
                        wasNibble = true;
                    }
                    else
                    {
                        TmpDataArray[3] = this.Buffer[index++];
                        TmpDataArray[2] = this.Buffer[index++];
                        TmpDataArray[1] = this.Buffer[index++];
                        TmpDataArray[0] = this.Buffer[index++];
                    }
                    mask = 0x0FFFFFFF;
                }

                delta = BitConverter.ToInt32(TmpDataArray, 0);
                if (wasNibble)
                    delta = delta >> 4;
                delta = delta & mask;
                delta++;
                // Marker bit 0x01 scales only a volume present in this record. Without the 0x02
                // bit, the branch below clears volume unless 0x01 is set, in which case the value
                // passed in is kept. Time and quote likewise keep their passed-in values when
                // their bits are absent.
                if ((markierung & 0x01) == 0x01)
                {
                    delta *= 100;
                }
                volume = delta;
            }
            else if ((markierung & 0x01) != 0x01)
                volume = 0;

            return true;
        }



	    /// <summary>
	    /// Liest das nächste Byte aus
	    /// </summary>
	    /// <returns></returns>
	    public byte ReadByte()
	    {
		    // The fixed-width readers check the remaining length against dataStreamLen before
		    // reading and throw TPRIOException when too few bytes remain. ReadByte and the integer
		    // readers index buffer without pBuffer.
		    if (index > dataStreamLen - 1)
			    throw new TPRIOException("ReadByte");
		    return buffer[index++];
	    }

        /// <summary>
        /// liest das nächste Integer aus dem Buffer aus
        /// </summary>
        /// <returns>Integerwert</returns>
        public int ReadInt32()
        {
            // The first byte lands in the most significant position, so 00 00 01 02 reads as 258
            // on a little-endian host.
            if (index > dataStreamLen - 4)
                throw new TPRIOException("ReadInt32");
            TmpDataArray[3] = buffer[index++];
            TmpDataArray[2] = buffer[index++];
            TmpDataArray[1] = buffer[index++];
            TmpDataArray[0] = buffer[index++];
            return BitConverter.ToInt32(TmpDataArray, 0);
        }


        /// <summary>
        /// liest das nächste Long aus dem Buffer aus
        /// </summary>
        /// <returns>Longwert</returns>
        public Int64 ReadInt64()
        {
            // Eight bytes, most significant first, filling TmpDataArray[0] to [7]. ReadUInt64
            // reads the same bytes as an unsigned value.
            if (index > dataStreamLen - 8)
                throw new TPRIOException("ReadInt64");
            TmpDataArray[7] = buffer[index++];
            TmpDataArray[6] = buffer[index++];
            TmpDataArray[5] = buffer[index++];
            TmpDataArray[4] = buffer[index++];
            TmpDataArray[3] = buffer[index++];
            TmpDataArray[2] = buffer[index++];
            TmpDataArray[1] = buffer[index++];
            TmpDataArray[0] = buffer[index++];
            return BitConverter.ToInt64(TmpDataArray, 0);
        }

        /// <summary>
        /// liest das nächste Long aus dem Buffer aus
        /// </summary>
        /// <returns>Longwert</returns>
        public ulong ReadUInt64()
        {
            if (index > dataStreamLen - 8)
                throw new TPRIOException("ReadUInt64");
            TmpDataArray[7] = buffer[index++];
            TmpDataArray[6] = buffer[index++];
            TmpDataArray[5] = buffer[index++];
            TmpDataArray[4] = buffer[index++];
            TmpDataArray[3] = buffer[index++];
            TmpDataArray[2] = buffer[index++];
            TmpDataArray[1] = buffer[index++];
            TmpDataArray[0] = buffer[index++];
            return BitConverter.ToUInt64(TmpDataArray, 0);
        }

        /// <summary>
        /// liest das nächste Unsigned Integer aus
        /// </summary>
        /// <returns>uintwert</returns>
        public uint ReadUInt32()
        {
            // Same byte order as ReadInt32 but unsigned: FF FF FF FF gives 4294967295 rather than
            // -1.
            if (index > dataStreamLen - 4)
                throw new TPRIOException("ReadUInt32");
            TmpDataArray[3] = buffer[index++];
            TmpDataArray[2] = buffer[index++];
            TmpDataArray[1] = buffer[index++];
            TmpDataArray[0] = buffer[index++];
            return BitConverter.ToUInt32(TmpDataArray, 0);
        }

        /// <summary>
        /// liest das nächste Integer aus dem Buffer
        /// 2. 2te und 1ste Bit zeigen die 
        /// Länge an
        /// </summary>
        /// <returns></returns>
        public int ReadInt32Compress()
        {
            // The two top bits of the first byte give the number of bytes after it (0 to 3), and
            // its other six bits start the big-endian value. So 0x41 0x02 reads as 0x0102 = 258,
            // and 0x3F alone reads as 63. Four bytes must remain even for a one-byte value.
            if (index > dataStreamLen - 4)
                throw new TPRIOException("ReadInt32Compress");


            byte Len = (byte)((buffer[pBuffer + index] & 0xC0) >> 6);
            if (Len > 3)
                throw new TPRIOException("ReadInt32Compress LenError");
            TmpDataArray[1] = 0;
            TmpDataArray[2] = 0;
            TmpDataArray[3] = 0;
            // The length bits are cleared in the buffer itself, not in a copy, so decoding the
            // same position a second time would see a length of 0.
            buffer[pBuffer + index] &= 0x3F;
            if (Len == 0)
                TmpDataArray[0] = buffer[pBuffer + index++];
            else if (Len == 1)
            {
                TmpDataArray[1] = buffer[pBuffer + index++];
                TmpDataArray[0] = buffer[pBuffer + index++];
            }
            else if (Len == 2)
            {
                TmpDataArray[2] = buffer[pBuffer + index++];
                TmpDataArray[1] = buffer[pBuffer + index++];
                TmpDataArray[0] = buffer[pBuffer + index++];
            }
            else if (Len == 3)
            {
                TmpDataArray[3] = buffer[pBuffer + index++];
                TmpDataArray[2] = buffer[pBuffer + index++];
                TmpDataArray[1] = buffer[pBuffer + index++];
                TmpDataArray[0] = buffer[pBuffer + index++];
            }
            return BitConverter.ToInt32(TmpDataArray, 0);
        }

        /// <summary>
        /// liest das nächste Integer aus dem Buffer
        /// 2. 2te und 1ste Bit zeigen die 
        /// Länge an
        /// </summary>
        /// <returns></returns>
        public int ReadInt32Signed()
        {
            // Works like ReadInt32Compress, but bit 0x20 of the first byte is a sign flag, leaving
            // five value bits in that byte. 0x25 gives -5, 0x60 0x10 gives -16, 0x05 gives 5, and
            // 0x20 gives 0. The prefix bits are likewise cleared in the buffer.
            if (index > dataStreamLen - 4)
                throw new TPRIOException("ReadInt32Signed");

            byte Len = (byte)((buffer[pBuffer + index] & 0xC0) >> 6);
            if (Len > 3)
                throw new TPRIOException("ReadInt32Signed LenError");
            bool blNeg = ((buffer[pBuffer + index] & 0x20) == 0x20);
            TmpDataArray[3] = TmpDataArray[2] = TmpDataArray[1] = TmpDataArray[0] = 0;
            buffer[pBuffer + index] &= 0x1F;
            if (Len == 0)
                TmpDataArray[0] = buffer[pBuffer + index++];
            else if (Len == 1)
            {
                TmpDataArray[1] = buffer[pBuffer + index++];
                TmpDataArray[0] = buffer[pBuffer + index++];
            }
            else if (Len == 2)
            {
                TmpDataArray[2] = buffer[pBuffer + index++];
                TmpDataArray[1] = buffer[pBuffer + index++];
                TmpDataArray[0] = buffer[pBuffer + index++];
            }
            else if (Len == 3)
            {
                TmpDataArray[3] = buffer[pBuffer + index++];
                TmpDataArray[2] = buffer[pBuffer + index++];
                TmpDataArray[1] = buffer[pBuffer + index++];
                TmpDataArray[0] = buffer[pBuffer + index++];
            }
            int value = BitConverter.ToInt32(TmpDataArray, 0);
            if (blNeg)
                return -value;

            return value;
        }

        /// <summary>
        /// liest den nächste Short aus dem Buffer
        /// </summary>
        /// <returns>Shortwert</returns>
        public short ReadShort()
        {
            //string und short muss anders gelesen werden, weil
            //die Byteverteilung falsch herum ist --> ignorieren
            if (index > dataStreamLen - 2)
                throw new TPRIOException("ReadShort");
            // Big-endian 16-bit read at pBuffer + index: 0xFF 0xFE gives -2 here, while
            // ReadShortUnsigned gives 65534 for the same bytes.
            TmpDataArray[1] = buffer[pBuffer + index++];
            TmpDataArray[0] = buffer[pBuffer + index++];
            return BitConverter.ToInt16(TmpDataArray, 0);
        }

        /// <summary>
        /// liest den nächste Short aus dem Buffer
        /// </summary>
        /// <returns>Shortwert</returns>
        public ushort ReadShortUnsigned()
        {
            //string und short muss anders gelesen werden, weil
            //die Byteverteilung falsch herum ist --> ignorieren
            if (index > dataStreamLen - 2)
                throw new TPRIOException("ReadUnsignedShort");
            TmpDataArray[1] = buffer[pBuffer + index++];
            TmpDataArray[0] = buffer[pBuffer + index++];
            return BitConverter.ToUInt16(TmpDataArray, 0);
        }

        /// <summary>
        /// liest einen bool aus dem Stream
        /// </summary>
        /// <returns></returns>
        public bool ReadBool()
        {
            if (index > dataStreamLen - 1)
                throw new TPRIOException("ReadBool");
            // Only a byte equal to 1 counts as true; 0 and every other value are false, and the
            // byte is consumed either way.
            return (buffer[pBuffer + index++] == 1 ? true : false);
        }

        /// <summary>
        /// liest einen Float-Wert aus dem Buffer
        /// </summary>
        /// <returns>Floatwert</returns>
        public float ReadFloat()
        {
            if (index > dataStreamLen - 4)
                throw new TPRIOException("ReadFloat");

            // A lone 0x80 byte is a one-byte form of 0.0 and consumes a single byte; any other
            // first byte starts a big-endian four-byte float. Four bytes must remain even for the
            // short form.
            if (buffer[pBuffer + index] == 0x80)
            {
                index++;
                return 0.0f;
            }

            TmpDataArray[3] = buffer[pBuffer + index++];
            TmpDataArray[2] = buffer[pBuffer + index++];
            TmpDataArray[1] = buffer[pBuffer + index++];
            TmpDataArray[0] = buffer[pBuffer + index++];
            return BitConverter.ToSingle(TmpDataArray, 0);
        }

        /// <summary>
        /// liest einen Float-Wert aus dem Buffer
        /// </summary>
        /// <returns>Floatwert</returns>
        public float ReadFloatSigned()
        {
            if (index > dataStreamLen - 4)
                throw new TPRIOException("ReadFloatSigned");
            // There is no 0x80 short form here, so a first byte of 0x80, a float with its sign bit
            // set, is read as a full four bytes.
            TmpDataArray[3] = buffer[pBuffer + index++];
            TmpDataArray[2] = buffer[pBuffer + index++];
            TmpDataArray[1] = buffer[pBuffer + index++];
            TmpDataArray[0] = buffer[pBuffer + index++];
            return BitConverter.ToSingle(TmpDataArray, 0);

         }

        /// <summary>
        /// liest einen double-Wert aus dem Buffer
        /// </summary>
        /// <returns>doublewert</returns>
        public double ReadDouble()
        {
            if (index > dataStreamLen - 8)
                throw new TPRIOException("ReadDouble");
            // Uses the same 0x80 short form as ReadFloat, but eight bytes must remain before the
            // marker is even checked.
            if (buffer[pBuffer + index] == 0x80)
            {
                index++;
                return 0.0;
            }
            TmpDataArray[7] = buffer[pBuffer + index++];
            TmpDataArray[6] = buffer[pBuffer + index++];
            TmpDataArray[5] = buffer[pBuffer + index++];
            TmpDataArray[4] = buffer[pBuffer + index++];
            TmpDataArray[3] = buffer[pBuffer + index++];
            TmpDataArray[2] = buffer[pBuffer + index++];
            TmpDataArray[1] = buffer[pBuffer + index++];
            TmpDataArray[0] = buffer[pBuffer + index++];
            return BitConverter.ToDouble(TmpDataArray, 0);
        }

        /// <summary>
        /// liest einen String (bytesToRead) aus dem Buffer aus
        /// </summary>
        /// <param name="bytesToRead">Anzahl auszulesender Byte</param>
        /// <returns></returns>
        public string ReadString(int bytesToRead)
        {

            byte[] tbuffer;
            // A zero byte at index is an empty string; that byte is consumed and String.Empty
            // returned.
            if (buffer[index] != 0)
            {
                // Otherwise the string is zero-terminated. The terminator is searched within the
                // dataStreamLen - index bytes from pBuffer + index, and its absence throws. The
                // text before it must be shorter than bytesToRead, or the call throws. Example: A
                // B 0 with bytesToRead 10 returns "AB" and moves index by 3; with bytesToRead 2,
                // it throws.
                int Pos = Array.IndexOf(buffer, (byte)0x0, pBuffer + index, dataStreamLen - index);
                if (Pos > 0)
                {
                    int len = Pos - pBuffer - index;
                    if (len < bytesToRead)
                    {
                        // Strings shorter than the 200-byte scratch array are decoded from it
                        // without allocating; longer ones get their own array. The zero written
                        // after the copy lies outside the range GetString decodes.
                        if (len < TmpDataArray.GetLength(0))
                        {
                            Array.Copy(buffer, pBuffer + index, TmpDataArray, 0, len);
                            // index also moves past the terminator, so the next read starts after
                            // it.
                            index = index + len + 1;
                            TmpDataArray[len] = 0;

                            return encoding.GetString(TmpDataArray, 0, len);
                        }
                        else
                        {
                            tbuffer = new byte[len];
                            Array.Copy(buffer, pBuffer + index, tbuffer, 0, len);
                            index = index + len + 1;
                            return encoding.GetString(tbuffer);
                        }
                    }
                    throw new TPRIOException("readString(char) len");
                }
                throw new TPRIOException("readString(char) zeropos");
            }
            index++;
            return String.Empty;
        }

        /// <summary>
        /// liest einen String (bytesToRead) aus dem Buffer aus
        /// </summary>
        /// <param name="bytesToRead">Anzahl auszulesender Byte</param>
        /// <returns></returns>
        public string ReadStringLen(int bytesToRead)
        {
            // No terminator is used: the length is whatever remains up to ReceivedSize + 4, capped
            // at bytesToRead. With ReceivedSize 20 and index 14, ten bytes remain, so bytesToRead
            // 6 decodes six bytes and moves index by 6.
            int len = ReceivedSize - index + 4;
            if (len > 0)
            {
                if (bytesToRead < len)
                    len = bytesToRead;
                byte[] tbuffer = new byte[len + 1];

                Array.Copy(buffer, pBuffer + index, tbuffer, 0, len);
                index = index + len;
                tbuffer[len] = 0;

                return encoding.GetString(tbuffer, 0, len);
            }
            // Even with nothing left, index moves by one, beyond the data end.
            index++;
            return String.Empty;
        }

        /// <summary>
        /// liest BLOBdaten
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offsetData"></param>
        /// <param name="bytesRead"></param>
        /// <returns></returns>
        public bool ReadBlobData(byte[] data, int offsetData, ref int bytesRead)
        {
            // Copies every remaining byte up to ReceivedSize + 4 in one step into data at
            // offsetData, so data needs that much room after offsetData. bytesRead and index
            // report the count. With nothing left, it returns false and leaves both unchanged.
            int len = ReceivedSize - index + 4;
            if (len > 0)
            {
                Array.Copy(buffer, pBuffer + index, data, offsetData, len);
                index = index + len;
                bytesRead = len;
                return true;
            }
            return false;

        }

        /// <summary>
        /// Prüft, ob es noch Daten zum Lesen gibt
        /// Der laufende Zeiger wird mit der gesamten Länge verglichen
        /// ist länge zum Lesen vorhanden, ergibt die Methode true
        /// </summary>
        /// <returns></returns>
        public bool DataAvailable()
        {
            // Reads the header at pBuffer in host order. The result is true while index is below
            // header size + 4: with a size of 10, index values up to 13 are readable and index 14
            // returns false.
            TmpDataArray[0] = buffer[pBuffer];
            TmpDataArray[1] = buffer[pBuffer + 1];
            TmpDataArray[2] = buffer[pBuffer + 2];
            TmpDataArray[3] = buffer[pBuffer + 3];
            int len = BitConverter.ToInt32(TmpDataArray, 0);
            return !(index >= len + 4);
        }

        /// <summary>
        /// liefert die empfangene Größe aus den ersten 4 Bytes des Buffers
        /// </summary>
        /// <returns></returns>
        public int RecvSize()
        {
            // Same header read as DataAvailable, returned unchanged; unlike ReceivedSize, it
            // includes the pBuffer offset.
            TmpDataArray[0] = buffer[pBuffer];
            TmpDataArray[1] = buffer[pBuffer + 1];
            TmpDataArray[2] = buffer[pBuffer + 2];
            TmpDataArray[3] = buffer[pBuffer + 3];
            int len = BitConverter.ToInt32(TmpDataArray, 0);
            return len;
        }

        /// <summary>
        /// Prüft, ob es noch Daten zum Lesen gibt
        /// Der laufende Zeiger wird mit der gesamten Länge verglichen
        /// ist länge zum Lesen vorhanden, ergibt die Methode true
        /// </summary>
        /// <returns></returns>
        public bool DataAvailableShort()
        {
            // Two-byte header variant: index must stay below the short size + 2.
            TmpDataArray[0] = buffer[pBuffer];
            TmpDataArray[1] = buffer[pBuffer + 1];
            short len = BitConverter.ToInt16(TmpDataArray, 0);
            return !(index >= len + 2);
        }

        /// <summary>
        /// addiert den Wert nK und delta zu value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="delta"></param>
        /// <param name="nNK"></param>
        /// <returns></returns>
        private static double AddDelta(double value, int delta, int nNK)
        {
            // Turns value into an integer count of 10^-nNK units, adds delta and scales back. The
            // fraction is taken as a seven-digit int and rounded half up to nNK digits, which
            // absorbs binary floating-point error. Example: 12.34 may give 3399999, which rounds
            // to 34 units with nNK 2. So 12.34 with delta -6 becomes 1234 - 6 = 1228, returned as
            // 12.28.
            long ganz = (long)(value);
            int dez = (int)((value - (int)(value)) * 10000000);
            // teiler0 is 0 here because the fraction is below one, so only the rounding step can
            // add 1: 2.6 with delta 3 returns 2 + 1 + 3 = 6.
            if (nNK == 0)
            {
                int teiler0 = dez / 10000000;

                if ((dez - teiler0 * 10000000) >= 5000000)
                    teiler0++;
                ganz = ganz + teiler0 + delta;
                return ganz;
            }
            if (nNK == 1)
            {
                int teiler1 = dez / 1000000;
                if ((dez - teiler1 * 1000000) >= 500000)
                    teiler1++;
                ganz = ganz * 10 + teiler1 + delta;
                return ganz / 10.0;
            }


            if (nNK == 2)
            {
                int teiler2 = dez / 100000;
                if ((dez - teiler2 * 100000) >= 50000)
                    teiler2++;
                ganz = ganz * 100 + teiler2 + delta;
                return ganz / 100.0;
            }
            if (nNK == 3)
            {
                int teiler3 = dez / 10000;

                if ((dez - teiler3 * 10000) >= 5000)
                    teiler3++;
                ganz = ganz * 1000 + teiler3 + delta;
                return ganz / 1000.0;
            }
            if (nNK == 4)
            {
                int teiler4 = dez / 1000;


                if ((dez - teiler4 * 1000) >= 500)
                    teiler4++;
                ganz = ganz * 10000 + teiler4 + delta;
                return ganz / 10000.0;
            }
            if (nNK == 5)
            {
                int teiler5 = dez / 100;
                if ((dez - teiler5 * 100) >= 50)
                    teiler5++;
                ganz = ganz * 100000 + teiler5 + delta;

                return ganz / 100000.0;
            }
            // Six decimals is the finest precision handled. Any nNK outside 0 to 6 reaches the
            // else and returns value unchanged, dropping delta.
            if (nNK == 6)
            {
                int teiler6 = dez / 10;
                if ((dez - teiler6 * 10) >= 5)
                    teiler6++;
                ganz = ganz * 1000000 + teiler6 + delta;

                return ganz / 1000000.0;
            }
            else
                return value;
        }
    }
}
