// Stand-in for the host's OLP framework (TxEuOlpUtil): a window listing messages (an import log ...), plain WinForms.
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;

namespace TxEuOlpUtil
{
	public class CUiOlpUtilMessageViewer : CUiOlpUtilTxForm
	{
		private readonly Label m_lblTitle = new Label();
		private readonly Label m_lblDescription = new Label();
		private readonly ListBox m_lbxMessages = new ListBox();
		private readonly Button m_btnClose = new Button();

		/// <summary>Lists the messages under the title (and the description, if not null).</summary>
		public CUiOlpUtilMessageViewer(COlpUtilApplicationLayer app, string sTitle, StringCollection messages, string sDescription)
		{
			Text = sTitle;
			ClientSize = new Size(520, 300);
			m_lblTitle.Text = sTitle;
			m_lblTitle.Font = new Font(Font, FontStyle.Bold);
			m_lblTitle.SetBounds(10, 8, 500, 20);
			int y = 32;
			if (!string.IsNullOrEmpty(sDescription))
			{
				m_lblDescription.Text = sDescription;
				m_lblDescription.SetBounds(10, y, 500, 20);
				Controls.Add(m_lblDescription);
				y += 24;
			}
			m_lbxMessages.Name = "m_lbxMessages";
			m_lbxMessages.HorizontalScrollbar = true;
			m_lbxMessages.SetBounds(10, y, 500, 256 - y);
			m_lbxMessages.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			if (messages != null)
			{
				foreach (string message in messages) m_lbxMessages.Items.Add(message);
			}
			m_btnClose.Name = "m_btnClose";
			m_btnClose.Text = "Close";
			m_btnClose.SetBounds(425, 266, 85, 26);
			m_btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			m_btnClose.Click += (s, e) => Close();
			Controls.AddRange(new Control[] { m_lblTitle, m_lbxMessages, m_btnClose });
			CancelButton = m_btnClose;
		}

		/// <summary>The messages listed.</summary>
		public ListBox MessagesList { get { return m_lbxMessages; } }
	}
}
