/*
 * Checks the sensitive-word filter two ways. The static entry points read the word list assigned
 * to SensitiveLibrary.sl, and a trie is also built directly with CreateTree. Each test checks both
 * the masked text and the word reported as found. The cases cover skip characters, partial matches
 * followed by short words, and retries after a longer match fails.
 */
using UnityEngine;
using Xunit;

// C5: the sensitive-word filter over the word list that the code bundle's SensitiveLibrary holds.
public class TextTests
{
    [Fact]
    public void C5_SensitiveWordsAreMaskedAcrossSkipCharactersAndFound()
    {
        SensitiveLibrary library = ScriptableObject.CreateInstance<SensitiveLibrary>();
        // Every expected output replaces each matched run with a single asterisk however long the
        // run is: "xaby" becomes "x*y", and "a.b" is masked whole with the dot inside it.
        library.list = new[] { "ab", "cd", "abc", "bad" };
        SensitiveLibrary.sl = library;

        Assert.Equal("*", ShieldWordTrie.GetFilterWord("cabd"));
        Assert.Equal("x*y", ShieldWordTrie.GetFilterWord("xaby"));
        Assert.Equal("*", ShieldWordTrie.GetFilterWord("a.b"));
        Assert.Equal("b*", ShieldWordTrie.GetFilterWord("bbad"));
        Assert.Equal("x*x *", ShieldWordTrie.GetFilterWord("xcdx ab"));
        Assert.Equal("hello", ShieldWordTrie.GetFilterWord("hello"));
        string match;
        // HasSensitiveWord reports the first word met scanning from the left: in "xcdx ab" that is
        // "cd", not the later "ab".
        Assert.True(ShieldWordTrie.HasSensitiveWord("xcdx ab", out match));
        Assert.Equal("cd", match);
    }

    [Fact]
    public void C5_AOneCharacterWordRightAfterAPartialMatchIsFoundAndMasked()
    {
        ShieldWordTrie trie = new ShieldWordTrie();
        trie.CreateTree(new[] { "ab", "x" });

        string match;
        // The start at "a" fails because only "ab" begins there, yet the "x" right after it must
        // still be found as a word of its own, and only it is masked.
        Assert.True(trie.GetShieldWord("ax", out match));
        Assert.Equal("x", match);
        Assert.Equal("a*", trie.FilterShieldWord("ax"));
    }

    [Fact]
    public void AFailedLongMatchRetriesFromTheLastMatchedCharacterOnlyAndAWordEndingThereCounts()
    {
        ShieldWordTrie trie = new ShieldWordTrie();
        trie.CreateTree(new[] { "abd", "acx" });
        trie.InsertKeys(new[] { ' ' });

        string match;
        // In "abcx" the path a-b fails at "c" and the retry starts only from "b", so "acx" is
        // never tried from the first "a" and nothing matches; in "aacx" the second "a" starts a
        // fresh match.
        Assert.False(trie.GetShieldWord("abcx", out match));
        Assert.Equal("abcx", trie.FilterShieldWord("abcx"));
        Assert.True(trie.GetShieldWord("aacx", out match));
        Assert.Equal("acx", match);

        ShieldWordTrie ends = new ShieldWordTrie();
        ends.CreateTree(new[] { "abd", "bc" });
        // Here "abd" fails at "c". The retry from "b" reaches "bc", a word that ends on the
        // character where the longer match failed, and it is found and masked.
        Assert.True(ends.GetShieldWord("abc", out match));
        Assert.Equal("bc", match);
        Assert.Equal("a*", ends.FilterShieldWord("abc"));
    }
}
