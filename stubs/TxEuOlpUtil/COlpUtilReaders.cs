// Stand-in for the host's OLP framework (TxEuOlpUtil): line readers over files and strings. A clean line is a
// line with its surrounding blanks trimmed; blank lines are skipped, comment lines are handed on as they are.
using System;
using System.IO;

namespace TxEuOlpUtil
{
	public class COlpUtilStringReader
	{
		private readonly string[] m_lines;
		private int m_next;

		public COlpUtilStringReader(string text)
		{
			m_lines = (text ?? "").Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
		}

		/// <summary>The next non-blank line, trimmed; null at the end.</summary>
		public string NextCleanLine
		{
			get
			{
				while (m_next < m_lines.Length)
				{
					string s = m_lines[m_next++].Trim();
					if (s.Length > 0) return s;
				}
				return null;
			}
		}

		/// <summary>The next line as it stands; null at the end.</summary>
		public string NextLine { get { return m_next < m_lines.Length ? m_lines[m_next++] : null; } }
	}

	public class COlpUtilFileReader
	{
		private COlpUtilStringReader m_reader;
		private readonly COlpUtilApplicationLayer m_app;

		public COlpUtilFileReader(COlpUtilApplicationLayer app) { m_app = app; }

		public string FileName { get; private set; }

		public bool OpenFile(string path)
		{
			if (path == null || !File.Exists(path)) return false;
			try { FullContents = File.ReadAllText(path); m_reader = new COlpUtilStringReader(FullContents); }
			catch (IOException) { return false; }
			catch (UnauthorizedAccessException) { return false; }
			FileName = path;
			return true;
		}

		public string NextCleanLine { get { return m_reader == null ? null : m_reader.NextCleanLine; } }
		/// <summary>The whole text of the file.</summary>
		public string FullContents { get; private set; }
		public string NextLine { get { return m_reader == null ? null : m_reader.NextLine; } }
		public void Close() { m_reader = null; }
	}
}
