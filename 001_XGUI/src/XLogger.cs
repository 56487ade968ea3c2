/*
 * Sends messages at four levels, each plain or formatted, to Unity's Debug log; DEBUG and INFO
 * both go through Debug.Log, so the console does not tell them apart. RecordLog and ClearRecordLog
 * work instead on a text file named by the caller, appending timestamped lines to it and deleting
 * it outright.
 */
using System;
using System.IO;
using UnityEngine;

// The game's logger: levels over Debug, and plain log files that the network and Lua loader append to.
public static class XLogger
{
    public static void DEBUG(string message)
    {
        Debug.Log(message);
    }

    public static void DEBUG_Format(string format, params object[] args)
    {
        Debug.LogFormat(format, args);
    }

    public static void INFO(string message)
    {
        Debug.Log(message);
    }

    public static void INFO_Format(string format, params object[] args)
    {
        Debug.LogFormat(format, args);
    }

    public static void WARNING(string message)
    {
        Debug.LogWarning(message);
    }

    public static void WARNING_Format(string format, params object[] args)
    {
        Debug.LogWarningFormat(format, args);
    }

    public static void ERROR(object message)
    {
        Debug.LogError(message);
    }

    public static void ERROR_Format(string format, params object[] args)
    {
        Debug.LogErrorFormat(format, args);
    }

    public static void ReportException(string name, string message, string stackTrace)
    {
        Debug.LogError(name + ": " + message + "\n" + stackTrace);
    }

    // Appends one line "<tag><time> <text>" to the file.
    public static void RecordLog(string path, string text, string tag = "")
    {
        try
        {
            // Missing folders on the way to the file are made first, so the first record in a new
            // folder can be written.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.AppendAllText(path, tag + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + text + Environment.NewLine);
        }
        catch (IOException e)
        {
            // An IOException is reported as a warning, and the line is lost rather than thrown to
            // the caller.
            Debug.LogWarning("XLogger::RecordLog " + e.Message);
        }
    }

    public static void ClearRecordLog(string path)
    {
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }
}
