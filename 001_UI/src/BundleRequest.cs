/*
 * Tracks one asset-bundle load: the bundle info, a status, a progress value tied to that status,
 * and whether to auto-unload. Requests are built only through the Create factories, which return
 * null instead of a request when no bundle info is available.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BundleRequest
{
    public enum ReqStatus
    {
        Waiting, 
        Downloading, 
        Failure, 
        Success
    }
 private     ReqStatus _status;
 public     BundleInfo Info { get; private set; }
 public     float Progress { get; set; }
 public bool AutoUnload { get; set; }
 /// <summary>
 /// Setting the status rewrites Progress: Success or Failure force it to 1, and Waiting or
 /// Downloading reset it to 0. Set Progress after switching to Downloading, not before.
 /// </summary>
 public ReqStatus Status
   {
       get
       {
           return _status;
       }
       set
       {
           _status = value;
           Progress = _status == ReqStatus.Success || _status == ReqStatus.Failure
               ? 1
               : 0;
       }
   }

    /// <summary>
    /// Treats two requests as equal when their bundle names match, so hash-based collections keep
    /// one request per bundle name.
    /// </summary>
    public class ReqComparer : IEqualityComparer<BundleRequest>
    {
        public ReqComparer()
        { }
        public bool Equals(BundleRequest lhd, BundleRequest rhd)
        {
            return lhd.Info
                      .Name
                      .Equals(rhd.Info.Name);
        }

        public int GetHashCode(BundleRequest req)
        {
            return req.Info
                      .Name
                      .GetHashCode();
        }
    }

 private BundleRequest(BundleInfo info, bool autoUnload)
 {
     Info = info;
     Progress = 0;
     AutoUnload = autoUnload;
     Status = ReqStatus.Waiting;
 }

 public static BundleRequest Create(BundleInfo info, bool autoUnload = true)
 {
     if (info == null)
     {
         return null;
     }
     return new BundleRequest(info, autoUnload);
 }
 public static BundleRequest Create(string name, bool autoUnload = true)
 {
     var info = BundleInfo.Create(name);
     if (null == info)
     {
         return null;
     }
     
     return new BundleRequest(info, autoUnload);
 }
}
