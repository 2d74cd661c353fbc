/*
 * Day, month and year orders take 1 to 3; FromSettings is 0.
 */
namespace Torlatec.Common {
    public enum DateFormat {
        FromSettings = 0,
        dmy = 1,
        ymd = 2,
        mdy = 3
    }
}
