// Unity engine stand-in: the download and upload handlers of UnityWebRequest, holding the bytes in memory (working replacement).
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public partial class DownloadHandler : IDisposable
    {
        private byte[] received;

        public string error { get; protected set; }

        public byte[] data => received ?? GetData();

        public string text => received != null ? Encoding.UTF8.GetString(received) : GetText();

        protected virtual byte[] GetData()
        {
            return null;
        }

        protected virtual string GetText()
        {
            var bytes = GetData();
            return bytes != null ? Encoding.UTF8.GetString(bytes) : "";
        }

        internal virtual void ReceiveData(byte[] bytes)
        {
            received = bytes;
        }

        internal void Complete()
        {
            CompleteContent();
        }

        protected virtual void CompleteContent()
        {
        }

        public virtual void Dispose()
        {
        }
    }

    public partial class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public partial class UploadHandler : IDisposable
    {
        private protected byte[] payload;

        public byte[] data => payload;

        public string contentType { get; set; }

        /// <summary>
        /// This stub always reports progress as 1. Unity's UploadHandler instead reports how much
        /// of the payload has been sent.
        /// </summary>
        public float progress => 1f;

        public virtual void Dispose()
        {
        }
    }
}
