// Stand-in for the host's OLP framework (TxEuOlpUtil): the dialog that turns a user's existing program into a
// download template. The user picks the program file; its procedures are linked to the operations of the same
// name; on OK each linked procedure's body and the program's data blocks become tags, and the template is written
// to a temporary file of the same extension. Hosts and tests drive it as a user would, through DialogShown.
// Also the host's open- and save-file dialogs, which a host scripts through their UserChoice hooks.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace TxEuOlpUtil
{
	/// <summary>The host's open-file dialog. A host that scripts its user answers through UserChoice.</summary>
	public class CUiOlpUtilOpenFileDialog
	{
		/// <summary>When set, answers in place of the user: the file picked, or null for Cancel.</summary>
		public static Func<CUiOlpUtilOpenFileDialog, string> UserChoice;

		public CUiOlpUtilOpenFileDialog(COlpUtilApplicationLayer app) { }
		public bool CheckFileExists { get; set; }
		public bool Multiselect { get; set; }
		public string Filter { get; set; }
		public bool RestoreDirectory { get; set; }
		public string InitialDirectory { get; set; }
		public string FileName { get; set; }

		public DialogResult ShowDialog()
		{
			if (UserChoice != null)
			{
				FileName = UserChoice(this);
				return FileName == null ? DialogResult.Cancel : DialogResult.OK;
			}
			using (OpenFileDialog dlg = new OpenFileDialog { CheckFileExists = CheckFileExists, Multiselect = Multiselect, Filter = Filter, RestoreDirectory = RestoreDirectory, InitialDirectory = InitialDirectory })
			{
				DialogResult res = dlg.ShowDialog();
				FileName = dlg.FileName;
				return res;
			}
		}
	}

	/// <summary>The host's save-file dialog. A host that scripts its user answers through UserChoice.</summary>
	public class CUiOlpUtilSaveFileDialog
	{
		/// <summary>When set, answers in place of the user: the file to save to, or null for Cancel.</summary>
		public static Func<CUiOlpUtilSaveFileDialog, string> UserChoice;

		public CUiOlpUtilSaveFileDialog(COlpUtilApplicationLayer app) { Reset(); }
		public string Title { get; set; }
		public string Filter { get; set; }
		public string InitialDirectory { get; set; }
		public string FileName { get; set; }

		/// <summary>Clears the title, filter, folder and file name.</summary>
		public void Reset()
		{
			Title = "";
			Filter = "";
			InitialDirectory = "";
			FileName = "";
		}

		public DialogResult ShowDialog()
		{
			if (UserChoice != null)
			{
				FileName = UserChoice(this);
				return FileName == null ? DialogResult.Cancel : DialogResult.OK;
			}
			using (SaveFileDialog dlg = new SaveFileDialog { Title = Title, Filter = Filter, InitialDirectory = InitialDirectory, FileName = FileName })
			{
				DialogResult res = dlg.ShowDialog();
				FileName = dlg.FileName;
				return res;
			}
		}
	}
}

namespace TxEuOlpUtil.Download
{
	/// <summary>What the merge hands to the download: the template file and the operations linked to its procedures.</summary>
	public class COlpUtilSubstitutionInfo
	{
		public string TemplateFile { get; set; }
		public List<COlpUtilRoboticOperation> RoboticOpLinked { get; } = new List<COlpUtilRoboticOperation>();
	}

	public class UiOlpUtilProgramTemplateMerger : Form
	{
		/// <summary>Raised when the dialog is shown, for a host that scripts its user.</summary>
		public static event Action<UiOlpUtilProgramTemplateMerger> DialogShown;

		protected COlpUtilDownload m_app;
		protected Regex m_regxStartBloc;
		protected Regex m_regxEndBloc;
		protected string m_sMainTemplateFileExtension;
		protected string m_sMainFileExtension;
		protected COlpUtilSubstitutionInfo m_oSubstitutionInfo;
		protected TextBox m_tbxTemplateFile = new TextBox();
		protected ComboBox m_cbxTemplateFiles = new ComboBox();
		private readonly ListBox m_lbxLinks = new ListBox();
		private readonly Button m_btnBrowse = new Button();
		private readonly Button m_btnOk = new Button();
		private readonly Button m_btnCancel = new Button();

