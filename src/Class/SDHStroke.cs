/*
 * Mirrors native stroke data for marshalling: a stroke is a short-line flag followed by four
 * segments, each holding two float x/y points.
 */
using System.Runtime.InteropServices;

namespace FoneSign.Class
{
    [StructLayoutAttribute(LayoutKind.Sequential)]
    public struct SDHPoint
    {
        public float x;
        public float y;
    }

    [StructLayoutAttribute(LayoutKind.Sequential)]
    public struct SDHSegment
    {
        public SDHPoint curve1Point;
        public SDHPoint curve2Point;
    }

    [StructLayoutAttribute(LayoutKind.Sequential)]
    public struct SDHStroke
    {
        [MarshalAs(UnmanagedType.Bool)]
        public bool isShortLine;

        /// <summary>
        /// Embeds exactly four segments inline after the 4-byte BOOL: 4 × 16 = 64 bytes, so 68
        /// bytes per stroke.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public SDHSegment[] segment;
    }
}
