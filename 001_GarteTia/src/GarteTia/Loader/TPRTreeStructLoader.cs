/*
 * Follows the same pattern as the folder loader, but for tree entries: every call goes to the one
 * TPRTreeStructRequest this loader owns. BeginGetTreeStruct must start a load before
 * GetNextTreeStruct is polled. The bool overload returns false once the request yields null.
 */
using System;
using System.Net;

namespace GarteTia
{
    internal class TPRTreeStructLoader
    {
        private readonly TPRTreeStructRequest _request;

        /// <summary>
        /// Read-only accessor over _request, used by every public method.
        /// </summary>
        private TPRTreeStructRequest Request { get { return _request; } }

        #region constructor(s)
        internal TPRTreeStructLoader(int sessionId, IPEndPoint servEndPoint)
        {
            _request = new TPRTreeStructRequest(sessionId, servEndPoint);
        }
        #endregion
        #region public functions
        public bool BeginGetTreeStruct(int objectTypeId)
        {
            return this.Request.BeginTreeLoad(objectTypeId);
        }
        public TPRTreeEntry GetNextTreeStruct()
        {
            return this.Request.GetNextTreeEntry();
        }
        public bool GetNextTreeStruct(out TPRTreeEntry treeEntry)
        {
            treeEntry = this.Request.GetNextTreeEntry();
            return treeEntry != null;
        }
        public bool AddTreeStruct(ref TPRTreeEntry treeEntry)
        {
            return this.Request.AddTreeEntry(ref treeEntry);
        }
        public bool UpdateTreeStruct(TPRTreeEntry treeEntry)
        {
            return this.Request.UpdateTreeEntry(treeEntry);
        }
        public bool DeleteTreeStruct(Int64 entryId)
        {
            return this.Request.DeleteTreeEntry(entryId);
        }
        public TPRTreeEntry CreateTreeEntry()
        {
            // Only allocates an entry in memory; AddTreeStruct is the call that passes it to the
            // request.
            return new TPRTreeEntry();
        }
        #endregion
    }
}
