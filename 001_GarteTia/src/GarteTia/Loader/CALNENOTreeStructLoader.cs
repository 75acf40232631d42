using System;
using System.Net;

namespace GarteTia
{
    internal class CALNENOTreeStructLoader
    {
        private readonly CALNENOTreeStructRequest _request;

        private CALNENOTreeStructRequest Request { get { return _request; } }

        #region constructor(s)
        internal CALNENOTreeStructLoader(int sessionId, IPEndPoint servEndPoint)
        {
            _request = new CALNENOTreeStructRequest(sessionId, servEndPoint);
        }
        #endregion
        #region public functions
        public bool BeginGetTreeStruct(int objectTypeId)
        {
            return this.Request.BeginTreeLoad(objectTypeId);
        }
        public CALNENOTreeEntry GetNextTreeStruct()
        {
            return this.Request.GetNextTreeEntry();
        }
        public bool GetNextTreeStruct(out CALNENOTreeEntry treeEntry)
        {
            treeEntry = this.Request.GetNextTreeEntry();
            return treeEntry != null;
        }
        public bool AddTreeStruct(ref CALNENOTreeEntry treeEntry)
        {
            return this.Request.AddTreeEntry(ref treeEntry);
        }
        public bool UpdateTreeStruct(CALNENOTreeEntry treeEntry)
        {
            return this.Request.UpdateTreeEntry(treeEntry);
        }
        public bool DeleteTreeStruct(Int64 entryId)
        {
            return this.Request.DeleteTreeEntry(entryId);
        }
        public CALNENOTreeEntry CreateTreeEntry()
        {
            return new CALNENOTreeEntry();
        }
        #endregion
    }
}
