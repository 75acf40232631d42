// Replacement TPR server (stubs/): the catalog (request id 3): its tree and the symbols of a catalog.
namespace TPRServer;

public partial class DataFile
{
    public Catalog Catalog { get; set; } = new();
}

/// <summary>The catalog tree: folders, and items (catalogs) holding symbol numbers; parent 0 is the root.</summary>
public class Catalog
{
    public List<CatalogNode> Folders { get; set; } = new();
    public List<CatalogNode> Items { get; set; } = new();
}

public class CatalogNode
{
    public int Id { get; set; }
    public int ParentId { get; set; }
    public string ShortName { get; set; }
    public string Name { get; set; }
    public List<int> Symbols { get; set; } = new();
}

public static class CatalogRequests
{
    /// <summary>Structure (3): {id, parent, type, position among its siblings} for folders then items,
    /// 0000; folders {id, name}, 0000; items {UInt16 id, short name, name}, 0000.</summary>
    [Handler(3, 3)]
    static void Structure(Conn c)
    {
        var catalog = c.Session == null ? new Catalog() : DataFile.Current.Catalog;
        var nodes = catalog.Folders.Select(f => (Node: f, Type: 0)).Concat(catalog.Items.Select(i => (Node: i, Type: 1))).ToList();
        c.SendList(nodes, (w, n) => w.Int32(n.Node.Id).Int32(n.Node.ParentId).Byte(n.Type)
            .Int32(nodes.Where(s => s.Node.ParentId == n.Node.ParentId).ToList().IndexOf(n)));
        c.SendList(catalog.Folders, (w, f) => w.Int32(f.Id).Str(f.Name));
        c.SendList(catalog.Items, (w, i) => w.Int16(i.Id).Str(i.ShortName).Str(i.Name));
    }

    /// <summary>Content (10): block{Int16 catalogId, Int16 exchange, Int16 secType} (0 and -1: no filter);
    /// the catalog's symbols, then 0000.</summary>
    [Handler(3, 10)]
    static void Content(Conn c)
    {
        var block = c.ReadBlock();
        var symbols = new List<SymbolData>();
        if (block != null && c.Session != null)
        {
            int id = block.ReadInt16();
            short exchange = block.ReadInt16(), securityType = block.ReadInt16();
            if (DataFile.Current.Catalog.Items.Find(i => i.Id == id) is { } item)
                symbols = item.Symbols.Select(DataFile.Current.Symbol)
                    .Where(s => s != null && (exchange <= 0 || s.Exchange == exchange) && (securityType <= 0 || s.SecurityType == securityType))
                    .ToList();
        }
        SymbolRecords.SendList(c, symbols);
    }
}
