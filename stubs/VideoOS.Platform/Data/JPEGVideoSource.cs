// Stand-in for the video management system's SDK: a camera's recording is its .jpg file, recorded when
// the file was last written.
using System;
using System.IO;

namespace VideoOS.Platform.Data
{
    public class JPEGVideoSource
    {
        private readonly Item item;

        public JPEGVideoSource(Item item)
        {
            this.item = item;
        }

        /// <summary>
        /// The stand-in serves the file as it is, without scaling.
        /// </summary>
        public void Init(int width, int height)
        {
        }

        /// <summary>
        /// The file's bytes when it was written at or before the given UTC time, else null.
        /// </summary>
        public object GetAtOrBefore(DateTime time)
        {
            if (File.GetLastWriteTimeUtc(item.FilePath) > time)
                return null;

            return new JPEGData(File.ReadAllBytes(item.FilePath));
        }

        /// <summary>
        /// The stand-in reads each file whole and holds nothing open, so there is nothing to release.
        /// </summary>
        public void Close()
        {
        }
    }

    public class JPEGData
    {
        internal JPEGData(byte[] bytes)
        {
            Bytes = bytes;
        }

        public byte[] Bytes { get; private set; }
    }
}
