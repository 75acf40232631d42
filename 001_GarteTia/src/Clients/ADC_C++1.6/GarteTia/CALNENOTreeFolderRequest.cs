using System;
using System.Net;
using GarteTia.Events;

//**************************************************************************
namespace GarteTia
{
  //************************************************************************
  internal class CALNENOTreeFolderRequest : CALNENORequest
  {
    public CALNENOTreeFolderRequest(int sessionId, IPEndPoint servEndPoint)
      : base(sessionId, servEndPoint)
    {
    }

    public bool BeginNodeLoad(int objectTypeId)
    {
      bool rc = false;

      if (SessionId == 0)
        return rc;

      OpenRequest(CALNENORequests.TreeFolder, (int)CALNENOTreeFolderRequestCommands.List, false);
      WriteInt32(objectTypeId);

      rc = true;

      return rc;
    }


    public CALNENOTreeFolder GetNextNodeEntry()
    {
      CALNENOTreeFolder treeFolder = null;
      if (!DataIn.DataAvailable()) 
      { 
        ReadData();
      }

      if (DataIn.DataAvailable())
      {
        try
        {
          treeFolder = new CALNENOTreeFolder();

          //  The sequence of following commands is important, do not modify!!!!    
          treeFolder.NodeId = DataIn.ReadInt64();
          treeFolder.Name = DataIn.ReadString(CALNENOConstant.TreeFolderNameSize);
          treeFolder.TreeType = (CALNENOUserObjectType) DataIn.ReadInt32();
        }
        catch (Exception)
        {
          treeFolder = null;
        }
      }

      return treeFolder;
    }
    
    public bool AddTreeFolder(ref CALNENOTreeFolder treeFolder)
    {
      bool rc = false;

      if (SessionId == 0)
        return rc;

      OpenRequest(CALNENORequests.TreeFolder, (int)CALNENOTreeFolderRequestCommands.Add, false);    
      DataOut.WriteString(treeFolder.Name);
      DataOut.WriteInt32((int)treeFolder.TreeType);

      WriteData();

      long treeFolderId = ReadInt64();

      rc = treeFolderId > 0;
      if (rc)
      {
        treeFolder.NodeId = treeFolderId;
      }

      return rc;
    }

    public bool UpdateTreeFolder(CALNENOTreeFolder treeFolder)
    {
      bool rc = false;

      if (SessionId == 0)
        return rc;
      OpenRequest(CALNENORequests.TreeFolder, (int)CALNENOTreeFolderRequestCommands.Update, false);

      DataOut.WriteInt64(treeFolder.NodeId);
      DataOut.WriteString(treeFolder.Name);
      DataOut.WriteInt32((int)treeFolder.TreeType);

      WriteData();
      long result = ReadInt64();

      rc = result == 0;

      return rc;
    }

    public bool DeleteTreeNode(long folderId)
    {
      bool rc = false;

      if (SessionId == 0)
        return rc;

      OpenRequest(CALNENORequests.TreeFolder, (int)CALNENOTreeFolderRequestCommands.Delete, false);
      WriteInt64(folderId);

      long result = ReadInt64();

      rc = result == 0;
      return rc;
    }

    //  defines the different commands that can be performed with a TreeFolder request
    private enum CALNENOTreeFolderRequestCommands
    {
      List   = 1, 
      Add    = 2,
      Update = 3,
      Delete = 4      
    }

  }
}
