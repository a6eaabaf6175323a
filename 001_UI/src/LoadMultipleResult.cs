/*
 * Wraps a list of loaded objects. CompleteWithoutError is false, and an error is logged, when any
 * entry is null; an empty list counts as complete.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Common.Linq;

using ICSharpCode.SharpZipLib.Zip;
using LuaInterface;

public class LoadMultipleResult
{
    public LoadMultipleResult(List<UnityEngine.Object> objs)
    {
        Objs = objs;
        CompleteWithoutError = !Objs.Any(o => o == null);
        if (!CompleteWithoutError)
        {
            GameLog.LogError("RL: Error While Load Multiple Resources");
        }
    }

    public bool CompleteWithoutError { get; private set; }
    public List<UnityEngine.Object> Objs { get; private set; }
}
