using System.IO;

public static class XFileUtility
{
    // The text of a file among the built-in (streaming) assets; null with the reason in error when it cannot be read.
    public static string ReadStreamingFile(string path, out string error)
    {
        try
        {
            error = null;
            return File.ReadAllText(path);
        }
        catch (IOException e)
        {
            error = e.Message;
            return null;
        }
    }
}
