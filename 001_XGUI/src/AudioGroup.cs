/*
 * Three XAudioGroup subclasses turn a list of asset names into a sequence of sounds. One is a
 * queue that plays once in order and appends new names, one picks names at random, and one cycles
 * through the list in order. Each keeps its list and a current index and starts tracks through the
 * base PlayAudio overloads. Each relies on the base Update calling OnAllPlayEnd, once every audio
 * object has finished, to move to the next track. SwitchPlayAudio saves the current list and index
 * so that ResetOldPlay can play them again.
 */
using UnityEngine;
using System.Collections.Generic;
using AssetManagement;
using UnityEngine.Events;
using System.Linq;
using PelviZa;
using XLua;

/// <summary>
/// Plays its names once, front to back; names passed while a queue is running are appended after it
/// rather than replacing it.
/// </summary>
public class XAudioQueueGroup : XAudioGroup
{
    [SerializeField] private int m_CurrPlayIndex;
    private string[] m_AssetNames;
    /// <summary>
    /// Buffer that SetAssetNames resizes and returns when both inputs are non-null, so a joined
    /// list lives in this field.
    /// </summary>
    private string[] m_middle;
    private int m_OldCurrPlayIndex;
    private string[] m_OldAssetNames;

    public override void PlayAudio(string[] assetNames)
    {
        m_AssetNames = SetAssetNames(m_AssetNames, assetNames);
        // A valid index whose asset is still playing leaves playback alone, and the appended names
        // wait their turn; any other case resets to -1 so that PlayNext starts at index 0.
        if (m_AssetNames != null && m_CurrPlayIndex >= 0 && m_AssetNames.Length > m_CurrPlayIndex)
        {
            XAudioObject xAudioObject;
            if (!base.GetPlaying(m_AssetNames[m_CurrPlayIndex], out xAudioObject))
            {
                m_CurrPlayIndex = -1;
                PlayNext();
            }
        }
        else
        {
            m_CurrPlayIndex = -1;
            PlayNext();
        }
    }

    //连接数组
    public string[] SetAssetNames(string[] a,string[] b)
    {
        if (a == null)
            return b;
        if (b == null)
            return a;

        // Example: a = [x, y] and b = [z] resize the buffer to 3 and yield [x, y, z]; when one
        // side is null the other array is returned itself, with no copy.
        System.Array.Resize<string>(ref m_middle, a.Length + b.Length);
        System.Array.Copy(a, 0, m_middle, 0, a.Length);
        System.Array.Copy(b, 0, m_middle, a.Length, b.Length);

        return m_middle;
    }

    public void SwitchPlayAudio(string[] assetNames)
    {
        // Only the previous list and index are saved; in this class PlayAudio appends, so the new
        // names are queued after the old ones.
        m_OldAssetNames = m_AssetNames;
        m_OldCurrPlayIndex = m_CurrPlayIndex;
        PlayAudio(assetNames);
    }

    public void ResetOldPlay()
    {
        // The saved index is restored first so that PlayAudio checks whether that saved position
        // is still playing; afterwards the index is set to 0 and the saved list is dropped.
        m_CurrPlayIndex = m_OldCurrPlayIndex;
        PlayAudio(m_OldAssetNames);
        m_CurrPlayIndex = 0;
        m_OldAssetNames = null;
    }

    private void PlayIndex(int index)
    {
        m_CurrPlayIndex = index;
        if (m_AssetNames == null)
        {
            return;
        }

        // An index past the end means the queue is exhausted: the index returns to -1 and the list
        // is cleared, so the next PlayAudio starts a fresh queue at index 0.
        if (m_CurrPlayIndex >= 0 && m_CurrPlayIndex <= m_AssetNames.Length - 1)
        {
            if (string.IsNullOrEmpty(m_AssetNames[m_CurrPlayIndex]))
            {
                PlayNext();
                return;
            }

            // A negative id means the asset is not available locally. Example: names [a, b, c]
            // with b missing at index 1 become [a, c], the index drops to 0, and PlayNext plays c
            // at index 1.
            if (PlayAudio(m_AssetNames[m_CurrPlayIndex], 1f,0) < 0)
            {
                XLogger.DEBUG_Format("<color=#FF0000FF>引导音效资源缺失：{0}</color>", m_AssetNames[m_CurrPlayIndex]);

                var strList = m_AssetNames.ToList();
                strList.RemoveAt(m_CurrPlayIndex);
                m_AssetNames = strList.ToArray();

                m_CurrPlayIndex--;
                PlayNext();
            }
        }
        else
        {
            m_CurrPlayIndex = -1;
            m_AssetNames = null;
        }
    }

