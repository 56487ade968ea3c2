using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Downloads one URL into a file in the background: an HTTP GET whose body (for status 200 or 206) is streamed into the
/// file. The state fields are written by the download and read by the main thread.
/// </summary>
public class XWebFileClient
{
    // Seconds without data after which a download fails. The multi-file queue also sizes its batches to what the
    // measured speed fetches in this time.
    public const int TIME_OUT_VALUE = 30;

    private static readonly HttpClient s_Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

    private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
    private long m_BytesReceived;

    public volatile bool isDone;
    public volatile bool isTimeout;
    // The HTTP status; 0 when no response came.
    public volatile int statusCode;
    public long contentLength = -1;
    // The transfer's error when no response came or the body broke off.
    public volatile string error;

    public long bytesReceived
    {
        get { return Interlocked.Read(ref m_BytesReceived); }
    }

    public void DownloadFile(string url, string path)
    {
        Task.Run(() => Download(url, path));
    }

    public void Cancel()
    {
        m_Cancel.Cancel();
    }

    private async Task Download(string url, string path)
    {
        CancellationTokenSource idle = CancellationTokenSource.CreateLinkedTokenSource(m_Cancel.Token);
        try
        {
            idle.CancelAfter(TimeSpan.FromSeconds(TIME_OUT_VALUE));
            using (HttpResponseMessage response = await s_Client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, idle.Token))
            {
                contentLength = response.Content.Headers.ContentLength ?? -1;
                int status = (int)response.StatusCode;
                if (status == 200 || status == 206)
                {
                    using (Stream body = await response.Content.ReadAsStreamAsync(idle.Token))
                    using (FileStream file = new FileStream(path, FileMode.Create))
                    {
                        byte[] buffer = new byte[64 * 1024];
                        int read;
                        idle.CancelAfter(TimeSpan.FromSeconds(TIME_OUT_VALUE));
                        while ((read = await body.ReadAsync(buffer, 0, buffer.Length, idle.Token)) > 0)
                        {
                            file.Write(buffer, 0, read);
                            Interlocked.Add(ref m_BytesReceived, read);
                            idle.CancelAfter(TimeSpan.FromSeconds(TIME_OUT_VALUE));
                        }
                    }
                }
                statusCode = status;
            }
        }
        catch (OperationCanceledException)
        {
            isTimeout = !m_Cancel.IsCancellationRequested;
            error = isTimeout ? "timeout" : "abort";
        }
        catch (Exception e)
        {
            error = e.Message;
        }
        finally
        {
            idle.Dispose();
        }
        isDone = true;
    }
}
