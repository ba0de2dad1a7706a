/*
 * Provides static string helpers: DataContract serialization wrapped in Base64, plain UTF-8
 * Base64, a time-based id, an MD5 hex digest and two random ids built from new GUIDs.
 * LocalizationManager uses Base64Encode to build its file names, and FileManager falls back to
 * Base64Decode when decryption fails.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Security.Cryptography;
using Strings;

namespace GardeRel
{
    public class SerializeUtility
    {
        /// <summary>
        /// DeserializeFromString reverses this, so T must be a type DataContractSerializer can
        /// handle in both directions.
        /// </summary>
        public static string SerializeToString<T>(T value)
        {
            using (var stream = new MemoryStream())
            {
                new DataContractSerializer(typeof(T)).WriteObject(stream, value);
                stream.Flush();
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        public static T DeserializeFromString<T>(string data)
        {
            using (var stream = new MemoryStream(Convert.FromBase64String(data)))
            return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
        }

        public static string Base64Encode(string plainText)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
        }

        public static string Base64Decode(string base64EncodedData)
        {
            var base64EncodedBytes = Convert.FromBase64String(base64EncodedData);
            return Encoding.UTF8.GetString(base64EncodedBytes);
        }

        public static string UniqId(string prefix = "")
        {
            // Splits the time since the Unix epoch into whole seconds and a fractional part in
            // microseconds. For example, 1.5 s gives seconds 1 and microseconds 500000, each then
            // formatted with its StringTable format.
            double nowTimestamp = (DateTime.UtcNow - DateTime.UnixEpoch).TotalMilliseconds / 1000;
            int seconds = (int)Math.Floor(nowTimestamp);
            int microseconds = (int)((nowTimestamp - Math.Floor(nowTimestamp)) * 1000000);

            return prefix + seconds.ToString(StringTable.IntegerFormat()) + microseconds.ToString(StringTable.MicrosecondsFormat());
        }
        
        /// <summary>
        /// Builds the digest by formatting each of the 16 hash bytes with HexByteFormat and joining
        /// the results in order.
        /// </summary>
        public static string MD5(string input)
        {
            MD5 md5Hash = System.Security.Cryptography.MD5.Create();
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
            StringBuilder sBuilder = new StringBuilder();

            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString(StringTable.HexByteFormat()));
            }

            return sBuilder.ToString();
        }

        /// <summary>
        /// Base64 of a GUID's 16 bytes is 24 characters ending in padding. A limit below 1 returns
        /// all of them. Otherwise the string is truncated before the character replacements, and a
        /// limit above 24 makes Substring throw ArgumentOutOfRangeException.
        /// </summary>
        public static string GenerateGuid(int limitCaracters = 0)
        {
            if(limitCaracters < 1)
            {
                return Convert.ToBase64String(Guid.NewGuid().ToByteArray()).Replace(StringTable.PathSeparator(), StringTable.Underscore()).Replace(StringTable.Plus(), StringTable.Dash());
            }
            else
            {
                return Convert.ToBase64String(Guid.NewGuid().ToByteArray()).Substring(0, limitCaracters).Replace(StringTable.PathSeparator(), StringTable.Underscore()).Replace(StringTable.Plus(), StringTable.Dash());
            }
        }        

        /// <summary>
        /// Uses the same limit rule on the GUID formatted with GuidFormat; a limit past that
        /// string's length throws.
        /// </summary>
        public static string GenerateGuid2(int limitCaracters = 0)
        {
            string uniqueId = Guid.NewGuid().ToString(StringTable.GuidFormat());
            if (limitCaracters < 1)
            {
                return uniqueId;
            }
            return uniqueId.Substring(0, limitCaracters);
        }
    }
}
