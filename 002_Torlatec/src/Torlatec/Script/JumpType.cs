/*
 * Names three control-flow jumps: Break 0, Continue 1, Return 2.
 */
namespace Torlatec.Script
{
    public enum JumpType:int { Break, Continue, Return };
}
