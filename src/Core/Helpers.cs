/*
 * Invokes an optional callback, doing nothing when it is null.
 */
using System;

namespace Evvezo.Utils
{
    public static class Helpers
    {
        public static void Callback(Action callback)
        {
            if (callback != null)
            {
                callback();
            }
        }
    }
}
