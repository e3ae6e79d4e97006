// Part of the plain stand-in for Unity: a real multipart/form-data POST sent with one shared
// HttpClient on a Task; the coroutine that yields on SendWebRequest() resumes once it is done.
// Setting: the environment variable RANKING_SERVER_URL (e.g. http://127.0.0.1:5080), when set,
// replaces the scheme, host and port of every request URL, keeping its path and query.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        private const string ServerUrlVariable = "RANKING_SERVER_URL";

        // No proxy, and no client-wide time limit: `timeout` decides.
        private static readonly HttpClient s_client =
            new HttpClient( new SocketsHttpHandler { UseProxy = false } ) { Timeout = Timeout.InfiniteTimeSpan };

        private readonly string m_url;
        private readonly List<IMultipartFormSection> m_form;
        private Task m_task = null;
        private volatile bool m_done = false;

        private UnityWebRequest( string url, List<IMultipartFormSection> form )
        {
            m_url = url;
            m_form = form ?? new List<IMultipartFormSection>();
        }

        public static UnityWebRequest Post( string url, List<IMultipartFormSection> multipartFormSections )
        {
            return new UnityWebRequest( url, multipartFormSections );
        }

        public DownloadHandler downloadHandler { get; set; } = new DownloadHandlerBuffer();
        // Seconds for the whole request; 0 means no limit.
        public int timeout { get; set; } = 0;
        // The HTTP status, 0 until an answer arrives.
        public long responseCode { get; private set; } = 0;
        // No connection, or timed out.
        public bool isNetworkError { get; private set; } = false;
        public bool isHttpError => responseCode >= 400;

        internal bool finished => m_done;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if( m_task != null )
            {
                throw new InvalidOperationException( "UnityWebRequest has already been sent" );
            }
            m_task = Task.Run( SendAsync );
            return new UnityWebRequestAsyncOperation( this );
        }

        private async Task SendAsync()
        {
            try
            {
                using var cancel = timeout > 0 ? new CancellationTokenSource( TimeSpan.FromSeconds( timeout ) )
                                               : new CancellationTokenSource();
                using var content = new MultipartFormDataContent();
                foreach( var section in m_form )
                {
                    content.Add( new StringContent( section.sectionData ?? string.Empty ), section.sectionName );
                }
                using var response = await s_client.PostAsync( TargetUrl( m_url ), content, cancel.Token );
                var text = await response.Content.ReadAsStringAsync( cancel.Token );
                responseCode = (long)response.StatusCode;
                if( downloadHandler != null )
                {
                    downloadHandler.text = text;
                    downloadHandler.isDone = true;
                }
            }
            catch( Exception )
            {
                // Refused, unreachable, unknown host, bad URL, or cancelled by the timeout.
                responseCode = 0;
                isNetworkError = true;
            }
            finally
            {
                m_done = true;
            }
        }

        private static string TargetUrl( string url )
        {
            var server = Environment.GetEnvironmentVariable( ServerUrlVariable );
            if( string.IsNullOrEmpty( server ) )
            {
                return url;
            }
            var to = new Uri( server );
            return new UriBuilder( new Uri( url ) ) { Scheme = to.Scheme, Host = to.Host, Port = to.Port }.Uri.AbsoluteUri;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly UnityWebRequest m_request;

        internal UnityWebRequestAsyncOperation( UnityWebRequest request )
        {
            m_request = request;
        }

        // True when the request has finished, with an answer or with an error.
        public override bool isDone => m_request.finished;
    }
}
