using System.IO;
using System.Text;
using AssetManagement;

/// <summary>
/// Writes a snapshot of the asset cache to a file for later study: one line a loaded asset
/// ("raw", name, reference count, type, where it came from) and one line an instance made from
/// one ("instance", instance id, asset name), tab-separated after a header line.
/// </summary>
public static class AssetProfilerDetail
{
    public const string Header = "# asset cache snapshot";

    public static void Serialize(string path)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(Header).Append('\n');
        foreach (var pair in AssetCache.AllRawObjectNameMap)
        {
            AssetCache.RawObjectInfo info = pair.Value;
            string type = info.m_Object != null ? info.m_Object.GetType().Name : "null";
            string owner = info.m_Owner != null ? "AssetBundle" : "Local";
            sb.Append("raw\t").Append(pair.Key).Append('\t').Append(info.m_ReferenceCount).Append('\t').Append(type).Append('\t').Append(owner).Append('\n');
        }
        foreach (var pair in AssetCache.AllInstanceObjectMap)
        {
            string assetName = pair.Value.m_RawObject != null ? pair.Value.m_RawObject.m_AssetName : string.Empty;
            sb.Append("instance\t").Append(pair.Key).Append('\t').Append(assetName).Append('\n');
        }
        File.WriteAllText(path, sb.ToString(), Encoding.UTF8);
    }
}
