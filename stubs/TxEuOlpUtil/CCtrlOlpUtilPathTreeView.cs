// Stand-in for the host's OLP framework (TxEuOlpUtil): the tree view of the paths of a zip file with check boxes, and
// the zip tree viewer (one tab, one tree per zone) of the robot-backup dialog; plain WinForms.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace TxEuOlpUtil
{
	/// <summary>Paths shown as a tree (folders, then files); checking a folder checks what it holds.</summary>
	public class CCtrlOlpUtilPathTreeView : TreeView
	{
		private bool m_bPropagating;

		public CCtrlOlpUtilPathTreeView()
		{
			CheckBoxes = true;
		}

		/// <summary>The files the user checked: their full paths (as given to ShowPaths).</summary>
		public StringCollection UserSelectedFiles
		{
			get
			{
				StringCollection res = new StringCollection();
				CollectChecked(Nodes, res);
				return res;
			}
		}

		/// <summary>Shows the paths (split on '/' and '\'); a file's node carries its full path as Tag.</summary>
		public void ShowPaths(StringCollection paths)
		{
			BeginUpdate();
			Nodes.Clear();
			foreach (string path in paths)
			{
				string[] parts = path.Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
				TreeNodeCollection level = Nodes;
				for (int i = 0; i < parts.Length; i++)
				{
					TreeNode node = null;
					foreach (TreeNode n in level)
					{
						if (n.Tag == null && string.Equals(n.Text, parts[i], StringComparison.OrdinalIgnoreCase)) { node = n; break; }
					}
					if (node == null || i == parts.Length - 1)
					{
						node = level.Add(parts[i]);
						if (i == parts.Length - 1) node.Tag = path;
					}
					level = node.Nodes;
				}
			}
			ExpandAll();
			EndUpdate();
		}

		protected override void OnAfterCheck(TreeViewEventArgs e)
		{
			base.OnAfterCheck(e);
			if (m_bPropagating) return;
			m_bPropagating = true;
			SetChecked(e.Node.Nodes, e.Node.Checked);
			m_bPropagating = false;
		}

		private static void SetChecked(TreeNodeCollection nodes, bool bChecked)
		{
			foreach (TreeNode n in nodes)
			{
				n.Checked = bChecked;
				SetChecked(n.Nodes, bChecked);
			}
		}

		private static void CollectChecked(TreeNodeCollection nodes, StringCollection res)
		{
			foreach (TreeNode n in nodes)
			{
				if (n.Checked && n.Tag is string) res.Add((string)n.Tag);
				CollectChecked(n.Nodes, res);
			}
		}
	}
}

namespace TxEuOlpUtil.Ui.Controls
{
	/// <summary>Fills a zone's tree when the zone is shown.</summary>
	public delegate void OlpUtilZipViewTreeDisplayDelegate(CCtrlOlpUtilPathTreeView tvTreeView);

	/// <summary>
	/// The files of a zip in zones: one tab per zone, each with its tree of paths. A zone's display delegate fills its
	/// tree when the zone is shown.
	/// </summary>
	public class CtrlOlpUtilZipTreeViewer : UserControl
	{
		private readonly TabControl m_tabZones = new TabControl();
		private CCtrlOlpUtilPathTreeView[] m_trees = new CCtrlOlpUtilPathTreeView[0];
		private OlpUtilZipViewTreeDisplayDelegate[] m_displays = new OlpUtilZipViewTreeDisplayDelegate[0];
		private bool m_bSelecting;

		public CtrlOlpUtilZipTreeViewer()
		{
			m_tabZones.Dock = DockStyle.Fill;
			m_tabZones.SelectedIndexChanged += (s, e) => { if (!m_bSelecting) Display(m_tabZones.SelectedIndex); };
			Controls.Add(m_tabZones);
		}

		/// <summary>Creates the zones: their names, the delegates that fill their trees, check boxes on the trees.</summary>
		public void Init(string[] zoneNames, OlpUtilZipViewTreeDisplayDelegate[] displays, bool bCheckBoxes)
		{
			m_tabZones.TabPages.Clear();
			m_trees = new CCtrlOlpUtilPathTreeView[zoneNames.Length];
			m_displays = displays;
			for (int i = 0; i < zoneNames.Length; i++)
			{
				TabPage page = new TabPage(zoneNames[i]);
				m_trees[i] = new CCtrlOlpUtilPathTreeView { Dock = DockStyle.Fill, CheckBoxes = bCheckBoxes, Name = "m_tvZone" + i };
				page.Controls.Add(m_trees[i]);
				m_tabZones.TabPages.Add(page);
			}
		}

		/// <summary>The tree of each zone.</summary>
		public CCtrlOlpUtilPathTreeView[] PathTreeView { get { return m_trees; } }

		/// <summary>The zip changed: empties every zone's tree, shows the zone and has its tree filled.</summary>
		public void ZoneSelected(int zone)
		{
			foreach (CCtrlOlpUtilPathTreeView tree in m_trees) tree.Nodes.Clear();
			if (zone < 0 || zone >= m_trees.Length) return;
			m_bSelecting = true;
			m_tabZones.SelectedIndex = zone;
			m_bSelecting = false;
			Display(zone);
		}

		/// <summary>Shows in the tree the zip's files of the given paths (a path may be a mask with '*').</summary>
		public void BuildTreeView(string zipFile, CCtrlOlpUtilPathTreeView tvTreeView, StringCollection paths)
		{
			BuildTreeView(zipFile, tvTreeView, paths, null);
		}

		/// <summary>Shows in the tree the zip's files that match a mask (all if null) and no excluded mask.</summary>
		public void BuildTreeView(string zipFile, CCtrlOlpUtilPathTreeView tvTreeView, StringCollection masks, StringCollection excludedMasks)
		{
			tvTreeView.ShowPaths(COlpUtilZip.GetFiles(zipFile, masks, excludedMasks));
		}

		private void Display(int zone)
		{
			if (zone < 0 || zone >= m_trees.Length || m_displays == null || zone >= m_displays.Length || m_displays[zone] == null) return;
			m_displays[zone](m_trees[zone]);
		}
	}
}
