/*
 * Drives the wallet home page through an AppSession. Each test seeds the in-process server state,
 * launches the page, then waits on view-model properties read by reflection before asserting on
 * shown texts and barcode values. Barcode strings go through Sid, which ties the token to a
 * medium's MediumSid and also demands a fresh time stamp, so a rotated barcode must still name the
 * same card. The second test sends command bytes to HostCardEmulation and compares the raw
 * replies, first with the app in front and then after it is sent home.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Nfc.CardEmulators;
using Cyvito.ApiModel.Client;
using Xamarin.Essentials;
using Xunit;

namespace Cyvito.Tests
{
    // The wallet home page, and the phone as a virtual travel card at a gate (HCE).
    [Collection("app")]
    public class PayAsYouGoTests
    {
        /// <summary>
        /// Sent as is by the gate test; the altered request is built from a copy, so this shared
        /// array never changes.
        /// </summary>
        static readonly byte[] SelectAid = { 0x00, 0xA4, 0x04, 0x00, 0x06, 0xA0, 0x00, 0x00, 0x07, 0x63, 0x02, 0x04 };
        static readonly byte[] ReadBarcode = { 0x00, 0x01, 0x00, 0x00, 0x01 };

        [Fact]
        public async Task HomeShowsTheBalanceTheActiveTicketsAndARotatingBarcodeOfTheServersToken()
        {
            using var s = new AppSession();
            var a = s.SignIn();
            a.Balance = 12.5m;
            // The stored token names "Phone", and the account then holds exactly one medium, which
            // Single relies on.
            s.Prefs(new { Barcode = s.State.IssueToken(a, null, "Phone") });
            var phone = a.Mediums.Single();
            var card = new Medium { Id = s.State.NewId(), TypeId = 1, Name = "Cyvito card" };
            a.Mediums.Add(card);
            s.State.Activate(a, s.State.Issue(a, s.State.FindFare(102)).TktId, phone.Id);
            s.State.Activate(a, s.State.Issue(a, s.State.FindFare(201)).TktId, card.Id);
            // Fare 101 is issued but never activated, so it must not appear on the page.
            s.State.Issue(a, s.State.FindFare(101));

            await s.Launch("PayAsYouGoPage");
            await s.Until(() => Vm<string>(s, "TicketsStr") != null && Vm<object>(s, "BannerCommand") != null);
            var texts = await s.Texts();
            Assert.Contains("Balance: 12.50 ₼", texts);
            // Only the activated tickets of the phone's own card.
            Assert.Contains("10 trips", texts);
            Assert.DoesNotContain(texts, t => t.Contains("Day pass") || t.Contains("Single trip"));

            var first = await s.Get<string>("BarcodeValue");
            Assert.Equal(phone.MediumSid, Sid(first));
            // The barcode must change during the wait, and the new value must still name the
            // phone's card with a fresh time stamp.
            await s.Until(() => Vm<string>(s, "BarcodeValue") != first, 10);
            Assert.Equal(phone.MediumSid, Sid(await s.Get<string>("BarcodeValue")));

            await s.Run("BannerCommand");
            await s.Until(() => Opened("https://cyvito.example/promo"));
        }

        [Fact]
        public async Task AStaleTokenIsReplacedAndTheGateReadsTheBarcodeOnlyOfTheAppInFront()
        {
            using var s = new AppSession();
            var a = s.SignIn();
            s.Prefs(new { Barcode = s.State.IssueToken(a, null, "Old phone") });
            // With the mediums cleared, the stored token names a card the server no longer has, so
            // the app must obtain a new phone medium; Single then expects exactly one with TypeId
            // 10.
            a.Mediums.Clear();

            await s.Launch("PayAsYouGoPage");
            await s.Until(() => Vm<string>(s, "BarcodeValue") != null);
            var phone = a.Mediums.Single(m => m.TypeId == 10);
            Assert.Equal(phone.MediumSid, Sid(await s.Get<string>("BarcodeValue")));

            Assert.Equal(new byte[] { 0, 0, 0, 2, 0x90, 0 }, await HostCardEmulation.Transceive(SelectAid));
            var answer = await HostCardEmulation.Transceive(ReadBarcode);
            // The last two bytes of the reply are a status; the bytes before them are the barcode
            // string in ASCII.
            Assert.Equal(new byte[] { 0x90, 0 }, answer[^2..]);
            Assert.Equal(phone.MediumSid, Sid(Encoding.ASCII.GetString(answer[..^2])));

            // ToArray copies, so changing byte 10 alters only this request.
            var otherAid = SelectAid.ToArray();
            otherAid[10] = 0x01;
            Assert.Equal(new byte[] { 0x6A, 0x82 }, await HostCardEmulation.Transceive(otherAid));

            // Once the app is no longer in front, the same select gets a different refusal.
            ActivityThread.Current.PressHome();
            Assert.Equal(new byte[] { 0x69, 0x01 }, await HostCardEmulation.Transceive(SelectAid));
        }

        // The card a barcode string's token stands for (SHA-256 of token bytes 6..21, as the
        // server's MediumSid); its time stamp must be now's.
        static byte[] Sid(string barcode)
        {
            var bytes = Convert.FromBase64String(barcode);
            // Bytes from index 26 to the end are read as the ASCII text of a time stamp, so a
            // 50-byte token gives 24 characters of time. Parse throws on bad text, which fails the
            // test.
            var time = DateTimeOffset.Parse(Encoding.ASCII.GetString(bytes, 26, bytes.Length - 26));
            // The lower bound of zero also rejects a stamp set in the future.
            Assert.InRange(DateTimeOffset.Now - time, TimeSpan.Zero, TimeSpan.FromMinutes(1));
            return SHA256.HashData(bytes.AsSpan(6, 16));
        }

        /// <summary>
        /// GetProperty returns null for an unknown name, so a misspelled property ends in a
        /// NullReferenceException rather than a null value; the read runs on the calling thread.
        /// </summary>
        static T Vm<T>(AppSession s, string property) => (T)s.Vm.GetType().GetProperty(property).GetValue(s.Vm);

        static bool Opened(string url)
        {
            // Locks the same list object the other tests lock before they read Launcher.Opened.
            lock (Launcher.Opened)
                return Launcher.Opened.Contains(url);
        }
    }
}
