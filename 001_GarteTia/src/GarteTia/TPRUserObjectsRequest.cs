/*
 * Manages user objects, which are named, typed and tagged records with an optional binary payload,
 * over UserObjects requests. Loading takes two steps: a Begin...Load method opens a list command
 * (plain or by tag, header-only or full), and GetNextObjectEntry is then called until it returns
 * null. GetSingleObject reuses the same reader for a single reply. Writes send a header with the
 * payload size, then the payload in chunks through WriteBlobData and WriteData, and finally read
 * back one or more ids. AddUserObjectAndTree also creates the matching tree entry in the same
 * request, and its list overload sends many pairs in one request.
 */
using System;
using System.Net;
using System.Collections.Generic;

//**************************************************************************
namespace GarteTia
{
  //************************************************************************
  internal class TPRUserObjectsRequest : TPRRequest
  {
    public TPRUserObjectsRequest(int sessionId, IPEndPoint servEndPoint)
      : base(sessionId, servEndPoint)
    {
    }

    public bool BeginObjectLoad(int objectTypeId, bool withTag = false, long tag = 0)
    {
      bool rc = false; 

      if (SessionId == 0)
        return rc;

      // withTag chooses between List and ListByTag, and the tag follows the type id only in the
      // tagged form. For example, BeginObjectLoad(3, true, 42) sends ListByTag, then 3, then 42.
      if (!withTag)
      {
        OpenRequest(TPRRequests.UserObjects, (int)TPRUserObjectRquestCommands.List, false);
        WriteInt32(objectTypeId);
        rc = true;
      }
      else
      {
        OpenRequest(TPRRequests.UserObjects, (int)TPRUserObjectRquestCommands.ListByTag, false);
        WriteInt32(objectTypeId);
        WriteInt64(tag);
        rc = true;
      }
      return rc;
    }

    public bool BeginFullObjectLoad(int objectTypeId, bool withTag = false, long tag = 0)
    {
      bool rc = false;
      if (SessionId == 0)
        return rc;
      // Same choice for the full variants: ListFull without a tag, or GetTypedFullByTag with one.
      if (!withTag)
      {
        OpenRequest(TPRRequests.UserObjects, (int)TPRUserObjectRquestCommands.ListFull, false);
        WriteInt32(objectTypeId);
        rc = true;
      }
      else
      {
        OpenRequest(TPRRequests.UserObjects, (int)TPRUserObjectRquestCommands.GetTypedFullByTag, false);
        WriteInt32(objectTypeId);
        WriteInt64(tag);
        rc = true;
      }
      return rc;
    }


    public TPRUserObject GetNextObjectEntry()
    {
      TPRUserObject userObject = null;

      // The buffer is refilled only when empty. If no data arrives, the loop ends and null is
      // returned.
      if (!DataIn.DataAvailable())
      {
        ReadData();
      }

      if (DataIn.DataAvailable())
      {
        try
        {
          userObject = new TPRUserObject();

          //  The sequence of commands is important, do not modify!!!!    
          userObject.Id = DataIn.ReadInt64();
          userObject.Name = DataIn.ReadString(TPRConstant.ObjectNameSize);
          userObject.ObjectTypeId = (TPRUserObjectType)DataIn.ReadInt32();
          userObject.Tag = DataIn.ReadInt64();

          //try to read data size

          int nBlobSize = DataIn.ReadInt32();

          if ( nBlobSize > 0 )
          {
            userObject.Data = new byte[nBlobSize];
            int nBufferOffset = 0;

            // The payload arrives in later blocks. Each ReadData fetches one block, ReadBlobData
            // copies it into Data at the current offset, and n reports the bytes copied. For
            // example, a size of 10000 received as 4096, 4096 and 1808 moves the offset 0, 4096,
            // 8192, 10000 and the loop stops. If ReadData returns false first, the rest of Data
            // keeps its zero bytes.
            while ( nBufferOffset < nBlobSize && ReadData() )
            {
              int n = 0;

              DataIn.ReadBlobData( userObject.Data, nBufferOffset, ref n );

              nBufferOffset += n;
            }
          }
        }
        catch (Exception)
        {
          // Any read failure makes the whole entry null, including one that fails partway through
          // the payload.
          userObject = null;
        }
      }

      return userObject;
    }

    public TPRUserObject GetSingleObject(long objectId)
    {
      if ( SessionId != 0 )
      {
        OpenRequest(TPRRequests.UserObjects, (int)TPRUserObjectRquestCommands.GetById, false);

        WriteInt64(objectId);

        // The GetById reply has the same layout as a list record, so the list reader parses it. It
        // returns null when no data arrives or parsing fails.
        return GetNextObjectEntry();
      }

      return null;
    }
    
