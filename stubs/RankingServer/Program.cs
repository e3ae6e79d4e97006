// A plain stand-in for the game's ranking server, keeping its data in memory (nothing is saved).
// It answers the three multipart/form-data POSTs of src/Connect.cs, chosen by the last path
// segment, so any path prefix works (e.g. /apps/game/RegisterUser.php):
//   RegisterUser.php  (username)         -> a new numeric id "1", "2", ...; "error" for an empty name
//   RankingUpdate.php (id, stage, score) -> keeps the user's lowest time for the stage; "ok" or "error"
//   GetRankingData.php (stage)           -> up to five lines "id,name,score\n", lowest time first
// Anything else is 404. Usage: dotnet run -- [port]   (default 5080; listens on 127.0.0.1 only)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

public static class Program
{
    private sealed class Record { public int Id; public float Score; public long Order; }

    private static readonly List<string> s_names = new List<string>();     // id - 1 -> name
    private static readonly Dictionary<string, Dictionary<int, Record>> s_stages =
        new Dictionary<string, Dictionary<int, Record>>();                  // stage -> id -> best
    private static long s_order = 0;

    public static int Main( string[] args )
    {
        var port = args.Length > 0 ? int.Parse( args[0], CultureInfo.InvariantCulture ) : 5080;
        var prefix = "http://127.0.0.1:" + port + "/";
        var listener = new HttpListener();
        listener.Prefixes.Add( prefix );
        listener.Start();
        Console.WriteLine( "RankingServer listening on " + prefix );
        Console.Out.Flush();

        // One request at a time: the data needs no lock.
        while( true )
        {
            var context = listener.GetContext();
            try { Handle( context ); }
            catch( Exception e ) { Console.Error.WriteLine( e.Message ); }
            finally { context.Response.Close(); }
        }
    }

    private static void Handle( HttpListenerContext context )
    {
        var request = context.Request;
        var path = request.Url.AbsolutePath;
        var action = path.Substring( path.LastIndexOf( '/' ) + 1 );
        string answer = null;
        if( request.HttpMethod == "POST" )
        {
            var form = ReadForm( request );
            if( action == "RegisterUser.php" ) answer = Register( form );
            else if( action == "RankingUpdate.php" ) answer = Update( form );
            else if( action == "GetRankingData.php" ) answer = Ranking( form );
        }
        var response = context.Response;
        response.StatusCode = answer == null ? 404 : 200;
        response.ContentType = "text/plain; charset=utf-8";
        var bytes = Encoding.UTF8.GetBytes( answer ?? "not found" );
        response.ContentLength64 = bytes.Length;
        response.OutputStream.Write( bytes, 0, bytes.Length );
    }

    private static string Register( Dictionary<string, string> form )
    {
        string name;
        if( form.TryGetValue( "username", out name ) == false ) return "error";
        // The game's text may end in a newline; an empty name after that is refused.
        name = name.TrimEnd( '\r', '\n' );
        if( name.Length == 0 ) return "error";
        s_names.Add( name );
        return s_names.Count.ToString( CultureInfo.InvariantCulture );
    }

    private static string Update( Dictionary<string, string> form )
    {
        string idText, stage, scoreText;
        int id;
        float score;
        if( form.TryGetValue( "id", out idText ) == false || form.TryGetValue( "stage", out stage ) == false ||
            form.TryGetValue( "score", out scoreText ) == false || stage.Length == 0 ) return "error";
        if( int.TryParse( idText.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id ) == false ||
            id < 1 || id > s_names.Count ) return "error";
        if( float.TryParse( scoreText.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out score ) == false ||
            float.IsFinite( score ) == false || score < 0f || score >= 6000f ) return "error";

        Dictionary<int, Record> records;
        if( s_stages.TryGetValue( stage, out records ) == false ) s_stages[stage] = records = new Dictionary<int, Record>();
        Record record;
        if( records.TryGetValue( id, out record ) == false ) records[id] = new Record { Id = id, Score = score, Order = s_order++ };
        else if( score < record.Score ) { record.Score = score; record.Order = s_order++; }
        return "ok";
    }

    private static string Ranking( Dictionary<string, string> form )
    {
        string stage;
        if( form.TryGetValue( "stage", out stage ) == false || stage.Length == 0 ) return "error";
        Dictionary<int, Record> records;
        if( s_stages.TryGetValue( stage, out records ) == false ) return string.Empty;
        var text = new StringBuilder();
        foreach( var r in records.Values.OrderBy( r => r.Score ).ThenBy( r => r.Order ).Take( 5 ) )
        {
            // The score is the shortest text that float.Parse reads back as the same float.
            text.Append( r.Id.ToString( CultureInfo.InvariantCulture ) ).Append( ',' )
                .Append( ShownName( s_names[r.Id - 1] ) ).Append( ',' )
                .Append( r.Score.ToString( CultureInfo.InvariantCulture ) ).Append( '\n' );
        }
        return text.ToString();
    }

    // The game splits the answer on "\n" and ",", and treats any answer containing "error" as a
    // failure, so a name is shown with those replaced: newlines by spaces, commas by full-width
    // commas, and "error" with an invisible zero-width space inside.
    private static string ShownName( string name )
    {
        return name.Replace( "\r\n", " " ).Replace( '\r', ' ' ).Replace( '\n', ' ' ).Replace( ',', '，' )
                   .Replace( "error", "err\u200Bor" );
    }

    // multipart/form-data: the body is read as Latin-1 (one char per byte), cut at the boundary,
    // and each value turned back into bytes and read as UTF-8.
    private static Dictionary<string, string> ReadForm( HttpListenerRequest request )
    {
        var form = new Dictionary<string, string>();
        var type = request.ContentType ?? string.Empty;
        var at = type.IndexOf( "boundary=", StringComparison.OrdinalIgnoreCase );
        if( type.StartsWith( "multipart/form-data", StringComparison.OrdinalIgnoreCase ) == false || at < 0 ) return form;
        var boundary = "--" + type.Substring( at + 9 ).Split( ';' )[0].Trim().Trim( '"' );
        string body;
        using( var reader = new StreamReader( request.InputStream, Encoding.Latin1 ) ) body = reader.ReadToEnd();

        foreach( var part in body.Split( boundary ) )
        {
            var split = part.IndexOf( "\r\n\r\n", StringComparison.Ordinal );
            if( split < 0 ) continue;
            string name = null;
            foreach( var line in part.Substring( 0, split ).Split( "\r\n" ) )
            {
                if( line.StartsWith( "Content-Disposition:", StringComparison.OrdinalIgnoreCase ) == false ) continue;
                foreach( var item in line.Split( ';' ).Select( s => s.Trim() ) )
                {
                    if( item.StartsWith( "name=", StringComparison.OrdinalIgnoreCase ) ) name = item.Substring( 5 ).Trim( '"' );
                }
            }
            var value = part.Substring( split + 4 );
            if( value.EndsWith( "\r\n", StringComparison.Ordinal ) ) value = value.Substring( 0, value.Length - 2 );
            if( name != null && form.ContainsKey( name ) == false ) form[name] = Encoding.UTF8.GetString( Encoding.Latin1.GetBytes( value ) );
        }
        return form;
    }
}
