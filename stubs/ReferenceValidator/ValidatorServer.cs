/*
 * Stand-in for the public C-CDA reference validator web site (006's ReferenceValidatorAPI): an
 * HTTP server on 127.0.0.1 that answers the two calls the client makes. POST ett/api/upload takes
 * one multipart chunk, checks that the announced size is the size received, keeps the file and
 * names it in flowRelativePath; POST ett/api/ccdar3 validates the named upload with plain checks of
 * the CDA header and body sections and lists the findings in ccdaValidationResults.
 * `ReferenceValidator.exe [port]` runs it (port 18765 by default).
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ReferenceValidator
{
    public class ValidatorServer : IDisposable
    {
        private const string Cda = "urn:hl7-org:v3";
        private static readonly string[] HeaderElements = { "realmCode", "typeId", "templateId", "id", "code", "title", "effectiveTime", "confidentialityCode", "recordTarget", "author", "custodian" };

        private readonly HttpListener _listener = new HttpListener();
        private readonly ConcurrentDictionary<string, string> _uploads = new ConcurrentDictionary<string, string>();
        private int _uploadCount;

        /// <summary>The base address to give the client, e.g. http://127.0.0.1:18765.</summary>
        public string Address { get; }

        /// <summary>Listens on 127.0.0.1 at the port, or at a free one when it is 0.</summary>
        public ValidatorServer(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Address = $"http://127.0.0.1:{port}";
            _listener.Prefixes.Add(Address + "/");
            _listener.Start();
            new Thread(_serve) { IsBackground = true, Name = "Reference validator" }.Start();
        }

        public static void Main(string[] args)
        {
            using (var server = new ValidatorServer(args.Length > 0 ? int.Parse(args[0]) : 18765))
            {
                Console.WriteLine("Reference validator stand-in at " + server.Address);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose() => _listener.Close();

        private void _serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                var status = 200;
                string reply;
                try
                {
                    var path = context.Request.Url.AbsolutePath;
                    // Only ccdaFilename is read from a ccdar3 request body; the other fields the
                    // public validator takes, such as the validation objective and reference file,
                    // are ignored here.
                    if (context.Request.HttpMethod == "POST" && path == "/ett/api/upload")
                        reply = _upload(context.Request.ContentType, body);
                    else if (context.Request.HttpMethod == "POST" && path == "/ett/api/ccdar3")
                        reply = _validate(JObject.Parse(body).Value<string>("ccdaFilename"));
                    else
                        throw new ArgumentException("No such call: " + context.Request.HttpMethod + " " + path);
                }
                catch (Exception e)
                {
                    status = 400;
                    reply = JsonConvert.SerializeObject(new { error = e.Message });
                }
                var bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        /// <summary>Keeps the uploaded file under a new name, which the reply gives back.</summary>
        private string _upload(string contentType, string body)
        {
            var boundary = "--" + contentType.Split(new[] { "boundary=" }, StringSplitOptions.None)[1].Trim();
            var fields = new Dictionary<string, string>();
            foreach (var part in body.Split(new[] { boundary }, StringSplitOptions.None).Skip(1).TakeWhile(p => !p.StartsWith("--")))
            {
                var headerEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                var name = part.Substring(0, headerEnd).Split(new[] { "name=\"" }, StringSplitOptions.None)[1].Split('"')[0];
                // The part's content ends before the CRLF that precedes the next boundary.
                fields[name] = part.Substring(headerEnd + 4, part.Length - headerEnd - 6);
            }
            var file = fields["file"];
            var size = Encoding.UTF8.GetByteCount(file);
            if (fields["flowTotalSize"] != size.ToString() || fields["flowCurrentChunkSize"] != size.ToString())
                throw new InvalidDataException($"The announced size {fields["flowTotalSize"]} is not the {size} bytes received.");
            var stored = $"{Interlocked.Increment(ref _uploadCount)}-{fields["flowFilename"]}";
            _uploads[stored] = file;
            return JsonConvert.SerializeObject(new { flowRelativePath = stored });
        }

        private string _validate(string fileName)
        {
            if (!_uploads.TryGetValue(fileName ?? "", out var xml))
                throw new FileNotFoundException("No uploaded file " + fileName);
            var results = new List<object>();
            void Add(string type, string description, string xPath) => results.Add(new { type = "C-CDA MDHT Conformance " + type, description, xPath });

            var doc = new XmlDocument();
            try { doc.LoadXml(xml); }
            catch (XmlException e)
            {
                Add("Error", "The document is not well-formed XML: " + e.Message, "/");
                return _results(results);
            }
            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("cda", Cda);
            var root = doc.DocumentElement;
            if (root.LocalName != "ClinicalDocument" || root.NamespaceURI != Cda)
            {
                Add("Error", "Consol The document SHALL be a ClinicalDocument in namespace " + Cda, "/");
                return _results(results);
            }
            foreach (var name in HeaderElements.Where(n => root.SelectSingleNode("cda:" + n, ns) == null))
                Add("Error", $"Consol US Realm Header SHALL contain at least one [1..*] {name}", "/ClinicalDocument");
            if (root.SelectSingleNode("cda:languageCode", ns) == null)
                Add("Warning", "Consol US Realm Header SHOULD contain exactly one [1..1] languageCode", "/ClinicalDocument");
            var sections = root.SelectNodes("cda:component/cda:structuredBody/cda:component", ns);
            for (var i = 0; i < sections.Count; i++)
            {
                var section = sections[i].SelectSingleNode("cda:section", ns);
                var xPath = $"/ClinicalDocument/component/structuredBody/component[{i + 1}]/section";
                if (section == null)
                {
                    Add("Error", "Consol A body component SHALL contain exactly one [1..1] section", xPath.Substring(0, xPath.Length - 8));
                    continue;
                }
                foreach (var name in new[] { "code", "title", "text" }.Where(n => section.SelectSingleNode("cda:" + n, ns) == null))
                    Add("Error", $"Consol Section SHALL contain exactly one [1..1] {name}", xPath);
                if (section.SelectSingleNode("cda:entry", ns) == null)
                    Add("Warning", "Consol Section SHOULD contain at least one [1..*] entry", xPath);
                Add("Info", "Section found: " + section.SelectSingleNode("cda:title", ns)?.InnerText, xPath);
            }
            return _results(results);
        }

        private static string _results(List<object> results) => JsonConvert.SerializeObject(new { ccdaValidationResults = results });
    }
}
