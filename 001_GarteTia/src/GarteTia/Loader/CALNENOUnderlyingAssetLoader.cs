using System.Net;

namespace GarteTia
{
    public class CALNENOUnderlyingAssetLoader
    {
        private readonly CALNENOUnderlyingAssetRequest _request;
        private bool _isEurexActive;

        public CALNENOUnderlyingAssetLoader(int sessionId, IPEndPoint servEndPoint)
        {
            _request = new CALNENOUnderlyingAssetRequest(sessionId, servEndPoint);
        }

        public bool BeginLoadUnderlyingAssets()
        {
            return _request.BeginLoadUnderlyingAssets(CALNENOUnderlyingAssetTypes.Derivates);
        }

        public bool GetNext(out CALNENOUnderlyingAsset underlyingAsset)
        {
            underlyingAsset = _request.GetNextUnderlayingAsset();

            if(underlyingAsset == null)
            {
                _request.Close();
                if (!_isEurexActive && _request.BeginLoadUnderlyingAssets(CALNENOUnderlyingAssetTypes.Eurex))
                {
                    underlyingAsset = _request.GetNextUnderlayingAsset();
                    _isEurexActive = true;
                }
            }

            return underlyingAsset != null;
        }
    }
}
