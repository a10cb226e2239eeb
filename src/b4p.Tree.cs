/*
 * Event handlers and helpers for a device program that keeps actions in _table1 and thoughts in
 * _table2. The handlers build a grouped tree of actions, switch the tree grouping, export actions
 * to XML, delete an action, edit a thought, fill the topic list, and confirm closing. They share
 * var_levelstree, which holds up to four column names for tree levels, and var_actualrow, a row
 * index kept as a string and parsed back with cul. They also share var_tosavena and var_updateth,
 * flags stored as the strings "true" and "false". Every handler catches its exceptions, passes
 * them to ShowError with its own name, and returns "".
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.WindowsCE.Forms;
using System.Collections;
using System.IO;
using Dbasic;
using Dbasic.EnhancedControls;

namespace Dbasic
{
	public partial class b4p
	{
		/// <summary>
		/// Builds the tree of actions, one level for each non-empty entry of var_levelstree, so
		/// each node path is a row's column values in level order. It first clears the four level
		/// names and enables each grouping menu only when its column exists. The level names are
		/// then read after _setlevel("Desc") has run.
		/// </summary>
		private string _menuact2tree_click()
		{
			string var_labeltotal="";
			string var_isnew="";
			string var_checklevelresult="";
			int var_i=0;
			int var_j=0;
			int var_k=0;
			int var_l=0;
			
			try
			{
				((string[])var_levelstree)[0] = "";
				((string[])var_levelstree)[1] = "";
				((string[])var_levelstree)[2] = "";
				((string[])var_levelstree)[3] = "";
				var_checklevelresult = "0";
				// _checklevel returns "1" only when the column exists and _setlevel reports
				// success, so a missing column or an exception leaves the menu disabled.
				var_checklevelresult = _checklevel("Context");
				if(CompareEqual(var_checklevelresult, "1") == true)
				{
					_menutreebycontext.Enabled = true;
					var_checklevelresult = "0";
				}
				else
				{					_menutreebycontext.Enabled = false;
					var_checklevelresult = "0";
				}
				var_checklevelresult = _checklevel("Topic");
				if(CompareEqual(var_checklevelresult, "1") == true)
				{
					_menutreebytopic.Enabled = true;
					var_checklevelresult = "0";
				}
				else
				{					_menutreebytopic.Enabled = false;
					var_checklevelresult = "0";
				}
				var_checklevelresult = _checklevel("Project");
				if(CompareEqual(var_checklevelresult, "1") == true)
				{
					_menutreebyproject.Enabled = true;
					var_checklevelresult = "0";
				}
				else
				{					_menutreebyproject.Enabled = false;
					var_checklevelresult = "0";
				}
				_setlevel("Desc");
				// Level 0 always appears in the label. Levels 1 to 3 are appended with "; " only
				// when non-empty, giving for example "Sort by: Context; Desc".
				var_labeltotal = "Sort by: " + ((string[])var_levelstree)[0];
				if((((string[])var_levelstree)[1] ?? "").Length > 0)
				{
					var_labeltotal = var_labeltotal + "; " + ((string[])var_levelstree)[1];
				}
				if((((string[])var_levelstree)[2] ?? "").Length > 0)
				{
					var_labeltotal = var_labeltotal + "; " + ((string[])var_levelstree)[2];
				}
				if((((string[])var_levelstree)[3] ?? "").Length > 0)
				{
					var_labeltotal = var_labeltotal + "; " + ((string[])var_levelstree)[3];
				}
				_labeltreeview.Text = var_labeltotal;
				_labeltreeview.Font = 
				new System.Drawing.Font(_labeltreeview.Font.Name,
				8, _labeltreeview.Font.Style);
				// The view is sorted only on the first two levels, which sets the order in which
				// new nodes are appended. Matching below does not depend on the sort.
				_table1.dataTable.DefaultView.Sort = ((string[])var_levelstree)[0] + " ASC, " + ((string[])var_levelstree)[1] + " ASC";
				if(_table1.dataTable.DefaultView.Count != 0)
				{
					var_i = 0;
					while(var_i <= _table1.dataTable.DefaultView.Count - 1)
					{
						var_isnew = "true";
						var_j = 0;
						// Scans the root nodes linearly for text equal to this row's level 0 cell.
						// If one matches, _node1 points at it; otherwise a new root is added and
						// _node1 points at that.
						while(var_j <= _tree.Count - 1)
						{
							_node1.Value = _tree.GetNode(var_j);
							if(_node1.Text == (string)_table1.GetCell(((string[])var_levelstree)[0], var_i, true))
							{
								var_isnew = "false";
								break;
							}
							var_j = var_j + 1;
						}
						if(var_isnew.ToLower(cul) == "true")
						{
							_node1.Value = _tree.AddNewNode((string)_table1.GetCell(((string[])var_levelstree)[0], var_i, true));
						}
						var_isnew = "true";
						var_k = 0;
						// Searches only the children of the root found above, so equal level 1
						// values under different roots stay separate nodes.
						while(var_k <= _node1.Count - 1)
						{
							_node2.Value = _node1.GetNode(var_k);
							if(_node2.Text == (string)_table1.GetCell(((string[])var_levelstree)[1], var_i, true))
							{
								var_isnew = "false";
								break;
							}
							var_k = var_k + 1;
						}
						if(var_isnew.ToLower(cul) == "true")
						{
							_node2.Value = _node1.AddNewNode((string)_table1.GetCell(((string[])var_levelstree)[1], var_i, true));
						}
						// The third level is optional. Its node is stored back into _node1, so the
						// fourth level below searches this node's children rather than the root's.
						if((((string[])var_levelstree)[2] ?? "").Length > 0)
						{
							var_isnew = "true";
							var_l = 0;
							while(var_l <= _node2.Count - 1)
							{
								_node1.Value = _node2.GetNode(var_l);
								if(_node1.Text == (string)_table1.GetCell(((string[])var_levelstree)[2], var_i, true))
								{
									var_isnew = "false";
									break;
								}
								var_l = var_l + 1;
							}
							if(var_isnew.ToLower(cul) == "true")
							{
								_node1.Value = _node2.AddNewNode((string)_table1.GetCell(((string[])var_levelstree)[2], var_i, true));
							}
						}
						if((((string[])var_levelstree)[3] ?? "").Length > 0)
						{
							var_isnew = "true";
							var_l = 0;
							while(var_l <= _node1.Count - 1)
							{
								_node2.Value = _node1.GetNode(var_l);
								if(_node2.Text == (string)_table1.GetCell(((string[])var_levelstree)[3], var_i, true))
								{
									var_isnew = "false";
									break;
								}
								var_l = var_l + 1;
							}
							if(var_isnew.ToLower(cul) == "true")
							{
								_node2.Value = _node1.AddNewNode((string)_table1.GetCell(((string[])var_levelstree)[3], var_i, true));
							}
						}
						var_i = var_i + 1;
					}
				}
				// Collapses all nodes so the form opens showing only the top level.
				_tree.CollapseAll();
				_tree.Visible = true;
				_tree.Refresh();
				_formtree.Refresh();
				_formtree.show();
				return "";
			}
			catch(Exception exc)
			{
				ShowError(exc, "_menuact2tree_click");
				
				return "";
			}
		}

		private string _menutreebytopic_click()
		{
			try
			{
				_composetree("Topic");
				
				return "";
			}
			catch(Exception exc)
			{
				ShowError(exc, "_menutreebytopic_click");
				
				return "";
			}
		}

		private string _xml_click()
		{
			try
			{
				_savedialog1.Filter = "XML Files|*.xml";
				// Any dialog result other than Cancel saves the whole table to the chosen file.
				if(_savedialog1.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
				{
					_table1.SaveXML(_savedialog1.FileName);
				}
				
				return "";
			}
			catch(Exception exc)
			{
				ShowError(exc, "_xml_click");
				
				return "";
			}
		}

		private string _menutreebyproject_click()
		{
			try
			{
				_composetree("Project");
				
				return "";
			}
			catch(Exception exc)
			{
				ShowError(exc, "_menutreebyproject_click");
				
				return "";
			}
		}

		private string _menutreebycontext_click()
		{
			try
			{
				_composetree("Context");
				
				return "";
			}
			catch(Exception exc)
			{
				ShowError(exc, "_menutreebycontext_click");
				
				return "";
			}
		}

		private string _txtfilter_gotfocus()
		{
			try
			{
				// Shows the soft input panel while the filter box has focus.
				inputPanel.Enabled = true;
				
				return "";
			}
			catch(Exception exc)
			{
				ShowError(exc, "_txtfilter_gotfocus");
				
				return "";
			}
		}
		private string _buttondelna_click()
		{
			string var_element="";
			System.Windows.Forms.DialogResult var_quest;
			
			try
			{
				// The current grid row is kept as a string in var_actualrow and parsed back below
				// to index the sorted default view.
				var_actualrow = _table1.CurrentCell.RowNumber.ToString(cul);
				var_element = (string)_table1.GetCell("Desc", _table1.CurrentCell.RowNumber, true);
				var_quest = System.Windows.Forms.MessageBox.Show("Are you sure that you want to delete the action: " + var_element + " ?", "Delete action", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1);
				if(var_quest == System.Windows.Forms.DialogResult.Yes)
				{
					// With more than one row, the row is deleted and AcceptChanges is called so it
					// is removed from the table, not just marked deleted. var_tosavena then flags
					// the change.
					if(_table1.dataTable.DefaultView.Count > 1)
					{
						_table1.dataTable.DefaultView[(int)(var_actualrow == "" ? 0 : double.Parse(var_actualrow, cul))].Delete();
						_table1.dataTable.AcceptChanges();
						var_tosavena = "true";
					}
					else
					{
						// The last row is not deleted from the table. Instead the form is cleared
						// through _clear_click and the action file in b4pdir is removed from disk,
						// with var_tosavena reset so nothing is saved afterwards.
						System.Windows.Forms.MessageBox.Show("Your action file is now empty and it will be deleted", "No more actions!", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1);
						var_tosavena = "false";
						_clear_click();
						System.IO.File.Delete(System.IO.Path.Combine(b4pdir, var_actionfile));
					}
				}
				
				return "";
			}
			catch(Exception exc)
			{
				ShowError(exc, "_buttondelna_click");
				
				return "";
			}
		}
		private string _trppc_close()
		{
			try
			{
				if(System.Windows.Forms.MessageBox.Show("Do you really want to close the program?", "", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No)
				{
					// Setting cancelClose keeps the main form open when the user answers No.
					_trppc.cancelClose = true;
				}
				
				return "";
			}
			catch(Exception exc)
			{
				ShowError(exc, "_trppc_close");
				
				return "";
			}
		}

		private string _filltopics()
		{
			int var_i=0;
			
			try
			{
				// Rebuilds the topic combo box from the "Topics" column of _table2 plus the
				// "Topic" column of _table1, using the shared _arraylist1 as scratch space.
				_cmbxtopic.Items.Clear();
				((System.Collections.ArrayList)htControls["_arraylist1"]).Clear();
				
				if(_table2.dataTable.DefaultView.Count != 0)
				{
					var_i = 0;
					while(var_i <= _table2.dataTable.DefaultView.Count - 1)
					{
						((System.Collections.ArrayList)htControls["_arraylist1"]).Add((string)_table2.GetCell("Topics", var_i, true));
						var_i = var_i + 1;
					}
				}
				if(_table1.dataTable.DefaultView.Count != 0)
				{
					var_i = 0;
					while(var_i <= _table1.dataTable.DefaultView.Count - 1)
					{
						((System.Collections.ArrayList)htControls["_arraylist1"]).Add((string)_table1.GetCell("Topic", var_i, true));
						var_i = var_i + 1;
					}
				}
				((System.Collections.ArrayList)htControls["_arraylist1"]).Sort(Other.GetComparar(1));
				// Walks backwards so that RemoveAt never shifts an index still to be visited. For
				// example, [a, a, b] keeps b at index 2, drops the a at index 1, and ends as [a,
				// b]. Only duplicates that the sort leaves next to each other are removed.
				for(var_i = ((System.Collections.ArrayList)htControls["_arraylist1"]).Count - 1; var_i >= 1; var_i = var_i - 1)
				{
					if(((System.Collections.ArrayList)htControls["_arraylist1"])[var_i].ToString() == ((System.Collections.ArrayList)htControls["_arraylist1"])[var_i - 1].ToString())
					{
						((System.Collections.ArrayList)htControls["_arraylist1"]).RemoveAt(var_i);
					}
				}
				var_i = 0;
				while(var_i <= ((System.Collections.ArrayList)htControls["_arraylist1"]).Count - 1)
				{
					_cmbxtopic.Items.Add(((System.Collections.ArrayList)htControls["_arraylist1"])[var_i].ToString());
					var_i = var_i + 1;
				}
				
				return "";
			}
			catch(Exception exc)
			{
				ShowError(exc, "_filltopics");
				
				return "";
			}
		}
		/// <summary>
		/// Looks for a grid column style of the first table style whose mapping name equals the
		/// given level. The result stays "0" when none matches, is the value _setlevel returns for
		/// a match, and is "" on an exception.
		/// </summary>
		private string _checklevel(string var_leveltext)
		{
			int var_i=0;
			string var_result="";
			
			try
			{
				var_result = "0";
				if(_table1.dataTable.Columns.Count > 0)
				{
					var_i = 0;
					while(var_i <= _table1.dataTable.Columns.Count - 1)
					{
						if(CompareEqual(_table1.TableStyles[0].GridColumnStyles[var_i].MappingName, var_leveltext) == true)
						{
							var_result = _setlevel(var_leveltext);
						}
						var_i = var_i + 1;
					}
				}
				
				return var_result;
			}
			catch(Exception exc)
			{
				ShowError(exc, "_checklevel");
				
				return "";
			}
		}
		private string _about_click()
		{
			string var_mymessage="";
			string var_myprogram="";
			string var_mytitle="";
			
			try
			{
				var_mytitle = "ThinkingRock PPC Companion";
				// The shown text combines var_versionnumber with the .NET version reported by
				// _hardware1.
				var_myprogram = "TRPPC " + var_versionnumber + ", 2007-2008, Alranor Ralvomex";
				var_mymessage = "Net version: " + _hardware1.NetVersion;
				System.Windows.Forms.MessageBox.Show(var_myprogram + "\r\n" + var_mymessage, var_mytitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.None, System.Windows.Forms.MessageBoxDefaultButton.Button1);
				
				return "";
			}
			catch(Exception exc)
			{
				ShowError(exc, "_about_click");
				
				return "";
			}
		}
		private string _buttonedit_click()
		{
			string var_newth="";
			string var_newtopic="";
			
			try
			{
				_previewth.Text = "";
				// Copies the thought and topic of _table2's current row into the edit boxes and
				// stores that row in var_actualrow.
				var_newth = (string)_table2.GetCell("Thoughts", _table2.CurrentCell.RowNumber, true);
				var_newtopic = (string)_table2.GetCell("Topics", _table2.CurrentCell.RowNumber, true);
				_tbxthought.Text = var_newth;
				_tbxtopic.Text = var_newtopic;
				var_actualrow = _table2.CurrentCell.RowNumber.ToString(cul);
				_labelth.Text = "Edit a thought";
				// The topic list is refilled before the panel becomes visible, so it includes
				// topics from both tables as they stand now.
				_filltopics();
				_panelthought.Visible = true;
				_adjustscreen();
				// var_updateth uses the same "true" string convention as the other flags and is
				// set only after the panel is shown.
				var_updateth = "true";
				
				return "";
			}
			catch(Exception exc)
			{
				ShowError(exc, "_buttonedit_click");
				
				return "";
			}
		}

		private string _menutr2action_click()
		{
			try
			{
				_trppc.show();
				
				return "";
			}
			catch(Exception exc)
			{
				ShowError(exc, "_menutr2action_click");
				
				return "";
			}
		}
		private string _tbxtopic_lostfocus()
		{
			try
			{
				// Hides the soft input panel when the topic box loses focus.
				inputPanel.Enabled = false;
				
				return "";
			}
			catch(Exception exc)
			{
				ShowError(exc, "_tbxtopic_lostfocus");
				
				return "";
			}
		}
		private string _menucloseth_click()
		{
			try
			{
				// _quitthought runs before _table2 is emptied. AcceptChanges then leaves no
				// pending row changes before the screen layout is recomputed.
				_quitthought();
				_table2.dataTable.Clear();
				_table2.dataTable.AcceptChanges();
				_adjustscreen();
				
				return "";
			}
			catch(Exception exc)
			{
				ShowError(exc, "_menucloseth_click");
				
				return "";
			}
		}
		private string _table2_selectionchanged(string var_colname, string var_row)
		{
			try
			{
				// Previews the selected cell of _table2. An empty row string maps to row 0, and
				// any other string is parsed with cul and truncated to an integer.
				_previewth.Text = (string)_table2.GetCell(var_colname, (int)(var_row == "" ? 0 : double.Parse(var_row, cul)), true);
				
				return "";
			}
			catch(Exception exc)
			{
				ShowError(exc, "_table2_selectionchanged");
				
				return "";
			}
		}
		private string _quit()
		{
			try
			{
				// Closes the action side first, then the thought side.
				_quitaction();
				_quitthought();
				
				return "";
			}
			catch(Exception exc)
			{
				ShowError(exc, "_quit");
				
				return "";
			}
		}
	}
}
