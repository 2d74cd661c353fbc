/*
 * Reads and writes a login record's fields in a fixed order behind a leading version byte. A 4
 * means a 16-byte cookie comes first and a 3 means there is none. The file also packs a permission
 * level for each task into one long as 2-bit slots. loadFields and saveFields must keep the same
 * field order, because nothing in the stream marks where one field ends and the next begins.
 */
using System;
using System.Security.Cryptography;
using Torlatec.DataModel;
using Torlatec.Common.Utility;

namespace Torlatec.Common.User
{
    public class LoginCommon : TorlatecStreamableEntity
    {
        public string LoginId;
        public string password;
        public string customInfo;
        public LoginType loginProfile;
        public int ClientAPIVersion;
        public DateTime BuildTime;
        public bool isEncrypted, compression;
        public Language DefaultLanguage;
        public Guid AccessIdent;
        public byte[] LoggedInCookie;

        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return 6; }
        /// <summary>
        /// The SavedWithVersion argument is ignored and only the byte read here picks the layout.
        /// Any value other than 3 or 4 throws VersionException before any further field is read.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            var Version = r.readByte();
            if (Version == 4) 
            {
                 LoggedInCookie = r.readBytes(16);
            } 
            else if (Version != 3)
                throw new VersionException(this, Version);

            LoginId = StreamingManager.readString(r);
            password = StreamingManager.readString(r);
            customInfo = StreamingManager.readString(r);
            loginProfile = (LoginType) r.readByte();
            ClientAPIVersion = (int)StreamingManager.readNum(r);
            BuildTime = StreamingManager.readSmallDateTime(r);
            isEncrypted = r.readBoolean();
            compression = r.readBoolean();
            AccessIdent = r.GetGuid();
            DefaultLanguage = (Language)r.readByte();
        }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // A null cookie selects layout 3. loadFields reads back exactly 16 bytes after a 4, so
            // the fields after it line up only when the cookie holds 16 bytes.
            if (LoggedInCookie != null) {
                w.write((byte)4);
                w.write(LoggedInCookie);
            } else
                w.write((byte)3);

            StreamingManager.writeString(LoginId, w);
            StreamingManager.writeString(password, w);
            StreamingManager.writeString(customInfo, w);
            w.write((byte) loginProfile);
            StreamingManager.writeNum(ClientAPIVersion, w);
            StreamingManager.writeSmallDateTime(BuildTime, w);
            w.write(isEncrypted);
            w.write(compression);
            // Written as the Guid's 16 raw bytes, in the slot where loadFields reads AccessIdent
            // back.
            w.write(AccessIdent.ToByteArray(), 0, 16);
            w.write((byte)DefaultLanguage);
        }
    }

    public static class AccessLevel
    {
        public const CompanyTasks MaxTask = CompanyTasks.Company;
        public const FixedProfiles MaxFixedProfiles = FixedProfiles.DataEntry;

        /// <summary>
        /// All access
        /// </summary>
        public const long FullAccess = 17592186044415L;

        /// <summary>
        /// All with read only access
        /// </summary>
        public const long ViewAll = 5864062014805L;
         
        /// <summary>
        /// Each task owns two bits at offset task*2, which Set clears before ORing in Level. For
        /// example, task 3 with Level 2 on 0 gives 2&lt;&lt;6 = 128, and Get(128, task 3) gives
        /// (128&gt;&gt;6)&amp;3 = 2. Level must fit in two bits or it spills into the next task's
        /// slot.
        /// </summary>
        public static long Set(long Rights, CompanyTasks task, CompanyPermissions Level)
        {
            var offset = ((int) task) << 1;
            return (Rights & ~(3L << offset)) | (((long)Level)<<offset);
        }
        public static CompanyPermissions Get(long Rights, CompanyTasks task)
        {
            var offset = ((int)task) << 1;
            return (CompanyPermissions) (int) ((Rights >> offset) & 3);
        }
        /// <summary>
        /// The fixed profile lives in bits 56 and 57, outside the task slots, and SetFixedProfile
        /// replaces only those two bits.
        /// </summary>
        public static FixedProfiles GetFixedProfile(long Rights)
        {
            return (FixedProfiles)(int)((Rights >> 56) & 3);
        }
        public static long SetFixedProfile(long Rights, FixedProfiles profile)
        {
            return (Rights & ~(3L << 56)) | (((long)profile) << 56);
        }
    }
}
