// Stand-in for the Unity engine (not rebuilt): WWW downloads. There is no network: a URL is read
// from <root>/<host>/<path>, and a missing file or a malformed URL gives an error, as a 404 would.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW
    {
        /// <summary>The folder that stands in for the web (set by the host).</summary>
        public static string root;

        readonly byte[] data;

        public WWW(string url)
        {
            Uri uri;
            string file = root != null && Uri.TryCreate(url, UriKind.Absolute, out uri) ? Path.Combine(root, uri.Host, uri.AbsolutePath.TrimStart('/')) : null;
            if (File.Exists(file))
            {
                data = File.ReadAllBytes(file);
            }
            else
            {
                error = "404 Not Found";
            }
            Debug.Log("WWW " + url + (error == null ? string.Empty : ": " + error));
            isDone = true;
        }

        public bool isDone { get; private set; }

        public string error { get; private set; }

        public string text { get { return data == null ? string.Empty : Encoding.UTF8.GetString(data); } }

        // The size comes from a PNG's header; anything else gives Unity's 8x8 "missing" texture.
        public Texture2D texture
        {
            get
            {
                bool isPNG = data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
                return isPNG ? new Texture2D(BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20))) : new Texture2D(8, 8);
            }
        }
    }
}
