/*
 * Turns a string into the lowercase hex MD5 digest of its UTF-8 bytes, 32 characters long.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Quarafen.Internal
{
    public static class QuarafenUtils
    {
        public static string GetMd5Hash(string input)
        {
            return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        }
    }
}
