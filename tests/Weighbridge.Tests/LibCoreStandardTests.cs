/*
 * Unit tests for the LibCoreStandard helpers: plate text lookup, repair, checking, number encoding
 * and display; password scoring; Persian-calendar week and month bounds; IP checking; access-right
 * lists; MD5, symmetric encryption and JWT tokens; captcha; image archiving; and an NTP time
 * query. The helpers are called directly with fixed inputs and no database. The archive test works
 * in its own temporary folder and deletes it, and the NTP test answers its own request on the
 * loopback address.
 */
using System.Buffers.Binary;
using System.Drawing;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using LibCoreStandard.Attribute;
using LibCoreStandard.ObjHelper;
using LibCoreStandard.Share;
using LibCoreStandard.Web.ACC;
using LibCoreStandard.Web.Jwt;
using Newtonsoft.Json;
using SharedProjectWeighbridge;

namespace Weighbridge.Tests;

public class LibCoreStandardTests
{
    [Fact]
    public void PlatCityListFindsAKnownCode()
    {
        // Single throws unless exactly one entry has code 12, so a duplicate or missing code in
        // the table fails here.
        var entry = PlatCityList.ListPlatCity.Single(i => i.LastPL == 12);
        Assert.Equal("مشهد", entry.NameCity);
        // A null plate with the code 12 passed separately must give the same Id as the table entry
        // found above.
        Assert.Equal(entry.Id, PlatCityList.FindIdAsPlate(null, 12));
        // The plate ends in 12, the code looked up above, and yields the province name and map
        // code 11.
        Assert.Equal("خراسان رضوی", "23ب45612".FindNameCityChartPlate());
        Assert.Equal(11, "23ب45612".FindCodMapChartPlate());
        // A bare byte code of 74 yields the same map code 11 as the plate ending in 12.
        Assert.Equal(11, ((byte)74).FindCodMapChartPlate());
    }

    /// <summary>
    /// An unknown code 00, a non-digit, a missing digit, empty and null all give Id 0, map code 0
    /// and the unknown label rather than throwing.
    /// </summary>
    [Theory]
    [InlineData("12ب34500")]
    [InlineData("12ب345x7")]
    [InlineData("12ب3456")]
    [InlineData("")]
    [InlineData(null)]
    public void PlatCityListAnswersUnknownOrMalformedPlates(string plate)
    {
        Assert.Equal(0, plate.FindIdAsPlate());
        Assert.Equal(0, plate.FindCodMapChartPlate());
        Assert.Equal("ناشناس", plate.FindNameCityChartPlate());
    }

    /// <summary>
    /// Persian digits become Latin. With nine characters, the first is dropped when the letter sits
    /// one place late, otherwise the last. A non-letter in third place or a non-digit elsewhere
    /// becomes '?'. '*' and the plain ه are replaced by the letter forms the code uses. Seven
    /// characters get a trailing 0, while shorter text is padded with '?' to eight. An existing '?'
    /// is kept.
    /// </summary>
    [Theory]
    [InlineData("۱۲ب۳۴۵۶۷", "12ب34567")]
    [InlineData("123ب45678", "23ب45678")]
    [InlineData("12345678", "12?45678")]
    [InlineData("12ب34x67", "12ب34?67")]
    [InlineData("12ه34567", "12ﻫ34567")]
    [InlineData("12*34567", "12ژ34567")]
    [InlineData("12ب345671", "12ب34567")]
    [InlineData("12ب3451", "12ب34510")]
    [InlineData("12ب34", "12ب34???")]
    [InlineData("1?ب23456", "1?ب23456")]
    [InlineData("", "????????")]
    public void PlateCorctionRepairsCameraText(string raw, string plate)
    {
        Assert.Equal(plate, raw.PlateCorction());
    }

    /// <summary>
    /// A plate passes only with eight characters, a nonzero first digit, a real letter rather than
    /// '?' in third place and digits elsewhere. Persian digits are accepted, and the 00 code that
    /// PlatCityList doesn't know still passes.
    /// </summary>
    [Theory]
    [InlineData("12ب34567", true)]
    [InlineData("۱۲ب۳۴۵۶۷", true)]
    [InlineData("12ب34500", true)]
    [InlineData("02ب34567", false)]
    [InlineData("12?34567", false)]
    [InlineData("12334567", false)]
    [InlineData("12ب3456x", false)]
    [InlineData("12ب3456", false)]
    [InlineData(null, false)]
    public void ControlPleatAcceptsOnlyACompletePlate(string plate, bool valid)
    {
        Assert.Equal(valid, plate.ControlPleat());
    }

