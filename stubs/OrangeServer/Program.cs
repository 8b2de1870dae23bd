/*
 * Stand-in for the platform's servers, which this machine can't have: the game server, the login
 * gateway, the photo server and the ticket renewal server, computing each answer from the request
 * and the small data in data.json. stubs/setup.sh points the SDK's host names at this machine and
 * makes the certificate that the TLS servers present.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;

namespace OrangeServer
{
    public static class Program
    {
        public const int GAME_PORT = 10193;
        public const int WEB_PORT = 10194;
        public const int RENEWAL_PORT = 443;

        /// <summary>
        /// The login gateway's and the photo server's base address, handed out in the launching
        /// reply.
        /// </summary>
        public const string WEB_ADDRESS = "http://127.0.0.1:10194/";

        private static WebApplication web;

        public static void Main()
        {
            Start();
            Console.WriteLine("The server stand-in is listening; end it with Ctrl+C.");
            web.WaitForShutdown();
        }

        /// <summary>
        /// Starts all the servers on this machine and returns their state.
        /// </summary>
        public static Data Start()
        {
            string folder = SourceFolder();
            Data data = Data.Load(Path.Combine(folder, "data.json"));
            string certs = Path.Combine(folder, "..", "certs");
            X509Certificate2 certificate = X509Certificate2.CreateFromPemFile(Path.Combine(certs, "server.pem"), Path.Combine(certs, "server.key"));

            new GameServer(data, certificate).Start(GAME_PORT);
            web = new WebServer(data).Start(WEB_PORT, RENEWAL_PORT, certificate);
            return data;
        }

        /// <summary>
        /// This folder in the checkout, where data.json lies and beside which setup.sh keeps the
        /// certificates.
        /// </summary>
        private static string SourceFolder([CallerFilePath] string path = null)
        {
            return Path.GetDirectoryName(path);
        }
    }
}