    public bool AddUserObject(ref TPRUserObject userObject)
    {
      bool rc = false;

      if (SessionId == 0)
        return rc;

      OpenRequest(TPRRequests.UserObjects, (int)TPRUserObjectRquestCommands.Add, false);

      DataOut.WriteString(userObject.Name);
      DataOut.WriteInt32((Int32)userObject.ObjectTypeId);
      DataOut.WriteInt64(userObject.Tag);

      // A null Data is sent as size 0, and no payload chunks follow.
      Int32 nDataSize = 0;
      if ( userObject.Data != null )
      {
        nDataSize = userObject.Data.Length;
      }

      DataOut.WriteInt32( nDataSize );
      // The header goes out as its own block before any payload chunk.
      WriteData();

      if ( nDataSize > 0 )
      {
        int nOffset = 0;

        // Each pass lets WriteBlobData take as much as it accepts from nOffset, sends that block,
        // and advances by the count it reports.
        while ( nOffset < nDataSize )
        {
          int nWritten = 0;

          DataOut.WriteBlobData( userObject.Data, nOffset, ref nWritten );
          WriteData();

          nOffset += nWritten;
        }
      }

      // A positive reply is the new object id and is written into the caller's object. Otherwise
      // Id is left unchanged.
      long userObjectId = ReadInt64();

      rc = userObjectId > 0;
      if (rc)
      {
        userObject.Id = userObjectId;
      }

      return rc;
    }

    //  AddUserObjectAndTree is used for the easy migration of files
    //  it creates a user object (depending on the object type id) 
    //  and a tree entry
    public bool AddUserObjectAndTree(ref TPRUserObject userObject,
                                     ref TPRTreeEntry  treeEntry)
    {
      bool rc = false;

      if (SessionId == 0)
        return rc;

      OpenRequest(TPRRequests.UserObjects, (int)TPRUserObjectRquestCommands.AddAndTree, false);

      //  Add the user object
      DataOut.WriteString(userObject.Name);
      DataOut.WriteInt32((Int32)userObject.ObjectTypeId);
      DataOut.WriteInt64(userObject.Tag);

      Int32 nDataSize = 0;
      if ( userObject.Data != null )
      {
        nDataSize = userObject.Data.Length;
      }

      DataOut.WriteInt32( nDataSize );
      WriteData();

      if ( nDataSize > 0 )
      {
        int nOffset = 0;

        while ( nOffset < nDataSize )
        {
          int nWritten = 0;

          DataOut.WriteBlobData( userObject.Data, nOffset, ref nWritten );
          WriteData();

          nOffset += nWritten;
        }
      }

      //  Now add the tree entry
      //  TreeId, ItemTyp and ParentId need to be set by the user!
      //  The itemId will be set by the server with the object it
      //  is neccessary to define ItemId as 0!
      DataOut.WriteInt32((Int32)treeEntry.TreeTypeId);    //  TreeId
      DataOut.WriteInt32((Int32)treeEntry.ItemTypeId);    //  ItemTyp
      DataOut.WriteInt64(treeEntry.ParentId);             //  Parent
      DataOut.WriteInt32(treeEntry.Position);       //  Position in folder
      DataOut.WriteUInt32((UInt32)treeEntry.Flags);       //  Flags
      DataOut.WriteInt64(treeEntry.Tag);                  //  Tag

      WriteData();

      // The reply starts with the object id. Only when that id is positive is a second int64, the
      // tree entry id, read, and the entry's ItemId is linked to the new object.
      long userObjectId = ReadInt64();

      rc = userObjectId > 0;
      if (rc)
      {
        userObject.Id = userObjectId;
        treeEntry.ItemId = userObject.Id;   //  Set the node id to the user object id
        treeEntry.Id = ReadInt64();         //  Get the node id from server
      }

      return rc;
    }

