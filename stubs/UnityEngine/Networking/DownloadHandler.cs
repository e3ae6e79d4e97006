// Part of the plain stand-in for Unity: the body of a web request's answer, as text.
namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        // True once the whole body has arrived.
        public bool isDone { get; internal set; }
        // The body read as text (UTF-8 unless the answer names another charset); empty until then.
        public string text { get; internal set; } = string.Empty;
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
        public DownloadHandlerBuffer()
        {
        }
    }
}
