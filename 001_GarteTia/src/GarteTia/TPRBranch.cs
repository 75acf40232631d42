/*
 * An Id/Name record whose Equals compares only Id and ignores Name.
 */
namespace GarteTia
{
    public class TPRBranch
    {
        public long Id { get; internal set; }
        public string Name { get; internal set; }

        public bool Equals(TPRBranch other)
        {
            return Id == other.Id;
        }
    }
}
