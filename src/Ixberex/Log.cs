using System;

namespace Ixberex
{
    /// <summary>
    /// Log lines go to standard error, so standard output stays the host's.
    /// </summary>
    public static class Log
    {
        public static void i(object msg)
        {
            Console.Error.WriteLine("[I] " + msg);
        }

        public static void e(object msg)
        {
            Console.Error.WriteLine("[E] " + msg);
        }
    }
}