    //  BulkAdd from a list of objects, this way we need less network calls
    public bool AddUserObjectAndTree(List<TPRUserObject> userObjectList,
                                     List<TPRTreeEntry> treeEntryList)
    {
      bool rc = false;

      if (SessionId == 0)
        return rc;

      // The bulk layout is the count first, then for each index the same object, payload and
      // tree-entry fields as the single-pair form. treeEntryList is indexed with the same i, so it
      // needs at least as many elements as userObjectList.
      OpenRequest(TPRRequests.UserObjects, (int)TPRUserObjectRquestCommands.AddAndTreeBlk, false);

      //  Define the count of packets we'll send
      WriteInt32(userObjectList.Count);

      //  Add the user objects and tree entries
      for (int i = 0; i < userObjectList.Count; i++)
      {
        //  This is the user object
        TPRUserObject userObject = userObjectList[i];

        DataOut.WriteString(userObject.Name);
        DataOut.WriteInt32((Int32)userObject.ObjectTypeId);
        DataOut.WriteInt64(userObject.Tag);

        Int32 nDataSize = 0;
        if (userObject.Data != null)
        {
          nDataSize = userObject.Data.Length;
        }

        DataOut.WriteInt32(nDataSize);
        WriteData();

        if (nDataSize > 0)
        {
          int nOffset = 0;

          while (nOffset < nDataSize)
          {
            int nWritten = 0;

            DataOut.WriteBlobData(userObject.Data, nOffset, ref nWritten);
            WriteData();

            nOffset += nWritten;
          }
        }

        //  And this is the tree entry for the user object
        TPRTreeEntry treeEntry = treeEntryList[i];

        DataOut.WriteInt32((Int32)treeEntry.TreeTypeId);    //  TreeId
        DataOut.WriteInt32((Int32)treeEntry.ItemTypeId);    //  ItemTyp
        DataOut.WriteInt64(treeEntry.ParentId);             //  Parent
        DataOut.WriteInt32(treeEntry.Position);       //  Position in folder
        DataOut.WriteUInt32((UInt32)treeEntry.Flags);       //  Flags
        DataOut.WriteInt64(treeEntry.Tag);                  //  Tag

        WriteData();
      }

      // rc starts true and is cleared by any failed item. The remaining replies are still read, so
      // every successful item gets its ids.
      rc = true;

      //  all packets are sent, now read the results from server
      for (int i = 0; i < userObjectList.Count; i++)
      {
        // Each reply names the list index it belongs to, so results are matched by idx, not by
        // arrival order. Both ids are always read here, unlike the single-pair form.
        int idx = ReadInt32();    
        TPRUserObject userObject = userObjectList[idx];

        long userObjectId = ReadInt64();
        long treeEntryId = ReadInt64();   //  Get the node id from server
        if (userObjectId > 0)
        {
          userObject.Id = userObjectId;
          treeEntryList[idx].ItemId = userObjectId;   //  Set the node id to the user object id
          treeEntryList[idx].Id = treeEntryId;
        }
        else
          rc = false;
      }

      return rc;
    }

    /// <summary>
    /// Sends the id followed by the same header and chunked payload as AddUserObject.
    /// </summary>
    public bool UpdateUserObject(TPRUserObject userObject)
    {
      bool rc = false;

      if (SessionId == 0)
        return rc;

      OpenRequest(TPRRequests.UserObjects, (int)TPRUserObjectRquestCommands.Update, false );
      DataOut.WriteInt64(userObject.Id);
      DataOut.WriteString(userObject.Name);
      DataOut.WriteInt32((Int32)userObject.ObjectTypeId);
      DataOut.WriteInt64(userObject.Tag);

      Int32 nDataSize = 0;
      if ( userObject.Data != null )
      {
        nDataSize = userObject.Data.Length;
      }

      DataOut.WriteInt32( nDataSize );
      WriteData();

      if ( nDataSize > 0 )
      {
        int nOffset = 0;

        while ( nOffset < nDataSize )
        {
          int nWritten = 0;

          DataOut.WriteBlobData( userObject.Data, nOffset, ref nWritten );
          WriteData();

          nOffset += nWritten;
        }
      }

      long result = ReadInt64();

      // Update, rename, retag and delete replies mean success only when they equal 0.
      rc = result == 0;

      return rc;
    }

    /// <summary>
    /// Sends only the id and the new name, with no payload.
    /// </summary>
    public bool UpdateUserObject(long objectId, string name)
    {
      bool rc = false;

      if (SessionId == 0)
        return rc;

      OpenRequest(TPRRequests.UserObjects, (int)TPRUserObjectRquestCommands.UpdateName, false );
      DataOut.WriteInt64(objectId);
      DataOut.WriteString(name);

      WriteData();

      long result = ReadInt64();

      rc = result == 0;

      return rc;
    }

    /// <summary>
    /// Sends only the id and the new tag.
    /// </summary>
    public bool UpdateUserObject(long objectId, long tag)
    {
      bool rc = false;

      if (SessionId == 0)
        return rc;

      OpenRequest(TPRRequests.UserObjects, (int)TPRUserObjectRquestCommands.UpdateTag, false );
      DataOut.WriteInt64(objectId);
      DataOut.WriteInt64(tag);

      WriteData();
      long result = ReadInt64();

      rc = result == 0;

      return rc;
    }

    public bool DeleteUserObject(long objectId)
    {
      bool rc = false;

      if (SessionId == 0)
        return rc;

      OpenRequest(TPRRequests.UserObjects, (int)TPRUserObjectRquestCommands.Delete, false);
      WriteInt64(objectId);

      long result = ReadInt64();

      rc = result == 0;
      return rc;
    }

    //  defines the different commands that can be performed with a UserObject request
    private enum TPRUserObjectRquestCommands
    {
      /// <summary>
      /// Command codes sent with UserObjects requests; they must match the server's numbering.
      /// </summary>
      List      = 1,     //  as of version 1.5
      Add       = 2,
      Update    = 3,
      Delete    = 4,
      ListFull  = 5,     //  as of version 1.6
      GetById   = 6,
      AddAndTree= 7,
      UpdateName= 8,
      UpdateTag = 9,
      ListByTag = 10,
      GetTypedFullByTag = 11,
      AddAndTreeBlk = 12
    }
  }
}
