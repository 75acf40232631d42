/*
 * Reads and edits tree-structure entries, each of which places an item (ItemId, ItemTypeId) under
 * a ParentId at a Position, with flags and a tag. BeginTreeLoad opens the List command for one
 * object type, and GetNextTreeEntry is then called until it returns null. AddTreeEntry and
 * UpdateTreeEntry write the entry fields in one fixed order that matches the record layout used by
 * the reader. Update also sends Id first, while Add leaves Id out and learns it from the reply.
 */
using System;
using System.Net;

//**************************************************************************
namespace GarteTia
{
  //************************************************************************
  internal class TPRTreeStructRequest : TPRRequest
  {
    public TPRTreeStructRequest(int sessionId, IPEndPoint servEndPoint)
      : base(sessionId, servEndPoint)
    {
    }

    public bool BeginTreeLoad(int objectTypeId)
    {
      bool rc = false;

      if (SessionId == 0)
        return rc;

      OpenRequest(TPRRequests.TreeStruct, (int)TPRTreeStructRequestCommands.List, false);
      WriteInt32(objectTypeId);

      rc = true;

      return rc;
    }

    public TPRTreeEntry GetNextTreeEntry()
    {
      TPRTreeEntry result = null;
      // The DataIn buffer is refilled only when it is empty. If it is still empty after ReadData,
      // the loop ends and null is returned.
      if (!DataIn.DataAvailable()) 
      { 
        ReadData();
      }

      if (DataIn.DataAvailable())
      {
        try
        {
          result = new TPRTreeEntry();
          // The read order is the server's record layout: id, tree type, item id, item type,
          // parent, position, flags, tag. The 64-bit and 32-bit fields alternate, so swapping any
          // two would misalign every field after them.
          result.Id = DataIn.ReadInt64();
          result.TreeTypeId = (TPRUserObjectType) DataIn.ReadInt32();
          result.ItemId = DataIn.ReadInt64();
          result.ItemTypeId =(TPRTreeEntryType) DataIn.ReadInt32();
          result.ParentId = DataIn.ReadInt64();
          result.Position = DataIn.ReadInt32();
          result.Flags = (TPRTreeAttribute) DataIn.ReadInt32();
          result.Tag =  DataIn.ReadInt64();
        }
        catch (Exception)
        {
          // Any read failure discards the partly filled entry and returns null, just as the end of
          // the list does.
          return null;
        }
      }

      return result;
    }
    
    public bool AddTreeEntry(ref TPRTreeEntry treeEntry)
    {
      bool rc = false;

      if (SessionId == 0)
        return rc;

      OpenRequest(TPRRequests.TreeStruct, (int)TPRTreeStructRequestCommands.Add, false);

      // Id is not sent because it comes back from the server as the reply to Add.
      DataOut.WriteInt32((int) treeEntry.TreeTypeId);
      DataOut.WriteInt64(treeEntry.ItemId);
      DataOut.WriteInt32((int) treeEntry.ItemTypeId);
      DataOut.WriteInt64(treeEntry.ParentId);
      DataOut.WriteInt32(treeEntry.Position);
      DataOut.WriteUInt32((UInt32)treeEntry.Flags);
      DataOut.WriteInt64(treeEntry.Tag);

      WriteData();

      long treeEntryId = ReadInt64();

      // A positive reply is the new entry id and is stored in the caller's entry; 0 or a negative
      // value leaves Id unchanged and returns false.
      rc = treeEntryId > 0;
      if (rc)
      {
        treeEntry.Id = treeEntryId;
      }

      return rc;
    }

    public bool UpdateTreeEntry(TPRTreeEntry treeEntry)
    {
      bool rc = false;

      if (SessionId == 0)
        return rc;

      OpenRequest(TPRRequests.TreeStruct, (int)TPRTreeStructRequestCommands.Update, false);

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

      // Update and delete replies mean success only when they equal 0.
      rc = result == 0;

      return rc;
    }

    public bool DeleteTreeEntry(long entryId)
    {
      bool rc = false;

      if (SessionId == 0)
        return rc;

      OpenRequest(TPRRequests.TreeStruct, (int)TPRTreeStructRequestCommands.Delete, false);
      WriteInt64(entryId);

      long result = ReadInt64();

      rc = result == 0;
      return rc;
    }

    //  defines the different commands that can be performed with a TreeStruct request
    private enum TPRTreeStructRequestCommands
    {
      /// <summary>
      /// Command codes sent with TreeStruct requests; they must match the server's values.
      /// </summary>
      List   = 1, 
      Add    = 2,
      Update = 3,
      Delete = 4      
    }

  }
}
