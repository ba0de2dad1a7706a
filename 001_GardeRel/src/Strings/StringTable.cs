/*
 * Supplies the string constants that the other files read, all stored in one byte array that each
 * accessor addresses by a fixed offset and length. The static constructor transforms the array in
 * place once, before any member is first used, so accessors only ever read the restored bytes. An
 * accessor returns its cache slot when filled; otherwise Decode reads the slice as UTF-8, stores
 * the string in that slot and returns it. Accessor indices run from 0 to 47 and match the cache's
 * 48 slots.
 */
using System.Text;

namespace Strings
{
    internal class StringTable
    {
        /// <summary>
        /// Holds the restored bytes once the static constructor finishes. It is internal and
        /// writable, so a change made elsewhere in the assembly alters every string not yet cached.
        /// </summary>
        internal static byte[] EncodedBytes;
        /// <summary>
        /// Has one slot per accessor, each null until that accessor's first call.
        /// </summary>
        internal static string[] DecodedCache;

        /// <summary>
        /// offset and length count bytes in EncodedBytes, so a multi-byte UTF-8 character must lie
        /// wholly inside one slice. index must be the calling accessor's own slot, or another
        /// accessor would later return this text.
        /// </summary>
        private static string Decode(int index, int offset, int length)
        {
            string value = Encoding.UTF8.GetString(EncodedBytes, offset, length);
            DecodedCache[index] = value;
            return value;
        }

        public static string ExtensionSeparator()
        {
            // Shared by every accessor: ?? reaches Decode only while the slot is null, and Decode
            // never returns null, so later calls read the cache. Two threads making a first call
            // together may both run Decode, and each stores the same string.
            return DecodedCache[0] ?? Decode(0, 0, 1);
        }

        public static string Dash()
        {
            return DecodedCache[1] ?? Decode(1, 1, 1);
        }

        public static string SizeFormat()
        {
            return DecodedCache[2] ?? Decode(2, 2, 10);
        }

        public static string BytesUnit()
        {
            // Slices are laid end to end: each offset is the previous accessor's offset plus its
            // length, so BytesUnit starts at 12 because SizeFormat covers 10 bytes from 2.
            // Resizing one slice means shifting every later offset.
            return DecodedCache[3] ?? Decode(3, 12, 5);
        }

        public static string KbUnit()
        {
            return DecodedCache[4] ?? Decode(4, 17, 2);
        }

        public static string MbUnit()
        {
            return DecodedCache[5] ?? Decode(5, 19, 2);
        }

        public static string GbUnit()
        {
            return DecodedCache[6] ?? Decode(6, 21, 2);
        }

        public static string TbUnit()
        {
            return DecodedCache[7] ?? Decode(7, 23, 2);
        }

        public static string PbUnit()
        {
            return DecodedCache[8] ?? Decode(8, 25, 2);
        }

        public static string EbUnit()
        {
            return DecodedCache[9] ?? Decode(9, 27, 2);
        }

        public static string ZbUnit()
        {
            return DecodedCache[10] ?? Decode(10, 29, 2);
        }

        public static string YbUnit()
        {
            return DecodedCache[11] ?? Decode(11, 31, 2);
        }

        public static string LocalAppDataPath()
        {
            return DecodedCache[12] ?? Decode(12, 33, 5);
        }

        public static string AppDataReplacement()
        {
            return DecodedCache[13] ?? Decode(13, 38, 8);
        }

        public static string BaseFolder()
        {
            return DecodedCache[14] ?? Decode(14, 46, 5);
        }

        public static string LocalFolderName()
        {
            return DecodedCache[15] ?? Decode(15, 51, 9);
        }

        public static string PathSeparator()
        {
            return DecodedCache[16] ?? Decode(16, 60, 1);
        }

        public static string AltPathSeparator()
        {
            return DecodedCache[17] ?? Decode(17, 61, 1);
        }

        public static string AllFilesPattern()
        {
            return DecodedCache[18] ?? Decode(18, 62, 3);
        }

        public static string LanguageFileSuffix()
        {
            return DecodedCache[19] ?? Decode(19, 65, 5);
        }

        public static string LanguageExtension()
        {
            return DecodedCache[20] ?? Decode(20, 70, 4);
        }

        public static string LocalizationCsvPath()
        {
            return DecodedCache[21] ?? Decode(21, 74, 21);
        }

        public static string LocalizationCsvName()
        {
            return DecodedCache[22] ?? Decode(22, 95, 17);
        }

        public static string CsvExtension()
        {
            return DecodedCache[23] ?? Decode(23, 112, 3);
        }

        public static string BundledCsvPath()
        {
            return DecodedCache[24] ?? Decode(24, 115, 34);
        }

        public static string VersionFileSuffix()
        {
            return DecodedCache[25] ?? Decode(25, 149, 5);
        }

        public static string DataExtension()
        {
            return DecodedCache[26] ?? Decode(26, 154, 4);
        }

