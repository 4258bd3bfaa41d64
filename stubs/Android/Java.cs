// Stand-in for Mono.Android's Java.Lang.Object: the base of the Android objects that the app
// creates or receives on the stand-in device.
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public virtual void Dispose() { }
    }
}
