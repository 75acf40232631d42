/*
 * Fundamental data request bound to a session. GetData sends nothing: it returns an empty string
 * when SessionId is 0 and null otherwise.
 */
#region "Importanted NameSpaces"

using System.Net;

#endregion "Importanted NameSpaces"
// ReSharper disable CheckNamespace
// ReSharper restore CheckNamespace

namespace GarteTia
{
	internal class TPRFundamentalDataRequest : TPRRequest
	{
		public TPRFundamentalDataRequest(IPEndPoint servEndPoint)
			: base(servEndPoint)
		{
		}

		public TPRFundamentalDataRequest(int sessionId, IPEndPoint servEndPoint)
			: base(sessionId, servEndPoint)
		{
		}

		public string GetData(long symbolId)
		{

			if (this.SessionId == 0)
			{
				return string.Empty;
			}

			return null;
		}
	}
}
