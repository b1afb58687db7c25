/*
 * Each test starts the app on a new storage folder, walks its pages with tap, type and back
 * commands, and checks the printed output or its last screen. On the settings page's first visit,
 * two yes/no questions show as popups before the fields; a no answer prints a message and leaves
 * the fields disabled.
 */
using System.Linq;
using Xunit;
using static Dialer.Tests.PhoneRun;

namespace Dialer.Tests
{
	// Start, settings, about and leaving pages: the app run as its start command runs it.
	public class PagesTests
	{
		[Fact]
		public void StartOpensTheKeypadTitledWithTheProductName()
		{
			// With no commands, Run prints only the start screen.
			string screen = Run(NewStorage());
			Assert.StartsWith("== /MainPage.xaml ==\nGV Voice Dialer\n<keypad> history\n", screen);
			Assert.Contains("[5 JKL]", screen);
		}

		[Fact]
		public void SettingsSavedOnTheFirstVisitAreUsedByTheKeypad()
		{
			string[] commands = SaveSettings("2125551234", "1234").Concat(Keys("+16505550100")).Append("tap dial").ToArray();
			string printed = Run(NewStorage(), commands);
			Assert.Contains("| Do you have a Google Voice account?", printed);
			Assert.Contains("| Is your mobile phone number registered at your Google Voice account?", printed);
			// Save goes back to the keypad page right away.
			Assert.Contains("> tap save\n== /MainPage.xaml ==", printed);
			Assert.Contains("call: Google Voice, 2125551234p1234p2p01116505550100#", printed);
		}

		[Fact]
		public void AnsweringNoShowsAMessageAndDisablesTheFields()
		{
			// The last button is tapped by its name, which Touch matches as well as the shown
			// text.
			string printed = Run(NewStorage(), "tap settings", "tap no", "tap cancel", "tap settings", "tap yes", "tap buttonPhoneRegisteredNo");
			Assert.Contains("message: Please go on\nhttps://www.google.com/voice\nand create a Google Voice account first.", printed);
			Assert.Contains("message: Please register your mobile phone number at your Google Voice account first.", printed);
			Assert.Contains("textBoxGVAccessNumber: [] (disabled)\n", LastScreen(printed));
			Assert.Contains("textBoxPIN: [] (disabled)\n", LastScreen(printed));
		}

		[Fact]
		public void ReopenedSettingsShowTheSavedValuesAndCancelKeepsThem()
		{
			string storage = NewStorage();
			Run(storage, SaveSettings("2125551234", string.Empty));
			// The typed 999 is dropped by cancel, and the fields shown again hold the saved
			// values.
			string printed = Run(storage, "tap settings", "type textBoxGVAccessNumber 999", "tap cancel", "tap settings");
			Assert.DoesNotContain("Google Voice account?", printed);
			Assert.Contains("textBoxGVAccessNumber: [2125551234]\n", LastScreen(printed));
			Assert.Contains("textBoxPIN: []\n", LastScreen(printed));
		}

		[Fact]
		public void HelpShowsAndHidesTheHelpTexts()
		{
			// Splitting at each echoed command puts the start screen in screens[0] and the screen
			// after the n-th command in screens[n], so screens[5] follows the first help and
			// screens[6] the second.
			string[] screens = Run(NewStorage(), "tap settings", "tap yes", "tap yes", "type textBoxPIN 1", "tap help", "tap help").Split("\n> ");
			Assert.Contains("The access number of your Google Voice account.\nThe PIN of your Google Voice account; it may be left empty.", screens[5]);
			Assert.DoesNotContain("The access number of your Google Voice account.", screens[6]);
		}

		[Fact]
		public void SaveIsDisabledWhileTheAccessNumberIsEmpty()
		{
			// The last type command has no text, so it empties the access number again, and the
			// save tap is refused.
			string printed = Run(NewStorage(), "tap settings", "tap yes", "tap yes", "type textBoxGVAccessNumber 2", "type textBoxGVAccessNumber", "tap save");
			Assert.Contains("app bar: [cancel] [save] [help]", printed);
			Assert.Contains("save is disabled", printed);
			Assert.StartsWith("== /PageSettings.xaml ==", LastScreen(printed));
		}

		[Fact]
		public void AboutShowsTheProductAndVersionAndItsBackButtonGoesBack()
		{
			// This back is a button on the about page, not the phone's back key.
			string printed = Run(NewStorage(), "tap about", "tap back");
			Assert.Contains("== /PageAbout.xaml ==\nabout\nGV Voice Dialer\nProduct Version 1.0.0.0\n", printed);
			Assert.StartsWith("== /MainPage.xaml ==", LastScreen(printed));
		}

		[Fact]
		public void BackLeavesThePageThenTheApp()
		{
			// The second back closes the app, and Run returns before it reads "tap settings".
			string printed = Run(NewStorage(), "tap about", "back", "back", "tap settings");
			// Skipping the first "> back" and its newline, 7 characters in all, must land on the
			// keypad page's screen.
			Assert.StartsWith("== /MainPage.xaml ==", printed.Substring(printed.IndexOf("> back\n") + 7));
			Assert.EndsWith("> back\nthe app is closed\n", printed);
		}
	}
}
