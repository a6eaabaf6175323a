/*
 * Collects bundle requests in a dictionary keyed through a request comparer, and derives progress,
 * completion and byte totals from their states on every read. Requests can be added singly, by
 * name or in batches. Null requests and duplicates under the comparer are dropped.
 */
using System.Collections.Generic;
using System.Linq;

public class BundleOperation {

    public IDictionary<BundleRequest, IAssetBundle> Requests { get; private set; }

    public BundleOperation() {
        Requests = new Dictionary<BundleRequest, IAssetBundle>(new BundleRequest.ReqComparer());
    }

    public static BundleOperation OneRequest(BundleInfo info, bool autoUnload = true) {
        BundleOperation oper = new BundleOperation();
        oper.AddRequest(BundleRequest.Create(info, autoUnload));
        return oper;
    }

    public static BundleOperation OneRequest(string name, bool autoUnload = true) {
        BundleOperation oper = new BundleOperation();
        oper.AddRequest(BundleRequest.Create(name, autoUnload));
        return oper;
    }

    public void AddRequest(BundleRequest req) {
        // Equality is decided by ReqComparer, so a second request it judges equal is ignored
        // rather than replacing the first.
        if (req == null || Requests.ContainsKey(req)) {
            return;
        }

        Requests[req] = null; //when succeeded the value is set to resource.
    }

    public void AddRequest(string name, bool autoUnload) {
        AddRequest(BundleRequest.Create(name, autoUnload));
    }

    public void AddRequest(string name) {
        AddRequest(name, true);
    }

    // batch apis

    public void AddRequests(string[] names) {
        foreach (string name in names) {
            AddRequest(name);
        }
    }

    public void AddRequests(List<string> names) {
        foreach (string name in names) {
            AddRequest(name);
        }
    }

    public void RemoveRequest(BundleRequest res) {
        Requests.Remove(res);
    }

    // operation info computed property

    public float Progress {
        get {
            // This is the mean of per-request progress: two requests at 0.5 and 1.0 give 1.5 / 2 =
            // 0.75. With no requests it is 0f / 0, which is NaN.
            return Requests.Keys.Select(r => r.Progress).Sum() / TotalRequests;
        }
    }

    public bool IsDone {
        get {
            // Done once every request has either succeeded or failed; an empty operation counts as
            // done, since 0 equals 0 + 0.
            return Requests.Keys.Count == (SucceedRequests + FailedRequests);
        }
    }

    public int SucceedRequests {
        get {
            return Requests.Keys.Count(r => r.Status == BundleRequest.ReqStatus.Success);
        }
    }

    public int FailedRequests {
        get {
            return Requests.Keys.Count(r => r.Status == BundleRequest.ReqStatus.Failure);
        }
    }

    public int TotalRequests {
        get {
            return Requests.Keys.Count;
        }
    }

    public long ValidSize {
        get {
            // Sums RemoteSize only over successful requests, while TotalSize sums it over all of
            // them.
            return Requests.Keys.Where(r => r.Status == BundleRequest.ReqStatus.Success)
                .Select(r => r.Info.RemoteSize).Sum();
        }
    }

    public long TotalSize {
        get {
            return Requests.Keys.Select(r => r.Info.RemoteSize).Sum();
        }
    }
}
