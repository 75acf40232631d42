using System;
using System.Net;
using GarteTia.Events;

//**************************************************************************
namespace GarteTia
{
  //************************************************************************
  internal class CALNENOTreeStructRequest : CALNENORequest
  {
    public CALNENOTreeStructRequest(int sessionId, IPEndPoint servEndPoint)
      : base(sessionId, servEndPoint)
    {
    }

    public bool BeginTreeLoad(int objectTypeId)
    {
      bool rc = false;

      if (SessionId == 0)
        return rc;

      OpenRequest(CALNENORequests.TreeStruct, (int)CALNENOTreeStructRequestCommands.List, false);
      WriteInt32(objectTypeId);

      rc = true;

      return rc;
    }

    public CALNENOTreeEntry GetNextTreeEntry()
    {
      CALNENOTreeEntry result = null;
      if (!DataIn.DataAvailable()) 
      { 
        ReadData();
      }

      if (DataIn.DataAvailable())
      {
        try
        {
          result = new CALNENOTreeEntry();
          result.Id = DataIn.ReadInt64();
          result.TreeTypeId = (CALNENOUserObjectType) DataIn.ReadInt32();
          result.ItemId = DataIn.ReadInt64();
          result.ItemTypeId =(CALNENOTreeEntryType) DataIn.ReadInt32();
          result.ParentId = DataIn.ReadInt64();
          result.Position = DataIn.ReadInt32();
          result.Flags = (CALNENOTreeAttribute) DataIn.ReadInt32();
          result.Tag =  DataIn.ReadInt64();
        }
        catch (Exception)
        {
          return null;
        }
      }

      return result;
    }
    
    public bool AddTreeEntry(ref CALNENOTreeEntry treeEntry)
    {
      bool rc = false;

      if (SessionId == 0)
        return rc;

      OpenRequest(CALNENORequests.TreeStruct, (int)CALNENOTreeStructRequestCommands.Add, false);

      DataOut.WriteInt32((int) treeEntry.TreeTypeId);
      DataOut.WriteInt64(treeEntry.ItemId);
      DataOut.WriteInt32((int) treeEntry.ItemTypeId);
      DataOut.WriteInt64(treeEntry.ParentId);
      DataOut.WriteInt32(treeEntry.Position);
      DataOut.WriteUInt32((UInt32)treeEntry.Flags);
      DataOut.WriteInt64(treeEntry.Tag);

      WriteData();

      long treeEntryId = ReadInt64();

      rc = treeEntryId > 0;
      if (rc)
      {
        treeEntry.Id = treeEntryId;
      }

      return rc;
    }

    public bool UpdateTreeEntry(CALNENOTreeEntry treeEntry)
    {
      bool rc = false;

      if (SessionId == 0)
        return rc;

      OpenRequest(CALNENORequests.TreeStruct, (int)CALNENOTreeStructRequestCommands.Update, false);

      DataOut.WriteInt64(treeEntry.Id);
      DataOut.WriteInt32((int) treeEntry.TreeTypeId);
      DataOut.WriteInt64(treeEntry.ItemId);
      DataOut.WriteInt32((int) treeEntry.ItemTypeId);
      DataOut.WriteInt64(treeEntry.ParentId);
      DataOut.WriteInt32(treeEntry.Position);
      DataOut.WriteUInt32((UInt32)treeEntry.Flags);
      DataOut.WriteInt64(treeEntry.Tag);

      WriteData();
      long result = ReadInt64();

      rc = result == 0;

      return rc;
    }

    public bool DeleteTreeEntry(long entryId)
    {
      bool rc = false;

      if (SessionId == 0)
        return rc;

      OpenRequest(CALNENORequests.TreeStruct, (int)CALNENOTreeStructRequestCommands.Delete, false);
      WriteInt64(entryId);

      long result = ReadInt64();

      rc = result == 0;
      return rc;
    }

    //  defines the different commands that can be performed with a TreeStruct request
    private enum CALNENOTreeStructRequestCommands
    {
      List   = 1, 
      Add    = 2,
      Update = 3,
      Delete = 4      
    }

  }
}
