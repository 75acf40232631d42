// Replacement TPR server (stubs/): watch-list content (request id 7) and watch-list admin (request id 5).
namespace TPRServer;

/// <summary>The account's watch lists (User.WatchLists, kept while the server runs; lock the list to use it).</summary>
public static class WatchListRequests
{
    /// <summary>Content (7/6): block{cz listId}; the list's symbols with entry ids 1, 2, ..., then 0000.</summary>
    [Handler(7, 6)]
    static void Content(Conn c)
    {
        int id = c.ReadBlock()?.ReadCz() ?? 0;
        var records = new List<(SymbolData, long)>();
        if (c.Session?.User.WatchLists is { } lists)
            lock (lists)
                if (lists.Find(l => l.Id == id) is { } list)
                    for (int i = 0; i < list.Symbols.Count; i++)
                        if (DataFile.Current.Symbol(list.Symbols[i]) is { } s)
                            records.Add((s, i + 1));
        SymbolRecords.SendList(c, records);
    }

    /// <summary>Add list (5/3): block{str name, Int32 catalogId}; raw Int32 new list id (above every
    /// account's ids), -1 without a session.</summary>
    [Handler(5, 3)]
    static void AddList(Conn c)
    {
        var block = c.ReadBlock();
        var lists = c.Session?.User.WatchLists;
        if (block == null || lists == null)
        {
            c.SendRawInt32(-1);
            return;
        }
        var list = new WatchList { Name = block.ReadString(), CatalogId = block.ReadInt32() };
        lock (DataFile.Current.Users)
        {
            list.Id = DataFile.Current.Users.SelectMany(u => u.WatchLists).Select(l => l.Id).DefaultIfEmpty(0).Max() + 1;
            lock (lists)
                lists.Add(list);
        }
        c.SendRawInt32(list.Id);
    }

    /// <summary>Rename list (5/4): block{cz listId, str name}; raw Int32 0, or -1 for a list the account lacks.</summary>
    [Handler(5, 4)]
    static void RenameList(Conn c)
    {
        var block = c.ReadBlock();
        var list = Find(c, block);
        if (list != null)
            list.Name = block.ReadString();
        c.SendRawInt32(list == null ? -1 : 0);
    }

    /// <summary>Delete list (5/5): block{cz listId}; raw Int32 0, or -1 for a list the account lacks.</summary>
    [Handler(5, 5)]
    static void DeleteList(Conn c)
    {
        var list = Find(c, c.ReadBlock());
        if (list != null)
            lock (c.Session.User.WatchLists)
                c.Session.User.WatchLists.Remove(list);
        c.SendRawInt32(list == null ? -1 : 0);
    }

    /// <summary>The session account's list whose id the block starts with (cz).</summary>
    static WatchList Find(Conn c, Block block)
    {
        var lists = c.Session?.User.WatchLists;
        if (block == null || lists == null)
            return null;
        int id = block.ReadCz();
        lock (lists)
            return lists.Find(l => l.Id == id);
    }
}
