/*
 * Drives the app through PhoneRun.Run and checks what it prints; each Run is a fresh start, and a
 * second Run on the same storage folder stands for a restart. The tests look for a line starting
 * "call:" as the sign of a placed call, and for lines starting "| " as an open popup. The last
 * four tests skip the app: they build an EMPadControl with its settings saved under their own
 * instance name and drive it through a Phone that shows only that control.
 */
using System;
using System.IO;
using System.Linq;
using FenvoTor;
using WindowsPhone;
using Xunit;
using static Dialer.Tests.PhoneRun;

namespace Dialer.Tests
{
	// The keypad page's jobs through the app, and the keypad's events as a library caller holds it.
	public class KeypadTests
	{
		/// <summary>
		/// The expected call line for saved access number 2125551234 and PIN 1234 with the keys for
		/// +16505550100. The number joins the access number, p1234p2p, the typed number with "+"
		/// turned into 011, and "#"; Pad sets the same prefix by hand and gets the same number.
		/// </summary>
		private const string CALL = "call: Google Voice, 2125551234p1234p2p01116505550100#";

		/// <summary>
		/// Flattens single commands and command arrays into one list, so Commands("tap dial",
		/// Keys("+1")) gives "tap dial", "hold 0", "tap 1". Any argument that is neither a string
		/// nor a string array fails the cast.
		/// </summary>
		private static string[] Commands(params object[] pCommands)
		{
			return pCommands.SelectMany(c => c as string[] ?? new[] { (string)c }).ToArray();
		}

		[Fact]
		public void KeysAddDigitsHoldingZeroAddsPlusAndDeleteEmptiesTheNumber()
		{
			// 5, then "+" from holding 0, then 1; delete takes the last character off, so the
			// number shows as 5+ below the pivot headers.
			string printed = Run(NewStorage(), "tap 5", "hold 0", "tap 1", "tap delete");
			Assert.Contains("<keypad> history\n5+\n", LastScreen(printed));
			printed = Run(NewStorage(), "tap 5", "tap delete");
			// Deleting the only digit leaves an empty number line, which Render drops, so the
			// first key [1] follows the headers directly.
			Assert.Contains("<keypad> history\n[1]", LastScreen(printed));
			Assert.Contains("[#]\n[dial]\n", LastScreen(printed));
		}

		[Fact]
		public void DialingWithSavedSettingsCallsThroughTheAccessNumber()
		{
			string storage = NewStorage();
			// The first run only saves the settings; the second run on the same folder reads them
			// back as after a restart.
			Run(storage, SaveSettings("2125551234", "1234"));
			string printed = Run(storage, Commands("tap dial", Keys("+16505550100"), "tap dial"));
			// The first "tap dial" comes while the number is still empty, and it must place no
			// call; only the second one calls.
			Assert.Single(printed.Split('\n'), l => l.StartsWith("call:"));
			Assert.Contains(CALL, printed);
		}

		[Fact]
		public void DialingWithoutSettingsWarnsAndDialsOnlyOnCloseAndDial()
		{
			string printed = Run(NewStorage(), "tap 5", "tap dial", "tap close", "tap dial", "tap close and dial");
			Assert.Contains("| The dial settings are not saved yet", printed);
			// Close and a second dial place no call, so no "call:" line comes before the last
			// command.
			Assert.DoesNotContain("call:", printed.Remove(printed.LastIndexOf("> tap close and dial")));
			// With no settings saved, the call carries only the typed 5: no access number, prefix
			// or suffix is added.
			Assert.Contains("> tap close and dial\ncall: , 5\n", printed);
		}

