/*
 * Writes an inclusive byte range, Start to End, of FileInfo's file into an HTTP response stream in
 * 64 KiB chunks, serving as a PushStreamContent callback. Callers set all three properties before
 * the call.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace SELDELOR.ZALVELIX.API.Helpers
{
    public class VideoStreamer
    {
        public FileInfo FileInfo { get; set; }

        public long Start { get; set; }

        public long End { get; set; }

        public async Task WriteToStream(Stream outputStream, HttpContent content, TransportContext context)
        {
            try
            {
                var buffer = new byte[65536];

                using (var video = FileInfo.OpenRead())
                {
                    // An End of -1 means the last byte, and WriteToStream stores the resolved
                    // value back in End.
                    if (End == -1)
                    {
                        End = video.Length - 1;
                    }

                    var position = Start;
                    // Both ends count, so Start 100 and End 199 give 100 bytes.
                    var bytesToRead = End - Start + 1;

                    video.Position = Start;
                    while (position <= End)
                    {
                        var bytesRead = video.Read(buffer, 0, (int)Math.Min(bytesToRead, buffer.Length));
                        await outputStream.WriteAsync(buffer, 0, bytesRead);
                        position = position + bytesRead;
                        bytesToRead = End - position + 1;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Any exception ends the copy silently, and this still closes the stream.
                outputStream.Close();
            }
        }
    }
}
