/*
 * Gives access to user objects through one TPRUserObjectsRequest per loader, and every method
 * hands its arguments to that request unchanged. Reading starts with BeginGetUserObjects or
 * BeginGetFullUserObjects, whose withTag and tag arguments default to false and 0. It continues
 * with GetNextUserObject until that yields null. Single lookups, adds, updates and deletes use the
 * same request.
 */
using System.Collections.Generic;
using System.Net;

namespace GarteTia
{
    internal class TPRUserObjectsLoader
    {
        private readonly TPRUserObjectsRequest _request;

        private TPRUserObjectsRequest Request { get { return _request; } }

        #region constructor(s)
        internal TPRUserObjectsLoader(int sessionId, IPEndPoint servEndPoint)
        {
            _request = new TPRUserObjectsRequest(sessionId, servEndPoint);
        }
        #endregion
        #region public functions
        /// <summary>
        /// This method and BeginGetFullUserObjects differ only in which request method they call.
        /// </summary>
        public bool BeginGetUserObjects(int objectTypeId, bool withTag = false, long tag = 0)
        {
            return this.Request.BeginObjectLoad(objectTypeId, withTag, tag);
        }       
        public bool BeginGetFullUserObjects(int objectTypeId, bool withTag = false, long tag = 0)
        {
            return this.Request.BeginFullObjectLoad(objectTypeId, withTag, tag);
        }
        public TPRUserObject GetUserObject(long objectId)
        {
            return this.Request.GetSingleObject(objectId);
        }
        public TPRUserObject GetNextUserObject()
        {
            return this.Request.GetNextObjectEntry();
        }
        /// <summary>
        /// Returns false when the request hands back null, so it can drive a while loop.
        /// </summary>
        public bool GetNextUserObject(out TPRUserObject userObject)
        {
            userObject = this.Request.GetNextObjectEntry();
            return userObject != null;
        }
        public bool AddUserObject(ref TPRUserObject userObject)
        {
            return this.Request.AddUserObject(ref userObject);
        }
        /// <summary>
        /// Adds an object together with a tree entry in one request call. Both are passed by ref,
        /// so the request can reassign the caller's variables.
        /// </summary>
        public bool AddUserObjectAndTree(ref TPRUserObject userObject, ref TPRTreeEntry treeEntry)
        {
            return Request.AddUserObjectAndTree(ref userObject, ref treeEntry);
        }
        public bool AddUserObjectAndTree(List<TPRUserObject> userObjects, List<TPRTreeEntry> treeEntries)
        {
            return Request.AddUserObjectAndTree(userObjects, treeEntries);
        }
        public bool UpdateUserObject(TPRUserObject userObject)
        {
            return this.Request.UpdateUserObject(userObject);
        }
        /// <summary>
        /// These overloads take just an object id plus a new name or a new tag, instead of a whole
        /// TPRUserObject.
        /// </summary>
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
        public TPRUserObject CreateUserObject()
        {
            return new TPRUserObject();
        }
        public TPRTreeEntry CreateTreeEntry()
        {
            return new TPRTreeEntry();
        }
        #endregion
    }
}
