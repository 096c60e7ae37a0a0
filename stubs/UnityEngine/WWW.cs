// Stand-in for the Unity engine's WWW: reads the file at the address (a path or a file:// URL) at once.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private readonly string _text;

        public WWW(string url)
        {
            string path = url;
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = new Uri(path).LocalPath;
            }
            try
            {
                _text = File.ReadAllText(path);
            }
            catch (IOException)
            {
                _text = "";
            }
        }

        public bool isDone
        {
            get { return true; }
        }

        public string text
        {
            get { return _text; }
        }

        /// <summary>The file is read whole in the constructor, so nothing is held to release.</summary>
        public void Dispose()
        {
        }
    }
}
