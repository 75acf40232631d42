using System.Collections.Generic;
using System.Net;

namespace GarteTia
{
    internal class CALNENOUserObjectsLoader
    {
        private readonly CALNENOUserObjectsRequest _request;

        private CALNENOUserObjectsRequest Request { get { return _request; } }

        #region constructor(s)
        internal CALNENOUserObjectsLoader(int sessionId, IPEndPoint servEndPoint)
        {
            _request = new CALNENOUserObjectsRequest(sessionId, servEndPoint);
        }
        #endregion
        #region public functions
        public bool BeginGetUserObjects(int objectTypeId, bool withTag = false, long tag = 0)
        {
            return this.Request.BeginObjectLoad(objectTypeId, withTag, tag);
        }       
        public bool BeginGetFullUserObjects(int objectTypeId, bool withTag = false, long tag = 0)
        {
            return this.Request.BeginFullObjectLoad(objectTypeId, withTag, tag);
        }
        public CALNENOUserObject GetUserObject(long objectId)
        {
            return this.Request.GetSingleObject(objectId);
        }
        public CALNENOUserObject GetNextUserObject()
        {
            return this.Request.GetNextObjectEntry();
        }
        public bool GetNextUserObject(out CALNENOUserObject userObject)
        {
            userObject = this.Request.GetNextObjectEntry();
            return userObject != null;
        }
        public bool AddUserObject(ref CALNENOUserObject userObject)
        {
            return this.Request.AddUserObject(ref userObject);
        }
        public bool AddUserObjectAndTree(ref CALNENOUserObject userObject, ref CALNENOTreeEntry treeEntry)
        {
            return Request.AddUserObjectAndTree(ref userObject, ref treeEntry);
        }
        public bool AddUserObjectAndTree(List<CALNENOUserObject> userObjects, List<CALNENOTreeEntry> treeEntries)
        {
            return Request.AddUserObjectAndTree(userObjects, treeEntries);
        }
        public bool UpdateUserObject(CALNENOUserObject userObject)
        {
            return this.Request.UpdateUserObject(userObject);
        }
        public bool UpdateUserObject(long objectId, string newName)
        {
            return Request.UpdateUserObject(objectId, newName);
        }
        public bool UpdateUserObject(long objectId, long newTag)
        {
            return Request.UpdateUserObject(objectId, newTag);
        }
        public bool DeleteUserObject(long entryId)
        {
            return this.Request.DeleteUserObject(entryId);
        }
        public CALNENOUserObject CreateUserObject()
        {
            return new CALNENOUserObject();
        }
        public CALNENOTreeEntry CreateTreeEntry()
        {
            return new CALNENOTreeEntry();
        }
        #endregion
    }
}
