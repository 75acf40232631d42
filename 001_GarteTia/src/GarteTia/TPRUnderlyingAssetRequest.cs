/*
 * Loads underlying-asset records for one of two asset categories. BeginLoadUnderlyingAssets
 * remembers the category and opens an OSSearch request with the matching command.
 * GetNextUnderlayingAsset is then called until it returns null, and each parsed record is stamped
 * with the remembered category, because the category is never read from the stream.
 */
using System;
using System.Net;
using System.Collections.Generic;

//**************************************************************************
namespace GarteTia
{
  //************************************************************************
  internal class TPRUnderlyingAssetRequest : TPRRequest
  {
    /// <summary>
    /// Set by BeginLoadUnderlyingAssets and copied into every asset returned afterwards. It is
    /// assigned before the switch, so even an unsupported type overwrites it.
    /// </summary>
    private TPRUnderlyingAssetTypes _underlyingAssetType;

    //************************************************************************
    private enum TPRUnderlyingAssetRequestCommands { LoadOS=1, LoadEurex=2 }

    public TPRUnderlyingAssetRequest(IPEndPoint servEndPoint)
      : base(servEndPoint)
    {
    }

    public TPRUnderlyingAssetRequest(int sessionId, IPEndPoint servEndPoint)
      : base(sessionId, servEndPoint)
    {
    }


    public bool BeginLoadUnderlyingAssets(TPRUnderlyingAssetTypes underlyingAssetType)
    {
      if (SessionId == 0)
      {
        return false;
      }
      _underlyingAssetType = underlyingAssetType;

      // Both categories use the same OSSearch request and differ only in the command code. Any
      // other value returns false without opening a request.
      switch (underlyingAssetType)
      {
        case TPRUnderlyingAssetTypes.Derivates:
          return OpenRequest(TPRRequests.OSSearch,
                             (int)TPRUnderlyingAssetRequestCommands.LoadOS, false);

        case TPRUnderlyingAssetTypes.Eurex:
          return OpenRequest(TPRRequests.OSSearch,
                             (int)TPRUnderlyingAssetRequestCommands.LoadEurex, false);

        default:
          return false;
      }
    }


    public TPRUnderlyingAsset GetNextUnderlayingAsset()
    {
      TPRUnderlyingAsset underlyingAsset = null;

      if (!DataIn.DataAvailable())
      {
        ReadData();
      }

      if (DataIn.DataAvailable())
      {
        try
        {
          underlyingAsset = new TPRUnderlyingAsset();
          underlyingAsset.UnderlyingAssetType = _underlyingAssetType;
          // These fixed-width strings are read with sizes from TPRConstant, so the record layout
          // depends on WPKSize and NameSize matching the server.
          underlyingAsset.BasisWPK = DataIn.ReadString(TPRConstant.WPKSize);
          underlyingAsset.BasisUSAWPK = DataIn.ReadString(TPRConstant.WPKSize);
          underlyingAsset.BasisName = DataIn.ReadString(TPRConstant.NameSize);
          underlyingAsset.Land = DataIn.ReadShort();
          underlyingAsset.dwFlagsOSEmittenten = DataIn.ReadUInt64();
          underlyingAsset.dwFlagsZertifikateEmittenten = DataIn.ReadUInt64();

          // A 32-bit token is expanded into the Zertifikateart list by BitFieldConverter, and each
          // record gets a fresh list.
          UInt32 token = DataIn.ReadUInt32();
          underlyingAsset.Zertifikateart = new List<long>();
          BitFieldConverter.FillListFromBitNumbers(underlyingAsset.Zertifikateart, token, 5, 0L);
          
          // Three float fields are read only to move past them, because WPArt follows them in the
          // record.
          DataIn.ReadFloat();
          DataIn.ReadFloat();
          DataIn.ReadFloat();
          
          underlyingAsset.WPArt = DataIn.ReadShort();
        }
        catch (Exception)
        {
          // On any parse failure the partly built asset is dropped and null is returned, as at the
          // end of the data.
          underlyingAsset = null;
          return null;
        }
      }
      return underlyingAsset; 		
    } //GetNextUnderlayingAsset
  }
}
