/*
 * Tests small parts on their own: the OrangeResult message table, OrangeLog level filtering,
 * round-tripping a serialized request, and reading HTTP responses one at a time from a shared
 * stream.
 */
using System;
using System.IO;
using System.Text;
using CaldaNix;
using CaldaNix.Internal.Network;
using CaldaNix.Internal.Protocol;
using Xunit;

public class RuleTests
{
    [Fact]
    public void OrangeResult_takes_its_message_from_the_table_unless_one_is_given()
    {
        Assert.Equal("Success.", new OrangeResult(0).Message);
        Assert.Equal("Invalid parameter.", new OrangeResult(3).Message);
        Assert.Equal("Invalid photo server URL.", new OrangeResult(300).Message);
        // Codes 2 and 12345 have no table text, so they get an empty message, not null.
        Assert.Equal("", new OrangeResult(2).Message);
        Assert.Equal("", new OrangeResult(12345).Message);
        Assert.Equal("given", new OrangeResult(3, "given").Message);
        // Success depends on the code alone; code 0 with a null message and an extra argument
        // still counts as success.
        Assert.True(new OrangeResult(0, null, 7).IsSuccess());
        Assert.False(new OrangeResult(1).IsSuccess());
    }

    [Fact]
    public void OrangeLog_filters_by_level_but_always_logs_errors()
    {
        // Both console streams go into one writer so every level is captured; the finally block
        // restores them and sets the static level back to DEBUG even if logging throws.
        TextWriter output = Console.Out, error = Console.Error;
        StringWriter captured = new StringWriter();
        Console.SetOut(captured);
        Console.SetError(captured);
        try
        {
            OrangeLog.LogLevel = LogLevelType.WARN;
            OrangeLog.Info("info at warn");
            OrangeLog.Warn("warn at warn");
            // At NONE a warning is dropped but an error is still written.
            OrangeLog.LogLevel = LogLevelType.NONE;
            OrangeLog.Warn("warn at none");
            OrangeLog.Error("error at none");
        }
        finally
        {
            OrangeLog.LogLevel = LogLevelType.DEBUG;
            Console.SetOut(output);
            Console.SetError(error);
        }
        string text = captured.ToString();
        Assert.DoesNotContain("info at warn", text);
        Assert.Contains("warn at warn", text);
        Assert.DoesNotContain("warn at none", text);
        Assert.Contains("error at none", text);
    }

    [Fact]
    public void A_request_is_serialized_to_the_bytes_written_and_no_more()
    {
        byte[] bytes = new AuthMessage(1, Host.GAME, 0).MakeReqToastLogout("TOASTGAME", Host.TOAST_CLIENT_ID, "token");
        MemoryStream stream = new MemoryStream(bytes);
        ReqToastLogout request = new ReqToastLogout();
        request.Load(new BinaryReader(stream));
        Assert.Equal("token", request.token);
        // The stream position must end exactly at the array's length, so Load neither stops early
        // nor reads beyond the request.
        Assert.Equal(bytes.Length, stream.Position);
    }

    [Fact]
    public void OrangeWebResponse_reads_one_response_and_no_more()
    {
        // Two responses sit back to back, the second with a lowercase header name and no space
        // after the colon; Content-Length 3 must stop the first body at "abc".
        MemoryStream stream = new MemoryStream(Encoding.ASCII.GetBytes(
            "HTTP/1.1 200 OK\r\nContent-Length: 3\r\n\r\nabcHTTP/1.1 404 Not Found\r\ncontent-length:1\r\n\r\nz"));
        OrangeWebResponse response = new OrangeWebResponse();
        response.ReadFromStream(stream);
        Assert.Equal(200, response.status);
        Assert.Equal("OK", response.message);
        Assert.Equal("abc", Encoding.ASCII.GetString(response.bytes));

        response.ReadFromStream(stream);
        Assert.Equal(404, response.status);
        Assert.Equal("Not Found", response.message);
        Assert.Equal("z", Encoding.ASCII.GetString(response.bytes));
        // Once both responses have been read the stream is empty, and a third read throws
        // IOException.
        Assert.Throws<IOException>(() => response.ReadFromStream(stream));
    }
}
