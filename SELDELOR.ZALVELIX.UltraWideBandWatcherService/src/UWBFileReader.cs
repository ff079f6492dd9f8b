using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace SELDELOR.ZALVELIX.UltraWideBandWatcherService
{
    /// <summary>
    /// Expects a file that contains a comma delimited list of nearest tags
    /// 1ST should be the CLOSEST tag [TAG1], followed by any number of tags [TAG2, TAG3, ..., TAGN]
    /// </summary>
    public class UWBFileReader
    {
        #region Fields

        /// <summary>
        /// These fields are static, so all instances share one path, frequency and progress target.
        /// The last Initialize call wins.
        /// </summary>
        private static bool _continue;
        private static string _filePath;
        private static int _frequency;
        private static IProgress<string> _progress;
        #endregion

        #region Methods

        /// <summary>
        /// Initializes the singleton
        /// </summary>
        /// <param name="filePath">File to read</param>
        /// <param name="frequency">How often to read the file, in milliseconds</param>
        public void Initialize(string filePath, int frequency)
        {
            // A missing file is only reported and the path is stored anyway; Read retries it on
            // each pass.
            if (File.Exists(filePath) == false)
            {
                Console.WriteLine($"{filePath} does not exist.");
            }

            _filePath = filePath;
            _frequency = frequency;
        }

        /// <summary>
        /// Initializes reading of the file (blocks)
        /// </summary>
        /// <param name="progress"></param>
        public void StartReading(IProgress<string> progress)
        {
            // The flag is set before Read starts, and Read blocks the calling thread until
            // StopReading is called from another thread.
            _progress = progress;
            _continue = true;
            Read();
        }

        /// <summary>
        /// Implementation of the reader
        /// </summary>
        private static void Read()
        {
            // The flag is checked once per pass, so a stop takes effect only after the current
            // read and sleep finish.
            while (_continue)
            {
                try
                {
                    using StreamReader file = File.OpenText(_filePath);
                    string strLine;

                    // Every line is reported, not just the first. A three-line file gives three
                    // reports per pass.
                    while ((strLine = file.ReadLine()) != null)
                    {
                        string[] tags = strLine.Replace("\"", "").Split(',');
                        Process(tags);
                    }

                    // The frequency is in milliseconds: 2000 waits two seconds between passes.
                    Thread.Sleep(_frequency);
                }
                catch (TimeoutException tope)
                {
                    Console.WriteLine($"Timeout Exception trapped.  Message: {tope.Message}");
                }
                catch (IOException ioe)
                {
                    // The file is missing or locked while the gateway rewrites it: try again next pass.
                    Console.WriteLine($"IO Exception trapped.  Message: {ioe.Message}");
                    Thread.Sleep(_frequency);
                }
            }
        }

        /// <summary>
        /// Stops reading the file.
        /// </summary>
        public void StopReading()
        {
            _continue = false;
        }

        /// <summary>
        /// Listener for file read events.
        /// Expects a file that contains a comma delimited list of nearest tags
        /// 1ST should be the CLOSEST tag [TAG1], followed by any number of tags [TAG2, TAG3, ..., TAGN]
        /// </summary>
        /// <param name="tags">NEAREST Tags as an array</param>
        private static void Process(IReadOnlyList<string> tags)
        {
            // Split never returns an empty array, so tags[0] always exists. For an empty line it
            // is an empty string.
            _progress.Report(tags[0]);
        }

        #endregion
    }
}
