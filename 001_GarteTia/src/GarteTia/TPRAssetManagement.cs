/*
 * Two plain Id/Name records whose setters are internal, so only this assembly fills them.
 */
namespace GarteTia
{
    public class TPRAssetManagementCompany
    {
        public long Id { get; internal set; }
        public string Name { get; internal set; }
    }

    public class TPRAssetManagementField
    {
        public long Id { get; internal set; }
        public string Name { get; internal set; }
    }
}
