/*
 * Calls the library directly, with no Phone: EMPadControl.ToDialFormat, DialedNumbers and named
 * DialSettings, all in the storage folder set by the PhoneRun module initializer. GetInstance
 * gives one shared object per name, so each test uses its own name to keep out the others'
 * changes.
 */
using System.Linq;
using FenvoTor;
using Xunit;

namespace Dialer.Tests
{
	// The rules that the jobs rest on, through the library's own classes.
	public class RulesTests
	{
		private static DialSettings NewYorkSettings(string pName)
		{
			DialSettings settings = DialSettings.GetInstance(pName);
			settings.ServiceAccessNumber = "2125551234";
			settings.CountryCode = "1";
			settings.InternationalPrefix = "011";
			settings.LongDistancePrefix = "1";
			settings.AreaCode = "212";
			return settings;
		}

		[Fact]
		public void ToDialFormatTurnsPlusIntoTheInternationalPrefixAndDropsTheRest()
		{
			DialSettings settings = NewYorkSettings("format");
			// "+" becomes the international prefix 011 and the spaces, brackets and hyphen are
			// dropped, which gives 011 1 6505550100.
			Assert.Equal("01116505550100", EMPadControl.ToDialFormat("+1 (650) 555-0100", settings));
			Assert.Equal("6505550100", EMPadControl.ToDialFormat("(650) 555-0100", settings));
			Assert.Equal(string.Empty, EMPadControl.ToDialFormat(string.Empty, settings));
		}

		[Fact]
		public void ToDialFormatConvertsToNationalAndLocalFormatWhenAsked()
		{
			DialSettings settings = NewYorkSettings("conversion");
			settings.ConvertToNationalFormat = true;
			// The same country code 1 turns into the long-distance prefix 1 plus 6505550100; the
			// foreign code 44 stays international as 011 44.
			Assert.Equal("16505550100", EMPadControl.ToDialFormat("+1 650 555 0100", settings));
			Assert.Equal("01144205550100", EMPadControl.ToDialFormat("+44 20 555 0100", settings));
			settings.ConvertToNationalFormat = false;
			settings.ConvertToLocalFormat = true;
			// Country 1 and the own area 212 are dropped, leaving 5550100, whether the number
			// starts with "+1" or with the long-distance "1"; another area such as 650 keeps the
			// national form.
			Assert.Equal("5550100", EMPadControl.ToDialFormat("+1 212 555 0100", settings));
			Assert.Equal("5550100", EMPadControl.ToDialFormat("1 212 555 0100", settings));
			Assert.Equal("16505550100", EMPadControl.ToDialFormat("1 650 555 0100", settings));
		}

		[Fact]
		public void DialedNumbersKeepTheNewestTwenty()
		{
			// 21 additions fill the list whatever earlier tests left in it, so with the newest
			// first, "number 0" is the one dropped.
			for (int i = 0; i < 21; i++)
			{
				DialedNumbers.Add("number " + i);
			}
			string[] numbers = DialedNumbers.LoadFromStorage().Select(n => n.PhoneNumber).ToArray();
			Assert.Equal(20, numbers.Length);
			Assert.Equal("number 20", numbers[0]);
			Assert.Equal("number 1", numbers[19]);
		}

		[Fact]
		public void NamedDialSettingsAreSavedLoadedAndClearedApart()
		{
			DialSettings first = NewYorkSettings("first");
			first.SaveSettings();
			DialSettings second = NewYorkSettings("second");
			second.ServiceAccessNumber = "3125550000";
			second.ConvertToLocalFormat = true;
			second.SaveSettings();

			// An unsaved change is lost when LoadSettings reads the saved values back.
			first.ServiceAccessNumber = "unsaved";
			first.LoadSettings();
			Assert.Equal("2125551234", first.ServiceAccessNumber);
			Assert.False(first.ConvertToLocalFormat);

			// Clearing one name touches only that instance; the other stays saved and is still the
			// same object that GetInstance returns.
			second.ClearSettings();
			Assert.False(second.SettingsHaveBeenAlreadySaved);
			Assert.Equal(string.Empty, second.ServiceAccessNumber);
			Assert.False(second.ConvertToLocalFormat);
			Assert.True(first.SettingsHaveBeenAlreadySaved);
			Assert.Same(first, DialSettings.GetInstance("first"));
		}
	}
}
