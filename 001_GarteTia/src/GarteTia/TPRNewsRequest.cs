/*
 * Sends news requests through the TPRRequest base. The BeginLoadHeadlines overloads only send a
 * headline query; the caller then pulls headlines one at a time with GetNextHeadline until it
 * returns null. GetNewsBody sends a story request and reads the whole reply itself. Every sending
 * method does nothing and returns false while SessionId is 0.
 */
using System;
using System.Net;
using System.Collections.Generic;
namespace GarteTia
{
	internal class TPRNewsRequest : TPRRequest
	{
        public TPRNewsRequest(int sessionId, IPEndPoint servEndPoint)
            : base(sessionId, servEndPoint)
		{
		}

        /// <summary>
        /// Sends the date and time as two uncompressed int32 values after converting them with
        /// TPRLPDateTimeConverter.
        /// </summary>
        public bool BeginLoadHeadlines(DateTime dateTime)
		{
            bool bResult = false;
            if (SessionId == 0)
                bResult = false;
            else
            {
                OpenRequest(TPRRequests.News, (int)TPRNewsRequestCommands.LoadHeadlines, false);
                DataOut.WriteInt32(TPRLPDateTimeConverter.DateTime2LPDate(dateTime));
                DataOut.WriteInt32(TPRLPDateTimeConverter.DateTime2LPTime(dateTime));
                WriteData();
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// Writes -1 where the date overload writes the date, followed by the id truncated to int.
        /// </summary>
        public bool BeginLoadHeadlines(long lastNewsId)
        {
            bool bResult = false;
            if (SessionId == 0)
                bResult = false;
            else
            {
                OpenRequest(TPRRequests.News, (int)TPRNewsRequestCommands.LoadHeadlines, false);
                DataOut.WriteInt32(-1);
                DataOut.WriteInt32((int)lastNewsId);
                WriteData();
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// Sends the count first as its own flushed block, then the ids compressed. Whenever fewer
        /// than 4 bytes remain free in DataOut, the buffer is flushed before the next id is
        /// written. A final flush and a zero int close the request, and ids beyond int range are
        /// truncated.
        /// </summary>
        public bool BeginLoadHeadlines(
            List<long> arrNewsNr)
        {
            bool bResult = false;
            if (SessionId == 0)
                bResult = false;
            else
            {
                OpenRequest(TPRRequests.News, (int)TPRNewsRequestCommands.LoadHeadlinesByIdList, false);
                DataOut.WriteInt32(arrNewsNr.Count);
                WriteData();
                foreach (long newsNr in arrNewsNr)
                {
                    int news = (int)newsNr;
                    DataOut.WriteInt32Compress(news);
                    if (DataOut.BytesAvailable() < 4)
                        WriteData();
                }
                WriteData();
                WriteInt32(0);
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// Reads a new block only when the current one is used up. Returns null when no data
        /// remains or a record fails to parse. Symbols arrive here as a count followed by that many
        /// strings.
        /// </summary>
        public TPRNews GetNextHeadline()
        {
            TPRNews news = null;

            if (!DataIn.DataAvailable())
                ReadData();
            if (DataIn.DataAvailable())
            {
                try
                {
                    news = new TPRNews();
                    long lpDate = DataIn.ReadInt32Compress();
                    long lpTime = DataIn.ReadInt32Compress();
                    news.Time = TPRLPDateTimeConverter.LPDateAndTime2DateTime(lpDate, lpTime);
                    news.Id = DataIn.ReadInt32Compress();
                    news.Subscriptions = new List<long>();
                    BitFieldConverter.FillListFromBitNumbers(news.Subscriptions, DataIn.ReadUInt64(), 0);
                    int len = DataIn.ReadInt32Compress();
                    news.Symbols = new List<string>(len);
                    for (int i = 0; i < len; i++)
                    {
                        string strSymbol = DataIn.ReadString(TPRConstant.SymbolSize);
                        news.Symbols.Add(strSymbol);
                    }
                    news.Headline = DataIn.ReadString(TPRConstant.NewsHeadlineSize);
                    news.Categories = new List<long>();
                    BitFieldConverter.FillListFromBitNumbers(news.Categories, DataIn.ReadUInt64(), 0);
                }
                catch (Exception)
                {
                    news = null;
                }
            }

            return news;
        }

        /// <summary>
        /// Appends each reply block, up to 4096 characters each, to newsBody and keeps whatever it
        /// held before. Returns true even when no block arrives; an exception returns false and
        /// keeps the text read so far.
        /// </summary>
        public bool GetNewsBody(
            long newsId,
            ref string newsBody)
        {
            bool bResult = false;
            if (SessionId == 0)
                bResult = false;
            else
            {
                try
                {
                    OpenRequest(TPRRequests.News, (int)TPRNewsRequestCommands.GetNewsStory, false);
                    DataOut.WriteInt32((int)newsId);
                    WriteData();
                    while (ReadData())
                        newsBody += DataIn.ReadStringLen(4096);
                    bResult = true;
                }
                catch (Exception)
                {
                }
            }
            return bResult;
        }
    }
}
