/*
 * Keeps one app-wide bitmap cache, created in OnCreate from the heap limit, which screens then
 * query, fill and clear by key.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Java.Lang;
using System;
using Android.Graphics;

namespace Drevo
{
    [Application]
    public class DrevoApp : Application
    {
        public DrevoApp(IntPtr javaReference, JniHandleOwnership transfer) :
                base(javaReference, transfer)
        {
        }

        LRUNew _memoryCache;

        public override void OnCreate()
        {
            base.OnCreate();

            // MaxMemory is in bytes, so this is kilobytes; a 256 MB limit gives 262144, and an
            // eighth, 32768, becomes the cache size.
            int maxMemory = (int)(Runtime.GetRuntime().MaxMemory() / 1024);
            int cacheSize = maxMemory / 8;
            _memoryCache = new LRUNew(cacheSize);

        }

        public Bitmap GetBitmapFromMemCache(string key) { return (Bitmap)_memoryCache.Get(key); }

        public void AddBitmapToMemoryCache(string key, Bitmap bitmap) {
            // An existing entry for the key is kept, never replaced.
            if (GetBitmapFromMemCache(key) == null) {
                _memoryCache.Put(key, bitmap);
            }
        }

        public void RemoveBitmapFromMemoryCache(string key) {
            _memoryCache.Remove(key);
        }

        protected void InitSingletons() { 
        }
    }
}
