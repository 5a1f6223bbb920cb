/// <summary>
/// Exposes one public static version string, which can be changed at run time because it is neither
/// const nor readonly.
/// </summary>
public class PMVersion {
    public static string version = "2.0.33";
}