		[Fact]
		public void TheNoSettingsWarningHidesCloseAndDialForNoNumberAndKeepsDontShowAgain()
		{
			string storage = NewStorage();
			// Dialing an empty number still shows the warning, but without the close and dial
			// button.
			string printed = Run(storage, "tap dial", "tap don't show this message again", "tap close");
			Assert.Contains("| [close]\n", printed);
			Assert.DoesNotContain("[close and dial]", printed);
			// A new run on the same folder: the don't-show choice survived the restart, so dialing
			// goes straight to the call.
			printed = Run(storage, "tap 5", "tap dial");
			Assert.DoesNotContain("| The dial settings are not saved yet", printed);
			Assert.Contains("call: , 5", printed);
		}

		[Fact]
		public void HistoryListsCallsNewestFirstAfterARestartAndAnEntryGoesToTheKeypad()
		{
			string storage = NewStorage();
			// The times show in the phone's own time zone, here not UTC.
			string zone = Environment.GetEnvironmentVariable("TZ");
			// A zone away from UTC, here UTC+5:30, makes a UTC time print differently from local
			// time. ClearCachedData makes TimeZoneInfo.Local read TZ again; the finally block puts
			// back the old value and clears the cache once more.
			Environment.SetEnvironmentVariable("TZ", "Asia/Kolkata");
			TimeZoneInfo.ClearCachedData();
			try
			{
				DateTime start = DateTime.Now;
				Run(storage, Commands(SaveSettings("2125551234", "1234"), "tap 5", "tap dial", "tap delete", "tap 6", "tap dial"));
				// On the history pivot the keypad's keys are hidden, since Phone skips an
				// unselected pivot item's content, so "tap 5" hits the history entry 5.
				string printed = Run(storage, "tap history", "tap 5");
				Assert.Matches("keypad <history>\n6\nOutgoing, .+\n5\nOutgoing, .+\n", printed);
				// The call times are not known exactly, so any long time string from start to 59
				// seconds after it passes; the predicate is printed.Contains.
				Assert.Contains(Enumerable.Range(0, 60).Select(s => "Outgoing, " + start.AddSeconds(s).ToLongTimeString() + "\n"), printed.Contains);
				Assert.Contains("<keypad> history\n5\n", LastScreen(printed));
			}
			finally
			{
				Environment.SetEnvironmentVariable("TZ", zone);
				TimeZoneInfo.ClearCachedData();
			}
		}

		[Fact]
		public void ResetSettingsForgetsTheSettingsAndDontShowAgainAfterOkOnly()
		{
			// Reset is asked twice: cancel must keep the settings, so the dial after it still
			// calls; ok must clear both the settings and the don't-show choice, so the last dial
			// shows the warning again.
			string printed = Run(NewStorage(), Commands("tap 5", "tap dial", "tap don't show this message again", "tap close", "tap delete",
				SaveSettings("2125551234", "1234"), Keys("+16505550100"), "tap reset settings", "cancel", "tap dial", "tap reset settings", "ok", "tap dial"));
			Assert.Contains("message: Confirmation: All settings will be deleted.", printed);
			string afterCancel = printed.Substring(printed.IndexOf("> cancel"));
			Assert.Contains(CALL, afterCancel.Remove(afterCancel.IndexOf("> ok")));
			// The warning on the last screen proves that the don't-show choice was reset too, not
			// only the settings.
			Assert.Contains("| The dial settings are not saved yet", LastScreen(printed));
		}

		[Fact]
		public void PeopleGivesTheChosenNumberToTheKeypadAndACancelChangesNothing()
		{
			// The line after each "tap people" is the answer the app reads for its question; the
			// empty answer cancels the second choice and leaves the first number on the keypad,
			// spaces included.
			string printed = Run(NewStorage(), "tap people", "+1 650 555 0100", "tap people", string.Empty);
			Assert.Contains("choose a phone number", printed);
			Assert.Contains("<keypad> history\n+1 650 555 0100\n", LastScreen(printed));
		}

		[Fact]
		public void SendFeedbackWritesAMailToTheFeedbackAddress()
		{
			Assert.Contains("mail: to feedback@dialer.example, subject GV Voice Dialer", Run(NewStorage(), "tap send feedback"));
		}