    private void PlayNext()
    {
        // There is no wrap-around; stepping past the last entry reaches the exhausted branch of
        // PlayIndex.
        if (m_AssetNames != null && m_AssetNames.Length != 0)
        {
            PlayIndex(m_CurrPlayIndex + 1);
        }
    }

    /// <summary>
    /// Called by the base Update once all audio objects have ended, which moves the queue forward
    /// one entry.
    /// </summary>
    protected override void OnAllPlayEnd()
    {
        PlayNext();
    }
}

/// <summary>
/// Replaces its list on every PlayAudio and plays randomly chosen entries; Random.Range with int
/// bounds excludes the upper one, so picks fall from 0 to Length - 1.
/// </summary>
public class XAudioRandomCycleGroup : XAudioGroup
{
    [SerializeField] private int m_CurrPlayIndex;
    private string[] m_AssetNames;
    private int m_OldCurrPlayIndex;
    private string[] m_OldAssetNames;

    public override void PlayAudio(string[] assetNames)
    {
        // This overload forces looping off; GetGenAudioObject reads m_isLoop when it sets up the
        // next audio object.
        m_isLoop = false;
        m_AssetNames = assetNames;
        if (m_AssetNames != null && m_AssetNames.Length > 0)
        {
            m_CurrPlayIndex = Random.Range(0, m_AssetNames.Length);
            XAudioObject xAudioObject;
            // A random pick that is already playing leaves playback alone; otherwise PlayNext
            // draws again, so the entry tested here need not be the one played.
            if (!base.GetPlaying(m_AssetNames[m_CurrPlayIndex], out xAudioObject))
            {
                m_CurrPlayIndex = -1;
                PlayNext(0f);
            }
        }
    }
    public override void PlayAudio(string[] assetNames, float volume = 1.0f, bool isloop = false, float startDelay = 0f)
    {
        m_isLoop = isloop;
        m_AssetNames = assetNames;
        if (m_AssetNames != null && m_AssetNames.Length > 0)
        {
            m_CurrPlayIndex = Random.Range(0, m_AssetNames.Length);
            XAudioObject xAudioObject;
            if (!base.GetPlaying(m_AssetNames[m_CurrPlayIndex], out xAudioObject))
            {
                m_CurrPlayIndex = -1;
                PlayNext(startDelay);
            }
        }
    }
    /// <summary>
    /// Same as the overload above, but passes cguid down so that the chosen sound is attached to
    /// that entity.
    /// </summary>
    public override void PlayAudio(string[] assetNames, int cguid, float volume = 1.0f, bool isloop = false, float startDelay = 0f)
    {
        m_isLoop = isloop;
        m_AssetNames = assetNames;
        if (m_AssetNames != null && m_AssetNames.Length > 0)
        {
            m_CurrPlayIndex = Random.Range(0, m_AssetNames.Length);
            XAudioObject xAudioObject;
            if (!base.GetPlaying(m_AssetNames[m_CurrPlayIndex], out xAudioObject))
            {
                m_CurrPlayIndex = -1;
                PlayNext(cguid, startDelay);
            }
        }
    }

    public void PlayAudio(LuaTable tab, float volume = 1.0f, bool isloop = false, float startDelay = 0f)
    {
        List<string> assetNames = new List<string>();
        // Only the table's values are kept, in the order ForEach visits them; keys are ignored.
        tab.ForEach<string, string>((key, value) =>
        {
            assetNames.Add(value);
        });
        PlayAudio(assetNames.ToArray(), volume, isloop, startDelay);
    }

    public void PlayAudio(LuaTable tab, int cguid, float volume = 1.0f, bool isloop = false, float startDelay = 0f)
    {
        List<string> assetNames = new List<string>();
        tab.ForEach<string, string>((key, value) =>
        {
            assetNames.Add(value);
        });
        PlayAudio(assetNames.ToArray(), cguid, volume, isloop, startDelay);
    }
    public void SwitchPlayAudio(string[] assetNames)
    {
        m_OldAssetNames = m_AssetNames;
        m_OldCurrPlayIndex = m_CurrPlayIndex;
        PlayAudio(assetNames);
    }

    public void ResetOldPlay()
    {
        m_CurrPlayIndex = m_OldCurrPlayIndex;
        PlayAudio(m_OldAssetNames);
        m_CurrPlayIndex = 0;
        m_OldAssetNames = null;
    }

    private void PlayIndex(int index, float delay = 0f)
    {
        m_CurrPlayIndex = index;
        if (m_AssetNames == null)
        {
            return;
        }

        if (m_CurrPlayIndex >= 0 && m_CurrPlayIndex <= m_AssetNames.Length - 1)
        {
            // An empty entry is skipped by drawing again through PlayNext.
            if (string.IsNullOrEmpty(m_AssetNames[m_CurrPlayIndex]))
            {
                PlayNext();
                return;
            }
            PlayAudio(m_AssetNames[m_CurrPlayIndex], 1f, delay);
        }
    }

