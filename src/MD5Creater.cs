using System;
using System.Linq;
using System.Web;
using System.Security.Cryptography;

namespace NORDEVIK
{
    /// <summary>
    /// Summary description for MD5Creater
    /// </summary>
    public static class MD5Creater
    {
        public static String CalculateMD5Hash(String input)
        {
            //Create MD5 hash in dot net c#
            MD5 md5 = System.Security.Cryptography.MD5.Create();

            //Convert string to byte array.
            byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);

            //Compute the hash.
            byte[] hash = md5.ComputeHash(inputBytes);

            //Convert byte array to hex string.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // Uppercase and zero-padded, so the 16-byte hash always gives 32 characters.
                sb.Append(hash[i].ToString("X2"));
            }
            return sb.ToString();
        }
    }

}
