/// <summary>
/// Plain data structs with public fields for downloaded resources, profile info, push messages and
/// plist values. As structs they copy on assignment, and unset fields default to zero or null, so
/// tryCount starts at zero.
/// </summary>
public struct PMDownloadedResource
{
    public PMNResourceType type;
    public string tag;
    public string url;
    public int tryCount;
}

public struct PMFacebookInfo
{
    public string id;
    public string name;
}

public struct PMPush
{
    public string text;
    public string additionalData;
    public string when;
    public bool isAMPWF;
}

public struct PlistValue
{
    public PlistValueType type;
    public bool bValue;
    public string sValue;
    /// <summary>
    /// Elements are PlistValue themselves, so nested entries can each carry their own type.
    /// </summary>
    public PlistValue[] array;
    public object dict;
}