		/// <summary>Shows the dialog; when it closes, SubstitutionInfo holds the template (null TemplateFile: cancelled).</summary>
		public UiOlpUtilProgramTemplateMerger(COlpUtilDownload app, Regex regxStartBloc, Regex regxEndBloc,
			string sMainTemplateFileExtension, string sMainFileExtension,
			string[] sAuxiliaryTemplateFileExtension, string[] sAuxiliaryFileExtension)
		{
			m_app = app;
			m_regxStartBloc = regxStartBloc;
			m_regxEndBloc = regxEndBloc;
			m_sMainTemplateFileExtension = sMainTemplateFileExtension;
			m_sMainFileExtension = sMainFileExtension;
			LayOut();
			Init();
			Shown += (s, e) => { if (DialogShown != null) DialogShown(this); };
			if (ShowDialog() != DialogResult.OK && m_oSubstitutionInfo != null) m_oSubstitutionInfo.TemplateFile = null;
		}

		private void LayOut()
		{
			Text = "Merge into a program";
			ClientSize = new Size(460, 260);
			m_tbxTemplateFile.SetBounds(10, 12, 340, 22);
			m_tbxTemplateFile.ReadOnly = true;
			m_cbxTemplateFiles.SetBounds(10, 12, 340, 22);
			m_btnBrowse.Text = "Browse...";
			m_btnBrowse.SetBounds(360, 10, 90, 26);
			m_btnBrowse.Click += (s, e) => Browse();
			m_lbxLinks.SetBounds(10, 45, 440, 170);
			m_btnOk.Text = "OK";
			m_btnOk.SetBounds(270, 225, 85, 26);
			m_btnOk.Click += (s, e) => Confirm();
			m_btnCancel.Text = "Cancel";
			m_btnCancel.SetBounds(365, 225, 85, 26);
			m_btnCancel.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { m_tbxTemplateFile, m_cbxTemplateFiles, m_btnBrowse, m_lbxLinks, m_btnOk, m_btnCancel });
			AcceptButton = m_btnOk;
			CancelButton = m_btnCancel;
		}

		public COlpUtilSubstitutionInfo SubstitutionInfo { get { return m_oSubstitutionInfo; } }

		#region The package's part
		protected virtual string TemplatePath { get { return m_tbxTemplateFile.Text; } }
		protected virtual Regex BodyRegex { get { return null; } }
		protected virtual void AddBodyReplacementTags(string sCase, string sPath, ref string sContents) { }
		protected virtual void AddDataReplacementTags(ref string sContents) { }
		protected virtual void SetSelectedFileName() { }
		protected virtual void Init() { }
		#endregion

		/// <summary>The Browse button: the user picks the program; its procedures are linked to the operations.</summary>
		public void Browse()
		{
			SetSelectedFileName();
			m_lbxLinks.Items.Clear();
			foreach (KeyValuePair<string, COlpUtilRoboticOperation> link in Links())
				m_lbxLinks.Items.Add(link.Key + "  <==>  " + link.Value.Name);
		}

		/// <summary>The OK button: builds the template of the picked program.</summary>
		public void Confirm()
		{
			string path = TemplatePath;
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				m_app.ReportError("CANNOT_OPEN_FILE_FOR_READING", path);
				return;
			}
			string sContents = File.ReadAllText(path);
			m_oSubstitutionInfo.RoboticOpLinked.Clear();
			foreach (KeyValuePair<string, COlpUtilRoboticOperation> link in Links())
			{
				AddBodyReplacementTags(link.Key, COlpUtilProgramTemplate.OperationPath(link.Value), ref sContents);
				m_oSubstitutionInfo.RoboticOpLinked.Add(link.Value);
			}
			AddDataReplacementTags(ref sContents);
			string tmp = Path.Combine(Path.GetTempPath(), "Tun" + Guid.NewGuid().ToString("N").Substring(0, 8) + Path.GetExtension(path));
			File.WriteAllText(tmp, sContents);
			m_oSubstitutionInfo.TemplateFile = tmp;
			DialogResult = DialogResult.OK;
		}

		/// <summary>The procedures of the picked program with the operation of the same name.</summary>
		private List<KeyValuePair<string, COlpUtilRoboticOperation>> Links()
		{
			List<KeyValuePair<string, COlpUtilRoboticOperation>> res = new List<KeyValuePair<string, COlpUtilRoboticOperation>>();
			string path = TemplatePath;
			if (string.IsNullOrEmpty(path) || !File.Exists(path)) return res;
			string sContents = File.ReadAllText(path);
			foreach (Match m in m_regxStartBloc.Matches(sContents))
			{
				COlpUtilRoboticOperation op = m_app.RoboticOperationsInCurrentDownloadedProgram.Find(o => string.Equals(o.Name, m.Groups[1].Value, StringComparison.OrdinalIgnoreCase));
				if (op != null) res.Add(new KeyValuePair<string, COlpUtilRoboticOperation>(m.Groups[1].Value, op));
			}
			return res;
		}
	}
}
