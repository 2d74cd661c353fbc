/*
 * How a contact came in; Unknown is 0, the default when unset.
 */
namespace Torlatec.Common
{
    public enum ContactFrom
    {
        Unknown,
        Website,
        Email,
        Phone,
        Telemarketing,
        Seminar,
        Accountant,
        UsedBefore,
        Referred
    }

}
