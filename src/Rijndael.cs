/*
 * Two pairs of symmetric helpers built on .NET's RijndaelManaged. The string pair uses the key's
 * UTF-8 bytes directly, in ECB mode with PKCS7 padding, and passes ciphertext as Base64. The
 * byte-array pair derives a 32-byte key and a 16-byte IV from the key with PasswordDeriveBytes and
 * uses the library's default mode and padding. Each Decrypt reverses only its own Encrypt, since
 * the pairs build their keys differently.
 */
using DG.Tweening;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Rijndael
{
    public const string KEY = "YOUR_ENCRYPTION_KEY";

    public Rijndael()
    {
    }

    /// <summary>
    /// The key must encode to 16, 24 or 32 UTF-8 bytes; setting Key to any other size throws a
    /// CryptographicException.
    /// </summary>
    public static string Encrypt(string toEncrypt, string key)
    {
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(key);
        byte[] array = System.Text.Encoding.UTF8.GetBytes(toEncrypt);
        System.Security.Cryptography.RijndaelManaged rijndaelManaged = new System.Security.Cryptography.RijndaelManaged();
        rijndaelManaged.Key = bytes;
        // ECB encrypts each 16-byte block on its own with no IV; PKCS7 pads the input to whole
        // blocks, so 20 bytes become 32.
        rijndaelManaged.Mode = System.Security.Cryptography.CipherMode.ECB;
        rijndaelManaged.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        System.Security.Cryptography.ICryptoTransform cryptoTransform = rijndaelManaged.CreateEncryptor();
        byte[] inArray = cryptoTransform.TransformFinalBlock(array, 0, array.Length);
        // Base64 lets the binary ciphertext travel as text, and Decrypt expects this format.
        return Convert.ToBase64String(inArray, 0, inArray.Length);
    }

    /// <summary>
    /// Throws FormatException for input that is not Base64, and CryptographicException when the key
    /// or padding does not match.
    /// </summary>
    public static string Decrypt(string toDecrypt, string key)
    {
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(key);
        byte[] array = Convert.FromBase64String(toDecrypt);
        System.Security.Cryptography.RijndaelManaged rijndaelManaged = new System.Security.Cryptography.RijndaelManaged();
        rijndaelManaged.Key = bytes;
        rijndaelManaged.Mode = System.Security.Cryptography.CipherMode.ECB;
        rijndaelManaged.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        System.Security.Cryptography.ICryptoTransform cryptoTransform = rijndaelManaged.CreateDecryptor();
        byte[] inArray = cryptoTransform.TransformFinalBlock(array, 0, array.Length);
        return System.Text.Encoding.UTF8.GetString(inArray);
    }
    public static byte[] Encrypt(byte[] input, string key)
    {
        System.Security.Cryptography.RijndaelManaged rm = new System.Security.Cryptography.RijndaelManaged();
        // The salt is the ASCII digits of the key's length; a 12-character key gives the two bytes
        // of "12".
        byte[] salt = System.Text.Encoding.ASCII.GetBytes(key.Length.ToString());
        System.Security.Cryptography.PasswordDeriveBytes pdb = new System.Security.Cryptography.PasswordDeriveBytes(key, salt);
        // Key and IV come one after the other from the same derivation, 32 bytes then 16; Decrypt
        // draws them in the same order, which keeps the two compatible.
        System.Security.Cryptography.ICryptoTransform encryptor = rm.CreateEncryptor(pdb.GetBytes(32), pdb.GetBytes(16));
        MemoryStream ms = new MemoryStream();
        System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, encryptor, System.Security.Cryptography.CryptoStreamMode.Write);
        cs.Write(input, 0, input.Length);
        // Writes the final padded block; without it ms would lack the last block.
        cs.FlushFinalBlock();
        byte[] result = ms.ToArray();
        ms.Close();
        cs.Close();
        return result;
    }

    public static byte[] Decrypt(byte[] input, string key)
    {
        System.Security.Cryptography.RijndaelManaged rm = new System.Security.Cryptography.RijndaelManaged();
        byte[] salt = System.Text.Encoding.ASCII.GetBytes(key.Length.ToString());
        System.Security.Cryptography.PasswordDeriveBytes pdb = new System.Security.Cryptography.PasswordDeriveBytes(key, salt);
        System.Security.Cryptography.ICryptoTransform decryptor = rm.CreateDecryptor(pdb.GetBytes(32), pdb.GetBytes(16));
        MemoryStream ms = new MemoryStream(input);
        System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, decryptor, System.Security.Cryptography.CryptoStreamMode.Read);
        // Once padding is removed, the plaintext is never longer than the ciphertext, so
        // input.Length is a large enough buffer; result copies only the size bytes read.
        byte[] temp = new byte[input.Length];
        int size = cs.Read(temp, 0, temp.Length);
        byte[] result = new byte[size];
        for (int idx = 0; idx < size; ++idx)
        {
            result[idx] = temp[idx];
        }
        ms.Close();
        cs.Close();
        return result;
    }
}
