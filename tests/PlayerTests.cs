/*
 * Checks IPlayer's profile calls. It reads fields after a launcher login and verifies each edit
 * both in the SDK's profile and in the server's member record. It also covers the photo upload
 * with the addresses it leaves, and the checks that refuse bad values. Edits run on a fresh guest
 * from Host.Guest, whose session ticket is what the photo server checks as auth.
 */
using System;
using CaldaNix;
using Talvovik;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void GetPlayerProfile_returns_the_logged_in_players_fields()
    {
        OrangeImpl orange = Host.Launched();
        Assert.True(Host.Login(orange, LoginType.HANGAME, Host.Launcher("launcher-token-700001")).IsSuccess());
        IPlayer player = orange.GetComponent<IPlayer>();
        // Profile fields come back as strings, including the member number.
        Assert.Equal("700001", player.GetPlayerProfile(PlayerInfoType.MEMBERNO));
        Assert.Equal("Launcher", player.GetPlayerProfile(PlayerInfoType.NICKNAME));
    }

    [Fact]
    public void ModifyNickname_changes_it_on_the_server_and_here()
    {
        OrangeImpl orange = Host.Guest();
        IPlayer player = orange.GetComponent<IPlayer>();
        Assert.True(Host.Run(callback => player.ModifyNickname("New name", callback)).IsSuccess());
        Assert.Equal("New name", player.GetPlayerProfile(PlayerInfoType.NICKNAME));
        Assert.Equal("New name", Host.Member(orange.MemberNo).Nickname);
    }

    [Fact]
    public void ModifyAge_keeps_the_age_that_the_server_works_out()
    {
        OrangeImpl orange = Host.Guest();
        IPlayer player = orange.GetComponent<IPlayer>();
        Assert.True(Host.Run(callback => player.ModifyAge("19900101", callback)).IsSuccess());
        // The server keeps the raw date, while the SDK keeps an age in years. A first-of-January
        // birthday has always passed by any day of the year, so the expected age is simply this
        // year minus 1990.
        Assert.Equal((DateTime.Today.Year - 1990).ToString(), player.GetPlayerProfile(PlayerInfoType.AGE));
        Assert.Equal("19900101", Host.Member(orange.MemberNo).BirthDate);
    }

    [Fact]
    public void ModifyGender_changes_it_on_the_server_and_here()
    {
        OrangeImpl orange = Host.Guest();
        IPlayer player = orange.GetComponent<IPlayer>();
        Assert.True(Host.Run(callback => player.ModifyGender(GenderType.FEMALE, callback)).IsSuccess());
        Assert.Equal("FEMALE", player.GetPlayerProfile(PlayerInfoType.GENDER));
        // The same value reads FEMALE in the SDK but is stored as F on the server.
        Assert.Equal("F", Host.Member(orange.MemberNo).Gender);
    }

    [Fact]
    public void ModifyStatusMessage_changes_it_on_the_server_and_here()
    {
        OrangeImpl orange = Host.Guest();
        IPlayer player = orange.GetComponent<IPlayer>();
        Assert.True(Host.Run(callback => player.ModifyStatusMessage("Busy", callback)).IsSuccess());
        Assert.Equal("Busy", player.GetPlayerProfile(PlayerInfoType.STATUS_MESSAGE));
        Assert.Equal("Busy", Host.Member(orange.MemberNo).TodayWord);
    }

    [Fact]
    public void UploadProfilePhoto_stores_the_photo_and_its_addresses()
    {
        OrangeImpl orange = Host.Guest();
        IPlayer player = orange.GetComponent<IPlayer>();
        byte[] photo = { 0x89, 0x50, 0x4E, 0x47 };
        Assert.True(Host.Run(callback => player.UploadProfilePhoto(photo, ImageType.PNG, callback)).IsSuccess());
        // UploadPhoto copies the uploaded file into Photo and its content type into PhotoType, so
        // the bytes come back as sent and PNG arrives as image/png.
        Assert.Equal(photo, Host.Member(orange.MemberNo).Photo);
        Assert.Equal("image/png", Host.Member(orange.MemberNo).PhotoType);
        string url = OrangeServer.Program.WEB_ADDRESS + "hsp1_1/profiles/" + orange.MemberNo + "/slots/1/photo";
        // The address matches DownloadPhoto's route; that handler reads no query, so the thumbnail
        // address serves the same bytes.
        Assert.Equal(url, player.GetPlayerProfile(PlayerInfoType.PHOTO_URL));
        Assert.Equal(url + "?thumbnail=true", player.GetPlayerProfile(PlayerInfoType.THUMBNAIL_URL));
    }

    [Fact]
    public void The_players_edits_check_their_values_first()
    {
        // This instance is only initialised, never launched or logged in, yet each bad value still
        // gets its answer through Run.
        IPlayer player = Host.Init().GetComponent<IPlayer>();
        Assert.Equal(3, Host.Run(callback => player.ModifyNickname("", callback)).Code);
        Assert.Equal(3, Host.Run(callback => player.ModifyStatusMessage(null, callback)).Code);
        Assert.Equal(3, Host.Run(callback => player.UploadProfilePhoto(null, ImageType.JPG, callback)).Code);
        // A seven-digit date and one with a letter O both count as not numeric; 1899 and month 13
        // count as invalid; for day 32 only the code 3 is checked.
        Assert.Equal("Birth date is not numeric type.", Host.Run(callback => player.ModifyAge("1990011", callback)).Message);
        Assert.Equal("Birth date is not numeric type.", Host.Run(callback => player.ModifyAge("1990O101", callback)).Message);
        Assert.Equal("Birth date is invalid.", Host.Run(callback => player.ModifyAge("18991231", callback)).Message);
        Assert.Equal("Birth date is invalid.", Host.Run(callback => player.ModifyAge("19901301", callback)).Message);
        Assert.Equal(3, Host.Run(callback => player.ModifyAge("19903201", callback)).Code);
    }

    [Fact]
    public void A_photo_upload_without_a_photo_server_fails()
    {
        // As the test's name says, an unregistered game's settings give no photo server, and the
        // upload ends with code 300.
        IPlayer player = Host.Launched(Host.UNREGISTERED_GAME).GetComponent<IPlayer>();
        Assert.Equal(300, Host.Run(callback => player.UploadProfilePhoto(new byte[] { 1 }, ImageType.JPG, callback)).Code);
    }
}
