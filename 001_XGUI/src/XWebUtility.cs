using System.Text;
using System.Text.RegularExpressions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
#if UNITY_EDITOR
using Test;
using game.main;
#endif
using XLua;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using UnityEngine.Networking;
public class XWebUtility
{
    public const string c_SCKey = "SC_SIGN_KEY_PLACEHOLDER";
    private const string c_SCKeyImage = "SC_SIGN_KEY_PLACEHOLDER";
    private const string c_AesKey = "AES_KEY_PLACEHOLDER_32_BYTES_000";
    private static Regex s_SpecialCharRegex = new Regex(@"[\.\-_]");
    private static List<string> s_TempKeyList = new List<string>();
    private static Dictionary<string, string> m_TempUrlEncodeMap = new Dictionary<string, string>();
    public static string REGEX_SIGNATURE_END = "&sign=.*$";
    private static DictionaryExt<string, string> m_TempParamMap = new DictionaryExt<string, string>();

    #region 加密解密实现


    /// <summary>
    /// Aes加密
    /// </summary>
    /// <param name="str">明文（待加密）</param>
    /// <param name="key">密钥</param>
    /// <returns></returns>
    public static string AesEncrypt(string str, string key)
    {
        if (string.IsNullOrEmpty(str)) return null;
        Byte[] toEncryptArray = Encoding.UTF8.GetBytes(str);

        RijndaelManaged rm = new RijndaelManaged
        {
            Key = Encoding.UTF8.GetBytes(key),
            Mode = CipherMode.ECB,
            Padding = PaddingMode.PKCS7
        };

        ICryptoTransform cTransform = rm.CreateEncryptor();
        Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    /// <summary>
    /// Aes解密
    /// </summary>
    /// <param name="str">密文（待解密）</param>
    /// <param name="key">密钥</param>
    /// <returns></returns>
    public static string AesDecrypt(string str, string key)
    {
        if (string.IsNullOrEmpty(str)) return null;
        Byte[] toEncryptArray = Encoding.UTF8.GetBytes(key);
        Byte[] decryptArray = Encoding.UTF8.GetBytes(str);

        RijndaelManaged rm = new RijndaelManaged
        {
            Key = toEncryptArray,
        };

        ICryptoTransform cTransform = rm.CreateDecryptor();
        using (var ms = new MemoryStream(decryptArray))
        {
            using (var cs = new CryptoStream(ms, cTransform, CryptoStreamMode.Read))
            {
                using (var sr = new StreamReader(cs))
                {
                    Debug.Log(sr.ReadToEnd());
                    return "";
                }
            }
        }
    }

    public string Encryption(string toE)
    {
        Byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(c_AesKey);
        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;
        ICryptoTransform cTransform = rDel.CreateEncryptor();
        Byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(toE);
        Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        return System.Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    public static string Decryption(string toD)
    {
        Byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(c_AesKey);
        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;
        ICryptoTransform cTransform = rDel.CreateDecryptor();
        Byte[] toEncryptArray = System.Convert.FromBase64String(toD);
        Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        return System.Text.Encoding.UTF8.GetString(resultArray);
    }

    #endregion

    #region Decompress

    private static byte[] s_TempBuffer = new byte[1024];
    public static string Decompress(byte[] baseBytes)
    {
        string result = string.Empty;
        using (MemoryStream ms = new MemoryStream(baseBytes))
        using (InflaterInputStream i = new InflaterInputStream(ms))
        using (MemoryStream mso = new MemoryStream())
        {
            try
            {
                int readCount = 0;
                while ((readCount = i.Read(s_TempBuffer, 0, s_TempBuffer.Length)) > 0)
                {
                    mso.Write(s_TempBuffer, 0, readCount);
                }
                result = System.Text.Encoding.Default.GetString(mso.ToArray());
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex.Message);
            }
        }
        return result;

    }

    public static string UrlEncode(string str)
    {
        if (!s_SpecialCharRegex.IsMatch(str))
        {
            StringBuilder strBuilder = new StringBuilder();
            byte[] bytes = Encoding.UTF8.GetBytes(str);
            for (int i = 0; i < bytes.Length; i++)
            {
                strBuilder.Append("%" + Convert.ToString(bytes[i], 16));
            }
            return strBuilder.ToString();
        }
        return str;
    }

    static Regex s_NumberCharRegex = new Regex(@"[0-9a-zA-Z]");
    public static string EscapeURL(string text)
    {
        StringBuilder strBuilder = new StringBuilder();
        for (int i = 0; i < text.Length; ++i)
        {
            if (s_NumberCharRegex.IsMatch(text[i].ToString()))
            {
                strBuilder.Append(text[i]);
            }
            else
            {
                strBuilder.Append(UrlEncode(text[i].ToString()).ToUpper());
            }
        }

        return strBuilder.ToString();
    }

    static Regex s_ReplaceSpecialRegex = new Regex(@"[\<\>\s\=\*\/]|%3D|%3A|%2F|\n");
    public static string EscapeURL(string text, string portType, string portName)
    {
        if (portName == "feed_back" || portName == "report" || portName == "get_my_question" || portType == "order")
        {
            text = s_ReplaceSpecialRegex.Replace(text, string.Empty);
        }
        return EscapeURL(text);
    }

    /// <summary>
    /// 生成URL参数
    /// </summary>
    /// <param name="tab"></param>
    /// <returns></returns>
    public static string GenUrlParam(LuaTable tab)
    {
        System.Collections.Hashtable hashTab = new System.Collections.Hashtable();
        tab.ForEach<string, string>((key, value) => { hashTab.Add(key, value); });
        return GenUrlParam(hashTab);
    }

    public static string GenUrlParam(Hashtable hashTab)
    {
        Hashtable tempTab = new Hashtable();
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        foreach (string key in hashTab.Keys)
        {
            object value = hashTab[key];
            string strValue = "";

            if (value != null && value.ToString().Contains("table"))
            {
                strValue = GenUrlParam(value as LuaTable);
            }
            else
            {
                strValue = EscapeURL(value == null ? "" : value.ToString(), "", "");
            }

            if (!string.IsNullOrEmpty(strValue))
            {
                tempTab.Add(key, strValue);
                list.Add(key);
            }
        }
        list.Sort();
        string urlSortStr = "";
        for (int i = 0; i < list.Count; i++)
        {
            if (i == 0)
            {
                urlSortStr += list[i] + "=" + tempTab[list[i]];
            }
            else
            {
                urlSortStr += "&" + list[i] + "=" + tempTab[list[i]];
            }
        }
        return urlSortStr;
    }

    /// <summary>
    /// 生成websc的URL参数
    /// </summary>
    /// <param name="tab"></param>
    /// <returns></returns>
    public static string GenSCParameters(LuaTable tab)
    {
        Hashtable ntab = new Hashtable();
        tab.ForEach<string, string>((key, value) => { ntab.Add(key, value); });
        return GenSCParameters(ntab);
    }

    public static string GenSCParameters(Hashtable tab)
    {
        s_TempKeyList.Clear();
        m_TempUrlEncodeMap.Clear();
        foreach (var key in tab.Keys)
        {
            string keyStr = key.ToString();
            string str = tab[key] != null ? tab[key].ToString() : null;
            if (!string.IsNullOrEmpty(str))
            {
                m_TempUrlEncodeMap.Add(keyStr, EscapeURL(str, "", ""));
                s_TempKeyList.Add(keyStr);
            }
        }
        s_TempKeyList.Sort();
        var paramStr = new StringBuilder();

        for (var i = 0; i < s_TempKeyList.Count; ++i)
        {
            var k = s_TempKeyList[i];
            var v = m_TempUrlEncodeMap[k];

            if (i == 0)
                paramStr.AppendFormat("{0}={1}", k, v);
            else
                paramStr.AppendFormat("&{0}={1}", k, v);
        }

        string resultStr = paramStr.ToString();
        XLogger.DEBUG(string.Format("single tab WebSCRequest::GenSCParameters. {0} ", resultStr));
        return resultStr;
    }

    /// <summary>
    /// 生成待签名的参数
    /// 网站sdk参数
    /// sign=MD5(urlParam + key)
    /// </summary>
    /// <param name="portType"></param>
    /// <param name="portName"></param>
    /// <param name="tab"></param>
    /// <returns></returns>
    public static string GenSCParameters(LuaTable tab, string portType, string portName)
    {
        Hashtable ntab = new Hashtable();
        tab.ForEach<string, string>((key, value) => { ntab.Add(key, value); });
        return GenSCParameters(ntab, portType, portName);
    }

    public static string GenSCParameters(Hashtable tab, string portType, string portName)
    {
        s_TempKeyList.Clear();
        m_TempUrlEncodeMap.Clear();
        foreach (var key in tab.Keys)
        {
            string keyStr = key.ToString();
            string str = tab[key] != null ? tab[key].ToString() : null;
            if (!string.IsNullOrEmpty(str))
            {
                m_TempUrlEncodeMap.Add(keyStr, EscapeURL(str, portType, portName));
                s_TempKeyList.Add(keyStr);
            }
        }
        s_TempKeyList.Sort();
        StringBuilder totalParamStr = new StringBuilder();
        totalParamStr.AppendFormat("/{0}/{1}?", portType, portName);
        StringBuilder paramStr = new StringBuilder();
        for (var i = 0; i < s_TempKeyList.Count; ++i)
        {
            var k = s_TempKeyList[i];
            var v = m_TempUrlEncodeMap[k];

            if (i == 0)
                paramStr.AppendFormat("{0}={1}", k, v);
            else
                paramStr.AppendFormat("&{0}={1}", k, v);
        }

        totalParamStr.Append(paramStr);
        paramStr.Append(c_SCKey);

        totalParamStr.AppendFormat("&sign={0}", MD5Utility.StringMd5(paramStr.ToString()));

        string resultStr = totalParamStr.ToString();

        XLogger.DEBUG(string.Format("WebSCRequest::GenSCParameters. {0}", resultStr));

        return resultStr;
    }

    static public string s_UploadImageUrl = "http://upload.example/sy_api/";

    /// <summary>
    /// 生成待签名的参数
    /// 图片上传sdk参数
    /// sign=MD5(urlParam + key)
    /// </summary>
    /// <param name="tab"></param>
    /// <param name="isUseSCkey"></param>
    /// <returns></returns>
    public static string GenImageParameters(LuaTable tab, bool isUseSCkey = false)
    {
        Hashtable ntab = new Hashtable();
        tab.ForEach<string, string>((key, value) => { ntab.Add(key, value); });
        return GenImageParameters(ntab, isUseSCkey);
    }
    public static string GenImageParameters(Hashtable tab, bool isUseSCkey)
    {
        s_TempKeyList.Clear();
        m_TempUrlEncodeMap.Clear();
        foreach (var key in tab.Keys)
        {
            string keyStr = key.ToString();
            string str = tab[key] as string;
            if (!string.IsNullOrEmpty(str))
            {
                m_TempUrlEncodeMap.Add(keyStr, EscapeURL(str, "", ""));
                s_TempKeyList.Add(keyStr);
            }
        }
        s_TempKeyList.Sort();
        var totalParamStr = new StringBuilder();
        var paramStr = new StringBuilder();

        for (var i = 0; i < s_TempKeyList.Count; ++i)
        {
            var k = s_TempKeyList[i];
            var v = m_TempUrlEncodeMap[k];

            if (i == 0)
                paramStr.AppendFormat("{0}={1}", k, v);
            else
                paramStr.AppendFormat("&{0}={1}", k, v);
        }
        totalParamStr.Append(paramStr);
        if (isUseSCkey)
        {
            paramStr.Append(c_SCKeyImage);
        }
        else
        {
            paramStr.Append(c_SCKey);
        }

        totalParamStr.AppendFormat("&sign={0}", MD5Utility.StringMd5(paramStr.ToString()));

        string resultStr = totalParamStr.ToString();

        XLogger.DEBUG(string.Format("WebSCRequest::GenSCParameters. {0}", resultStr));

        return resultStr;
    }

    #endregion

    public static string StrToBase64String(string str)
    {
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
    }
    public static string StrBase64ToString(string str)
    {
        return Encoding.UTF8.GetString(Convert.FromBase64String(str));
    }

    #region 腾讯PC签名URL编码

    public static string PCUrlEncode(string str)
    {
        string rawStr = str;
        MatchCollection charCol = Regex.Matches(str, @"[^\w!*()_.-]");
        if (str.Contains("%"))
        {
            str = str.Replace("%", "%" + Convert.ToString(0x25, 16));
        }
        foreach (Match m in charCol)
        {
            if (m.Value != "%" && str.Contains(m.Value))
            {
                str = str.Replace(m.Value, "%" + Convert.ToString(rawStr[m.Index], 16).ToUpper());
            }
        }
        return str;
    }

    public static string PCGenOrderParamString(Hashtable hashTab)
    {
        s_TempKeyList.Clear();
        m_TempUrlEncodeMap.Clear();
        foreach (string key in hashTab.Keys)
        {
            object value = hashTab[key];
            if (value != null)
            {
                s_TempKeyList.Add(key);
                m_TempUrlEncodeMap.Add(key, value.ToString());
            }
        }
        s_TempKeyList.Sort();
        var paramStr = new StringBuilder();

        for (var i = 0; i < s_TempKeyList.Count; ++i)
        {
            var k = s_TempKeyList[i];
            var v = m_TempUrlEncodeMap[k];

            if (i == 0)
                paramStr.AppendFormat("{0}={1}", k, v);
            else
                paramStr.AppendFormat("&{0}={1}", k, v);
        }
        return paramStr.ToString();
    }

    public static string PCGenOrderParamString(DictionaryExt<string, string> paramMap)
    {
        var paramStr = new StringBuilder();
        int index = 0;
        foreach (var pair in paramMap)
        {
            var k = pair.Key;
            var v = pair.Value;
            if (index == 0)
                paramStr.AppendFormat("{0}={1}", k, v);
            else
                paramStr.AppendFormat("&{0}={1}", k, v);
            index++;
        }
        return paramStr.ToString();
    }

    public static string PCGenGetSubjectParam(string method, string url, string paramStr, string openkey)
    {
        var uriStr = PCUrlEncode(url.ToUpper());
        var paramUrlStr = PCUrlEncode(paramStr);
        return string.Format("{0}&{1}&{2}", method.ToUpper(), uriStr, paramUrlStr);
    }

    /// <param name="secret">应用密钥+&</param>
    /// <param name="subjectStr">待加密字符串</param>
    public static string PCHacsha1Encryption(string secret, string subjectStr)
    {
        var bytes = Encoding.UTF8.GetBytes(subjectStr);
        return Convert.ToBase64String(new HMACSHA1(Encoding.UTF8.GetBytes(secret)).ComputeHash(bytes));
    }

    public static string PCGenWebSign(string url, Hashtable hashTab, string openkey)
    {
        var paramStr = PCGenOrderParamString(hashTab);//参数

        var subjectStr = PCGenGetSubjectParam("Get", url, paramStr, openkey);

        var secret = string.Format("{0}&", openkey);

        string ecnodeStr = PCHacsha1Encryption(secret, subjectStr);

#if UNITY_EDITOR
        Log.D("Get: {0}?{1}", url, paramStr);
        Log.D("ecnodeStr: {0}", ecnodeStr);
#endif
        return ecnodeStr;
    }
    public static string PCGenWebSign(string url, LuaTable tab, string openkey)
    {
        m_TempParamMap.Clear();
        tab.ForEach<string, string>((key, value) => { m_TempParamMap.Add(key, value); });
        m_TempParamMap.Sort();
        var secret = string.Format("{0}&", openkey);
        var paramStr = PCGenOrderParamString(m_TempParamMap);

        var subjectStr = PCGenGetSubjectParam("Get", url, paramStr, openkey);

        string ecnodeStr = PCHacsha1Encryption(secret, subjectStr);

#if UNITY_EDITOR
        Log.D("Get: {0}?{1}", url, paramStr);
        Log.D("ecnodeStr: {0}", ecnodeStr);
#endif
        return ecnodeStr;
    }

    #endregion

    public static string EscapeEncode(string url, LuaTable tab, string openkey)
    {
        return string.Empty;
    }
}
