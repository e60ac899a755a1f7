// Stand-in for the sign-in and API services of Google (YouTube), Twitch and Imgur, which these
// machines cannot reach. It is one local server that the caller uses as its web proxy: plain
// proxy requests for http addresses, CONNECT tunnels for https ones, where it speaks TLS with a
// certificate that it makes at start (the caller trusts it for its own process). It does the
// providers' work on what it is told: it issues codes to the client it knows, exchanges only its
// own codes and refresh tokens for tokens, and its APIs answer only the tokens it issued.
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;

namespace SignInServices
{
    public sealed class SignInServer : IDisposable
    {
        private enum Provider
        {
            Google,
            Twitch,
            Imgur
        }

        private class Token
        {
            public Provider Provider;
            public DateTime ExpiresAt;
        }

        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);

        private readonly ConcurrentDictionary<string, Provider> _codes = new ConcurrentDictionary<string, Provider>();

        private readonly ConcurrentDictionary<string, Token> _accessTokens = new ConcurrentDictionary<string, Token>();

        private readonly ConcurrentDictionary<string, Provider> _refreshTokens = new ConcurrentDictionary<string, Provider>();

        public SignInServer()
        {
            Certificate = MakeCertificate();
            _listener.Start();
            ProxyAddress = new Uri("http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port);
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public Uri ProxyAddress { get; private set; }

        public X509Certificate2 Certificate { get; private set; }

        /// <summary>The client that may sign in, and its secret.</summary>
        public string ClientId { get; set; }

        public string ClientSecret { get; set; }

        /// <summary>The lifetime of the access tokens it issues.</summary>
        public int ExpiresInSeconds { get; set; } = 3600;

        /// <summary>The YouTube channel of the signed-in user; none when the id is null.</summary>
        public string ChannelId { get; set; }

        public string ChannelTitle { get; set; }

        /// <summary>The Twitch user and the ingest servers.</summary>
        public string DisplayName { get; set; }

        public string Logo { get; set; }

        public string[] IngestNames { get; set; } = new string[0];

        /// <summary>The Imgur account.</summary>
        public string AccountUserName { get; set; }

        public void Dispose()
        {
            _listener.Stop();
        }

        private static X509Certificate2 MakeCertificate()
        {
            var folder = Path.Combine(Path.GetTempPath(), "sign-in-stand-in-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                OpenSsl(folder, "req -x509 -newkey rsa:2048 -nodes -days 2 -subj /CN=sign-in-stand-in -keyout key.pem -out cert.pem");
                OpenSsl(folder, "pkcs12 -export -in cert.pem -inkey key.pem -out cert.pfx -passout pass:stand-in " +
                                "-certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1");
                return new X509Certificate2(Path.Combine(folder, "cert.pfx"), "stand-in");
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        private static void OpenSsl(string folder, string arguments)
        {
            var start = new ProcessStartInfo("openssl", arguments)
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardError = true
            };
            using (var process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException("openssl " + arguments + ": " + error);
            }
        }

        /// <summary>
        /// A thread a connection, none from the pool, which the callers' blocking waits may hold.
        /// </summary>
        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }

                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    Stream stream = client.GetStream();
                    var requestLine = ReadLine(stream).Split(' ');
                    var headers = ReadHeaders(stream);
                    Uri address;
                    if (requestLine[0] == "CONNECT")
                    {
                        Write(stream, "HTTP/1.1 200 Connection established\r\n\r\n");
                        var tls = new SslStream(stream);
                        tls.AuthenticateAsServer(Certificate, false, SslProtocols.Tls12, false);
                        stream = tls;
                        requestLine = ReadLine(stream).Split(' ');
                        headers = ReadHeaders(stream);
                        address = new Uri("https://" + headers["Host"] + requestLine[1]);
                    }
                    else
                    {
                        address = new Uri(requestLine[1]);
                    }

                    var body = string.Empty;
                    if (headers["Content-Length"] != null)
                    {
                        var content = new byte[int.Parse(headers["Content-Length"])];
                        for (var read = 0; read < content.Length;)
                            read += stream.Read(content, read, content.Length - read);
                        body = Encoding.UTF8.GetString(content);
                    }

                    Respond(stream, Handle(requestLine[0], address, headers, HttpUtility.ParseQueryString(body)));
                    stream.Flush();
                }
                catch (Exception)
                {
                    // A client that went away needs no answer.
                }
            }
        }

        private class Reply
        {
            public int Status = 200;
            public string Location;
            public string Body = string.Empty;
            public string ContentType = "application/json";
        }

        private Reply Handle(string method, Uri address, NameValueCollection headers, NameValueCollection form)
        {
            var query = HttpUtility.ParseQueryString(address.Query);
            switch (address.Host + address.AbsolutePath)
            {
                case "accounts.google.com/o/oauth2/auth":
                    return Authorize(Provider.Google, query);
                case "api.twitch.tv/kraken/oauth2/authorize":
                    return Authorize(Provider.Twitch, query);
                case "api.imgur.com/oauth2/authorize":
                    return Authorize(Provider.Imgur, query);
                case "www.googleapis.com/oauth2/v3/token":
                    return method == "POST" ? IssueToken(Provider.Google, form) : Status(405);
                case "api.twitch.tv/kraken/oauth2/token":
                    return method == "POST" ? IssueToken(Provider.Twitch, form) : Status(405);
                case "api.imgur.com/oauth2/token":
                    return method == "POST" ? IssueToken(Provider.Imgur, form) : Status(405);
                case "www.googleapis.com/youtube/v3/channels":
                    if (!Authorized(Provider.Google, headers, "Bearer "))
                        return Status(401);
                    if (query["part"] != "snippet" || query["mine"] == null)
                        return Status(400);
                    return Json(new { items = ChannelId == null ? null : new[] { new { id = ChannelId, snippet = new { title = ChannelTitle } } } });
                case "api.twitch.tv/kraken/user":
                    return Authorized(Provider.Twitch, headers, "OAuth ")
                        ? Json(new { _id = 1, display_name = DisplayName, logo = Logo })
                        : Status(401);
                case "api.twitch.tv/kraken/ingests":
                    return Authorized(Provider.Twitch, headers, "OAuth ")
                        ? Json(new { ingests = IngestNames.Select((name, i) => new { _id = i + 1, name, @default = i == 0, url_template = "rtmp://" + name + "/app/{stream_key}", availability = 1.0 }) })
                        : Status(401);
                case "www.youtube.com/create_channel":
                    return new Reply { Status = 302, Location = "https://www.youtube.com/channel/" + ChannelId };
                // No revocation address is handled, so a revoke request gets 404 here and the
                // token stays valid until it expires. Google's OAuth service, by contrast, revokes
                // tokens on request.
                default:
                    if (address.Host == "www.youtube.com" && address.AbsolutePath.StartsWith("/channel/"))
                        return new Reply { Body = "<html><body>" + HttpUtility.HtmlEncode(ChannelTitle) + "</body></html>", ContentType = "text/html" };
                    return Status(404);
            }
        }

        /// <summary>
        /// Sends the user back to the redirect address with a new code; Imgur puts the state first.
        /// </summary>
        private Reply Authorize(Provider provider, NameValueCollection query)
        {
            var redirect = query["redirect_uri"];
            // Any redirect_uri and any scope are accepted here, and one ClientId serves all three
            // providers. Google rejects a redirect address not registered for the client, and each
            // of the real providers issues its own client ids.
            if (query["client_id"] != ClientId || query["response_type"] != "code" || redirect == null)
                return Status(400);

            var code = NewSecret();
            _codes[code] = provider;
            var state = query["state"] == null ? string.Empty : "state=" + query["state"];
            var location = provider == Provider.Imgur
                ? redirect + "?" + state + "&code=" + code
                : redirect + "?code=" + code + (state.Length > 0 ? "&" + state : string.Empty);
            return new Reply { Status = 302, Location = location };
        }

        private Reply IssueToken(Provider provider, NameValueCollection form)
        {
            Provider issuedFor;
            // The code exchange here ignores redirect_uri. Google's token endpoint requires it for
            // the authorization_code grant and checks it against the one used in the authorization
            // request.
            if (form["client_id"] != ClientId || form["client_secret"] != ClientSecret)
                return Status(401);

            var refreshing = form["grant_type"] == "refresh_token";
            if (refreshing ? !_refreshTokens.TryGetValue(form["refresh_token"] ?? string.Empty, out issuedFor)
                           : form["grant_type"] != "authorization_code" || !_codes.TryRemove(form["code"] ?? string.Empty, out issuedFor))
                return Status(400);
            if (issuedFor != provider)
                return Status(400);

            var accessToken = NewSecret();
            _accessTokens[accessToken] = new Token { Provider = provider, ExpiresAt = DateTime.UtcNow.AddSeconds(ExpiresInSeconds) };
            string refreshToken = null;
            if (!refreshing)
            {
                refreshToken = NewSecret();
                _refreshTokens[refreshToken] = provider;
            }

            return Json(new
            {
                access_token = accessToken,
                token_type = "bearer",
                expires_in = ExpiresInSeconds,
                refresh_token = refreshToken,
                account_username = provider == Provider.Imgur ? AccountUserName : null
            });
        }

        private bool Authorized(Provider provider, NameValueCollection headers, string prefix)
        {
            Token token;
            var authorization = headers["Authorization"] ?? string.Empty;
            return authorization.StartsWith(prefix)
                   && _accessTokens.TryGetValue(authorization.Substring(prefix.Length), out token)
                   && token.Provider == provider && token.ExpiresAt > DateTime.UtcNow;
        }

        private static string NewSecret()
        {
            return Guid.NewGuid().ToString("N");
        }

        private static Reply Status(int status)
        {
            // Errors come back as {"error": status number}, unlike OAuth 2.0 token endpoints,
            // which name the error in a string such as invalid_grant or invalid_client.
            return new Reply { Status = status, Body = "{\"error\":" + status + "}" };
        }

        private static Reply Json(object value)
        {
            return new Reply { Body = JsonConvert.SerializeObject(value, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }) };
        }

        private static void Respond(Stream stream, Reply reply)
        {
            var body = Encoding.UTF8.GetBytes(reply.Body);
            var head = new StringBuilder();
            head.AppendFormat("HTTP/1.1 {0} {1}\r\n", reply.Status, reply.Status == 200 ? "OK" : reply.Status == 302 ? "Found" : "Error");
            if (reply.Location != null)
                head.AppendFormat("Location: {0}\r\n", reply.Location);
            head.AppendFormat("Content-Type: {0}\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n", reply.ContentType, body.Length);
            Write(stream, head.ToString());
            stream.Write(body, 0, body.Length);
        }

        private static void Write(Stream stream, string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        private static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            for (var next = stream.ReadByte(); next >= 0 && next != '\n'; next = stream.ReadByte())
            {
                if (next != '\r')
                    line.Append((char)next);
            }

            return line.ToString();
        }

        private static NameValueCollection ReadHeaders(Stream stream)
        {
            var headers = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
            for (var line = ReadLine(stream); line.Length > 0; line = ReadLine(stream))
            {
                var separator = line.IndexOf(':');
                if (separator > 0)
                    headers[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }

            return headers;
        }
    }
}
