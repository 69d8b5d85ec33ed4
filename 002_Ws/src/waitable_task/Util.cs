/*
 * Dispose<T> disposes a non-null object, ignores any exception it throws and resets the caller's
 * reference to default, so a second call does nothing; calls to ERROR are dropped unless DEBUG is
 * defined.
 */
using System;

namespace waitable_task
{
    internal static class Util
    {
        public static void Dispose<T>(ref T obj)where T:System.IDisposable
        {
            if (obj == null)
                return;
            try
            {
                obj.Dispose();
            }
            catch(Exception)
            {
            }
            obj = default(T);
        }

        [System.Diagnostics.Conditional("DEBUG")]
        public static void ERROR(string fmt, params object[] args)
        {
        }
    }
}
