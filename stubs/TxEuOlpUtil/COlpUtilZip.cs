// Stand-in for the host's OLP framework (TxEuOlpUtil): reading zip files (robot backups). Entry paths are compared
// without regard to case and to the slash's direction; a mask's '*' matches any characters, '/' included.
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;

namespace TxEuOlpUtil
{
	public static class COlpUtilZip
	{
		/// <summary>The folder the entries are extracted to (one per process).</summary>
		private static readonly string s_extractionFolder = Path.Combine(Path.GetTempPath(), "OlpUtilZip" + Process.GetCurrentProcess().Id);

		/// <summary>The text of an entry of the zip; null if the zip or the entry can't be read.</summary>
		public static string GetFileContentFromZip(string zipFile, string entryPath)
		{
			try
			{
				using (ZipArchive zip = ZipFile.OpenRead(zipFile))
				{
					ZipArchiveEntry entry = FindEntry(zip, entryPath);
					if (entry == null) return null;
					using (StreamReader reader = new StreamReader(entry.Open(), true))
					{
						return reader.ReadToEnd();
					}
				}
			}
			catch (Exception e) when (e is IOException || e is InvalidDataException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
			{
				return null;
			}
		}

		/// <summary>
		/// The paths of the zip's files that match one of the masks (all files if null) and none of the excluded masks
		/// (none if null); empty if the zip can't be read.
		/// </summary>
		public static StringCollection GetFiles(string zipFile, StringCollection masks, StringCollection excludedMasks)
		{
			StringCollection res = new StringCollection();
			try
			{
				using (ZipArchive zip = ZipFile.OpenRead(zipFile))
				{
					foreach (ZipArchiveEntry entry in zip.Entries)
					{
						if (entry.FullName.EndsWith("/") || entry.FullName.EndsWith("\\")) continue;
						if (masks != null && !MatchesAny(entry.FullName, masks)) continue;
						if (excludedMasks != null && MatchesAny(entry.FullName, excludedMasks)) continue;
						res.Add(entry.FullName);
					}
				}
			}
			catch (Exception e) when (e is IOException || e is InvalidDataException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
			{
			}
			return res;
		}

		/// <summary>Extracts an entry of the zip to a temporary file and returns its path; null if it can't be extracted.</summary>
		public static string GetFileFromZip(string zipFile, string entryPath)
		{
			try
			{
				using (ZipArchive zip = ZipFile.OpenRead(zipFile))
				{
					ZipArchiveEntry entry = FindEntry(zip, entryPath);
					if (entry == null) return null;
					string target = Path.Combine(s_extractionFolder, Guid.NewGuid().ToString("N"), entry.Name);
					Directory.CreateDirectory(Path.GetDirectoryName(target));
					entry.ExtractToFile(target, true);
					return target;
				}
			}
			catch (Exception e) when (e is IOException || e is InvalidDataException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
			{
				return null;
			}
		}

		/// <summary>Deletes the files extracted so far.</summary>
		internal static void DeleteExtractedFiles()
		{
			try
			{
				if (Directory.Exists(s_extractionFolder)) Directory.Delete(s_extractionFolder, true);
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
			}
		}

		private static ZipArchiveEntry FindEntry(ZipArchive zip, string entryPath)
		{
			if (entryPath == null) return null;
			string wanted = Normalize(entryPath);
			foreach (ZipArchiveEntry entry in zip.Entries)
			{
				if (string.Equals(Normalize(entry.FullName), wanted, StringComparison.OrdinalIgnoreCase)) return entry;
			}
			return null;
		}

		private static bool MatchesAny(string path, StringCollection masks)
		{
			string p = Normalize(path);
			foreach (string mask in masks)
			{
				if (mask == null) continue;
				string pattern = "^" + Regex.Escape(Normalize(mask)).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
				if (Regex.IsMatch(p, pattern, RegexOptions.IgnoreCase)) return true;
			}
			return false;
		}

		private static string Normalize(string path) { return path.Replace('\\', '/').TrimStart('/'); }
	}
}
