/*
 * Sends raw HTTP-style requests over a connection obtained from Connector.Instance and fills a
 * reusable OrangeWebResponse with the outcome. SendRequest and SendPush both queue their work on
 * the thread pool and return at once, so callers poll isDone and then read response. A static
 * AutoResetEvent lets only one queued send, from any instance, use the connection at a time.
 * SendRequest waits for a valid connection, then writes and reads with retries. SendPush writes
 * once and reads nothing. Both build their bytes with WriteToStream from the method, URI, headers
 * and optional body.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.IO;

namespace CaldaNix.Internal.Network
{
    class OrangeWebRequest
    {
        private Uri uri;
        private String method = "GET";
        private String protocol = "HTTP/1.1";
        private byte[] EOL = new byte[] { 0x0D, 0x0A };

        /// <summary>
        /// Static, so it is shared by every instance. It starts signaled, so the first queued send
        /// passes straight through. Each worker waits on it first and sets it last, which
        /// serialises all sends.
        /// </summary>
        private static AutoResetEvent resetEvent = new AutoResetEvent(true);

        private int maximumRetryCount = 3;

        /// <summary>
        /// Created once in the constructor and reused by every send on this instance, so each send
        /// overwrites the status and message of the previous one.
        /// </summary>
        public OrangeWebResponse response = null;
        public byte[] bytes = null;
        /// <summary>
        /// Set to false when a send is queued and to true when its worker finishes; callers poll it
        /// before reading response.
        /// </summary>
        public bool isDone = false;

        private Stream stream = null;
        /// <summary>
        /// Keys are lowercased and trimmed. Because SetHeader clears the list before adding, each
        /// list holds exactly one value.
        /// </summary>
        private Dictionary<String, List<String>> headers = new Dictionary<string, List<string>>();

        public OrangeWebRequest(String method, Uri uri)
        {
            this.response = new OrangeWebResponse();

            this.method = method.ToUpper();
            this.uri = uri;
            // Only the host name is used, so the port from the URI is not included in the Host
            // header.
            this.SetHeader("Host", this.uri.Host);
        }

        public string GetHeader(string name)
        {
            // Lowercasing matches SetHeader's keys, so a lookup for "Content-Length" finds
            // "content-length".
            name = name.ToLower().Trim();
            if(!headers.ContainsKey(name)) return null;
            return headers[name][0];
        }

        public void SetHeader(string name, string value)
        {
            name = name.ToLower().Trim();
            value = value.Trim();
            if(!headers.ContainsKey(name)) {
                headers[name] = new List<string>();
            }
            // Clearing makes a second call replace the value rather than add a duplicate header
            // line.
            headers[name].Clear();
            headers[name].Add(value);
        }

        public void SendRequest(byte[] reqBytes = null)
        {
            isDone = false;
            bytes = reqBytes;

            ThreadPool.QueueUserWorkItem(delegate(object target) {
                // Blocks until the previous send from any instance has called Set.
                resetEvent.WaitOne();

                int retryCount = 0;

                // CHECK CONNECTION VALIDATION
                {
                    int wait = 0;
                    // Polls every 100 ms for up to RequestTimeout seconds; with the default of 10
                    // that is at most 10000 ms, about 100 polls.
                    while (!Connector.Instance.IsValidConnection && wait < OrangeGameInfo.RequestTimeout * 1000)
                    {
                        Thread.Sleep(100);
                        wait += 100;
                    }

                    if (!Connector.Instance.IsValidConnection)
                    {
                        response.status = 404;
                        response.message = "Failed to connect to server";
                        // Moving the counter to the maximum makes the loop test (++ gives 4 < 3)
                        // fail, so no attempt is made and the 404 stands.
                        retryCount = maximumRetryCount;
                    }
                }

                // RESEND UNTIL MAXIMUM COUNT
                while (++retryCount < maximumRetryCount)
                {

                    // The counter goes 1 and then 2 before the test fails, so with a maximum of 3
                    // there are at most two attempts.
                    try
                    {
                        stream = Connector.Instance.GetStream();
                        if (!stream.CanWrite)
                        {
                            response.status = 401;
                            response.message = "Can't write stream";
                            // The continue still uses up an attempt, because the loop test
                            // increments the counter.
                            continue;
                        }

                        WriteToStream(stream, bytes);

                        response.ReadFromStream(stream);
                        switch (response.status)
                        {
                            case 200:
                                // A 200 ends the loop. Any other status is retried while attempts
                                // remain, and the last response read is the one left behind.
                                retryCount = maximumRetryCount;
                                break;
                            default:
                                break;
                        }

                    }
                    catch (IOException ex)
                    {
                        // An I/O failure records 408 and lets the loop try again.
                        response.status = 408;
                        response.message = "Failed to send request by exception. " + ex;
                    }
                    catch (Exception ex)
                    {
                        response.status = 401;
                        response.message = "Failed to send request by exception. " + ex;
                        // Any other exception records 401 and stops without further attempts.
                        break;
                    }
                }

                isDone = true;
                // Releases the next queued send only after isDone is true.
                resetEvent.Set();
            });
        }

        /// <summary>
        /// Writes once with no connection wait, no retry and no response read; response changes
        /// only if the write cannot happen.
        /// </summary>
        public void SendPush(byte[] reqBytes = null)
        {
            isDone = false;
            bytes = reqBytes;

            ThreadPool.QueueUserWorkItem(delegate(object target) {
                resetEvent.WaitOne();

                try
                {

                    stream = Connector.Instance.GetStream();
                    if (!stream.CanWrite)
                    {
                        response.status = 401;
                        response.message = "Can't write stream";
                    }
                    else
                    {
                        WriteToStream(stream, bytes);
                    }
                }
                catch(Exception ex)
                {
                    response.status = 401;
                    response.message = "Failed to send push by exception. " + ex;
                }

                isDone = true;
                resetEvent.Set();
            });
        }

        private void WriteToStream(Stream outputStream, byte[] bytes)
        {
            // write header
            BinaryWriter writer = new BinaryWriter(outputStream);
            // Builds the request line from the uppercased method. For example, a "post" request to
            // a URI with path /a?b=1 becomes "POST /a?b=1 HTTP/1.1".
            writer.Write(Encoding.ASCII.GetBytes(method + " " + uri.PathAndQuery + " " + protocol));
            writer.Write(EOL);

            // write header content
            foreach (String name in headers.Keys)
            {
                foreach(String value in headers[name])
                {
                    writer.Write(Encoding.ASCII.GetBytes(name));
                    // No space follows the colon, so headers go out as, for example, "host:name".
                    writer.Write(':');
                    writer.Write(Encoding.ASCII.GetBytes(value));
                    writer.Write(EOL);
                }
            }

            if (bytes != null && bytes.Length > 0)
            {
                // Content-Length is added only when the caller has not set it; a 5-byte body adds
                // "Content-Length: 5".
                if (string.IsNullOrEmpty(GetHeader("Content-Length")))
                {
                    writer.Write(Encoding.ASCII.GetBytes("Content-Length: " + bytes.Length));
                    writer.Write(EOL);
                }
                // This blank line ends the header block before the body bytes.
                writer.Write(EOL);

                // write content
                writer.Write(bytes);
            }
            else
            {
                // With no body, only the blank line that ends the header block is written.
                writer.Write(EOL);
            }
        }


    }
}
