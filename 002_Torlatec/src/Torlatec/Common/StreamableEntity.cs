using System;

namespace Torlatec.Common
{
    /// <summary>
    /// Abstract base for classes that stream themselves and declare the TorlatecStreamableEntity
    /// members as overrides.
    /// </summary>
    public abstract class StreamableEntity : TorlatecStreamableEntity
    {
        public abstract void loadFields(CustomReader r, Int32 SavedWithVersion);
        public abstract void saveFields(CustomWriter w, Int32 SaveVersion);
        public abstract Int32 Version(Int32 ClientAPIVersion);
        public abstract Int32 ClassId();
    }
}
