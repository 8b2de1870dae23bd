/*
 * Exercises profile calls through the shared Host harness: each test gets an OrangeImpl from Host,
 * resolves IProfile or IPlayer from it, and wraps each callback-style call in Host.Run to get its
 * OrangeResult. The LoadProfile helper also keeps the dictionary handed to the callback. The tests
 * cover dropping unknown members, long lists, refusing an empty list, detail profiles with
 * punishments, overlapping detail requests and a photo upload and download round trip.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CaldaNix;
using Talvovik;
using Xunit;

public class ProfileTests
{
    /// <summary>
    /// Stores the callback's dictionary before passing the result on, so by the time Host.Run gives
    /// back that result, the return value already holds the reply; it stays null if the reply
    /// carries no dictionary.
    /// </summary>
    private static Dictionary<long, ProfileInfo> LoadProfile(OrangeImpl orange, List<long> memberNos, out OrangeResult result)
    {
        Dictionary<long, ProfileInfo> profiles = null;
        result = Host.Run(callback => orange.GetComponent<IProfile>().LoadProfile(memberNos, (r, dic) => { profiles = dic; callback(r); }));
        return profiles;
    }

    [Fact]
    public void LoadProfile_returns_the_known_members()
    {
        OrangeImpl orange = Host.Guest();
        OrangeResult result;
        // Member 123 is missing from the expected keys, so unknown members are left out without
        // failing the call; keys are sorted before comparing because dictionary order is not
        // fixed.
        var profiles = LoadProfile(orange, new List<long> { 700001, orange.MemberNo, 123 }, out result);
        Assert.True(result.IsSuccess());
        Assert.Equal(new long[] { 700001, orange.MemberNo }, profiles.Keys.OrderBy(k => k));
        Assert.Equal("Launcher", profiles[700001].Nickname);
        Assert.True(profiles[orange.MemberNo].IsOnline);
    }

    [Fact]
    public void LoadProfile_sends_more_than_500_members_in_batches()
    {
        OrangeImpl orange = Host.Init();
        // With 500 per batch, as the test name says, 1001 numbers split into 500, 500 and 1;
        // 700001 is in the first batch and 700002 alone in the last, so both keys come back only
        // if every batch's reply is merged.
        List<long> memberNos = Enumerable.Range(1, 1001).Select(i => (long)i).ToList();
        memberNos[0] = 700001;
        memberNos[1000] = 700002;
        OrangeResult result;
        var profiles = LoadProfile(orange, memberNos, out result);
        Assert.True(result.IsSuccess());
        Assert.Equal(new long[] { 700001, 700002 }, profiles.Keys.OrderBy(k => k));
    }

    [Fact]
    public void LoadProfile_refuses_an_empty_list()
    {
        OrangeResult result;
        // An empty list yields a null dictionary and code 3, which the result table maps to
        // "Invalid parameter.".
        Assert.Null(LoadProfile(Host.Init(), new List<long>(), out result));
        Assert.Equal(3, result.Code);
    }

    [Fact]
    public void LoadDetailProfile_returns_the_members_punishments()
    {
        IProfile profile = Host.Init().GetComponent<IProfile>();
        DetailProfileInfo detail = null;
        OrangeResult result = Host.Run(callback => profile.LoadDetailProfile(700001, (r, d) => { detail = d; callback(r); }));
        Assert.True(result.IsSuccess());
        Assert.Equal("Launcher", detail.profile.Nickname);
        Assert.Equal(GenderType.FEMALE, detail.Gender);
        Assert.Equal("Hello", detail.StatusMessage);
        Assert.Equal(2, detail.punishmentInfoList.Count);
        Assert.Equal(PunishmentReasonType.STATUS_MESSAGE, detail.punishmentInfoList[0].Reason);
        Assert.Equal(2, detail.punishmentInfoList[0].Count);
        Assert.Equal("20271231", detail.punishmentInfoList[0].ValidDate);
        Assert.Equal(PunishmentReasonType.PHOTO, detail.punishmentInfoList[1].Reason);

        // A request made while another is on its way waits for it, and each gets its own reply.
        var nicknames = new List<string>();
        // i % 2 alternates between members 700001 and 700002, so five requests go to each; a frame
        // and a short sleep between calls let later requests start while earlier ones are still
        // pending.
        for (int i = 0; i < 10; i++)
        {
            profile.LoadDetailProfile(700001 + i % 2, (r, d) => nicknames.Add(r.IsSuccess() ? d.profile.Nickname : null));
            UnityEngine.Engine.Frame(0f);
            Thread.Sleep(20);
        }
        // Waits until all ten callbacks have run; a failed reply adds null, which would throw off
        // both counts of five.
        Host.Frames(() => nicknames.Count == 10);
        Assert.Equal(5, nicknames.Count(n => n == "Launcher"));
        Assert.Equal(5, nicknames.Count(n => n == "Punished"));
    }

    [Fact]
    public void DownloadProfilePhoto_brings_the_uploaded_photo()
    {
        OrangeImpl orange = Host.Guest();
        byte[] photo = { 0xFF, 0xD8, 0xFF };
        Assert.True(Host.Run(callback => orange.GetComponent<IPlayer>().UploadProfilePhoto(photo, ImageType.JPG, callback)).IsSuccess());
        UnityEngine.Texture2D texture = null;
        string url = orange.GetComponent<IPlayer>().GetPlayerProfile(PlayerInfoType.PHOTO_URL);
        OrangeResult result = Host.Run(callback => orange.GetComponent<IProfile>().DownloadProfilePhoto(url, (r, t) => { texture = t; callback(r); }));
        Assert.True(result.IsSuccess());
        // The texture's raw data must equal the uploaded bytes exactly.
        Assert.Equal(photo, texture.GetRawTextureData());

        // Member 700002 has no photo, so its download fails.
        string missing = url.Replace(orange.MemberNo.ToString(), "700002");
        Assert.Equal(1, Host.Run(callback => orange.GetComponent<IProfile>().DownloadProfilePhoto(missing, (r, t) => callback(r))).Code);
    }
}
