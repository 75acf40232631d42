/*
 * An Id/Name record whose setters are internal to the assembly.
 */
namespace GarteTia
{
    public class TPRFondSegment
    {
        public long Id { get; internal set; }
        public string Name { get; internal set; }
    }
}
