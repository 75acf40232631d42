namespace GarteTia
{
    public class CALNENOAssetManagementCompany
    {
        public long Id { get; internal set; }
        public string Name { get; internal set; }
    }

    public class CALNENOAssetManagementField
    {
        public long Id { get; internal set; }
        public string Name { get; internal set; }
    }
}
