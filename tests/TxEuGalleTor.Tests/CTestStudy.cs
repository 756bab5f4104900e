using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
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

		public static List<string> Keys(COlpUtilApplicationLayer app) { return app.ReportedMessages.Select(m => m.Key).ToList(); }

		public void Dispose()
		{
			try { Directory.Delete(Folder, true); } catch (IOException) { }
		}
	}
}
