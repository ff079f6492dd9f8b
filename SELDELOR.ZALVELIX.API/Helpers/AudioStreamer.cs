/*
 * Copies the start of an audio file into an HTTP response stream in 64 KiB chunks, serving as the
 * callback given to PushStreamContent. The file path is fixed at construction.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace SELDELOR.ZALVELIX.API.Helpers
{
    public class AudioStreamer
    {
        private readonly string _filepath;

        public AudioStreamer(string filepath)
        {
            _filepath = filepath;
        }

        public async Task WriteToStream(Stream outputStream, HttpContent content, TransportContext context)
        {
            try
            {
                var buffer = new byte[65536];

                using (var file = File.Open(_filepath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // At most 5,000,000 bytes are sent. An 8,000,000-byte file sends only its
                    // first 5,000,000 bytes, and a 150,000-byte file goes out as 65536, 65536 and
                    // 18928.
                    var length = 5000000;
                    if (file.Length < 5000000)
                    {
                        length = (int)file.Length;
                    }

                    // This starts at 1 so the loop runs at least once, and a read of 0 at end of
                    // file stops it.
                    var bytesRead = 1;
                    while (length > 0 && bytesRead > 0)
                    {
                        bytesRead = file.Read(buffer, 0, Math.Min(length, buffer.Length));
                        await outputStream.WriteAsync(buffer, 0, bytesRead);
                        length = length - bytesRead;
                    }
                }
            }
            catch (HttpException ex)
            {
                Console.Write(ex.Message);
            }
            finally
            {
                // Closing the output stream ends the pushed response, whether the copy succeeded
                // or failed.
                outputStream.Close();
            }
        }
    }
}
