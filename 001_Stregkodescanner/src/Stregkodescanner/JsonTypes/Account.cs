/*
 * Plain data record that pairs a name and an integer id with a selection flag.
 */
namespace Stregkodescanner.JsonTypes
{
    public class Account
    {
        public string Name;
        public bool Selected;
        public int Id;
    }
}
