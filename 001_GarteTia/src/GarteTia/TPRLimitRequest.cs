/*
 * Sends limit (alert) requests through the TPRRequest base. Each public method opens a Limit
 * request, serializes its arguments into DataOut, flushes them with WriteData and then reads the
 * server's answer. The load methods parse the reply blocks into a TPRAlertList through
 * FillLimitListWithServerResult. Add, Update and Delete end with a zero int and read back one
 * record or status value. LoadLimitFromDataIn and SendLimitToDataOut share one field layout, and
 * TPRPushRequest.ReadLimit reads the same one, so a change to any of them has to be made in all
 * three.
 */
using System;
using System.Net;
using System.Collections.Generic;

namespace GarteTia
{
	internal class TPRLimitRequest : TPRRequest
	{
        public TPRLimitRequest(int sessionId, IPEndPoint servEndPoint)
            : base (sessionId, servEndPoint)
		{
		}

        #region public interface

        /// <summary>
        /// Opens the LoadAll command without writing any argument, and replaces limitList with a
        /// fresh list before filling it from the reply.
        /// </summary>
        public bool LoadAll(
            ref TPRAlertList limitList)
		{
            OpenRequest(TPRRequests.Limit, (int)TPRLimitRequestCommands.LoadAll, false);
            limitList = new TPRAlertList();
            return FillLimitListWithServerResult(limitList);
        }

        /// <summary>
        /// Sends one compressed symbol number and collects the limits returned for it into a new
        /// list.
        /// </summary>
        public bool Load4Symbol(
            int symbolNo,
            ref TPRAlertList limitList)
        {
            OpenRequest(TPRRequests.Limit, (int)TPRLimitRequestCommands.Load4Symbol, false);
            DataOut.WriteInt32Compress(symbolNo);
            WriteData();
            limitList = new TPRAlertList();
            return FillLimitListWithServerResult(limitList);
        }

        /// <summary>
        /// Opens the Load4Symbol command once and sends the symbol numbers one by one, each flushed
        /// and answered before the next, all collecting into the same list. The return value comes
        /// from the last symbol's fill only; an empty symbolList returns false with an empty list.
        /// </summary>
        public bool Load4SymbolList(
            List<int> symbolList,
            ref TPRAlertList limitList)
        {
            bool bResult = false;
            OpenRequest(TPRRequests.Limit, (int)TPRLimitRequestCommands.Load4Symbol, false);
            limitList = new TPRAlertList();
            foreach (int symbolNo in symbolList)
            {
                DataOut.WriteInt32Compress(symbolNo);
                WriteData();
                bResult = FillLimitListWithServerResult(limitList);
            }
            return bResult;
        }

        /// <summary>
        /// A serialization failure returns false before anything is flushed. When a reply arrives,
        /// the record read back is written into the caller's limit object and overwrites the fields
        /// it sent.
        /// </summary>
        public bool Add(ref TPRAlert limit)
		{
            bool bResult = false;

            OpenRequest(TPRRequests.Limit, (int)TPRLimitRequestCommands.Add, false);
            if (!SendLimitToDataOut(limit))
                return bResult;
            WriteData();
            WriteInt32(0);
            if (ReadData())
                bResult = LoadLimitFromDataIn(ref limit);;
            return bResult;
		}

		/// <summary>
		/// Success means the server's int reply is 0; no record is parsed from the reply.
		/// </summary>
		public bool Update(TPRAlert limit)
		{
            OpenRequest(TPRRequests.Limit, (int)TPRLimitRequestCommands.Update, false);
            if (!SendLimitToDataOut(limit))
                return false;
            WriteData();
            WriteInt32(0);
            return (ReadInt32() == 0);
		}

		/// <summary>
		/// Deletes one limit by id; a reply of 0 means success.
		/// </summary>
		public bool Delete(int limitId)
		{
            OpenRequest(TPRRequests.Limit, (int)TPRLimitRequestCommands.Delete, false);
            DataOut.WriteInt32Compress(limitId);
            WriteData();
            WriteInt32(0);
            return (ReadInt32() == 0);
		}

        /// <summary>
        /// All ids go into one Delete request, each flushed separately, followed by a single
        /// trailing zero and one status reply for the whole batch; 0 means success.
        /// </summary>
        public bool Delete(
            List<int> limitList)
        {
            OpenRequest(TPRRequests.Limit, (int)TPRLimitRequestCommands.Delete, false);
            foreach (int limitId in limitList)
            {
                DataOut.WriteInt32Compress(limitId);
                WriteData();
            }
            WriteInt32(0);
            return (ReadInt32() == 0);
        }
        #endregion