    [Fact]
    public void CodPlaetConvertRoundTrips()
    {
        // The number is the two leading digits, a two-digit letter code, then the last five
        // digits: 12, 02 for ب and 34567 give 120234567.
        Assert.Equal(120234567, "12ب34567".CodPlaetConvert());
        Assert.Equal("12ب34567", 120234567.CodPlaetDConvert());
        // The plain ه reads back as ﻫ, so the round trip is compared with that form.
        Assert.Equal("12ﻫ34567", "12ه34567".CodPlaetConvert().CodPlaetDConvert());
        // '?' is stored as letter code 99 and read back as '?'.
        Assert.Equal(129934567, "12?34567".CodPlaetConvert());
        Assert.Equal("12?34567", 129934567.CodPlaetDConvert());
        // A leading 0 is lost in the number, which then can't be read back.
        Assert.Equal(20234567, "02ب34567".CodPlaetConvert());
        Assert.Equal("????????", 20234567.CodPlaetDConvert());
    }

    [Fact]
    public void PlaetSpaseWrapsTheLetterInDirectionMarks()
    {
        // PlaetSpase puts U+202D before the letter and U+202C after it, so the letter sits in a
        // left-to-right run. PlaetSpaseRever removes both marks, and CodPlaetDConvertSpase decodes
        // a long straight to the marked form.
        var spaced = "12ب34567".PlaetSpase();
        Assert.Equal("12\u202Dب\u202C34567", spaced);
        Assert.Equal("12ب34567", spaced.PlaetSpaseRever());
        Assert.Equal("12\u202Dب\u202C34567", 120234567L.CodPlaetDConvertSpase());
    }

    /// <summary>
    /// The rows build up one class at a time. Six lower-case letters score VeryWeak, a digit lifts
    /// that to Weak, an upper-case letter to Medium, a symbol to Strong, and twelve characters to
    /// VeryStrong. All four classes in only four characters still score VeryWeak, and null is
    /// Blank.
    /// </summary>
    [Theory]
    [InlineData(null, PasswordScore.Blank)]
    [InlineData("Ab1!", PasswordScore.VeryWeak)]
    [InlineData("abcdef", PasswordScore.VeryWeak)]
    [InlineData("abcdef1", PasswordScore.Weak)]
    [InlineData("Abcdef1", PasswordScore.Medium)]
    [InlineData("Abcdef1!", PasswordScore.Strong)]
    [InlineData("Abcdefghij1!", PasswordScore.VeryStrong)]
    public void CheckStrengthScoresLengthDigitsCaseAndSymbols(string password, PasswordScore score)
    {
        Assert.Equal(score, password.CheckStrength());
    }

    [Fact]
    public void FaDateCalclatGivesWeekAndPersianMonthBounds()
    {
        // The test day is a Wednesday and the Persian week starts on Saturday. StartOfWeekFa goes
        // back four days to midnight, and LastOfWeekFa ends one millisecond before the next
        // Saturday.
        var wednesday = new DateTime(2025, 3, 5, 14, 30, 0);
        Assert.Equal(new DateTime(2025, 3, 1), wednesday.StartOfWeekFa());
        Assert.Equal(new DateTime(2025, 3, 8).AddMilliseconds(-1), wednesday.LastOfWeekFa());
        // A Saturday already starts its week, so only the time of day is dropped.
        Assert.Equal(new DateTime(2025, 3, 1), new DateTime(2025, 3, 1, 9, 0, 0).StartOfWeekFa());

        // Esfand 1403 (a leap year) has 30 days, Esfand 1402 has 29.
        Assert.Equal(new DateTime(2025, 2, 19), wednesday.StartOfMontFa());
        // LastOfMontFa is the last millisecond before the next Persian month begins.
        Assert.Equal(new DateTime(2025, 3, 21).AddMilliseconds(-1), wednesday.LastOfMontFa());
        Assert.Equal(new DateTime(2024, 3, 20).AddMilliseconds(-1), new DateTime(2024, 3, 1).LastOfMontFa());
        // Farvardin has 31 days, Mehr 30.
        Assert.Equal(new DateTime(2025, 3, 21), new DateTime(2025, 4, 1).StartOfMontFa());
        // CountDayOfMontfFa counts the days of the Persian month holding the date, not of the
        // Gregorian month.
        Assert.Equal(31, new DateTime(2025, 4, 1).CountDayOfMontfFa());
        Assert.Equal(30, new DateTime(2025, 10, 1).CountDayOfMontfFa());
    }