		[Fact]
		public void BackClosesAnOpenWarningWithoutDialingAndLeavesHistoryForTheKeypad()
		{
			// The first back closes the warning without leaving the page; after "tap history",
			// back goes to the keypad pivot instead of closing the app.
			string printed = Run(NewStorage(), "tap 5", "tap dial", "back", "tap history", "back");
			Assert.DoesNotContain("call:", printed);
			// Popup lines start with "| ", so none may be on the last screen.
			Assert.DoesNotContain("| ", LastScreen(printed));
			Assert.Contains("<keypad> history\n5\n", LastScreen(printed));
		}

		// An EMPadControl as a library caller holds it, dialing with its own saved settings.
		private static EMPadControl Pad(string pPhoneNumber)
		{
			// GetInstance gives one shared object per name, and SaveSettings writes it into the
			// storage folder that the module initializer set for this process.
			DialSettings settings = DialSettings.GetInstance("library caller");
			settings.ServiceAccessNumber = "2125551234";
			settings.Prefix = "p1234p2p";
			settings.Suffix = "#";
			settings.InternationalPrefix = "011";
			settings.SaveSettings();
			EMPadControl pad = new EMPadControl();
			pad.DialSettingsInstanceName = "library caller";
			pad.PhoneNumber = pPhoneNumber;
			return pad;
		}

		private static string Tap(EMPadControl pPad, params string[] pCommands)
		{
			StringWriter printed = new StringWriter();
			// A Phone with an element shows only that control and no app bar, and its input is
			// empty, so any question the control asks gets an empty answer.
			Phone phone = new Phone(pPad, new StringReader(string.Empty), printed);
			foreach (string command in pCommands)
			{
				// Execute returns false only when back closes the app; no command here does that,
				// so the result is ignored.
				phone.Execute(command);
			}
			return printed.ToString();
		}

		[Fact]
		public void BeforeDialCanCancelTheCall()
		{
			EMPadControl pad = Pad("+1 650 555 0100");
			string fullNumber = null;
			// The handler gets the complete number before it cancels, so the number is built even
			// for a call that is not placed.
			pad.BeforeDial += (sender, e) => { fullNumber = e.FullNumber; e.Cancel = true; };
			Assert.DoesNotContain("call:", Tap(pad, "tap dial"));
			Assert.Equal("2125551234p1234p2p01116505550100#", fullNumber);
		}

		[Fact]
		public void AfterDialReportsTheNumbers()
		{
			EMPadControl pad = Pad("+1 650 555 0100");
			EMPadControl.AfterDialEventArgs dialed = null;
			pad.AfterDial += (sender, e) => dialed = e;
			Assert.Contains("call: library caller, 2125551234p1234p2p01116505550100#", Tap(pad, "tap dial"));
			// The unformatted number is the text as set; the formatted one is ToDialFormat's
			// result; the full one adds the access number, the prefix and the suffix.
			Assert.Equal(new[] { "+1 650 555 0100", "01116505550100", "2125551234p1234p2p01116505550100#" },
				new[] { dialed.UnformattedNumber, dialed.FormattedNumber, dialed.FullNumber });
		}

		[Fact]
		public void ANumberNotInInternationalFormatIsWarnedAboutWhenTheCallerAsks()
		{
			EMPadControl pad = Pad("650 555 0100");
			pad.WarningIfNotInternationalNumber = true;
			string printed = Tap(pad, "tap dial", "tap close and dial");
			Assert.Contains("| The number is not in the international format", printed);
			// Without "+" no 011 is added, so the number goes into the call with its digits only,
			// as 6505550100.
			Assert.Contains("> tap close and dial\ncall: library caller, 2125551234p1234p2p6505550100#", printed);
			pad.PhoneNumber = "011 44 20 555 0100";
			// A number that starts with 011 counts as international here, so the warning does not
			// show.
			Assert.DoesNotContain("| The number is not in the international format", Tap(pad, "tap dial"));
		}
	}
}
