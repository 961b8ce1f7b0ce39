/*
 * Adds identifiers by holding recorded card images to the phone's NFC while AddIdentifierPage is
 * open, then checks the numbers shown and the mediums the server saved. Read opens NFCReadingPopup
 * and taps the card only once the popup reports its Normal state. The exchanges argument lets a
 * test take the card away early.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Cyvito.ApiModel.Client;
using Android.Nfc;
using Xunit;

namespace Cyvito.Tests
{
    // Adding a card read by NFC: the card images are in Cards/ (format: stubs/Android/NfcCard.cs).
    [Collection("app")]
    public class NfcTests : IDisposable
    {
        /// <summary>
        /// xUnit disposes each test's instance after it runs, so NFC is on again for the next test
        /// even after the last test switches it off.
        /// </summary>
        public void Dispose() => NfcSettings.Enabled = true;

        // Taps AddIdentifierPage's NFC button and holds the card to the phone once the popup reads.
        static async Task Read(AppSession s, string card, int exchanges = int.MaxValue)
        {
            await s.Run("NFCButtonTapped");
            await s.WaitFor("NFCReadingPopup");
            await s.Until(() => ((dynamic)s.Vm).CurrentPageCustomState == "Normal");
            // Card images are read from the Cards folder beside the test binaries. Exchanges caps
            // how many commands the card answers before it leaves.
            NfcSettings.Tap(Path.Combine(AppContext.BaseDirectory, "Cards", card), exchanges);
        }

        [Fact]
        public async Task BankCardIsReadAndSaved()
        {
            using var s = new AppSession();
            var account = s.SignIn();
            await s.Launch("PayAsYouGoPage");
            await IdentifiersTests.AddPage(s, "Bank card");
            await Read(s, "bank.json");
            await s.WaitFor("AddIdentifierPage");
            // The number is shown in groups of four, while the server keeps plain digits and a
            // ValidTo on the first day of the expiry month.
            Assert.Equal("5555 4444 3333 1111", await s.Get<string>("Number"));
            Assert.Equal((12, 2028), (await s.Get<int>("ValidThruMo"), await s.Get<int>("ValidThruYear")));
            await s.Run("Save");
            await s.WaitFor("IdentifiersPage");
            var card = Assert.Single(account.Mediums, m => m.TypeId == MediumType.MEDIUM_EMV);
            Assert.Equal(("5555444433331111", new DateTime(2028, 12, 1)), (card.DisplayNumber, card.ValidTo));
        }

        [Fact]
        public async Task TravelCardsGiveTheirNumberAndAFobItsUid()
        {
            using var s = new AppSession();
            var account = s.SignIn();
            await s.Launch("PayAsYouGoPage");
            await IdentifiersTests.AddPage(s, "Cyvito card");
            await Read(s, "classic.json");
            await s.WaitFor("AddIdentifierPage");
            Assert.Equal("0000012345", await s.Get<string>("Number"));
            await Read(s, "ultralight.json");
            await s.WaitFor("AddIdentifierPage");
            Assert.Equal("0000067890", await s.Get<string>("Number"));

            // Any other card is known by its UID, under the name the user gives it.
            await s.Set("SelectedIdentifierType", await IdentifiersTests.Item(s, "AvailableMediumTypes", "Name", "Other NFC card"));
            // With the type switched to Other NFC card, the fob's read ends in the OtherCard
            // state, which asks for a name.
            await Read(s, "fob.json");
            await s.Until(() => ((dynamic)s.Vm).CurrentPageCustomState == "OtherCard");
            await s.Set("OtherKeyName", "Gate fob");
            // The first Save closes the naming step and the second saves the identifier.
            await s.Run("Save");
            await s.WaitFor("AddIdentifierPage");
            await s.Run("Save");
            await s.WaitFor("IdentifiersPage");
            var fob = Assert.Single(account.Mediums, m => m.TypeId == MediumType.MEDIUM_BRELOK);
            // A fob's DisplayNumber is its UID written in hex.
            Assert.Equal(("Gate fob", "41000000AABBCCDD08"), (fob.Name, fob.DisplayNumber));
        }

        [Fact]
        public async Task CardLostMidReadAndNfcOffAreReported()
        {
            using var s = new AppSession();
            s.SignIn();
            await s.Launch("PayAsYouGoPage");
            await IdentifiersTests.AddPage(s, "Bank card");
            // Taken away once the card has connected and answered the directory.
            await Read(s, "bank.json", 2);
            // Taking the card away early is reported in the popup's ErrorText, and Cancel returns
            // to the page.
            await s.Until(() => ((dynamic)s.Vm).ErrorText == "The card was moved away too early. Try again");
            await s.Run("Cancel");
            await s.WaitFor("AddIdentifierPage");

            // With NFC off, the NFC button leads to a dialog offering to turn it on.
            NfcSettings.Enabled = false;
            await s.Run("NFCButtonTapped");
            await s.Until(() => AppSession.Dialogs.Any(d => d.Contains("NFC is off. Turn it on?")));
        }
    }
}
