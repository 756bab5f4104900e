// Stand-in for the host's OLP framework (TxEuOlpUtil): the dialogs of the robot's program templates, plain WinForms.
// The editor lists the templates of the robot's folder (where the download looks for them first), adds and deletes
// them; the selector stores, as a parameter of the robot, the template the next download of each kind uses. Hosts and
// tests drive them through DialogShown, their public controls and methods, and CUiOlpUtilOpenFileDialog.UserChoice.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace TxEuOlpUtil
{
	/// <summary>Lists the robot's templates that match the regex; Add copies a file into the robot's folder, Delete deletes one.</summary>
	public class CUiOlpUtilProgramTemplatesEditor : CUiOlpUtilTxForm
	{
		/// <summary>Raised when the dialog is shown, for a host that scripts its user.</summary>
		public static event Action<CUiOlpUtilProgramTemplatesEditor> DialogShown;

		private readonly COlpUtilApplicationLayer m_app;
		private readonly Regex m_regexTemplates;
		private readonly string m_sFilter;
		private readonly ListBox m_lbxTemplates = new ListBox();
		private readonly Button m_btnAdd = new Button();
		private readonly Button m_btnDelete = new Button();
		private readonly Button m_btnClose = new Button();

		public CUiOlpUtilProgramTemplatesEditor(COlpUtilApplicationLayer app, Regex regexTemplates, string sFilter)
		{
			m_app = app;
			m_regexTemplates = regexTemplates;
			m_sFilter = sFilter;
			Text = "Program Templates";
			ClientSize = new Size(360, 250);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			m_lbxTemplates.Name = "m_lbxTemplates";
			m_lbxTemplates.SetBounds(10, 10, 240, 230);
			m_lbxTemplates.SelectedIndexChanged += (s, e) => UpdateUi();
			m_btnAdd.Name = "m_btnAdd";
			m_btnAdd.Text = "Add...";
			m_btnAdd.SetBounds(260, 10, 90, 26);
			m_btnAdd.Click += (s, e) => AddTemplate();
			m_btnDelete.Name = "m_btnDelete";
			m_btnDelete.Text = "Delete";
			m_btnDelete.SetBounds(260, 42, 90, 26);
			m_btnDelete.Click += (s, e) => DeleteTemplate();
			m_btnClose.Name = "m_btnClose";
			m_btnClose.Text = "Close";
			m_btnClose.SetBounds(260, 214, 90, 26);
			m_btnClose.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { m_lbxTemplates, m_btnAdd, m_btnDelete, m_btnClose });
			CancelButton = m_btnClose;
			Shown += (s, e) => { if (DialogShown != null) DialogShown(this); };
			RefreshTemplates();
		}

		/// <summary>The templates listed (file names in the robot's folder).</summary>
		public ListBox TemplatesList { get { return m_lbxTemplates; } }

		/// <summary>The Add button: the user picks a file, which is copied into the robot's folder.</summary>
		public void AddTemplate()
		{
			string folder = m_app.RobotPathName;
			if (folder == null) return;
			CUiOlpUtilOpenFileDialog dialog = new CUiOlpUtilOpenFileDialog(m_app);
			dialog.CheckFileExists = true;
			dialog.Multiselect = false;
			dialog.Filter = m_sFilter;
			dialog.RestoreDirectory = true;
			if (dialog.ShowDialog() != DialogResult.OK || !File.Exists(dialog.FileName)) return;
			string target = Path.Combine(folder, Path.GetFileName(dialog.FileName));
			try
			{
				if (!string.Equals(Path.GetFullPath(dialog.FileName), Path.GetFullPath(target), StringComparison.OrdinalIgnoreCase))
				{
					m_app.RobotSystem.CopyFile(dialog.FileName, target, true);
				}
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				m_app.ReportError("FILES_COPY_FAILED", e.Message);
			}
			RefreshTemplates();
			m_lbxTemplates.SelectedItem = Path.GetFileName(target);
		}

		/// <summary>The Delete button: deletes the selected template from the robot's folder.</summary>
		public void DeleteTemplate()
		{
			string name = m_lbxTemplates.SelectedItem as string;
			if (name == null || m_app.RobotPathName == null) return;
			try
			{
				m_app.RobotSystem.DeleteFile(Path.Combine(m_app.RobotPathName, name));
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				m_app.ReportError("FILES_COPY_FAILED", e.Message);
			}
			RefreshTemplates();
		}

		private void RefreshTemplates()
		{
			m_lbxTemplates.Items.Clear();
			string folder = m_app.RobotPathName;
			if (folder != null && Directory.Exists(folder))
			{
				List<string> names = new List<string>();
				foreach (string file in Directory.GetFiles(folder))
				{
					if (m_regexTemplates == null || m_regexTemplates.IsMatch(Path.GetFileName(file))) names.Add(Path.GetFileName(file));
				}
				names.Sort(StringComparer.OrdinalIgnoreCase);
				m_lbxTemplates.Items.AddRange(names.ToArray());
			}
			UpdateUi();
		}

		private void UpdateUi()
		{
			m_btnAdd.Enabled = m_app.RobotPathName != null;
			m_btnDelete.Enabled = m_lbxTemplates.SelectedItem != null;
		}
	}

	/// <summary>
	/// One combo per kind of template listing the robot's templates that match its filter; OK stores each choice as the
	/// robot parameter named by its info (no parameter: the default template).
	/// </summary>
	public class CUiOlpUtilProgramTemplatesSelector : CUiOlpUtilTxForm
	{
		/// <summary>A kind of template: its name (the robot parameter of the choice) and the regex of its files.</summary>
		public struct tOlpUtilTemplateInfo
		{
			public string Name;
			public Regex RegexFilter;
			public static tOlpUtilTemplateInfo[] InitNewArray(int n) { return new tOlpUtilTemplateInfo[n]; }
		}

		/// <summary>The combos' first item: no selection, the download uses the default template.</summary>
		public const string C_STR_DEFAULT_TEMPLATE = "<default>";

		/// <summary>Raised when the dialog is shown, for a host that scripts its user.</summary>
		public static event Action<CUiOlpUtilProgramTemplatesSelector> DialogShown;

		private readonly COlpUtilApplicationLayer m_app;
		private readonly tOlpUtilTemplateInfo[] m_infos;
		private readonly ComboBox[] m_cbxTemplates;
		private readonly Button m_btnOk = new Button();
		private readonly Button m_btnCancel = new Button();

		public CUiOlpUtilProgramTemplatesSelector(COlpUtilApplicationLayer app, tOlpUtilTemplateInfo[] infos)
		{
			m_app = app;
			m_infos = infos;
			m_cbxTemplates = new ComboBox[infos.Length];
			Text = "Program Template Selection";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			int y = 10;
			for (int i = 0; i < infos.Length; i++)
			{
				Label label = new Label { Text = infos[i].Name, AutoSize = false };
				label.SetBounds(10, y + 3, 150, 20);
				m_cbxTemplates[i] = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Name = "m_cbxTemplate" + i };
				m_cbxTemplates[i].SetBounds(165, y, 200, 22);
				m_cbxTemplates[i].Items.Add(C_STR_DEFAULT_TEMPLATE);
				m_cbxTemplates[i].Items.AddRange(Templates(infos[i].RegexFilter).ToArray());
				string selected = app.RobotSystem == null ? null : app.RobotSystem.GetStringParameter(infos[i].Name);
				int index = selected == null ? -1 : m_cbxTemplates[i].FindStringExact(selected);
				m_cbxTemplates[i].SelectedIndex = index < 0 ? 0 : index;
				Controls.Add(label);
				Controls.Add(m_cbxTemplates[i]);
				y += 30;
			}
			m_btnOk.Name = "m_btnOk";
			m_btnOk.Text = "OK";
			m_btnOk.SetBounds(180, y + 10, 85, 26);
			m_btnOk.Click += (s, e) => Confirm();
			m_btnCancel.Name = "m_btnCancel";
			m_btnCancel.Text = "Cancel";
			m_btnCancel.SetBounds(280, y + 10, 85, 26);
			m_btnCancel.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { m_btnOk, m_btnCancel });
			AcceptButton = m_btnOk;
			CancelButton = m_btnCancel;
			ClientSize = new Size(375, y + 46);
			Shown += (s, e) => { if (DialogShown != null) DialogShown(this); };
		}

		/// <summary>The combo of each template info, in their order.</summary>
		public ComboBox[] TemplateCombos { get { return m_cbxTemplates; } }

		/// <summary>The OK button: stores each choice on the robot (the default: no parameter) and closes.</summary>
		public void Confirm()
		{
			if (m_app.RobotSystem != null)
			{
				for (int i = 0; i < m_infos.Length; i++)
				{
					string choice = m_cbxTemplates[i].SelectedItem as string;
					m_app.RobotSystem.SetStringParameter(m_infos[i].Name, choice == null || choice == C_STR_DEFAULT_TEMPLATE ? null : choice);
				}
			}
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>The names of the templates matching the filter: the robot's folder's, then the package's.</summary>
		private List<string> Templates(Regex filter)
		{
			List<string> names = new List<string>();
			foreach (string folder in COlpUtilProgramFileWriter.TemplateFolders(m_app))
			{
				if (!Directory.Exists(folder)) continue;
				List<string> inFolder = new List<string>();
				foreach (string file in Directory.GetFiles(folder))
				{
					string name = Path.GetFileName(file);
					if ((filter == null || filter.IsMatch(name)) && !names.Exists(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase))) inFolder.Add(name);
				}
				inFolder.Sort(StringComparer.OrdinalIgnoreCase);
				names.AddRange(inFolder);
			}
			return names;
		}
	}
}