    /// <summary>
    /// Four dot-separated numbers from 0 to 255 pass, except that the first and last may not be 0.
    /// Three parts, letters, empty and null fail.
    /// </summary>
    [Theory]
    [InlineData("127.0.0.1", true)]
    [InlineData("0.1.2.3", false)]
    [InlineData("1.2.3.0", false)]
    [InlineData("1.2.3.256", false)]
    [InlineData("1.2.3", false)]
    [InlineData("a.b.c.d", false)]
    [InlineData("", false)]
    [InlineData(null, false)]
    public void IpAdrValidAcceptsOnlyADottedAddress(string ip, bool valid)
    {
        Assert.Equal(valid, new IpAdrValid().IsValid(ip));
    }

    /// <summary>
    /// A two-item access list, enough to exercise the base class's list handling.
    /// </summary>
    private class WeighbridgeAcc : AccHelperBase
    {
        public override List<AccItem> EmptyAccList() => new()
        {
            new AccItem { Name = "Users", Alias = "کاربران" },
            new AccItem { Name = "Report", Alias = "گزارش" },
        };

        public override bool AccValidation(string name, AccStatusTypes actionType) => throw new NotImplementedException();
    }

    [Fact]
    public void AccHelperBaseMergesUserRightsOverTheEmptyList()
    {
        var acc = new WeighbridgeAcc();
        var json = JsonConvert.SerializeObject(new[]
        {
            new AccItem { Name = "Report", Status = 8 },
            new AccItem { Name = "Removed", Status = 15 },
        });

        // The merge keeps the EmptyAccList order and aliases and copies the Status of items whose
        // Name matches. Unmatched items stay at 0, and stored names not in the list, such as
        // Removed, are dropped.
        var merged = acc.UpdateAccListWithUserInfo(json);
        Assert.Equal(new[] { "Users", "Report" }, merged.Select(i => i.Name));
        Assert.Equal(new[] { "کاربران", "گزارش" }, merged.Select(i => i.Alias));
        Assert.Equal(new byte[] { 0, 8 }, merged.Select(i => i.Status));
        // Null stored rights give the empty list with every Status at 0.
        Assert.All(acc.UpdateAccListWithUserInfo(null), i => Assert.Equal(0, i.Status));

        // Root gets Status 15 and read-only gets 8 on all items, one per item of EmptyAccList.
        Assert.All(acc.SetAllPermitionsForRoot(), i => Assert.Equal(15, i.Status));
        Assert.All(acc.SetReadOnlyAllPermitions(), i => Assert.Equal(8, i.Status));
        Assert.Equal(2, acc.SetAllPermitionsForRoot().Count);
        // emptyAccJson is the JSON form of EmptyAccList, compared here by item names.
        Assert.Equal(acc.EmptyAccList().Select(i => i.Name), JsonConvert.DeserializeObject<List<AccItem>>(acc.emptyAccJson()).Select(i => i.Name));
    }

