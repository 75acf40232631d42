/*
 * Wraps one TPRTreeFolderRequest, built from a session id and server endpoint, and hands every
 * folder operation to it. A caller first starts a load with BeginGetTreeNodes, then pulls folders
 * one at a time with GetNextFolder or GetNextTreeStruct. Add, update and delete go straight to the
 * same request object.
 */
using System;
using System.Net;

namespace GarteTia
{
    /// <summary>
    /// Liefert die TreeFolder.
    /// </summary>
    internal class TPRTreeFolderLoader
    {
        /// <summary>
        /// Created once in the constructor, so the loads and edits made through one loader all use
        /// this request.
        /// </summary>
        private readonly TPRTreeFolderRequest _request;

        internal TPRTreeFolderLoader(int sessionId, IPEndPoint servEndPoint)
        {
            _request = new TPRTreeFolderRequest(sessionId, servEndPoint);
        }
        #region public functions
        /// <summary>
        /// BeginGetTreeNodes
        /// </summary>
        /// <param name="objectTypeId">Objekttyp</param>
        public bool BeginGetTreeNodes(Int32 objectTypeId)
        {
            return _request.BeginNodeLoad(objectTypeId);
        }
        /// <summary>
        /// GetNextFolder
        /// </summary>
        public TPRTreeFolder GetNextFolder()
        {
            return _request.GetNextNodeEntry();
        }
        /// <summary>
        /// GetNextTreeStruct
        /// </summary>
        /// <returns>
        /// TRUE, wenn es noch ein Folder gibt, sonst FALSE</returns>
        public bool GetNextTreeStruct(out TPRTreeFolder treeFolder)
        {
            // The out overload turns a null entry into false, which lets it drive a while loop
            // over the folders.
            treeFolder = _request.GetNextNodeEntry();
            return treeFolder != null;
        }
        public bool AddTreeFolder(ref TPRTreeFolder treeFolder)
        {
            return _request.AddTreeFolder(ref treeFolder);
        }
        public bool UpdateTreeFolder(TPRTreeFolder treeFolder)
        {
            return _request.UpdateTreeFolder(treeFolder);
        }
        public bool DeleteTreeFolder(Int64 entryId)
        {
            return _request.DeleteTreeNode(entryId);
        }
        public TPRTreeFolder CreateTreeFolder()
        {
            // Only creates the object in memory; it reaches the request only when passed to
            // AddTreeFolder.
            return new TPRTreeFolder();
        }
        #endregion
    }
}
