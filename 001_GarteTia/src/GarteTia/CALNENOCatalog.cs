namespace GarteTia
{
    public class CALNENOCatalogEntry
    {
        public long Id { get; internal set; }
        public long ParentId { get; internal set; }
        public CALNENOCatalogTreeEntryTypes EntryType { get; internal set; }
        public long Position { get; internal set; }
    }

    public class CALNENOCatalogFolder
    {
        public long Id { get; internal set; }
        public string Name { get; internal set; }
        public string Description { get; internal set; }
        public string Tag { get; internal set; }
    }

    public class CALNENOCatalogItem
    {
        public long Id { get; internal set; }
        public string Name { get; internal set; }
        public string Description { get; internal set; }
        public string Tag { get; internal set; }
    }
}