    private void PlayIndex(int index, int cguid, float delay = 0f)
    {
        m_CurrPlayIndex = index;
        if (m_AssetNames == null)
        {
            return;
        }

        if (m_CurrPlayIndex >= 0 && m_CurrPlayIndex <= m_AssetNames.Length - 1)
        {
            if (string.IsNullOrEmpty(m_AssetNames[m_CurrPlayIndex]))
            {
                // An empty pick here draws again through PlayNext(), which takes no cguid, so that
                // retry is not attached to the entity.
                PlayNext();
                return;
            }
            // The base overload returns -1 when the entity or its transform is missing, and then
            // nothing plays.
            PlayAudio(m_AssetNames[m_CurrPlayIndex], cguid, 1, delay);
        }
    }

    private void PlayNext(float delay = 0f)
    {
        // Requiring one non-empty name stops PlayIndex and PlayNext from calling each other
        // endlessly on an all-empty list; with at least one, each draw has a chance of landing on
        // it.
        if (m_AssetNames != null && m_AssetNames.Any(s => !string.IsNullOrEmpty(s)))
        {
            m_CurrPlayIndex = Random.Range(0, m_AssetNames.Length);
            PlayIndex(m_CurrPlayIndex,delay);
        }
    }

    private void PlayNext(int cguid, float delay = 0f)
    {
        // Unlike the float overload, this checks only that the list is non-empty.
        if (m_AssetNames != null && m_AssetNames.Length != 0)
        {
            m_CurrPlayIndex = Random.Range(0, m_AssetNames.Length);
            PlayIndex(m_CurrPlayIndex, cguid, delay);
        }
    }

    protected override void OnAllPlayEnd()
    {
        // After a track ends, looping is switched off and a new random pick follows, so the later
        // wrappers are handed out without looping.
        m_isLoop = false;
        PlayNext();
    }
}

/// <summary>
/// Plays its list in order and wraps back to the start; each PlayAudio replaces the list.
/// </summary>
public class XAudioRepCycleGroup : XAudioGroup
{
    [SerializeField] private int m_CurrPlayIndex;
    private string[] m_AssetNames;
    private int m_OldCurrPlayIndex;
    private string[] m_OldAssetNames;

    public override void PlayAudio(string[] assetNames)
    {
        m_AssetNames = assetNames;
        if (m_AssetNames != null && m_CurrPlayIndex >= 0 && m_AssetNames.Length > m_CurrPlayIndex)
        {
            XAudioObject xAudioObject;
            if (!base.GetPlaying(m_AssetNames[m_CurrPlayIndex], out xAudioObject))
            {
                m_CurrPlayIndex = -1;
                PlayNext();
            }
        }
        else
        {
            // Starting from -1 makes PlayNext compute (-1 + 1) % Length = 0, the first entry.
            m_CurrPlayIndex = -1;
            PlayNext();
        }
    }

    public void SwitchPlayAudio(string[] assetNames)
    {
        m_OldAssetNames = m_AssetNames;
        m_OldCurrPlayIndex = m_CurrPlayIndex;
        PlayAudio(assetNames);
    }

    public void ResetOldPlay()
    {
        m_CurrPlayIndex = m_OldCurrPlayIndex;
        PlayAudio(m_OldAssetNames);
        m_CurrPlayIndex = 0;
        m_OldAssetNames = null;
    }

    private void PlayIndex(int index)
    {
        m_CurrPlayIndex = index;
        if (m_AssetNames == null)
        {
            return;
        }

        if (m_CurrPlayIndex >= 0 && m_CurrPlayIndex <= m_AssetNames.Length - 1)
        {
            if (string.IsNullOrEmpty(m_AssetNames[m_CurrPlayIndex]))
            {
                // Advancing only when a non-empty name exists stops an all-empty list from cycling
                // forever.
                if (m_AssetNames.Any(s => !string.IsNullOrEmpty(s)))
                    PlayNext();
                return;
            }
            PlayAudio(m_AssetNames[m_CurrPlayIndex], 1f,0);
        }
    }

    private void PlayNext()
    {
        if (m_AssetNames != null && m_AssetNames.Length != 0)
        {
            // Example: Length 3 and index 2 give (2 + 1) % 3 = 0, back to the first entry.
            PlayIndex((m_CurrPlayIndex + 1) % m_AssetNames.Length);
        }
    }

    /// <summary>
    /// Reports the flag that the base Pause and UnPause set only while audio objects exist, and
    /// that Clear resets.
    /// </summary>
    public bool GetAudioPauseState()
    {
        return m_isPauseState;
    }

    protected override void OnAllPlayEnd()
    {
        PlayNext();
    }
}
