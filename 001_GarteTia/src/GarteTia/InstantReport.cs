/*
 * Holds a report URL whose setter is internal to this assembly.
 */
namespace GarteTia
{
    internal class InstantReport
    {
        public string Url { get; internal set; }
    }
}
