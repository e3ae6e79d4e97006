// Part of the plain stand-in for Unity: a form field of a multipart POST, its data as text.
namespace UnityEngine.Networking
{
    public interface IMultipartFormSection
    {
        string sectionName { get; }
        string sectionData { get; }
    }

    public class MultipartFormDataSection : IMultipartFormSection
    {
        public MultipartFormDataSection( string name, string data )
        {
            sectionName = name;
            sectionData = data;
        }

        public string sectionName { get; }
        public string sectionData { get; }
    }
}
