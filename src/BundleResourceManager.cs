/*
 * Plain data types for asset bundle downloads: the state of one download (coroutine, WWW request,
 * bundle index, retry count), serializable bundle name, URL and version entries, and
 * texture-to-material entries listing registry ids. The manager component declares no members.
 */
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class BundleDownloadProcessInfo
{
    public Coroutine DownloadingCoroutine;
    public WWW Www;
    public int BundleIndex;
    public int DownloadTryCount;
}

[System.Serializable]
public class BundleInfo
{
    public string Name;
    public string Url;
    public int Version;
}

[System.Serializable]
public class BundleTextureInfo
{
    public string BundleName;
    public string TextureName;
    public Material Material;
    public List<string> ItemsRegistryIds;
}

/// <summary>
/// The scene object that downloads the asset bundles described above.
/// </summary>
public class BundleResourceManager : MonoBehaviour { }
