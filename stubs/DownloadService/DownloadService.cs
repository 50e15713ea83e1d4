// Stand-in for the maker's download web service (SOAP 1.1, document/literal). It serves the files of
// one folder: GetDefinitionFileList and GetFirmwareFileList list the folder's definition (.ddfs) and
// firmware files, GetDefinitionFile and GetFirmwareFile return a file gzip-packed and signed
// (RSA, SHA-1) with the service's own private key. The matching public key, written to
// <key file>.pub, is what a caller sets as DriveSupport.Key.
//
//   mono DownloadService.exe --port 8731 --folder files --key service-key.xml
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace DriveSupport.Stubs
{
    public static class DownloadService
    {
        const string NS = "http://www.elrivia.co.uk/softwareupdate/";
        const string DDF_NAMESPACE = "http://www.elrivia.co.uk/DriveDefinition.xsd";
        static readonly string[] FIRMWARE_EXTENSIONS = { "upghs", "upgss", "upgxs" };

        static string folder;
        static RSACryptoServiceProvider rsa;

        public static int Main(string[] args)
        {
            int port = 8731;
            string keyFile = "service-key.xml";
            folder = "files";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--folder") folder = args[i + 1];
                else if (args[i] == "--key") keyFile = args[i + 1];
            }

            rsa = new RSACryptoServiceProvider(2048);
            if (File.Exists(keyFile)) rsa.FromXmlString(File.ReadAllText(keyFile));
            else File.WriteAllText(keyFile, rsa.ToXmlString(true));
            File.WriteAllText(keyFile + ".pub", rsa.ToXmlString(false));

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("download service on http://127.0.0.1:" + port + "/ serving " + Path.GetFullPath(folder));
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine("request failed: " + e.Message);
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
            }
        }

        static void Answer(HttpListenerContext context)
        {
            XmlDocument request = new XmlDocument();
            request.Load(context.Request.InputStream);
            XmlNamespaceManager ns = new XmlNamespaceManager(request.NameTable);
            ns.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
            XmlElement call = (XmlElement)request.SelectSingleNode("/soap:Envelope/soap:Body/*", ns);
            string method = call.LocalName;
            string filename = call["filename", NS] == null ? null : call["filename", NS].InnerText;
            Console.WriteLine(method + (filename == null ? "" : " " + filename));

            StringBuilder body = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings { OmitXmlDeclaration = true };
            using (XmlWriter w = XmlWriter.Create(body, settings))
            {
                w.WriteStartElement("soap", "Envelope", "http://schemas.xmlsoap.org/soap/envelope/");
                w.WriteStartElement("soap", "Body", "http://schemas.xmlsoap.org/soap/envelope/");
                w.WriteStartElement(method + "Response", NS);
                w.WriteStartElement(method + "Result", NS);
                switch (method)
                {
                    case "GetDefinitionFileList":
                        foreach (string file in Files(true))
                        {
                            XmlDocument ddf = new XmlDocument();
                            ddf.Load(Path.Combine(folder, file));
                            XmlElement root = ddf.DocumentElement;
                            w.WriteStartElement("DefinitionFileDetails", NS);
                            w.WriteElementString("filename", NS, file);
                            w.WriteElementString("driveType", NS, root.GetAttribute("driveID"));
                            w.WriteElementString("firmwareVersion", NS, root.GetAttribute("firmwareVersion"));
                            w.WriteElementString("fileVersion", NS, root.GetAttribute("fileVersion"));
                            w.WriteEndElement();
                        }
                        break;
                    case "GetFirmwareFileList":
                        foreach (string file in Files(false))
                        {
                            w.WriteElementString("string", NS, file);
                        }
                        break;
                    case "GetDefinitionFile":
                    case "GetFirmwareFile":
                        if (!Files(method == "GetDefinitionFile").Contains(filename))
                        {
                            throw new FileNotFoundException(filename);
                        }
                        byte[] data = Pack(File.ReadAllBytes(Path.Combine(folder, filename)));
                        w.WriteElementString("ShallowCopySignedData", NS, Convert.ToBase64String(data));
                        w.WriteElementString("ShallowCopySignature", NS, Convert.ToBase64String(rsa.SignData(data, new SHA1CryptoServiceProvider())));
                        break;
                    default:
                        throw new NotSupportedException(method);
                }
                w.WriteEndDocument();
            }

            byte[] reply = Encoding.UTF8.GetBytes(body.ToString());
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = reply.Length;
            context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
        }

        /// <summary>
        /// The folder's definition files (.ddfs, longer than 14 characters) or firmware files
        /// (19 characters or more, ending in a firmware extension).
        /// </summary>
        static List<string> Files(bool definitions)
        {
            List<string> names = new List<string>();
            foreach (string path in Directory.GetFiles(folder))
            {
                string name = Path.GetFileName(path);
                if (definitions && name.EndsWith(".ddfs") && name.Length > 14) names.Add(name);
                else if (!definitions && name.Length >= 19 && Array.IndexOf(FIRMWARE_EXTENSIONS, name.Substring(name.Length - 5)) >= 0) names.Add(name);
            }
            names.Sort(StringComparer.Ordinal);
            return names;
        }

        static byte[] Pack(byte[] plain)
        {
            MemoryStream ms = new MemoryStream();
            using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress, true))
            {
                gz.Write(plain, 0, plain.Length);
            }
            return ms.ToArray();
        }
    }
}
