/*
 * Holds per-user client preferences: a set of boolean options packed into the Flags bit field, and
 * a list of saved window layouts that is read from and written to a stream. UserPreference sets
 * its internal Updated marker whenever SetFlag actually changes a bit, and it finds a window
 * layout by control name. UserWindowsSetting stores one layout's name, its docking type, and
 * either a docking position or a floating size, and it replaces small sizes with defaults on load.
 * UserWindowsSettingClient adds property wrappers over those fields.
 */
using System;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    public class UserPreference : TorlatecStreamableEntity
    {
        /// <summary>
        /// Only this array is streamed; saveFields does not write Flags or Updated.
        /// </summary>
        UserWindowsSetting[] WindowsSettings;

        internal bool Updated;
        internal long Flags;

        public bool ChangePassword
        {
            get { return (Flags & 1) != 0; }
            set { SetFlag(0, value); }
        }

        public bool BankStatementHorisontal
        {
            get { return (Flags & 2) != 0; }
            set { SetFlag(1, value); }
        }

        /// <summary>
        /// Bits 2 to 8 are inverted: a clear bit reads as true, so with Flags at 0 each of these
        /// options is on. For example, Debtor_OnlyOpen = false calls SetFlag(6, true), Flags
        /// becomes 64, and the getter then sees 64 &amp; 64 != 0 and returns false.
        /// </summary>
        public bool TransactionReport_skipBlank
        {
            get { return (Flags & 4) == 0; }
            set { SetFlag(2, !value); }
        }
        public bool TransactionReport_isAscending
        {
            get { return (Flags & 8) == 0; }
            set { SetFlag(3, !value); }
        }

        public bool Debtor_skipBlank
        {
            get { return (Flags & 16) == 0; }
            set { SetFlag(4, !value); }
        }
        public bool Debtor_isAscending
        {
            get { return (Flags & 32) == 0; }
            set { SetFlag(5, !value); }
        }

        public bool Debtor_OnlyOpen
        {
            get { return (Flags & 64) == 0; }
            set { SetFlag(6, !value); }
        }
        public bool Inventory_skipBlank
        {
            get { return (Flags & 128) == 0; }
            set { SetFlag(7, !value); }
        }

        public bool Inventory_isAscending
        {
            get { return (Flags & 256) == 0; }
            set { SetFlag(8, !value); }
        }

        /// <summary>
        /// Clears the bit, then ORs it back in when value is true. Updated is set only when Flags
        /// changed, so assigning the same value again leaves Updated as it was. Nothing in this
        /// class clears Updated.
        /// </summary>
        private void SetFlag(int bit, bool value)
        {
            var current = Flags;
            Flags = (Flags & ~(1L << bit)) | (value ? 1L << bit : 0L);
            if (current != Flags)
                Updated = true;
        }

        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return 12819; }
        /// <summary>
        /// Any stream version other than 1 returns without reading further, which leaves
        /// WindowsSettings untouched.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            var streamVer = r.readByte();
            if (streamVer != 1)
                return;

            WindowsSettings = (UserWindowsSetting[])(object)r.ToArray(typeof(UserWindowsSetting));
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.write((byte)1);
            w.ToStream(WindowsSettings, false);
        }
        /// <summary>
        /// Searches in order for the first entry whose name equals ControlName with an ordinal,
        /// case-sensitive comparison. Returns null when no array was loaded or nothing matches.
        /// </summary>
        public UserWindowsSetting GetWindowSetting(string ControlName)
        {
            if (WindowsSettings != null)
            {
                for (int n = 0; n < WindowsSettings.Length; n++)
                {
                    var current = WindowsSettings[n];
                    if (current.name == ControlName)
                        return current;
                }
            }
            return null;
        }
    }

    public class UserWindowsSetting : TorlatecStreamableEntity
    {
        public string name;
        public long floatHeight, floatWidth;
        public byte dockingType, dockingPos;

        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return 12818; }
        /// <summary>
        /// Version 1 streams carry sizes only for docking type 1, and version 2 streams carry them
        /// for every non-zero type; type 0 carries a docking position instead. Sizes of 10 or less
        /// become 500 and 600, so an entry whose sizes were never read and are still 0 also gets
        /// those defaults.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            byte streamVer = r.readByte();
            if (streamVer < 1)
                VersionException.Exit(this, streamVer);
            name = r.readString();

            dockingType = r.readByte();
            if (dockingType == 0)
                dockingPos = r.readByte();
            else if (streamVer > 1 || dockingType == 1)
            {
                floatHeight = StreamingManager.readNum(r);
                floatWidth = StreamingManager.readNum(r);
            }
            if (floatHeight <= 10)
                floatHeight = 500;
            if (floatWidth <= 10)
                floatWidth = 600;
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.write((byte)2);
            Streaming.writeString(name, w);
            w.write(dockingType);
            if (dockingType == 0)
                w.write(dockingPos);
            else
            {
                // The defaults 500 and 600 are written as 0, and loadFields maps any value of 10
                // or less back to them. For example, a floatWidth of 600 is stored as 0 and reads
                // back as 600.
                var h = floatHeight;
                if (h == 500)
                    h = 0;
                StreamingManager.writeNum(h, w);
                h = floatWidth;
                if (h == 600)
                    h = 0;
                StreamingManager.writeNum(h, w);
            }
        }
    }

    public class UserWindowsSettingClient : UserWindowsSetting
    {
        public string Name { get { return name; } set { name = value; } }
        /// <summary>
        /// Convert.ToInt64 rounds to the nearest whole number, with halves going to the even value,
        /// so 499.5 stores 500 and 498.5 stores 498.
        /// </summary>
        public double FloatHeight { get { return floatHeight; } set { floatHeight = Convert.ToInt64(value); } }
        public double FloatWidth { get { return floatWidth; } set { floatWidth = Convert.ToInt64(value); } }
        public byte DockingType { get { return dockingType; } set { dockingType = value; } }
        public byte DockingPos { get { return dockingPos; } set { dockingPos = value; } }
    }
}
