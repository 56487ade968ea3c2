using System;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// 敏感词树
/// </summary>
public class ShieldWordTrie
{

    /// <summary>
    /// 敏感词节点
    /// </summary>
    public class TrieNode
    {
        /// <summary>
        /// Marks the last character of a banned word. A word that is a prefix of a longer one still
        /// ends here, so matching stops at the shorter word.
        /// </summary>
        public byte num;
        public Dictionary<char, TrieNode> son;
        public TrieNode parent;
        public bool isEnd;
        public bool isRoot;
        public char value;

        public TrieNode()
        {
            num = 1;
            son = new Dictionary<char, ShieldWordTrie.TrieNode>(2);
            isEnd = false;
        }
    }

    private TrieNode root;

    private HashSet<char> keys = new HashSet<char>();

    public ShieldWordTrie()
    {
        root = new TrieNode();
        root.isRoot = true;
        root.isEnd = false;
        keys = new HashSet<char>();
    }

    /// <summary>
    /// Built on first access: loads the word list, then registers the characters that matching
    /// steps over.
    /// </summary>
    public static ShieldWordTrie instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new ShieldWordTrie();
                //增加敏感词库
                m_instance.CreateTree(SensitiveLibrary.GetSensitivelibrary().list);
                //过滤关键词
                m_instance.InsertKeys(new char[] { ' ', '&', '*', '.', '\\', '/' });
            }
            return m_instance;
        }
    }

    /// <summary>
    /// 构建敏感词树
    /// </summary>
    /// <param name="strArray">敏感词列表</param>
    public void CreateTree(string[] strArray)
    {
        // Null or empty entries are skipped. Words with a shared prefix share nodes, and a
        // duplicate word only sets isEnd again.
        foreach (var input in strArray)
        {
            if (string.IsNullOrEmpty(input)) continue;
            var now = root;
            foreach (char c in input.ToCharArray())
            {
                if (now.son.ContainsKey(c) == false)
                {
                    now.son[c] = new TrieNode();
                    now.son[c].value = c;
                    now.son[c].parent = now;
                }
                now = now.son[c];
            }
            now.isEnd = true;
        }
    }

    /// <summary>
    /// 添加过滤关键词
    /// </summary>
    /// <param name="arrry"></param>
    public void InsertKeys(char[] arrry)
    {
        // Characters added here are ignored while matching. With "ab" banned, "a.b" and "a b" both
        // match.
        for (int i = 0; i < arrry.Length; i++)
        {
            keys.Add(arrry[i]);
        }
    }

    /// <summary>
    /// 匹配敏感词
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public bool GetShieldWord(string str, out string outStr)
    {
        outStr = "";
        if (string.IsNullOrEmpty(str))
            return false;
        var value = false;
        var now = root;
        StringBuilder word = new StringBuilder(); //为了减少GC优化

        // Returns at the first complete word. outStr holds the matched characters without skip
        // characters. Example: with "abc" banned, "x a.bc" gives true and "abc". With no match,
        // outStr holds any prefix still pending at the end.
        foreach (var c in str.ToCharArray())
        {
            //过滤词跳出
            if (keys.Contains(c))
            {
                continue;
            }
            if (now.son.ContainsKey(c))
            {   //匹配到
                word.Append(c);
                // The child's isEnd is checked before stepping into it, so a word counts as soon
                // as its last character arrives.
                if (now.son[c].isEnd)
                {
                    value = true;
                    break;
                }
                now = now.son[c];
            }
            else
            {
                if (now.isRoot != true)  //当匹配到子节点才起作用
                {
                    // Only runs once at least two characters have matched. It retries along the
                    // path root, then the last matched character, then c, a match when a word ends
                    // there. Otherwise matching restarts at the root with c alone.
                    if (now.parent != null && now.parent.isRoot != true && root.son.ContainsKey(now.value) && root.son[now.value].son.ContainsKey(c))
                    {
                        word.Length = 0;
                        word.Append(now.value);
                        word.Append(c);    //当子节点匹配失败，但符合其根节点拥有的子节点时
                        now = root.son[now.value].son[c];
                    }
                    else
                    {
                        now = root;
                        word.Length = 0;    //匹配失败，清空
                        if (now.son.ContainsKey(c)) //当不匹配的是根节点时，进入根节点继续匹配
                        {
                            word.Append(c);
                            now = now.son[c];
                        }
                    }
                    // A word that ends on the node reached, by the retry or by the restart at the
                    // root, counts at once.
                    if (now.isEnd)
                    {
                        value = true;
                        break;
                    }
                }
            }
        }

        outStr = word.ToString();
        return value;
    }

    /// <summary>
    /// 过滤字符串，用*替代
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public string FilterShieldWord(string str)
    {
        if (string.IsNullOrEmpty(str))
            return "";
        var value = false;
        var now = root;
        // sb is the output. temp holds characters of a match still in progress, which are either
        // masked or restored.
        StringBuilder sb = new StringBuilder(); //为了减少GC优化
        StringBuilder temp = new StringBuilder(); //防止未匹配到的情况

        // The whole text is rescanned while any pass masks something. Example: with "ab" and "cd"
        // banned, "cabd" becomes "c*d" on the first pass and "*" on the second. This stops because
        // each masking pass removes at least one character that is not a skip character, and '*'
        // is itself a skip character.
        foreach (var c in str.ToCharArray())
        {
            //过滤词添加后面
            if (keys.Contains(c))
            {
                //排查过滤词前置
                if (temp.Length > 0)
                {
                    // A skip character inside a pending match goes into temp, so it is masked or
                    // kept together with that match.
                    temp.Append(c);
                }
                else
                {
                    sb.Append(c);
                }
                continue;
            }
            if (now.son.ContainsKey(c))
            {   //匹配到
                if (now.son[c].isEnd)
                {
                    // A whole word becomes one '*', not one per character.
                    temp.Length = 0;
                    //判断为匹配到敏感词跳转指头
                    now = root;
                    // Adjacent masked words collapse into a single '*'.
                    if (sb.Length <= 0 || sb[sb.Length - 1] != '*')
                    {
                        sb.Append("*");
                    }
                    value = true;
                }
                else
                {
                    temp.Append(c);
                    now = now.son[c];
                }
            }
            else
            {
                if (now.isRoot == true)  //当匹配到子节点0不起作用
                {
                    sb.Append(c);
                    continue;
                }
                //判断该节点的父节点是否为根节点并且父节点在根节点中存在
                if (now.parent != null && now.parent.isRoot != true && root.son.ContainsKey(now.value) && root.son[now.value].son.ContainsKey(c))
                {
                    //匹配到敏感词根，敏感词串联
                    var substr = temp.ToString();
                    // Text before the last occurrence of the last matched character is emitted
                    // unmasked. The rest stays pending along the new path.
                    var index = substr.LastIndexOf(now.value);
                    sb.Append(substr.Remove(index));
                    //收集最后的敏感词
                    temp.Length = 0;
                    temp.Append(substr.Substring(index));
                    temp.Append(c);
                    now = root.son[now.value].son[c];
                }
                else
                {
                    //兼容未完成匹配的情况
                    sb.Append(temp);
                    temp.Length = 0;
                    now = root;
                    if (now.son.ContainsKey(c)) //当不匹配的是根节点时，进入根节点继续匹配
                    {
                        temp.Append(c);
                        now = now.son[c];
                    }
                    else
                    {
                        sb.Append(c); //不匹配也不属于根节点存储起来
                    }
                }
                // A word that ends on the node reached, by the jump or by the restart at the root,
                // is masked like one matched straight on.
                if (now.isEnd)
                {
                    temp.Length = 0;
                    now = root;
                    if (sb.Length <= 0 || sb[sb.Length - 1] != '*')
                    {
                        sb.Append("*");
                    }
                    value = true;
                }
            }
        }

        //兼容未完成匹配的情况
        if (temp.Length > 0)
        {
            // A word prefix left unfinished at the end of the input is kept as typed.
            sb.Append(temp);
        }
        if (value)
        {
            return FilterShieldWord(sb.ToString());
        }

        return sb.ToString();
    }

    /// <summary>
    /// 静态替换
    /// </summary>
    /// <param name="content"></param>
    /// <returns></returns>
    public static string GetFilterWord(string content)
    {
        content = instance.FilterShieldWord(content);
        return content;
    }

    /// <summary>
    /// Holds only the result of the latest HasSensitiveWord call.
    /// </summary>
    private static bool c_sensitive;

    public static bool HasSensitiveWord(string content, out string matchStr)
    {
        c_sensitive = instance.GetShieldWord(content, out matchStr);
        return c_sensitive;
    }

    private static ShieldWordTrie m_instance;


}
