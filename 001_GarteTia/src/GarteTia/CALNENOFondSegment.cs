namespace GarteTia
{
    public class CALNENOFondSegment
    {
        public long Id { get; internal set; }
        public string Name { get; internal set; }
    }
}
