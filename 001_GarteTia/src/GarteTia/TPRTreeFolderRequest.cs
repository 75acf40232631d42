/*
 * Client side of a folder protocol: it lists, adds, updates and deletes tree folders over a
 * TPRRequest session, writing fields in a fixed order after a TreeFolder command code. Listing
 * takes two steps: BeginNodeLoad sends the List command with an object type id, and then
 * GetNextNodeEntry is called repeatedly until it returns null. Each method that opens a request
 * first checks for a nonzero SessionId and otherwise returns false without sending anything.
 */
using System;
using System.Net;

//**************************************************************************
namespace GarteTia
{
  //************************************************************************
  internal class TPRTreeFolderRequest : TPRRequest
  {
    public TPRTreeFolderRequest(int sessionId, IPEndPoint servEndPoint)
      : base(sessionId, servEndPoint)
    {
    }

    public bool BeginNodeLoad(int objectTypeId)
    {
      bool rc = false;

      if (SessionId == 0)
        return rc;

      OpenRequest(TPRRequests.TreeFolder, (int)TPRTreeFolderRequestCommands.List, false);
      WriteInt32(objectTypeId);

      rc = true;

      return rc;
    }


    public TPRTreeFolder GetNextNodeEntry()
    {
      TPRTreeFolder treeFolder = null;
      // Records are taken from the DataIn buffer, and another block is fetched only when the
      // buffer is empty, so one ReadData can yield several records.
      if (!DataIn.DataAvailable()) 
      { 
        ReadData();
      }

      // If the buffer is still empty after fetching, the list is exhausted and null is returned.
      if (DataIn.DataAvailable())
      {
        try
        {
          treeFolder = new TPRTreeFolder();

          //  The sequence of following commands is important, do not modify!!!!    
          treeFolder.NodeId = DataIn.ReadInt64();
          treeFolder.Name = DataIn.ReadString(TPRConstant.TreeFolderNameSize);
          treeFolder.TreeType = (TPRUserObjectType) DataIn.ReadInt32();
        }
        catch (Exception)
        {
          // A record that fails to parse is also reported as null, so the caller cannot tell it
          // apart from the end of the list.
          treeFolder = null;
        }
      }

      return treeFolder;
    }
    
    public bool AddTreeFolder(ref TPRTreeFolder treeFolder)
    {
      bool rc = false;

      if (SessionId == 0)
        return rc;

      OpenRequest(TPRRequests.TreeFolder, (int)TPRTreeFolderRequestCommands.Add, false);    
      DataOut.WriteString(treeFolder.Name);
      DataOut.WriteInt32((int)treeFolder.TreeType);

      WriteData();

      // The server replies with the new folder id. A positive value means success and is copied
      // into the caller's object; otherwise NodeId is left unchanged.
      long treeFolderId = ReadInt64();

      rc = treeFolderId > 0;
      if (rc)
      {
        treeFolder.NodeId = treeFolderId;
      }

      return rc;
    }

    public bool UpdateTreeFolder(TPRTreeFolder treeFolder)
    {
      bool rc = false;

      if (SessionId == 0)
        return rc;
      OpenRequest(TPRRequests.TreeFolder, (int)TPRTreeFolderRequestCommands.Update, false);

      DataOut.WriteInt64(treeFolder.NodeId);
      DataOut.WriteString(treeFolder.Name);
      DataOut.WriteInt32((int)treeFolder.TreeType);

      WriteData();
      long result = ReadInt64();

      // Unlike Add, this reply signals success only when it is exactly 0; DeleteTreeNode follows
      // the same rule.
      rc = result == 0;

      return rc;
    }

    public bool DeleteTreeNode(long folderId)
    {
      bool rc = false;

      if (SessionId == 0)
        return rc;

      OpenRequest(TPRRequests.TreeFolder, (int)TPRTreeFolderRequestCommands.Delete, false);
      WriteInt64(folderId);

      long result = ReadInt64();

      rc = result == 0;
      return rc;
    }

    //  defines the different commands that can be performed with a TreeFolder request
    private enum TPRTreeFolderRequestCommands
    {
      /// <summary>
      /// These numbers are sent as the command code in OpenRequest and must match the server's
      /// TreeFolder commands.
      /// </summary>
      List   = 1, 
      Add    = 2,
      Update = 3,
      Delete = 4      
    }

  }
}
