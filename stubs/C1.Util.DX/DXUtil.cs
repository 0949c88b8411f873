// Stand-in for C1.Util.DX.DXObject and DXUtil (C1.Util.DX interop library): the base of the interop objects and its helpers.
// The stand-in's objects wrap no native resource, so disposing one releases nothing.
using System;

namespace C1.Util.DX
{
    public class DXObject : IDisposable
    {
        public void Dispose() { }
    }

    public static class DXUtil
    {
        /// <summary>Disposes the object, if any, and clears the reference.</summary>
        public static void Dispose<T>(ref T obj) where T : class, IDisposable
        {
            if (obj != null)
            {
                obj.Dispose();
                obj = null;
            }
        }

        /// <summary>The interface id of an interop type.</summary>
        public static Guid GetGuidFromType(Type type)
        {
            return type.GUID;
        }
    }
}
