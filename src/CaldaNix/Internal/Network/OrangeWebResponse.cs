using System;
using System.IO;
using System.Text;

namespace CaldaNix.Internal.Network
{
    /// <summary>
    /// One HTTP/1.1 response read from the shared keep-alive stream. It reads no byte past the
    /// response's body, because the next request reads the same stream.
    /// </summary>
    class OrangeWebResponse
    {
        public int status = 0;
        public string message = null;
        public byte[] bytes = null;

        /// <summary>
        /// Reads the status line, the header lines up to the blank line, then Content-Length bytes
        /// of body. A stream that ends early throws IOException.
        /// </summary>
        public void ReadFromStream(Stream stream)
        {
            // For example "HTTP/1.1 200 OK": the number goes into status, the phrase into message.
            string[] statusLine = ReadLine(stream).Split(new char[] { ' ' }, 3);
            status = Convert.ToInt32(statusLine[1]);
            message = statusLine.Length > 2 ? statusLine[2] : "";

            int length = 0;
            string line;
            while ((line = ReadLine(stream)).Length > 0)
            {
                int colon = line.IndexOf(':');
                if (colon > 0 && line.Substring(0, colon).Trim().ToLower() == "content-length")
                    length = Convert.ToInt32(line.Substring(colon + 1).Trim());
            }

            bytes = new byte[length];
            int read = 0;
            while (read < length)
            {
                int count = stream.Read(bytes, read, length - read);
                if (count <= 0)
                    throw new IOException("The stream ended inside the response body.");
                read += count;
            }
        }

        private string ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) != '\n')
            {
                if (b < 0)
                    throw new IOException("The stream ended inside the response header.");
                if (b != '\r')
                    line.Append((char)b);
            }
            return line.ToString();
        }
    }
}
