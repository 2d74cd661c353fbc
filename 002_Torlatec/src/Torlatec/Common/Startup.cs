/*
 * Runs one-time setup. OnLoad initialises four helpers once, and OnRun only records that it was
 * called. Both guards are plain static flags with no locking.
 */
using System.Collections.Concurrent;
using Torlatec.Common.Enums;
using Torlatec.Common.Utility;

namespace Torlatec.Common
{
    public static class Startup
    {
        static bool OnLoadCalled, OnRunCalled;

        public static void OnLoad()
        {
            if (OnLoadCalled)
                return;
            OnLoadCalled = true;

            StringSplit.Init();
            Country2Language.SetEU();
            UnistreamReuse.Init();
            StreamingManagerReuse.Init();
        }

        public static void OnRun()
        {
            if (OnRunCalled)
                return;
            OnRunCalled = true;
        }
    }
}
