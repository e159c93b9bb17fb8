/*
 * Lists asset names on disk and tells whether one is cached.
 */
using System.Collections.Generic;

public interface ISwrveAssetController
{
    HashSet<string> GetAssetsOnDisk();
    bool IsAssetInCache(string asset);
}
