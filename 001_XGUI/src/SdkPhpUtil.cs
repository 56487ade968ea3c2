/*
 * Static helpers that find the host's IPv4 address, check a dotted IPv4 string, and convert text
 * to and from Base64 through a named text encoding.
 */
using System;
using System.Net;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using XLua;

public class SdkPhpUtil
{
    /// <summary>
    /// 获取本机内网IP地址
    /// </summary>
    /// <returns></returns>
    public static string GetAddressIP()
    {
        string AddressIP = string.Empty;

        // Each IPv4 entry overwrites the one before it, so the last IPv4 address listed wins. The
        // result is empty when there is none.
        foreach (IPAddress _IPAddress in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
        {

            if (_IPAddress.AddressFamily.ToString() == "InterNetwork")
            {
                AddressIP = _IPAddress.ToString();
            }
        }
        return AddressIP;
    }

    // <summary>
    /// 截取IP
    /// </summary>
    /// <param name="ipAddress"></param>
    /// <returns></returns>
    public static string PickIPAddress(string ipAddress)
    {
        Regex regex = new Regex(@"^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$");
        MatchCollection matches = regex.Matches(ipAddress);

        foreach (Match match in matches)
        {
            return match.Value;
        }
        return ipAddress;
    }

    public static string EncodeBase64(string code_type, string code)
    {
        string encode = "";
        // GetEncoding and GetBytes run before the try, so an unknown code_type name throws to the
        // caller. The fallback to code only covers the Base64 step.
        byte[] bytes = Encoding.GetEncoding(code_type).GetBytes(code);
        try
        {
            encode = Convert.ToBase64String(bytes);
        }
        catch
        {
            encode = code;
        }
        return encode;
    }
    public static string DecodeBase64(string code_type, string code)
    {
        string decode = "";
        // Invalid Base64 throws here, outside the try; only a failure while decoding the bytes
        // falls back to returning code.
        byte[] bytes = Convert.FromBase64String(code);
        try
        {
            decode = Encoding.GetEncoding(code_type).GetString(bytes);
        }
        catch
        {
            decode = code;
        }
        return decode;
    }

}
