/*
 * Builds a two-level tree view from the rows of _table1, keeps a tab-separated thought list in
 * _table2 with a save prompt for unsaved changes, and sorts, filters or reloads _table1's default
 * view. The methods share state through var_levelstree (the column names used as tree levels),
 * var_tosave (the unsaved-changes flag) and var_thoughtfile (the current thought file path). Every
 * method returns a string, usually "", and passes any exception to ShowError instead of throwing.
 */
using System;
using System.Drawing;

using System.Windows.Forms;
using Hardware;
using NotifyIconNS;
using Dbasic.EnhancedControls;
using Microsoft.WindowsCE.Forms;

namespace Dbasic
{
	public partial class b4p
	{
		/// <summary>
		/// Sets level 0 to var_bytext and level 1 to the "Desc" column, then adds each row under a
		/// top node for its level-0 value and a child for its level-1 value. For example, rows
		/// (A,x), (A,y), (B,x) give A{x,y} and B{x}.
		/// </summary>
		private string _composetree(string var_bytext)
		{
			string var_i;
			string var_j;
			string var_isnew;
			
			try{
				// The tree stays hidden while it is rebuilt and is shown again once it is
				// collapsed.
				_tree.Visible = false;
				_tree.RemoveAllNodes();
				((string[])var_levelstree)[0] = var_bytext;
				((string[])var_levelstree)[1] = "Desc";
				_labeltreeview.Text = "Sort by: " + (((string[])var_levelstree)[ 0] ?? "") + "; " + (((string[])var_levelstree)[ 1] ?? "");
				_labeltreeview.Font = new Font(_labeltreeview.Font.Name, 8f, _labeltreeview.Font.Style);
				// Sorting by both columns orders the nodes, but matching below does not depend on
				// it because every existing node is scanned.
				_table1.dataTable.DefaultView.Sort = (((string[])var_levelstree)[0] ?? "") + " ASC, " + (((string[])var_levelstree)[1] ?? "") + " ASC";
				if (_table1.dataTable.DefaultView.Count != 0)
				{
					var_i = "0";
					for (double _i= 0; _i <=  _table1.dataTable.DefaultView.Count-1; _i += 1)
					{
						var_isnew = "true";
						var_j = "0";
						for (double _j= 0; _j <=  _tree.Count-1; _j += 1)
						{
							// On a match _node1 stays on the matching node, which becomes the
							// parent for the level-1 search below; otherwise it is replaced by the
							// new node.
							_node1.Value = _tree.GetNode((int)(var_j==""?0:System.Double.Parse(var_j, cul)));
							if ((_node1.Text == (string)_table1.GetCell(((string[])var_levelstree)[0] ?? "",(int)(var_i==""?0:System.Double.Parse(var_i, cul)), true)))
							{
								var_isnew = "false";
								break;
							}
							// The counters are kept as culture-formatted strings, while the double
							// loop variables decide how many passes run.
							var_j = ((System.Double.Parse(var_j, cul)) + (1)).ToString(cul);
						}
						if (var_isnew.ToLower(cul) == "true")
						{
							_node1.Value = _tree.AddNewNode((string)_table1.GetCell(((string[])var_levelstree)[0] ?? "",(int)(var_i==""?0:System.Double.Parse(var_i, cul)), true));
						}
						var_isnew = "true";
						var_j = "0";
						// Only the children of the current _node1 are searched, so the same
						// level-1 value can appear under different parents.
						for (double _j= 0; _j <=  _node1.Count-1; _j += 1)
						{
							_node2.Value = _node1.GetNode((int)(var_j==""?0:System.Double.Parse(var_j, cul)));
							if ((_node2.Text == (string)_table1.GetCell(((string[])var_levelstree)[1] ?? "",(int)(var_i==""?0:System.Double.Parse(var_i, cul)), true)))
							{
								var_isnew = "false";
								break;
							}
							var_j = ((System.Double.Parse(var_j, cul)) + (1)).ToString(cul);
						}
						if (var_isnew.ToLower(cul) == "true")
						{
							_node2.Value = _node1.AddNewNode((string)_table1.GetCell(((string[])var_levelstree)[1] ?? "",(int)(var_i==""?0:System.Double.Parse(var_i, cul)), true));
						}
						var_i = ((System.Double.Parse(var_i, cul)) + (1)).ToString(cul);
					}
				}
				// Collapsing leaves only the level-0 nodes visible.
				_tree.CollapseAll();
				_tree.Refresh();
				_tree.Visible = true;
				_formtree.Refresh();
				return "";
			}
			catch(Exception exc)
			{ShowError(exc, "_composetree");
				return "";
			}
		}
		
