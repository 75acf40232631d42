// Replacement TPR server (stubs/): underlying assets of derivatives (request id 4, cmds 1 and 2).
namespace TPRServer;

public partial class DataFile
{
    public List<UnderlyingAsset> UnderlyingAssets { get; set; } = new();
}

/// <summary>An underlying asset: its symbol, whether it is a Eurex underlying (cmd 2) or one of
/// warrants and certificates (cmd 1), the issuer bit fields and the certificate-type bits.</summary>
public class UnderlyingAsset
{
    public int Symbol { get; set; }
    public bool Eurex { get; set; }
    public string UsaWpk { get; set; }
    public ulong OsIssuers { get; set; }
    public ulong CertificateIssuers { get; set; }
    public uint CertificateTypes { get; set; }
}

public static class UnderlyingRequests
{
    [Handler(4, 1)]
    static void Derivatives(Conn c) => Send(c, false);

    [Handler(4, 2)]
    static void Eurex(Conn c) => Send(c, true);

    /// <summary>The client sends nothing; records {str WPK (the WKN), str USA WPK, str name, Int16 country,
    /// UInt64 warrant issuers, UInt64 certificate issuers, UInt32 certificate types, 3 floats,
    /// Int16 security type}, then 0000.</summary>
    static void Send(Conn c, bool eurex)
    {
        var assets = DataFile.Current.UnderlyingAssets
            .Where(a => a.Eurex == eurex && c.Session != null)
            .Select(a => (Asset: a, Symbol: DataFile.Current.Symbol(a.Symbol)))
            .Where(x => x.Symbol != null);
        c.SendList(assets, (w, x) => w.Str(x.Symbol.Wkn).Str(x.Asset.UsaWpk).Str(x.Symbol.Name)
            .Int16(x.Symbol.Country).UInt64(x.Asset.OsIssuers).UInt64(x.Asset.CertificateIssuers)
            .UInt32(x.Asset.CertificateTypes).Float(0).Float(0).Float(0).Int16(x.Symbol.SecurityType));
    }
}
