using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using Tecnomatix.Engineering;
using TxEuOlpUtil;
using Xunit;

// the host's dialogs are answered through static hooks (as Process Simulate has one user): the tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TxEuGalleTor.Tests
{
	/// <summary>A study written to a temporary folder, loaded as the host example loads it.</summary>
	public sealed class CTestStudy : IDisposable
	{
		public string Folder { get; } = Path.Combine(Path.GetTempPath(), "galletor-" + Guid.NewGuid().ToString("N"));

		public CTestStudy() { Directory.CreateDirectory(Folder); }

		/// <summary>Writes a file of the study (path relative to the study folder).</summary>
		public string Write(string relativePath, string contents)
		{
			string path = Path.Combine(Folder, relativePath);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, contents);
			return path;
		}

		public CStudy Load(string studyText) { return CStudy.Load(Write("test.study", studyText)); }

		/// <summary>
		/// Writes the study back as the interactive verbs do (into a folder of its own), loads it again and downloads P1
		/// from it; the lines of the module.
		/// </summary>
		public string[] SaveAndDownload(CStudy s, COlpUtilApplicationLayer app)
		{
			string saved = Write("saved/saved.study", "");
			using (StreamWriter w = new StreamWriter(saved))
				s.Save(w, l => Program.PackageAttributes(app, l), Path.GetDirectoryName(saved));
			CStudy reloaded = CStudy.Load(saved);
			string output = Path.Combine(Folder, "out");
			Directory.CreateDirectory(output);
			return File.ReadAllLines(Assert.Single(Program.CreateDownload(reloaded, "P1", null).DownloadPrograms(output)));
		}

		public static List<string> Keys(COlpUtilApplicationLayer app) { return app.ReportedMessages.Select(m => m.Key).ToList(); }

		/// <summary>
		/// Simulates program P of a study with the engine given for at most maxTime s and returns its trace, without the
		/// times; reported gets the messages reported meanwhile.
		/// </summary>
		public static List<string> Simulate(CStudy s, string engine, double maxTime, Action<COlpUtilMessage> reported, out TxRobotSimulationEngineServicesProvider services)
		{
			COlpUtilApplicationLayer.MessageReported += reported;
			try
			{
				services = Program.Simulate(s, "P", engine, maxTime, null);
				return services.TraceLines.Select(l => l.Substring(l.IndexOf('s') + 2)).ToList();
			}
			finally
			{
				COlpUtilApplicationLayer.MessageReported -= reported;
			}
		}

		/// <summary>The index of the first trace line that starts with the text, after a given index.</summary>
		public static int After(List<string> trace, int from, string start)
		{
			int i = trace.FindIndex(Math.Max(from, 0), l => l.StartsWith(start, StringComparison.Ordinal));
			Assert.True(i >= 0, "not in the trace after line " + from + ": " + start + "\n" + string.Join("\n", trace));
			return i;
		}

		public void Dispose()
		{
			try { Directory.Delete(Folder, true); } catch (IOException) { }
		}
	}
}
