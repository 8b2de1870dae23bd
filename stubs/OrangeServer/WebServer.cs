/*
 * Part of the stand-in for the platform's servers (see Program.cs): the login gateway and the
 * photo server on plain HTTP, and the ticket renewal server on HTTPS.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace OrangeServer
{
    public class WebServer
    {
        private Data data;

        public WebServer(Data data)
        {
            this.data = data;
        }

        public WebApplication Start(int port, int tlsPort, X509Certificate2 certificate)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(kestrel =>
            {
                kestrel.Listen(IPAddress.Loopback, port);
                kestrel.Listen(IPAddress.Loopback, tlsPort, listen => listen.UseHttps(certificate));
            });
            WebApplication app = builder.Build();
            app.MapGet("/tokenLogin.nhn", TokenLogin);
            app.MapPost("/hsp1_1/profiles/{memberNo}/slots/1", UploadPhoto);
            app.MapGet("/hsp1_1/profiles/{memberNo}/slots/1/photo", DownloadPhoto);
            app.MapPost("/identifier/toast/refresh", RenewTicket);
            app.StartAsync().Wait();
            return app;
        }

        /// <summary>
        /// The login gateway: trades a social network's token for an access token, when the client
        /// id and the channel's id and secret are those of a registered game.
        /// </summary>
        private IResult TokenLogin(HttpRequest request)
        {
            string snsCd = request.Query["snsCd"];
            string snsToken = request.Query["snsToken"];
            lock (data)
            {
                Game game = data.FindToastGame(request.Query["clientId"]);
                Channel channel = game == null ? null : snsCd == "facebook" ? game.Facebook : snsCd == "hangame" ? game.Hangame : null;
                if (channel == null || channel.ChannelId != request.Query["snsClientId"] || channel.ChannelSecret != request.Query["snsClientSecret"] || string.IsNullOrEmpty(snsToken))
                    return Results.Json(new { errorType = "INVALID_CLIENT" });

                string token = Data.NewToken();
                data.SocialTokens[token] = snsCd + ":" + snsToken;
                return Results.Json(new { access_token = token });
            }
        }

        /// <summary>
        /// Stores the photo when auth is the ticket of one of the member's sessions, built as the
        /// SDK builds it.
        /// </summary>
        private async Task<IResult> UploadPhoto(long memberNo, HttpRequest request)
        {
            IFormCollection form = await request.ReadFormAsync();
            IFormFile file = form.Files["fileUpload"];
            int gameNo;
            int.TryParse(request.Query["gameNo"], out gameNo);
            lock (data)
            {
                Member member = data.FindMember(memberNo);
                Game game = data.FindGame(gameNo);
                if (member == null || game == null || file == null)
                    return Results.Unauthorized();
                string prefix = game.IsToastGame ? "toast^" + game.ToastClientId + "^" : "peldevio^^";
                if (!data.Sessions.Any(s => s.Value == member && prefix + s.Key == request.Query["auth"]))
                    return Results.Unauthorized();

                MemoryStream photo = new MemoryStream();
                file.CopyTo(photo);
                member.Photo = photo.ToArray();
                member.PhotoType = file.ContentType;
                return Results.Ok();
            }
        }

        private IResult DownloadPhoto(long memberNo)
        {
            lock (data)
            {
                Member member = data.FindMember(memberNo);
                if (member == null || member.Photo == null)
                    return Results.NotFound();
                return Results.File(member.Photo, member.PhotoType);
            }
        }

        /// <summary>
        /// Gives a fresh access token and web identifier for a token that the server knows for
        /// the member; the new token is a session token from then on, and logs the member in as
        /// the launcher's token does.
        /// </summary>
        private async Task<IResult> RenewTicket(HttpRequest request)
        {
            IFormCollection form = await request.ReadFormAsync();
            long memberNo;
            long.TryParse(form["memberno"], out memberNo);
            string accessToken = form["accesstoken"];
            lock (data)
            {
                Member member = data.FindMember(memberNo);
                Member holder;
                if (member == null || string.IsNullOrEmpty(accessToken) ||
                    (member.LauncherToken != accessToken && !(data.Sessions.TryGetValue(accessToken, out holder) && holder == member)))
                    return Results.Unauthorized();

                string token = data.StartSession(member);
                member.RenewedTokens.Add(token);
                return Results.Json(new { accesstoken = token, webidentifier = Data.NewToken() });
            }
        }
    }
}
