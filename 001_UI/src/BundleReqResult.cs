/*
 * Abstract bundle-request result: total size, error-free flag, loaded bundles, name lookup and
 * main bundle.
 */
using System.Collections.Generic;

public abstract class BundleReqResult {

    public abstract long TotalSize { get; }
    public abstract bool CompleteWithoutError { get; }
    public abstract List<IAssetBundle> Bundles { get; }
    public abstract IAssetBundle GetBundleByName(string name);
    public abstract IAssetBundle Main { get; }
}
