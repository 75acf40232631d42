/*
 * Resolves the feed's primary and backup host names to address lists and probes them for a
 * reachable server endpoint. BuildTPRServerIPList builds the ordered candidate list, with primary
 * addresses first and backup addresses after them. TestConnectionAndSetServEndPoint walks that
 * list with one TPRRequest, trying each address on port 443 and then on 5000, and copies the first
 * endpoint that connects into the caller's IPEndPoint. IsServEndPointOnBackup separately checks
 * whether an endpoint's address is one of the backup host's addresses. Both lookups call
 * Dns.GetHostEntry on each use and swallow lookup failures, so a failure shows up only as an empty
 * list or a false result.
 */
using System;
using System.Net;
using System.Collections.Generic;

namespace GarteTia
{
    // Summary:
    //		Klasse zum Buildern einer Server-IP-Addresse aus der Server-Namens-DNS-Beschreibung
    internal class TPRConnectionHelper
    {
        /// <summary>
        /// Result codes of TestConnectionAndSetServEndPoint: OK, no candidate address resolved at
        /// all, or every candidate failed, an entry could not be parsed or an exception occurred
        /// during probing.
        /// </summary>
        public enum ServerEndPointResult
        {
            OK = 1,
            IPListEmpty = 2,
            ConnectTestFail = 3
        }

        /// <summary>
        /// Primary host name, read from the TPR_SERVER environment variable when the class is first
        /// used, with a built-in default host name when the variable is not set.
        /// </summary>
        private static readonly string FirstServerName = Environment.GetEnvironmentVariable("TPR_SERVER") ?? "rtime.quotefeed.example";
        private const string BackupServerName = "rtimebackup.quotefeed.example";

        // Summary:
        //		     Entscheidug, ob Backup-Server zu verwenden ist
        // Parameters:
        //		servEndPoint	IP+Port
        public static bool IsServEndPointOnBackup(IPEndPoint servEndPoint)
        {
            // True only when servEndPoint's address equals one of the addresses the backup host
            // name resolves to; the port is ignored. A DNS failure or an empty address list leaves
            // the string empty, TryParse then fails on it, and the result stays false.
            bool ipsAreEqual = false;
            string backupTPRTextServerIP = "";
            try
            {	// Versuche von Namen zur IP-Adresse zu kommen.
                IPHostEntry ipHostEntry = Dns.GetHostEntry(BackupServerName);
                if (ipHostEntry != null
                    &&
                    ipHostEntry.AddressList != null
                    &&
                    ipHostEntry.AddressList.Length != 0)
                {
                    // Only a matching address is recorded, as text; it is parsed back and compared
                    // once more below.
                    foreach (IPAddress addr in ipHostEntry.AddressList)
                        if (addr.Equals(servEndPoint.Address))
                            backupTPRTextServerIP = addr.ToString();
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            IPAddress backupServerEndPoint;
            if (IPAddress.TryParse(backupTPRTextServerIP, out backupServerEndPoint))
            {
                ipsAreEqual = (servEndPoint.Address.Equals(backupServerEndPoint));
            }
            return ipsAreEqual;
        }

        /// <summary>
        /// Each lookup fails on its own, so a failed primary lookup still yields the backup
        /// addresses, and the list is empty only if both fail. An address that both names resolve
        /// to appears twice, and the list order is the probing order used by
        /// TestConnectionAndSetServEndPoint.
        /// </summary>
        public static List<string> BuildTPRServerIPList()
        {
            List<string> tprTextServerIPList = new List<string>();
            try
            {	// Versuche von Namen zur IP-Adresse zu kommen.
                IPHostEntry ipHostEntry = Dns.GetHostEntry(FirstServerName);
                if (ipHostEntry != null
                    &&
                    ipHostEntry.AddressList != null
                    &&
                    ipHostEntry.AddressList.Length != 0)
                {
                    foreach (IPAddress addr in ipHostEntry.AddressList)
                    {
                        tprTextServerIPList.Add(addr.ToString());
                    }
                }
            }
            catch (Exception)
            {
            }
            try
            {	// Versuche von Namen zur IP-Backup-Server-Adresse zu kommen.
                IPHostEntry ipHostEntry = Dns.GetHostEntry(BackupServerName);
                if (ipHostEntry != null
                    &&
                    ipHostEntry.AddressList != null
                    &&
                    ipHostEntry.AddressList.Length != 0)
                {
                    foreach (IPAddress addr in ipHostEntry.AddressList)
                    {
                        tprTextServerIPList.Add(addr.ToString());
                    }
                }
            }
            catch (Exception)
            {
            }
            return tprTextServerIPList;
        }


        /// <summary>
        /// On success the address and port of the first reachable candidate are copied into the
        /// object servEndPoint refers to, so it must be non-null then; on any failure it is left
        /// unchanged.
        /// </summary>
        public static ServerEndPointResult TestConnectionAndSetServEndPoint(ref IPEndPoint servEndPoint)
        {
            List<string> tprTextServerIPList = BuildTPRServerIPList();
            if (tprTextServerIPList.Count == 0)
            {
                return ServerEndPointResult.IPListEmpty;
            }
            string ip = tprTextServerIPList[0];
            int port = 443;
            bool connected = false;
            IPEndPoint servEndPointTest = null;
            try
            {
                int index = 0;
                // One request object is reused, and its endpoint is replaced before every connect
                // attempt.
                TPRRequest Request = new TPRRequest((IPEndPoint)null);
                while (!connected && index < tprTextServerIPList.Count)
                {
                    IPAddress ipAddr;
                    // An unparsable entry aborts the whole probe rather than skipping to the next
                    // address.
                    if (!IPAddress.TryParse(ip, out ipAddr))
                    {
                        return ServerEndPointResult.ConnectTestFail;
                    }
                    servEndPointTest = new IPEndPoint(ipAddr, port);
                    Request.ServerEndPoint = servEndPointTest;
                    if (!Request.ConnectToServer())
                    {
                        ++index;
                    }
                    else
                    {
                        connected = true;
                    }
                    // A failed 443 attempt steps index back so the same address is retried on
                    // 5000; a failed 5000 attempt switches back to 443 and keeps the advanced
                    // index. With addresses A and B the order is A:443, A:5000, B:443, B:5000,
                    // after which index equals the count and the loop ends.
                    if (!connected)
                    {
                        if (port == 443)
                        {
                            port = 5000;
                            --index;
                        }
                        else
                        {
                            port = 443;
                        }
                        if (index < tprTextServerIPList.Count)
                        {
                            ip = tprTextServerIPList[index];
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception during probing ends it with ConnectTestFail, without trying the
                // remaining candidates.
                return ServerEndPointResult.ConnectTestFail;
            }

            if (connected)
            {
                servEndPoint.Address = servEndPointTest.Address;
                servEndPoint.Port = servEndPointTest.Port;
            }
            return connected ? ServerEndPointResult.OK : ServerEndPointResult.ConnectTestFail;
        }
    }
}
