using System;
using System.Net;
using System.Collections.Generic;

//**************************************************************************
namespace GarteTia
{
  //************************************************************************
  internal class CALNENOUnderlyingAssetRequest : CALNENORequest
  {
    private CALNENOUnderlyingAssetTypes _calnenoUnderlyingAssetType;

    //************************************************************************
    private enum CALNENOUnderlyingAssetRequestCommands { LoadOS=1, LoadEurex=2 }

    public CALNENOUnderlyingAssetRequest(IPEndPoint servEndPoint)
      : base(servEndPoint)
    {
    }

    public CALNENOUnderlyingAssetRequest(int sessionId, IPEndPoint servEndPoint)
      : base(sessionId, servEndPoint)
    {
    }


    public bool BeginLoadUnderlyingAssets(CALNENOUnderlyingAssetTypes calnenoUnderlyingAssetType)
    {
      if (SessionId == 0)
      {
        return false;
      }
      _calnenoUnderlyingAssetType = calnenoUnderlyingAssetType;

      switch (calnenoUnderlyingAssetType)
      {
        case CALNENOUnderlyingAssetTypes.Derivates:
          return OpenRequest(CALNENORequests.OSSearch,
                             (int)CALNENOUnderlyingAssetRequestCommands.LoadOS, false);

        case CALNENOUnderlyingAssetTypes.Eurex:
          return OpenRequest(CALNENORequests.OSSearch,
                             (int)CALNENOUnderlyingAssetRequestCommands.LoadEurex, false);

        default:
          return false;
      }
    }


    public CALNENOUnderlyingAsset GetNextUnderlayingAsset()
    {
      CALNENOUnderlyingAsset underlyingAsset = null;

      if (!DataIn.DataAvailable())
      {
        ReadData();
      }

      if (DataIn.DataAvailable())
      {
        try
        {
          underlyingAsset = new CALNENOUnderlyingAsset();
          underlyingAsset.UnderlyingAssetType = _calnenoUnderlyingAssetType;
          underlyingAsset.BasisWPK = DataIn.ReadString(12); 
          underlyingAsset.BasisUSAWPK = DataIn.ReadString(12);
          underlyingAsset.BasisName = DataIn.ReadString(51);
          underlyingAsset.Land = DataIn.ReadShort();
          underlyingAsset.dwFlagsOSEmittenten = DataIn.ReadUInt64();
          underlyingAsset.dwFlagsZertifikateEmittenten = DataIn.ReadUInt64();

          UInt32 token = DataIn.ReadUInt32();
          underlyingAsset.Zertifikateart = new List<long>();
          BitFieldConverter.FillListFromBitNumbers(underlyingAsset.Zertifikateart, token, 5, 0L);
          
          DataIn.ReadFloat();
          DataIn.ReadFloat();
          DataIn.ReadFloat();
          
          underlyingAsset.WPArt = (int)DataIn.ReadShort(); 
        }
        catch (Exception)
        {
          underlyingAsset = null;
          return null;
        }
      }
      return underlyingAsset; 		
    } //GetNextUnderlayingAsset
  }
}
