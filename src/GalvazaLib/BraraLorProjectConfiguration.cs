/*
 * Holds project settings and their defaults: the current runtime identifier as target platform, a
 * 640 by 480 screen, and an optional SQLite amalgamation path.
 */
using System.Runtime.InteropServices;

namespace BraraLor
{
    public class BraraLorProjectConfiguration
    {
        public string TargetPlatform { get; init; } = RuntimeInformation.RuntimeIdentifier;
        public int ScreenWidth { get; init; } = 640;
        public int ScreenHeight { get; init; } = 480;
        public string? SqliteAmalgamationPath { get; init; }
    }
}