        #region private methods

        /// <summary>
        /// Reads reply blocks until ReadData reports none left, and parses records while the
        /// current block still has data. Records whose symbol number is not positive are consumed
        /// but not added. An exception returns false and leaves the records already parsed in the
        /// list.
        /// </summary>
        private bool FillLimitListWithServerResult(
            List<TPRAlert> limitList)
        {
            try
            {
                while (ReadData())
                {
                    while (DataIn.DataAvailable())
                    {
                        TPRAlert limit = new TPRAlert();
                        if (LoadLimitFromDataIn(ref limit))
                            limitList.Add(limit);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

		/// <summary>
		/// Record layout: symbol number, then, only if it is positive, limit number, type, status,
		/// signed value and quote type, followed by a type-specific part and the user text. A
		/// non-positive symbol number ends the record after that one field and returns false.
		/// </summary>
		private bool LoadLimitFromDataIn(ref TPRAlert limit)
		{
            limit.SymbolNo = DataIn.ReadInt32Compress();

            if (limit.SymbolNo > 0)
            {
                limit.LimitNo = DataIn.ReadInt32Compress();
                limit.AlertType = (TPRAlertTypes)DataIn.ReadByte();
                limit.Status = (TPRAlertStatusTypes)DataIn.ReadByte();
                limit.Value = DataIn.ReadFloatSigned();
                limit.AlertQuoteType = (TPRAlertQuoteTypes)DataIn.ReadByte();

                // GuardingLine records carry start time and slope. Every other type carries max
                // difference, next value and next type, plus one byte and two ints that are read
                // and discarded to keep the stream aligned.
                if (limit.AlertType == TPRAlertTypes.GuardingLine)
                {
                    limit.StartTime = DataIn.ReadInt32Compress();
                    limit.Slope = DataIn.ReadFloatSigned();
                    limit.CustomItemData = DataIn.ReadInt32Compress();
                    limit.AlertAction = (TPRAlertActions)DataIn.ReadByte();
                }
                else
                {
                    limit.MaxDifference = DataIn.ReadFloat();
                    limit.CustomItemData = DataIn.ReadInt32Compress();
                    limit.AlertAction = (TPRAlertActions)DataIn.ReadByte();
                    limit.NextValue = DataIn.ReadFloat();
                    limit.NextType = (TPRAlertTypes)DataIn.ReadByte();
                    DataIn.ReadByte();
                    DataIn.ReadInt32Compress();
                    DataIn.ReadInt32Compress();
                }
                // The user text is capped at TPRConstant.MaxLimitUserText when read.
                limit.UserText = DataIn.ReadString(TPRConstant.MaxLimitUserText);
            }
            return limit.SymbolNo > 0;
        }

        /// <summary>
        /// Writes the same layout LoadLimitFromDataIn reads. Value, slope, max difference and next
        /// value are narrowed to float, so they travel with float precision. Returns false if any
        /// write throws, which can leave DataOut partly filled.
        /// </summary>
        private bool SendLimitToDataOut(
            TPRAlert limit)
        {
            try
            {
                DataOut.WriteInt32Compress(limit.SymbolNo);
                DataOut.WriteInt32Compress((int)limit.LimitNo);
                DataOut.WriteByte((byte)limit.AlertType);
                DataOut.WriteByte((byte)limit.Status);
                DataOut.WriteFloatSigned((float)limit.Value);
                DataOut.WriteByte((byte)limit.AlertQuoteType);

                if (limit.AlertType == TPRAlertTypes.GuardingLine)
                {
                    DataOut.WriteInt32Compress((int)limit.StartTime);
                    DataOut.WriteFloatSigned((float)limit.Slope);
                    DataOut.WriteInt32Compress(limit.CustomItemData);
                    DataOut.WriteByte((byte)limit.AlertAction);
                }
                else
                {
                    DataOut.WriteFloat((float)limit.MaxDifference);
                    DataOut.WriteInt32Compress(limit.CustomItemData);
                    DataOut.WriteByte((byte)limit.AlertAction);
                    DataOut.WriteFloat((float)limit.NextValue);
                    DataOut.WriteByte((byte)limit.NextType);
                    // Zero placeholders for the byte and two ints that the reader skips.
                    DataOut.WriteByte(0);
                    DataOut.WriteInt32Compress(0);
                    DataOut.WriteInt32Compress(0);
                }
                DataOut.WriteString(limit.UserText);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
    }
}
