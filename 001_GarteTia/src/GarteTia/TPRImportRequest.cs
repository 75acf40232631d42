#region "Importanted NameSpaces"

using System.Net;

#endregion "Importanted NameSpaces"
// ReSharper disable CheckNamespace
// ReSharper restore CheckNamespace

namespace GarteTia
{
	internal class TPRImportRequest : TPRRequest
	{
		public TPRImportRequest(IPEndPoint servEndPoint)
			: base(servEndPoint)
		{
		}

		public TPRImportRequest(int sessionId, IPEndPoint servEndPoint)
			: base(sessionId, servEndPoint)
		{
		}

		/// <returns>true if import successful, false otherwise</returns>
		public bool ImportWatchlists()
		{
			// quit if no session is active
			if (this.SessionId == 0)
				return false;


			// open request header
			OpenRequest(TPRRequests.ServerCommand, (int)ImportRequestCommands.WatchlistsImport, false);
			WriteData();

			// The server replies with a 64-bit value; only 1 counts as success, anything else
			// gives false.
			return (ReadInt64() == 1);
		}
	}
}
