/*
 * Loads Unity asset bundles for batches of requests and shares each loaded bundle among all
 * operations that ask for it, using a reference count. Callers pass a BundleOperation either to a
 * coroutine entry or to an async entry with a completion callback; both run DownloadAndCache. For
 * each request, DownloadAndCache serves the bundle from the in-memory cache, joins an in-flight
 * download of the same bundle, or starts a new load. A new load prefers the local file or
 * streaming copy and falls back to the remote URL, saving remote bytes to disk. When a bundle
 * resolves, every waiting operation is checked for completion, which fires its callback once and
 * releases auto-unload bundles.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;

public class BundleManager : MonoBehaviour
{
	public delegate void OnComplete(BundleReqResult result);

	/// <summary>
	/// Result handed to callbacks; Main is the first entry of Bundles, so its order follows
	/// opn.Requests.Values.
	/// </summary>
	private class ReqResult : BundleReqResult
	{
		private bool _result;
		private long _size;
		private List<IAssetBundle> _bundles;
		
		public ReqResult(bool result, long size, List<IAssetBundle> bundles)
		{
			_result = result;
			_size = size;
			_bundles = bundles;
		}

		public override long TotalSize
		{
			get { return _size; }
		}

		public override List<IAssetBundle> Bundles
		{
			get { return _bundles; }
		}

		public override IAssetBundle GetBundleByName(string name)
		{
			// SingleOrDefault throws if two bundles share the same name, and returns null if none
			// match.
			return Bundles.SingleOrDefault(r => r.Name.Equals(name));
		}


		public override IAssetBundle Main
		{
			get { return Bundles[0]; }
		}

		public override bool CompleteWithoutError
		{
			get { return _result; }
		}
	}

	/// <summary>
	/// Wraps a loaded AssetBundle with a reference count; when the count reaches zero or below, it
	/// leaves the cache and unloads the underlying bundle.
	/// </summary>
	private class CachedBundle : IAssetBundle
	{
		private int _refCount;
		private bool _unloadAll;
		private string _name;
		private AssetBundle _bundle;

		public CachedBundle(string name, AssetBundle bundle)
		{
			_name = name;
			_bundle = bundle;
			_unloadAll = false;
			_refCount = 0;
		}

		public bool Contains(string name)
		{
			return _bundle.Contains(name);
		}

		public UnityEngine.Object Load(string name)
		{
			return _bundle.Load(name);
		}

		public UnityEngine.Object Load(string name, Type type)
		{
			return _bundle.Load(name, type);
		}

		public UnityEngine.Object[] LoadAll()
		{
			return _bundle.LoadAll();
		}

		public UnityEngine.Object[] LoadAll(Type type)
		{
			return _bundle.LoadAll(type);
		}

		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			return _bundle.LoadAsync(name, type);
		}

		public UnityEngine.Object mainAsset
		{
			get { return _bundle.mainAsset; }
		}

		/// <summary>
		/// Releases one reference rather than unloading at once. The unload-all flag is sticky, so
		/// if any releaser asks for it, the final unload uses it.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
			{
				_unloadAll = true;
			}
			RefCount -= 1;
		}

		/// <summary>
		/// Sets the field directly instead of the RefCount setter, so the setter's zero check
		/// cannot call back into this method.
		/// </summary>
		public void UnloadImmidiately(bool unloadAllLoadedObjects)
		{
			_refCount = 0;
			BundleManager.Instance.RemoveCached(_name);
			_bundle.Unload(unloadAllLoadedObjects);
			GameLog.Log(String.Format("BM: Bundle={0} Unload***", _name));
		}

		public string Name
		{
			get { return _name; }
		}

		public int RefCount
		{
			get
			{
				return _refCount;
			}
			set
			{
				GameLog.Log(String.Format("BM: Bundle={0} RefCount={1} UnloadAll={2}", _name, value, _unloadAll));
				_refCount = value;
				// Any assignment at or below zero unloads; for example, a count of 1 decremented
				// by Unload becomes 0 and triggers the unload.
				if (_refCount <= 0)
				{
					UnloadImmidiately(_unloadAll);
				}
			}
		}
	}

	static BundleManager _instance;
	/// <summary>
	/// Pending callbacks per operation; repeated requests for one operation are combined into a
	/// single multicast delegate.
	/// </summary>
	IDictionary<BundleOperation, OnComplete> _operations;
	/// <summary>
	/// Operations waiting on a bundle whose load is in progress; a key is present only while that
	/// bundle is loading.
	/// </summary>
	IDictionary<string, List<BundleOperation>> _reqQueue;
	IDictionary<string, CachedBundle> _cachedBundles;

	/// <summary>
	/// Finds the component on the global object, or adds it there; Init creates the dictionaries
	/// only when the component is added here.
	/// </summary>
	static BundleManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = Common.GlobalData.GlobalGameObject.GetComponent<BundleManager>();
				if (_instance == null)
				{
					_instance = Common.GlobalData.GlobalGameObject.AddComponent<BundleManager>();
					_instance.Init();
				}
			}
			return _instance;
		}
	}

	void Init()
	{
		_operations = new Dictionary<BundleOperation, OnComplete>();
		_reqQueue = new Dictionary<string, List<BundleOperation>>();
		_cachedBundles = new Dictionary<string, CachedBundle>();
	}

	void RemoveCached(string key)
	{
		_cachedBundles.Remove(key);
	}

	public static IEnumerator GetAssetbundle(BundleOperation opn)
	{
		// No callback is registered here, so completion only releases auto-unload bundles; the
		// caller reads results from the operation itself.
		yield return Instance.StartCoroutine(Instance._GetAssetbundle(opn, null));
	}

	public static IEnumerator GetAssetbundle(BundleOperation opn, ProgressController ctrl)
	{
		yield return Instance.StartCoroutine(Instance._GetAssetbundle(opn, ctrl));
	}
	
	public static void GetAssetbundleAsync(BundleOperation opn)
	{
		Instance._GetAssetbundleAsync(opn, null, null);
	}

	public static void GetAssetbundleAsync(BundleOperation opn, OnComplete callback)
	{
		Instance._GetAssetbundleAsync(opn, null, callback);
	}

	public static void GetAssetbundleAsync(BundleOperation opn, ProgressController ctrl, OnComplete callback)
	{
		Instance._GetAssetbundleAsync(opn, ctrl, callback);
	}

	IEnumerator _GetAssetbundle(BundleOperation opn, ProgressController ctrl)
	{
		if (opn == null)
		{
			yield break;
		}

		if (ctrl != null)
		{
			StartCoroutine(UpdateLoadingProgress(opn, ctrl));
		}

		yield return StartCoroutine(DownloadAndCache(opn));
	}

	void _GetAssetbundleAsync(BundleOperation opn, ProgressController ctrl, OnComplete callback)
	{
		// A null or empty operation completes at once as a success with size 0 and a null bundle
		// list.
		if (opn == null || opn.Requests.Count == 0)
		{
			if (callback != null)
			{
				callback(new ReqResult(true, 0, null));
			}
			return;
		}

		if (_operations.ContainsKey(opn))
		{
			_operations[opn] += callback;
		}
		else
		{
			_operations[opn] = callback;
		}

		if (ctrl != null)
		{
			StartCoroutine(UpdateLoadingProgress(opn, ctrl));
		}
		
		StartCoroutine(DownloadAndCache(opn));
	}

	/// <summary>
	/// Runs after each request resolves but acts only once the whole operation is done. The
	/// callback is removed after it fires, so it never fires twice. Success requires every request
	/// to succeed.
	/// </summary>
	void CheckOperationStatus(BundleOperation opn)
	{
		if (opn.IsDone)
		{
			if (_operations.ContainsKey(opn) && _operations[opn] != null)
			{
				bool result = opn.SucceedRequests == opn.TotalRequests;
				long size = opn.ValidSize;
				List<IAssetBundle> bundles = opn.Requests.Values.ToList();

				_operations[opn](new ReqResult(result, size, bundles));
				_operations.Remove(opn);
			}

			foreach (var kv in opn.Requests)
			{
				if (kv.Key.Status == BundleRequest.ReqStatus.Success && kv.Key.AutoUnload)
				{
					// Unload(false) releases this operation's reference; the bundle unloads only
					// when no other holder remains.
					kv.Value.Unload(false);
				}
			}

			Resources.UnloadUnusedAssets();
		}
	}

	IEnumerator DownloadAndCache(BundleOperation opn)
	{
		yield return null;
		// The keys are copied to a list because the loop assigns values in opn.Requests, which
		// would invalidate an enumerator over the dictionary.
		List<BundleRequest> requests = opn.Requests.Keys.ToList();

		foreach (var req in requests)
		{
			string bundleName = req.Info.Name;
			GameLog.Log(String.Format("BM: Bundle={0} Local:Remote={1}:{2}", bundleName, req.Info.LocalVer, req.Info.RemoteVer));
			if (_cachedBundles.ContainsKey(bundleName))
			{
				req.Status = BundleRequest.ReqStatus.Success;
				CachedBundle cached = _cachedBundles[bundleName];
				// A cache hit adds one reference for this operation.
				cached.RefCount += 1;
				opn.Requests[req] = cached;
				CheckOperationStatus(opn);
				GameLog.Log(String.Format("BM: Bundle={0} Retrieved from DCache ", bundleName));
			}
			else if (_reqQueue.ContainsKey(bundleName))
			{
				// Another operation is already loading this bundle; the loading operation will
				// fill in this entry when it finishes.
				req.Status = BundleRequest.ReqStatus.Downloading;
				_reqQueue[bundleName].Add(opn);
			}
			else
			{
				req.Status = BundleRequest.ReqStatus.Downloading;
				_reqQueue[bundleName] = new List<BundleOperation>{opn};

				WWW www = null;
				bool loadedFromLocal = false;
				// The local copy is used when its version is at least the remote one, for example
				// 3 against 3. If no file exists at LocalUrl, the streaming URL is read instead.
				if (req.Info.LocalVer >= req.Info.RemoteVer)
				{
					string localUrl = req.Info.LocalUrl;
					string fullUrl = File.Exists(localUrl) ? "file://" + localUrl : req.Info.StreamingUrl;
					www = new WWW(fullUrl);
					while (!www.isDone)
					{
						req.Progress = www.progress;
						yield return null;
					}
					yield return www;

					if (string.IsNullOrEmpty(www.error))
					{
						loadedFromLocal = true;
					}
					else
					{
						GameLog.LogWarning(String.Format("BM: Bundle={0} Load from local error={1} Url={2}", bundleName, www.error, localUrl));
					}
				}

				if (!loadedFromLocal)
				{
					www = new WWW(req.Info.RemoteUrl);
					while (!www.isDone)
					{
						req.Progress = www.progress;
						yield return null;
					}
					yield return www;

					if (string.IsNullOrEmpty(www.error))
					{
						// A successful remote fetch is saved to LocalUrl and its version recorded,
						// so later loads of this version take the local path.
						GLUtils.WriteFile(req.Info.LocalUrl, www.bytes);
						Common.ConfigUtil.UpdateLABVConf(req.Info);
					}
				}

				CachedBundle newCached;
				if (string.IsNullOrEmpty(www.error))
				{
					req.Status = BundleRequest.ReqStatus.Success;
					newCached = new CachedBundle(bundleName, www.assetBundle);
					// One reference per waiting operation; for example, three queued operations
					// start the count at 3, and each releases one.
					newCached.RefCount += _reqQueue[bundleName].Count;
					_cachedBundles[bundleName] = newCached;
					GameLog.Log(String.Format("BM: Bundle={0} Retrieved", bundleName));
				}
				else
				{
					req.Status = BundleRequest.ReqStatus.Failure;
					// On failure, waiting operations receive a null bundle entry.
					newCached = null;
					GameLog.LogError(String.Format("BM: Bundle={0} Load from remote error={1} Url={2}", bundleName, www.error, req.Info.RemoteUrl));
				}

				// Every waiting operation, including the current one, gets the resolved status and
				// bundle, and is then checked for completion.
				foreach (var op in _reqQueue[bundleName])
				{
				    foreach (var r in op.Requests.Keys)
					{
						if (r.Info.Name.Equals(req.Info.Name))
							r.Status = req.Status;
					}
					op.Requests[req] = newCached;
					CheckOperationStatus(op);
				}

				// Ends the in-flight state, so later requests for this name hit the cache or start
				// a new load.
				_reqQueue.Remove(req.Info.Name);
			}
		}
	}

	private IEnumerator UpdateLoadingProgress(BundleOperation opn, ProgressController ctrl)
	{
		// Polled once per frame; 1 is reported explicitly when the operation finishes.
		while (!opn.IsDone)
		{
			ctrl.UpdateProgress(opn.Progress);
			yield return null;
		}
		ctrl.UpdateProgress(1f);
	}
}
