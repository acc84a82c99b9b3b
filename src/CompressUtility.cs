/*
 * Turns text into BZip2-compressed, Base64-encoded strings and back, so a string can be kept or
 * sent as compact plain text. CompressString encodes the text as UTF-8 bytes, compresses them into
 * memory and Base64-encodes the result, while DecompressString undoes each step in the opposite
 * order.
 */
using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.BZip2;
using UnityEngine;

public class CompressUtility
{
    public static string CompressString(string content)
    {
        if (string.IsNullOrEmpty(content))
        {
            return string.Empty;
        }
        byte[] bytes = Encoding.UTF8.GetBytes(content);
        string compressContent;
        using (var ms = new MemoryStream())
        {
            using (var zipStream = new BZip2OutputStream(ms))
            {
                zipStream.Write(bytes, 0, bytes.Length);
                // Closing here flushes the last compressed block into ms before ms.ToArray reads
                // it.
                zipStream.Close();
            }
            compressContent = Convert.ToBase64String(ms.ToArray());
        }

        return compressContent;
    }

    public static string DecompressString(string content)
    {
        if (string.IsNullOrEmpty(content))
        {
            return string.Empty;
        }

        string originContent = string.Empty;

        // Input must be valid Base64, or Convert.FromBase64String throws a FormatException.
        using (Stream inputStream = new MemoryStream(Convert.FromBase64String(content)))
        {
            using (var zipStream = new BZip2InputStream(inputStream))
            {
                using (var sr = new StreamReader(zipStream, Encoding.UTF8))
                {
                    originContent = sr.ReadToEnd();
                }
            }
        }

        return originContent;
    }
}