    [Fact]
    public void Md5HashGivesLowerCaseHexAndRefusesEmptyInput()
    {
        // The hash is expected in lower-case hex, and an empty input throws TornetraException
        // instead of being hashed.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", "abc".GetMd5Hash());
        Assert.Throws<TornetraException>(() => "".GetMd5Hash());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void EncryptDecryptRoundTrips(bool useHashing)
    {
        // Runs once with and once without hashing, and decryption is given the same flag as
        // encryption. Text that isn't valid base64 throws TornetraException with a fixed message.
        var crypt = new EncryptDecrypt();
        var cipher = crypt.Encrypt("باسکول 123", useHashing);
        Assert.NotEqual("باسکول 123", cipher);
        Assert.Equal("باسکول 123", crypt.Decrypt(cipher, useHashing));
        Assert.Equal("Eroor Decrypt Try", Assert.Throws<TornetraException>(() => crypt.Decrypt("not base64!", useHashing)).Message);
    }

    [Fact]
    public void JWtTokenIsValidatedAndItsClaimsRead()
    {
        var user = new UserSofANPR { IdUser = 7, UserName = "root", TypeUser = UserRole.Admin };
        // With no argument, GenerateJWtToken gives a token valid now. The claims come back as
        // strings named after the UserSofANPR properties, with the role as its enum name.
        var token = new JWtTokenGenerate<UserSofANPR>(user).GenerateJWtToken();

        Assert.True(token.ValidateToken());
        // ParseClaimsFromJwt is given the value with its Bearer prefix, as the Authorization
        // header carries it.
        var claims = ("Bearer " + token).ParseClaimsFromJwt().ToList();
        Assert.Equal("7", claims.First(i => i.Type == nameof(UserSofANPR.IdUser)).Value);
        Assert.Equal("root", claims.First(i => i.Type == nameof(UserSofANPR.UserName)).Value);
        Assert.Equal(nameof(UserRole.Admin), claims.First(i => i.Type == nameof(UserSofANPR.TypeUser)).Value);

        // An expiry a minute in the past makes the token invalid.
        var expired = new JWtTokenGenerate<UserSofANPR>(user).GenerateJWtToken(DateTime.UtcNow.AddMinutes(-1));
        Assert.False(expired.ValidateToken());
        var other = new JWtTokenGenerate<UserSofANPR>(new UserSofANPR { IdUser = 1 }).GenerateJWtToken().Split('.');
        var parts = token.Split('.');
        // Another user's payload spliced between this token's header and signature fails, since
        // the signature no longer matches the payload. An empty string is invalid, and a null user
        // is refused when the generator is built.
        Assert.False($"{parts[0]}.{other[1]}.{parts[2]}".ValidateToken());
        Assert.False("".ValidateToken());
        Assert.Throws<TornetraException>(() => new JWtTokenGenerate<UserSofANPR>((UserSofANPR)null));
    }

    // The issued answer is kept only in CaptchaControlAuto's private list and drawn into the
    // image, and LibCoreStandard exposes no internals, so a test can check only the refusal.
    [Fact]
    public void CaptchaControlAutoIssuesAnImageAndRefusesAWrongAnswer()
    {
        var captcha = new CaptchaControlAuto();
        var png = captcha.CaptchaMakerAutoAcc();
        // Only the first four bytes of the PNG signature are checked. Both a wrong answer and null
        // are refused.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
        Assert.False(captcha.CorrectCheckCaptca("WRONG1"));
        Assert.False(captcha.CorrectCheckCaptca(null));
    }

    [Fact]
    public void ArshiveFileSavesAnImageThatImageWorkerReadsBack()
    {
        // A fresh folder per run, removed in finally, so saved pictures neither build up nor clash
        // between runs.
        var dir = Path.Combine(Path.GetTempPath(), "libcore-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            var root = Path.Combine(dir, "Arshive");
            var date = new DateTime(2025, 3, 5, 14, 30, 0);
            var pc = new PersianCalendar();
            string saved, again;
            using (var bitmap = new Bitmap(40, 30))
            {
                using (var g = Graphics.FromImage(bitmap))
                    g.Clear(Color.Red);
                // SavePicDefultPhat returns a path relative to the folder given, under
                // ArshiveFile\Pic by Persian year, month and day and then the hour.
                saved = new ArshiveFile(root).SavePicDefultPhat(bitmap, date);
            }
            // A second picture for the same moment gets a file of its own.
            using (var blank = new Bitmap(40, 30))
                again = new ArshiveFile(root).SavePicDefultPhat(blank, date);

            // The path is built with Windows separators under the folder given.
            Assert.StartsWith($"ArshiveFile\\Pic\\{pc.GetYear(date)}\\{pc.GetMonth(date)}\\{pc.GetDayOfMonth(date)}\\14\\\\", saved);
            // The file name ends with the date's ticks. Ticks alone can't tell two pictures of one
            // moment apart, so the NotEqual below checks that the second name differs.
            Assert.EndsWith($"_{date.Ticks}.jpg", saved);
            Assert.NotEqual(saved, again);
            var worker = new ImageWorker();
            // The relative path is joined to the root with a backslash to read the file back.
            var png = worker.imageToBinary(root + "\\" + saved);
            using var back = worker.MakePicAsBinary(png);
            Assert.Equal(new Size(40, 30), back.Size);
            // The centre pixel is checked within a tolerance rather than as exact red, to allow
            // for compression in the saved .jpg.
            var pixel = back.GetPixel(20, 15);
            Assert.True(pixel.R > 200 && pixel.G < 60 && pixel.B < 60);
            // Bytes that aren't an image give null, while a missing file throws TornetraException.
            Assert.Null(worker.MakePicAsBinary(new byte[] { 1, 2, 3 }));
            Assert.Throws<TornetraException>(() => worker.imageToBinary(Path.Combine(dir, "none.png")));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public async Task GetNetworkTimeReadsTheServerTransmitTime()
    {
        // A UDP listener on loopback port 123 stands in as the NTP server, and the background task
        // answers a single request.
        using var server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 123));
        var answer = Task.Run(async () =>
        {
            var request = await server.ReceiveAsync();
            // The 48-byte reply carries only the transmit timestamp's seconds, counted from 1900
            // and written big-endian at byte 40. The fraction stays 0.
            var reply = new byte[48];
            var seconds = (DateTime.UtcNow - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            BinaryPrimitives.WriteUInt32BigEndian(reply.AsSpan(40), (uint)seconds);
            await server.SendAsync(reply, request.RemoteEndPoint);
        });
        var time = CallNtpServer.GetNetworkTime("127.0.0.1");
        await answer;
        // The result is compared with local time, and the dropped fraction plus the round trip fit
        // within two seconds.
        Assert.InRange((DateTime.Now - time).TotalSeconds, -2, 2);
    }
}
