/*
 * Reads underlying assets in two passes over one request, first the Derivates list and then the
 * Eurex list. GetNext presents both passes as one sequence. BeginLoadUnderlyingAssets must be
 * called first.
 */
using System.Net;

namespace GarteTia
{
    public class TPRUnderlyingAssetLoader
    {
        private readonly TPRUnderlyingAssetRequest _request;
        /// <summary>
        /// Set once the Eurex pass has started, so that the end of that pass does not start it
        /// again.
        /// </summary>
        private bool _isEurexActive;

        public TPRUnderlyingAssetLoader(int sessionId, IPEndPoint servEndPoint)
        {
            _request = new TPRUnderlyingAssetRequest(sessionId, servEndPoint);
        }

        public bool BeginLoadUnderlyingAssets()
        {
            return _request.BeginLoadUnderlyingAssets(TPRUnderlyingAssetTypes.Derivates);
        }

        public bool GetNext(out TPRUnderlyingAsset underlyingAsset)
        {
            underlyingAsset = _request.GetNextUnderlayingAsset();

            if(underlyingAsset == null)
            {
                _request.Close();
                // If the Eurex begin fails, the flag stays false and a later GetNext call tries
                // again.
                if (!_isEurexActive && _request.BeginLoadUnderlyingAssets(TPRUnderlyingAssetTypes.Eurex))
                {
                    underlyingAsset = _request.GetNextUnderlayingAsset();
                    _isEurexActive = true;
                }
            }

            return underlyingAsset != null;
        }
    }
}
