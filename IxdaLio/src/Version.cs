/*
 * Holds the version string that CheckForUpdates compares with the server's version.txt.
 */
using System;

namespace IxdaLio
{
    internal static class Version
    {
        internal const string AppVersion = "1.1.0";
    }
}
