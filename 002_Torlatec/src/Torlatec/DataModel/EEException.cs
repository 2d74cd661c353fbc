/*
 * A streamable entity holding an exception value, its description and its text form; it is
 * identified by _ExceptionValue for equality and hashing and has a single stream version.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    public class EEException : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        int _CompanyId;
        public Int32 _ExceptionValue;
        public String _Description;
        public String _ExceptionValueStr;

        /// <summary>
        /// When the other object's value is nonzero the values decide; otherwise only the same
        /// reference is equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var cacheObj = obj as EEException;
            if (cacheObj != null && cacheObj._ExceptionValue != 0)
                return _ExceptionValue == cacheObj._ExceptionValue;
            return (this as object) == cacheObj;
        }

        public override int GetHashCode()
        {
            return _ExceptionValue;
        }

        public System.Type BaseEntityType()
        {
            return typeof(EEException);
        }

        public int Version(int ClientAPIVersion)
        {
            return 1;
        }
        
        public int ClassId() { return 401; }

        /// <summary>
        /// The write order here must match the read order in loadFields.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeNum(_ExceptionValue, w);	
            Streaming.writeString(_Description, w);
			Streaming.writeString(_ExceptionValueStr, w);

        }	

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Any version other than 1 is rejected.
            if (SavedWithVersion < 1 || SavedWithVersion > 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;

            _ExceptionValue = (int)r.readNum();
            _Description = r.readString(500);
            _ExceptionValueStr = r.readString(10);
        }
	    
        /// <summary>
        /// Assignable only while 0; loadFields writes the field directly.
        /// </summary>
        public int CompanyId 
        { 
            get { return _CompanyId; }
            set { if (_CompanyId == 0) _CompanyId = value; }
        }
    }
}