        public static string SpaceChar()
        {
            return DecodedCache[27] ?? Decode(27, 158, 1);
        }

        public static string EmptyString()
        {
            return DecodedCache[28] ?? Decode(28, 159, 0);
        }

        public static string CellSeparator()
        {
            return DecodedCache[29] ?? Decode(29, 159, 1);
        }

        public static string NewLine()
        {
            return DecodedCache[30] ?? Decode(30, 160, 1);
        }

        public static string EscapedQuote()
        {
            return DecodedCache[31] ?? Decode(31, 161, 2);
        }

        public static string QuoteChar()
        {
            return DecodedCache[32] ?? Decode(32, 163, 1);
        }

        public static string CsvFieldPattern()
        {
            return DecodedCache[33] ?? Decode(33, 164, 59);
        }

        public static string EscapedNewLineToken()
        {
            return DecodedCache[34] ?? Decode(34, 223, 4);
        }

        public static string PrimaryLanguageCode()
        {
            return DecodedCache[35] ?? Decode(35, 227, 3);
        }

        public static string PrimaryLanguage()
        {
            return DecodedCache[36] ?? Decode(36, 230, 2);
        }

        public static string SecondaryLanguageCode()
        {
            return DecodedCache[37] ?? Decode(37, 232, 3);
        }

        public static string SecondaryLanguage()
        {
            return DecodedCache[38] ?? Decode(38, 235, 3);
        }

        public static string DefaultLanguage()
        {
            return DecodedCache[39] ?? Decode(39, 238, 3);
        }

        public static string VersionKey()
        {
            return DecodedCache[40] ?? Decode(40, 241, 12);
        }

        public static string LanguageKey()
        {
            return DecodedCache[41] ?? Decode(41, 253, 8);
        }

        public static string IntegerFormat()
        {
            return DecodedCache[42] ?? Decode(42, 261, 2);
        }

        public static string MicrosecondsFormat()
        {
            return DecodedCache[43] ?? Decode(43, 263, 2);
        }

        public static string HexByteFormat()
        {
            return DecodedCache[44] ?? Decode(44, 265, 2);
        }

        public static string Underscore()
        {
            return DecodedCache[45] ?? Decode(45, 267, 1);
        }

        public static string Plus()
        {
            return DecodedCache[46] ?? Decode(46, 268, 1);
        }

        public static string GuidFormat()
        {
            return DecodedCache[47] ?? Decode(47, 269, 1);
        }

        static StringTable()
        {
            // Sized for indices 0 to 47; an accessor using an index above 47 would throw
            // IndexOutOfRangeException.
            DecodedCache = new string[48];
            EncodedBytes = new byte[] { 132, 134, 211, 153, 148, 193, 157, 208, 130, 216, 145, 220, 196, 222, 208, 192, 201, 240, 250, 244, 252, 248, 254, 233, 240, 227, 242, 244, 244, 237, 246, 236, 200, 199, 231, 234, 239, 227, 192, 226, 225, 226, 236, 205, 233, 240, 197, 240, 253, 242, 246, 216, 235, 248, 245, 243, 178, 219, 229, 243, 185, 203, 190, 187, 192, 197, 132, 136, 128, 136, 128, 140, 140, 132, 161, 148, 129, 142, 138, 164, 138, 139, 172, 139, 159, 145, 143, 145, 147, 135, 149, 223, 149, 132, 130, 180, 191, 172, 161, 167, 143, 191, 188, 153, 176, 162, 174, 178, 170, 166, 176, 160, 185, 168, 174, 149, 177, 188, 189, 177, 187, 169, 177, 165, 191, 184, 186, 137, 107, 94, 79, 64, 64, 110, 92, 93, 118, 81, 65, 79, 85, 75, 69, 81, 95, 21, 91, 74, 72, 17, 74, 92, 71, 84, 70, 80, 67, 80, 20, 73, 0, 41, 42, 43, 38, 39, 36, 50, 62, 123, 62, 41, 57, 58, 95, 41, 70, 105, 68, 119, 67, 52, 53, 52, 110, 49, 56, 46, 42, 111, 42, 61, 49, 53, 74, 52, 18, 77, 78, 68, 73, 74, 66, 29, 78, 88, 88, 29, 68, 32, 38, 85, 34, 13, 32, 19, 47, 88, 89, 88, 90, 72, 93, 73, 40, 57, 118, 57, 33, 61, 28, 25, 49, 51, 33, 4, 21, 23, 1, 11, 29, 55, 55, 58, 63, 51, 53, 39, 51, 39, 57, 62, 56, 59, 53, 59, 205, 222, 201, 206, 203, 215, 148, 213, 151, 219, 146, 254, 141, 233 };
            // Each byte is XORed with its own array index and with 170. Because the result depends
            // on position, a slice is only meaningful when read at the offset its accessor names.
            for (int i = 0; i < EncodedBytes.Length; i++)
            {
                EncodedBytes[i] = (byte)(EncodedBytes[i] ^ i ^ 170);
            }
        }
    }
}
