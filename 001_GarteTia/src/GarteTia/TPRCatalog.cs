/*
 * Holds catalog data as read by GetCatalogStructure. Entries form the tree through ParentId,
 * EntryType and Position. Folders and items carry the texts and are kept in Int64-keyed
 * dictionaries.
 */
namespace GarteTia
{
    public class TPRCatalogEntry
    {
        public long Id { get; internal set; }
        public long ParentId { get; internal set; }
        public TPRCatalogTreeEntryTypes EntryType { get; internal set; }
        public long Position { get; internal set; }
    }

    public class TPRCatalogFolder
    {
        public long Id { get; internal set; }
        public string Name { get; internal set; }
        public string Description { get; internal set; }
        public string Tag { get; internal set; }
    }

    public class TPRCatalogItem
    {
        public long Id { get; internal set; }
        public string Name { get; internal set; }
        public string Description { get; internal set; }
        public string Tag { get; internal set; }
    }
}
