/*
 * Holds nine UTF-8 strings packed end to end in one byte array and hands each one out on demand
 * through its own getter. The static constructor runs before any getter, strips an XOR mask from
 * every byte in place and stores the result in EncodedBytes, so all later reads see the unmasked
 * bytes. Each GetStringAtN checks slot N of CachedStrings and decodes its fixed offset and byte
 * count only when that slot is null, then writes the result back so later calls skip decoding. The
 * ranges are contiguous: each offset equals the previous offset plus its count, and the last range
 * ends at byte 326 (303 + 23).
 */
using System.Text;

using System.Runtime.InteropServices;

namespace StringResources
{
    /// <summary>
    /// The class has only static members, so instance layout settings do not change how the table
    /// is read.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal class LazyStringTable
    {
        /// <summary>
        /// Holds the unmasked bytes once the static constructor finishes; the getters slice it by
        /// hard-coded offset and count pairs, so its contents cannot shift without those pairs
        /// changing too.
        /// </summary>
        internal static byte[] EncodedBytes;
        /// <summary>
        /// There is one slot per getter, indices 0 to 8; a null slot means not yet decoded, and a
        /// filled slot is returned unchanged on every later call.
        /// </summary>
        internal static string[] CachedStrings;

        /// <summary>
        /// Count is a byte count, so a string containing multi-byte UTF-8 characters has fewer
        /// chars than count; an offset and count that run past the array end make GetString throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static string DecodeAndCache(int index, int offset, int count)
        {
            string str = Encoding.UTF8.GetString(EncodedBytes, offset, count);
            // Storing the result here is what lets a getter's ?? return the cached string on later
            // calls.
            CachedStrings[index] = str;
            return str;
        }
        public static string GetStringAt0()
        {
            // Bytes 0 to 211, the longest entry; every getter follows this pattern of a cached
            // slot or a one-time decode of its own range.
            return CachedStrings[0] ?? DecodeAndCache(0, 0, 212);
        }

        public static string GetStringAt1()
        {
            // Starts at 212, directly after the 212 bytes of string 0.
            return CachedStrings[1] ?? DecodeAndCache(1, 212, 4);
        }

        public static string GetStringAt2()
        {
            // Bytes 216 to 224, which is 212 + 4 onward.
            return CachedStrings[2] ?? DecodeAndCache(2, 216, 9);
        }

        public static string GetStringAt3()
        {
            // Bytes 225 to 243 (19 bytes).
            return CachedStrings[3] ?? DecodeAndCache(3, 225, 19);
        }

        public static string GetStringAt4()
        {
            // Bytes 244 to 248 (5 bytes).
            return CachedStrings[4] ?? DecodeAndCache(4, 244, 5);
        }

        public static string GetStringAt5()
        {
            // Bytes 249 to 272 (24 bytes).
            return CachedStrings[5] ?? DecodeAndCache(5, 249, 24);
        }

        public static string GetStringAt6()
        {
            // Bytes 273 to 293 (21 bytes).
            return CachedStrings[6] ?? DecodeAndCache(6, 273, 21);
        }

        public static string GetStringAt7()
        {
            // Bytes 294 to 302 (9 bytes).
            return CachedStrings[7] ?? DecodeAndCache(7, 294, 9);
        }

        public static string GetStringAt8()
        {
            // Bytes 303 to 325, the final range; nothing is read past byte 325.
            return CachedStrings[8] ?? DecodeAndCache(8, 303, 23);
        }

        /// <summary>
        /// The runtime runs this once, before the first access to any static member, so
        /// EncodedBytes and CachedStrings are in place before any getter reads them.
        /// </summary>
        static LazyStringTable()
        {
            // Nine slots match GetStringAt0 through GetStringAt8; all start null, so the first
            // call to each getter decodes its range.
            CachedStrings = new string[9];
            // These are the masked bytes; the loop below unmasks them in place before they are
            // published.
            byte[] numArray = new byte[]
            {
      (byte) 244,
      (byte) 131,
      (byte) 151,
      (byte) 129,
      (byte) 140,
      (byte) 134,
      (byte) 132,
      (byte) 143,
      (byte) 140,
      (byte) 136,
      (byte) 159,
      (byte) 137,
      (byte) 153,
      (byte) 155,
      (byte) 133,
      (byte) 249,
      (byte) 230,
      (byte) 146,
      (byte) 154,
      (byte) 249,
      (byte) 151,
      (byte) 195,
      (byte) 148,
      (byte) 149,
      (byte) 233,
      (byte) 131,
      (byte) 157,
      (byte) 136,
      (byte) 215,
      (byte) 154,
      (byte) 206,
      (byte) 244,
      (byte) 167,
      (byte) 209,
      (byte) 213,
      (byte) 161,
      (byte) 166,
      (byte) 211,
      (byte) 162,
      (byte) 165,
      (byte) 189,
      (byte) 162,
      (byte) 220,
      (byte) 175,
      (byte) 175,
      (byte) 174,
      (byte) 248,
      (byte) 222,
      (byte) 183,
      (byte) 186,
      (byte) 187,
      (byte) 197,
      (byte) 186,
      (byte) 186,
      (byte) 186,
      (byte) 186,
      (byte) 206,
      (byte) 185,
      (byte) 204,
      (byte) 186,
      (byte) 185,
      (byte) 170,
      (byte) 200,
      (byte) 170,
      (byte) 182,
      (byte) 181,
      (byte) 136,
      (byte) 181,
      (byte) 149,
      (byte) 179,
      (byte) 145,
      (byte) 177,
      (byte) 158,
      (byte) 157,
      (byte) 188,
      (byte) 150,
      (byte) 187,
      (byte) 206,
      (byte) 206,
      (byte) 204,
      (byte) 210,
      (byte) 196,
      (byte) 196,
      (byte) 196,
      (byte) 165,
      (byte) 207,
      (byte) 209,
      (byte) 196,
      (byte) 147,
      (byte) 222,
      (byte) 138,
      (byte) 176,
      (byte) 219,
      (byte) 173,
      (byte) 169,
      (byte) 220,
      (byte) 138,
      (byte) 226,
      (byte) 225,
      (byte) 225,
      (byte) 241,
      (byte) 231,
      (byte) 144,
      (byte) 150,
      (byte) 235,
      (byte) 235,
      (byte) 156,
      (byte) 154,
      (byte) 238,
      (byte) 155,
      (byte) 160,
      (byte) 190,
      (byte) 235,
      (byte) 247,
      (byte) 235,
      (byte) 164,
      (byte) 130,
      (byte) 241,
      (byte) 245,
      (byte) 166,
      (byte) 225,
      (byte) 174,
      (byte) 140,
      (byte) 181,
      (byte) 173,
      (byte) 230,
      (byte) 248,
      (byte) 230,
      (byte) 87,
      (byte) 119,
      (byte) 117,
      (byte) 0,
      (byte) 82,
      (byte) 7,
      (byte) 4,
      (byte) 118,
      (byte) 18,
      (byte) 14,
      (byte) 25,
      (byte) 64,
      (byte) 11,
      (byte) 93,
      (byte) 101,
      (byte) 8,
      (byte) 96,
      (byte) 102,
      (byte) 99,
      (byte) 20,
      (byte) 98,
      (byte) 72,
      (byte) 97,
      (byte) 23,
      (byte) 105,
      (byte) 3,
      (byte) 29,
      (byte) 8,
      (byte) 87,
      (byte) 26,
      (byte) 78,
      (byte) 116,
      (byte) 39,
      (byte) 81,
      (byte) 85,
      (byte) 35,
      (byte) 82,
      (byte) 33,
      (byte) 37,
      (byte) 38,
      (byte) 89,
      (byte) 98,
      (byte) 45,
      (byte) 123,
      (byte) 71,
      (byte) 42,
      (byte) 94,
      (byte) 53,
      (byte) 55,
      (byte) 34,
      (byte) 69,
      (byte) 66,
      (byte) 66,
      (byte) 50,
      (byte) 125,
      (byte) 48,
      (byte) 104,
      (byte) 82,
      (byte) 61,
      (byte) 75,
      (byte) 38,
      (byte) 58,
      (byte) 45,
      (byte) 72,
      (byte) 17,
      (byte) 91,
      (byte) 68,
      (byte) 91,
      (byte) 92,
      (byte) 18,
      (byte) 55,
      (byte) 12,
      (byte) 79,
      (byte) 25,
      (byte) 33,
      (byte) 76,
      (byte) 60,
      (byte) 87,
      (byte) 73,
      (byte) 92,
      (byte) 39,
      (byte) 82,
      (byte) 81,
      (byte) 93,
      (byte) 55,
      (byte) 18,
      (byte) 14,
      (byte) 18,
      (byte) 17,
      (byte) 18,
      (byte) 21,
      (byte) 63,
      (byte) 3,
      (byte) 26,
      (byte) 22,
      (byte) 16,
      (byte) 56,
      (byte) 42,
      (byte) 61,
      (byte) 61,
      (byte) 38,
      (byte) 42,
      (byte) 34,
      (byte) 57,
      (byte) 43,
      (byte) 32,
      (byte) 33,
      (byte) 53,
      (byte) 47,
      (byte) 40,
      (byte) 42,
      (byte) 17,
      (byte) 53,
      (byte) 48,
      (byte) 61,
      (byte) 55,
      (byte) 50,
      (byte) 48,
      (byte) 59,
      (byte) 52,
      (byte) 60,
      (byte) 5,
      (byte) 49,
      (byte) 61,
      (byte) 63,
      (byte) 51,
      (byte) 116,
      (byte) 57,
      (byte) 197,
      (byte) 204,
      (byte) 193,
      (byte) 199,
      (byte) 142,
      (byte) 198,
      (byte) 223,
      (byte) 141,
      (byte) 208,
      (byte) 198,
      (byte) 209,
      (byte) 212,
      (byte) 207,
      (byte) 213,
      (byte) 193,
      (byte) 193,
      (byte) 148,
      (byte) 238,
      (byte) 203,
      (byte) 220,
      (byte) 204,
      (byte) 209,
      (byte) 221,
      (byte) 208,
      (byte) 215,
      (byte) 147,
      (byte) 217,
      (byte) 194,
      (byte) 150,
      (byte) 197,
      (byte) 209,
      (byte) 196,
      (byte) byte.MaxValue,
      (byte) 226,
      (byte) 250,
      (byte) 236,
      (byte) 234,
      (byte) 161,
      (byte) 207,
      (byte) 204,
      (byte) 199,
      (byte) 205,
      (byte) 245,
      (byte) 236,
      (byte) 228,
      (byte) 226,
      (byte) 246,
      (byte) 198,
      (byte) 219,
      (byte) 222,
      (byte) 184,
      (byte) 215,
      (byte) 235,
      (byte) 242,
      (byte) 254,
      (byte) 248,
      (byte) 224,
      (byte) 179,
      (byte) 249,
      (byte) 226,
      (byte) 182,
      (byte) 229,
      (byte) 241,
      (byte) 228,
      (byte) 159,
      (byte) 130,
      (byte) 154,
      (byte) 140,
      (byte) 138,
      (byte) 193
            };
            // The mask for each byte is its index XOR 170, so for index 1 it is 1 ^ 170 = 171. The
            // cast to byte keeps only the low 8 bits, so index 256 and later reuse the masks of
            // index minus 256; index 256, for example, gets 170, just like index 0.
            for (int index = 0; index < numArray.Length; ++index)
                numArray[index] = (byte)((uint)numArray[index] ^ (uint)index ^ 170U);
            // The array is assigned only after the loop, so EncodedBytes never holds masked bytes.
            LazyStringTable.EncodedBytes = numArray;
        }
    }
}
