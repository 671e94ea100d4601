/*
 * EnDeCrypt is symmetric: a second call with the same key restores the data. The string pair wraps
 * it in UTF-8 and Base64. The file hashes run from C (raw bytes), through D (XOR merge) or E/EE
 * (hash of two inputs), to F (lowercase hex). The algorithm flag picks MD5 or SHA-256.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ZenvoMex
{
    // RC4 and CRC-32 of the wire protocol, shared by the game and its server; the file hashes of StageCI.
    public static class RC4Crypt
    {
        /// <summary>
        /// Built on the first ComputeCRC32 call and then reused.
        /// </summary>
        private static uint[] s_CrcTable;

        public static byte[] EnDeCrypt(string key, byte[] data)
        {
            // The key must be non-empty, because its bytes are indexed modulo their count.
            byte[] k = Encoding.UTF8.GetBytes(key);
            byte[] s = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                s[i] = (byte)i;
            }
            // Permutes the 0..255 table, taking the key bytes in a repeating cycle.
            for (int i = 0, j = 0; i < 256; i++)
            {
                j = (j + s[i] + k[i % k.Length]) & 255;
                byte t = s[i]; s[i] = s[j]; s[j] = t;
            }
            byte[] result = new byte[data.Length];
            // Each output byte is the input byte XOR the next keystream byte, so the output is as
            // long as the input.
            for (int n = 0, i = 0, j = 0; n < data.Length; n++)
            {
                i = (i + 1) & 255;
                j = (j + s[i]) & 255;
                byte t = s[i]; s[i] = s[j]; s[j] = t;
                result[n] = (byte)(data[n] ^ s[(s[i] + s[j]) & 255]);
            }
            return result;
        }

        // The text form is Base64 of the RC4 of the UTF-8 text.
        public static string EncryptRC4(string key, string text)
        {
            return Convert.ToBase64String(EnDeCrypt(key, Encoding.UTF8.GetBytes(text)));
        }

        public static string DecryptRC4(string key, string text)
        {
            return Encoding.UTF8.GetString(EnDeCrypt(key, Convert.FromBase64String(text)));
        }

        public static uint ComputeCRC32(byte[] data)
        {
            if (s_CrcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int b = 0; b < 8; b++)
                    {
                        // 0xEDB88320 is the reflected CRC-32 polynomial, so bits are processed low
                        // first.
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                s_CrcTable = table;
            }
            // With the all-ones start and final XOR, empty data gives 0.
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in data)
            {
                crc = s_CrcTable[(crc ^ b) & 255] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }

        // The key is the two hidden strings joined as they are; nothing is decoded.
        public static string B(string second, string first, bool unused)
        {
            // The arguments come out in reverse: B(x, y, _) returns y followed by x, and the bool
            // is ignored.
            return string.Concat(first, second);
        }

        // The hash of a file, or null when it cannot be read.
        public static byte[] C(string path, HASH_ALGORITHM algorithm)
        {
            try
            {
                using (FileStream stream = File.OpenRead(path))
                using (HashAlgorithm hash = Create(algorithm))
                {
                    return hash.ComputeHash(stream);
                }
            }
            catch (Exception)
            {
                // Any failure, such as a missing file, returns null instead of throwing.
                return null;
            }
        }

        public static string CC(string path, HASH_ALGORITHM algorithm)
        {
            byte[] hash = C(path, algorithm);
            // An unreadable file gives an empty string.
            return hash == null ? string.Empty : F(hash);
        }

        // The hashes of several files folded into one by XOR.
        public static byte[] D(List<byte[]> hashes)
        {
            // The list must be non-empty. The result takes the first hash's length; longer hashes
            // are cut off and shorter ones change only a prefix.
            byte[] result = new byte[hashes[0].Length];
            foreach (byte[] hash in hashes)
            {
                for (int i = 0; i < result.Length && i < hash.Length; i++)
                {
                    result[i] ^= hash[i];
                }
            }
            return result;
        }

        public static string E(byte[] first, byte[] second, HASH_ALGORITHM algorithm)
        {
            // Hashes first followed by second.
            byte[] both = new byte[first.Length + second.Length];
            first.CopyTo(both, 0);
            second.CopyTo(both, first.Length);
            using (HashAlgorithm hash = Create(algorithm))
            {
                return F(hash.ComputeHash(both));
            }
        }

        public static string EE(string first, string second, HASH_ALGORITHM algorithm)
        {
            using (HashAlgorithm hash = Create(algorithm))
            {
                // The strings are joined before hashing, so ("ab","c") and ("a","bc") hash the
                // same.
                return F(hash.ComputeHash(Encoding.UTF8.GetBytes(first + second)));
            }
        }

        public static string F(byte[] hash)
        {
            StringBuilder sb = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
            {
                // Two lowercase hex digits per byte, so 0x0A becomes "0a".
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        private static HashAlgorithm Create(HASH_ALGORITHM algorithm)
        {
            // Any value other than MD5 selects SHA-256.
            return algorithm == HASH_ALGORITHM.MD5 ? (HashAlgorithm)MD5.Create() : SHA256.Create();
        }
    }
}
