using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using Xunit;

// The settings are one store: no two tests at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dialer.Tests
{
	// Starts the app as its start command does, each time afresh (a restart is a second run on the same storage):
	// the commands go to the phone's input, and what the phone prints comes back.
	internal static class PhoneRun
	{
		/// <summary>
		/// Each Run points this at its own directory: a fresh NewStorage is a first start, and
		/// reusing one is a restart.
		/// </summary>
		private const string STORAGE = "WINDOWSPHONE_ISOLATED_STORAGE";

		private class AppLoadContext : AssemblyLoadContext
		{
			protected override Assembly Load(AssemblyName pName)
			{
				string path = Path.Combine(AppContext.BaseDirectory, pName.Name + ".dll");
				// These three load anew in each context, so their static state starts fresh on
				// every Run. Returning null takes any other assembly from the default context.
				return new[] { "Application1", "FenvoTor", "WindowsPhone" }.Contains(pName.Name) ? LoadFromAssemblyPath(path) : null;
			}
		}

		// The tests that hold the library's classes themselves keep their settings here.
		[ModuleInitializer]
		internal static void UseTemporaryStorage()
		{
			// Runs before any test, so library tests never use the shared default store.
			Environment.SetEnvironmentVariable(STORAGE, NewStorage());
		}

		internal static string NewStorage()
		{
			return Directory.CreateTempSubdirectory("dialer").FullName;
		}

		internal static string Run(string pStorage, params string[] pCommands)
		{
			TextReader input = Console.In;
			TextWriter output = Console.Out;
			string storage = Environment.GetEnvironmentVariable(STORAGE);
			StringWriter printed = new StringWriter();
			try
			{
				Environment.SetEnvironmentVariable(STORAGE, pStorage);
				// Each command becomes one input line; when the lines run out, ReadLine gives null
				// and Run closes the app.
				Console.SetIn(new StringReader(string.Join("\n", pCommands)));
				Console.SetOut(printed);
				new AppLoadContext().LoadFromAssemblyName(new AssemblyName("Application1")).EntryPoint.Invoke(null, null);
			}
			finally
			{
				// Restored even when the app throws, so the next test starts clean.
				Environment.SetEnvironmentVariable(STORAGE, storage);
				Console.SetIn(input);
				Console.SetOut(output);
			}
			return printed.ToString();
		}

		// The screen printed last.
		internal static string LastScreen(string pPrinted)
		{
			// Every printed screen starts with its "== name ==" header.
			return pPrinted.Substring(pPrinted.LastIndexOf("== "));
		}

		// The keys that type pNumber: a tap for each digit, a hold of 0 for "+".
		internal static string[] Keys(string pNumber)
		{
			return pNumber.Select(c => c == '+' ? "hold 0" : "tap " + c).ToArray();
		}

		// The settings page's first visit: yes, yes, the access number and PIN, save.
		internal static string[] SaveSettings(string pAccessNumber, string pPin)
		{
			return new[] { "tap settings", "tap yes", "tap yes", "type textBoxGVAccessNumber " + pAccessNumber, "type textBoxPIN " + pPin, "tap save" };
		}
	}
}
