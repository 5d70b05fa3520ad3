// Stand-in for Unity's Addressables package: loads files under Application.dataPath by key (relative path with extension).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        static readonly List<Action> Pending = new List<Action>();

        // Completes at the start of the next frame, or at once on WaitForCompletion.
        public static AsyncOperationHandle<T> LoadAssetAsync<T>(string key)
        {
            var op = new AsyncOperation<T>(() => AssetFiles.Load(Path.Combine(Application.dataPath, key), typeof(T)));
            Pending.Add(op.Complete);
            return new AsyncOperationHandle<T>(op);
        }

        // Loaded assets stay cached: nothing to free without a renderer.
        public static void Release(object obj)
        {
        }

        internal static void CompletePending()
        {
            Action[] now = Pending.ToArray();
            Pending.Clear();
            foreach (Action complete in now)
            {
                complete();
            }
        }
    }
}