		private string _quitthought()
		{
			string var_resp;
			
			try{
				if ((var_tosave.ToLower(cul) == "true"))
				{
					// The MessageBox result is stored as its integer value; 6 is DialogResult.Yes.
					var_resp = ((int)MessageBox.Show("Your thought list has changed. Do you want to save it?", "Save?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)).ToString(cul);
					if ((CompareEqual(var_resp, "6")))
					{
						_menusaveth_click();
					}
				}
				// The flag is cleared even when the user answers No, so those changes are not
				// offered for saving again.
				var_tosave = "false";
				return "";
			}
			catch(Exception exc)
			{ShowError(exc, "_quitthought");
				return "";
			}
		}
		
		private string _thoughts_close()
		{
			
			try{
				_quitthought();
				_adjustscreen();
				return "";
			}
			catch(Exception exc)
			{ShowError(exc, "_thoughts_close");
				return "";
			}
		}
		
		private string _checkloaddefault_click()
		{
			
			try{
				var_fieldsfilename = "Fields.ini";
				_clear_click();
				_table1.LoadCSV(var_fieldsfilename, ';',true, true);
				_panel1.Visible = false;
				_preview.Text = "";
				_table1.Visible = true;
				_csv_click();
				return "";
			}
			catch(Exception exc)
			{ShowError(exc, "_checkloaddefault_click");
				return "";
			}
		}
		
		private string _menutreefull_click()
		{
			
			try{
				_tree.RemoveAllNodes();
				_menuact2tree_click();
				return "";
			}
			catch(Exception exc)
			{ShowError(exc, "_menutreefull_click");
				return "";
			}
		}
		
		private string _tbxthought_gotfocus()
		{
			
			try{
				inputPanel.Enabled = true;
				return "";
			}
			catch(Exception exc)
			{ShowError(exc, "_tbxthought_gotfocus");
				return "";
			}
		}
		
		/// <summary>
		/// With no file name yet, the user is told and the save is handed to _menusaveasth_click.
		/// In that case this method leaves var_tosave unchanged.
		/// </summary>
		private string _menusaveth_click()
		{
			
			try{
				if ((CompareEqual(var_thoughtfile, "")==false))
				{
					_table2.SaveCSV(var_thoughtfile, '\t',false);
					var_tosave = "false";
				}
				else
				{
					MessageBox.Show("Please select a file name to save your thoughts file", "Save", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
					_menusaveasth_click();
				}
				return "";
			}
			catch(Exception exc)
			{ShowError(exc, "_menusaveth_click");
				return "";
			}
		}
		
		private string _buttonsort_click()
		{
			string var_sortfields;
			
			try{
				// Builds a sort string such as "Name ASC". If either combo box has no selection,
				// SelectedIndex is -1, the lookup throws, and ShowError reports it.
				var_sortfields = _cmbxsort.Items[_cmbxsort.SelectedIndex].ToString() + " " + _cmbxsortorder.Items[_cmbxsortorder.SelectedIndex].ToString();
				_table1.dataTable.DefaultView.Sort = var_sortfields;
				_preview.Text = "";
				_panelsort.Visible = false;
				return "";
			}
			catch(Exception exc)
			{ShowError(exc, "_buttonsort_click");
				return "";
			}
		}
		
		private string _clearfilter_click()
		{
			
			try{
				// The filter is only reset when the table has columns.
				if (_table1.dataTable.Columns.Count > 0)
				{
					_table1.dataTable.DefaultView.RowFilter = "";
					_table1.Refresh();
				}
				return "";
			}
			catch(Exception exc)
			{ShowError(exc, "_clearfilter_click");
				return "";
			}
		}
		
		/// <summary>
		/// Puts var_leveltext into the first empty (null or "") slot among indexes 0 to 3. It
		/// returns "1" if a slot was filled, "0" if all four were taken, and "" on error. For
		/// example, ["Topic","","",""] with "Desc" fills slot 1 and returns "1".
		/// </summary>
		private string _setlevel(string var_leveltext)
		{
			string var_i;
			string var_isused;
			string var_levelname;
			
			try{
				var_isused = "0";
				var_i = "0";
				for (double _i= 0; _i <= 3; _i += 1)
				{
					var_levelname = ((string[])var_levelstree)[(int)(var_i==""?0:System.Double.Parse(var_i, cul))];
					if ((CompareEqual(var_levelname ?? "", "") && CompareEqual(var_isused, "0")))
					{
						((string[])var_levelstree)[(int)(var_i==""?0:System.Double.Parse(var_i, cul))] = var_leveltext;
						var_isused = "1";
					}
					var_i = ((System.Double.Parse(var_i, cul)) + (1)).ToString(cul);
				}
				return var_isused;
			}
			catch(Exception exc)
			{ShowError(exc, "_setlevel");
				return "";
			}
		}
		
		private string _menuloadth_click()
		{
			
			try{
				_quitthought();
				_table2.dataTable.Clear();
				// AcceptChanges commits the cleared table, so the removed rows are not left as
				// pending deletions. If the dialog is cancelled, the table stays empty and
				// var_thoughtfile keeps its old value.
				_table2.dataTable.AcceptChanges();
				_opendialog1.Filter = "TXT Files|*.txt";
				if (_opendialog1.ShowDialog() != DialogResult.Cancel)
				{
					var_thoughtfile = _opendialog1.FileName;
					_table2.LoadCSV(var_thoughtfile, '\t',false, false);
				}
				return "";
			}
			catch(Exception exc)
			{ShowError(exc, "_menuloadth_click");
				return "";
			}
		}
	}
}
