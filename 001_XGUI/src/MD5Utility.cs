/*
 * Computes MD5 digests of a file, a UTF-8 string or a byte array and returns each as 32 lowercase
 * hex characters, two per byte of the 16-byte hash. File and byte-array failures are rethrown as a
 * plain Exception carrying the original message.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;


public  class MD5Utility
{
    /// <summary>
    /// 文件md5
    /// </summary>
    public static string FileMd5(string file)
    {
        try
        {
            // FileShare.ReadWrite lets the hash be taken while another process still has the file
            // open for writing.
            FileStream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            System.Security.Cryptography.HashAlgorithm hashAlgorithm = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] retVal = hashAlgorithm.ComputeHash(fileStream);
            fileStream.Close();

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();
        }
        catch (Exception ex)
        {
            throw new Exception("md5file() fail, error:" + ex.Message);
        }
    }

    public static string StringMd5(string source){
         HashAlgorithm hashAlgorithm = new MD5CryptoServiceProvider();
        // The string is hashed as UTF-8, so non-ASCII characters contribute several bytes each and
        // the digest matches other UTF-8 MD5 tools.
        byte[] dataToHash = System.Text.Encoding.UTF8.GetBytes(source);
        byte[] hashvalue = hashAlgorithm.ComputeHash(dataToHash, 0, dataToHash.Length);
        hashAlgorithm.Clear();
        string md5Str = "";
        for (int i = 0; i < hashvalue.Length; i++)
        {
            // Convert.ToString gives a single digit for bytes under 16, for example 10 becomes
            // "a", so padding turns it into "0a".
            md5Str += Convert.ToString(hashvalue[i], 16).PadLeft(2, '0');//补齐俩位，不足的补0
        }
        md5Str = md5Str.PadLeft(32, '0');//补齐32位
        return md5Str;
    }

    public static string ByteMd5(byte[] bt)
    {
        try
        {
            System.Security.Cryptography.MD5CryptoServiceProvider md5CryptoServiceProvider = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] retVal = md5CryptoServiceProvider.ComputeHash(bt);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();
        }
        catch (Exception ex)
        {
            throw new Exception("md5file() fail, error:" + ex.Message);
        }
    }

}
