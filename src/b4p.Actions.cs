/*
 * Event handlers and helpers for a form with two grids: _table1 holds actions loaded from
 * semicolon-separated files, with columns the user picks in a setup panel, and _table2 holds
 * thoughts with Thoughts and Topics columns. Unsaved changes and edit mode are tracked in string
 * flags holding "true" or "false": var_tosave, var_tosavena and var_updateth. Most handlers switch
 * panels and grids between visible and hidden. Every method returns an empty string, and any
 * exception is caught and passed to ShowError together with the method's own name. Loops count
 * with doubles that are turned into strings and parsed back to int with the culture cul to index
 * arrays and collections.
 */
namespace Dbasic
{
    using System;
    using System.Windows.Forms;
    using Microsoft.WindowsCE.Forms;
    using System.Text;
    using Dbasic.EnhancedControls;
    using TreeView;


    public partial class b4p
    {
        /// <summary>
        /// Opens the sort panel with _cmbxsort listing the MappingName of each column style, in
        /// style order, with the first column and first sort order preselected. If _table1 has no
        /// columns, the panel is not shown.
        /// </summary>
        private string _btnsort_click()
        {
            string tmp = "";
            try
            {
                double _i;


                // Without columns there is nothing to sort, and setting SelectedIndex to 0 on an
                // empty combo would fail.
                if (_table1.dataTable.Columns.Count == 0)
                {
                    return "";
                }
                _cmbxsort.Items.Clear();
                _i = 0;
                for (; _i <= _table1.dataTable.Columns.Count - 1; _i = _i + 1)
                {
                    tmp = _i.ToString(cul);
                    _cmbxsort.Items.Add(_table1.TableStyles[0].GridColumnStyles[int.Parse(tmp, cul)].MappingName);
                }
                _cmbxsort.SelectedIndex = 0;
                _cmbxsortorder.SelectedIndex = 0;
                _panelsort.Refresh();
                _panelsort.Visible = true;
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_btnsort_click");
                return "";
            }

        }

        /// <summary>
        /// Saves _table2 tab-separated to a file the user picks and remembers that path in
        /// var_thoughtfile. Clearing var_tosave only happens after a save, so cancelling the dialog
        /// keeps the pending-changes state.
        /// </summary>
        private string _menusaveasth_click()
        {
            try
            {
                _savedialog1.Filter = "TXT Files|*.txt";
                if (_savedialog1.ShowDialog() != DialogResult.Cancel)
                {
                    var_thoughtfile = _savedialog1.FileName;
                    _table2.SaveCSV(var_thoughtfile, '\t', false);
                    var_tosave = "false";
                }
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_menusaveasth_click");
                return "";
            }

        }

        /// <summary>
        /// Removes every column from _table1, going from the last column style to the first. The
        /// column name is read through TableStyles[0] on each pass.
        /// </summary>
        string _initializetable1()
        {
            string tmp = "";
            try
            {
                double _i;
                double _step;

                if (_table1.dataTable.Columns.Count > 0)
                {
                    // Counting down means each removal only shifts columns that were already
                    // removed. With 3 columns, it removes index 2, then 1, then 0, and never reads
                    // past the shrinking collection.
                    _step = -1;
                    _i = _table1.dataTable.Columns.Count - 1;
                    for (; _step > 0 ? _i <= _table1.dataTable.Columns.Count - 1 : _i >= 0; _i = _i + _step)
                    {
                        tmp = _i.ToString(cul);
                        _table1.RemoveCol(_table1.TableStyles[0].GridColumnStyles[int.Parse(tmp, cul)].MappingName);
                    }
                }
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_initializetable1");
                return "";
            }
        }

        private string _menutreecollapse_click()
        {
            try
            {
                _tree.CollapseAll();
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_menutreecollapse_click");
                return "";
            }

        }

        /// <summary>
        /// Brings the main view back from the notification icon and then removes the icon. This
        /// undoes _fileminimize_click.
        /// </summary>
        private string _ni_click()
        {
            try
            {
                _trppc.show();
                _ni.Remove();
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_ni_click");
                return "";
            }

        }

        private string _menuaboutth_click()
        {
            string var_title = "";
            string var_version = "";
            try
            {
                var_title = "ThinkingRock PPC Companion - Thoughts View";
                var_version = "TRPPC " + var_versionnumber + ", 2008, Alex Sample";
                MessageBox.Show(var_version, var_title, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_menuaboutth_click");
                return "";
            }
        }

        /// <summary>
        /// If the action list has unsaved changes, it asks whether to save them, and on Yes writes
        /// _table1 back to var_actionfile with ';' as separator.
        /// </summary>
        string _quitaction()
        {
            string var_quest = "";
            try
            {
                if (var_tosavena.ToLower(cul) == "true")
                {
                    // The dialog result is cast to int and compared as text. "6" is the numeric
                    // value of DialogResult.Yes.
                    var_quest = ((int)MessageBox.Show("Your action list has changed. Do you want to save it?", "Save?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)).ToString(cul);
                    if (CompareEqual(var_quest, "6"))
                    {
                        _table1.SaveCSV(var_actionfile, ';', false);
                    }
                }
                // The flag is cleared whatever the answer, so choosing No drops the pending
                // changes without asking again.
                var_tosavena = "false";
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_quitaction");
                return "";
            }

        }

        /// <summary>
        /// Asks for confirmation, then deletes the current thought of _table2. The row number is
        /// kept in var_actualrow as a string, so _buttonthoughtsubmit_click can use the same field.
        /// </summary>
        private string _buttondelete_click()
        {
            string var_quest = "";
            string var_element = "";
            try
            {
                _previewth.Text = "";
                var_actualrow = _table2.CurrentCell.RowNumber.ToString(cul);
                var_element = (string)_table2.GetCell("Thoughts", _table2.CurrentCell.RowNumber, true);
                var_quest = ((int)MessageBox.Show("Are you sure that you want to delete the thought " + var_element + " ?", "Delete a thougth", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)).ToString(cul);
                if (CompareEqual(var_quest, "6"))
                {
                    // The row is looked up in DefaultView, so the grid's row number maps to the
                    // sorted or filtered view, not to the table's raw order. AcceptChanges removes
                    // the deleted row from the table at once.
                    _table2.dataTable.DefaultView[int.Parse(var_actualrow, cul)].Delete();
                    _table2.dataTable.AcceptChanges();
                    var_tosave = "true";
                }
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_buttondelete_click");
                return "";
            }
        }

        private string _menusortthto_click()
        {
            try
            {
                // Sorting the DefaultView also changes which row a grid row number points to in
                // later DefaultView lookups.
                _table2.dataTable.DefaultView.Sort = "Topics ASC";
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_menusortthto_click");
                return "";
            }

        }

        private string _flb_resize()
        {
            try
            {
                _adjustscreen();
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_flb_resize");
                return "";
            }
        }

        private string _menutreeexpand_click()
        {
            try
            {
                _tree.ExpandAll();
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_menutreeexpand_click");
                return "";
            }

        }

        private string _buttonsetupcancel_click()
        {
            try
            {
                _table1.Visible = true;
                _panel1.Visible = false;
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_buttonsetupcancel_click");
                return "";
            }
        }

        /// <summary>
        /// Fills the combo registered in htControls under "_" plus the lowercased var_combo with
        /// every entry of var_allfields, in array order. Null entries become empty strings, so
        /// combo index i matches var_allfields index i.
        /// </summary>
        string _fillcmbx(string var_combo)
        {
            string tmp = "";
            try
            {
                double _i;

                ((CEnhancedCombo)htControls["_" + var_combo.ToLower(cul)]).Items.Clear();
                _i = 0;
                for (; _i <= ((Array)var_allfields).GetLength(0) - 1; _i = _i + 1)
                {
                    tmp = _i.ToString(cul);
                    ((CEnhancedCombo)htControls["_" + var_combo.ToLower(cul)]).Items.Add(((string[])this.var_allfields)[int.Parse(tmp, cul)] ?? "");
                }
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_fillcmbx");
                return "";
            }
        }

        /// <summary>
        /// Validates the field choices of the setup combos CBXField1 to CBXFieldN, with N taken
        /// from var_nbcmbx. If no field is chosen twice, it then rebuilds _table1's columns, either
        /// from the saved default file or directly from the selections.
        /// </summary>
        private string _buttonok_click()
        {
            string tmp = "";
            string var_warn = "";
            string var_fields = "";
            string var_j = "";
            string var_message = "";
            string var_redundant = "";
            string var_combo = "";
            try
            {
                double _i;
                double _j;

                var_redundant = "false";
                _i = 1;
                for (; _i <= int.Parse(var_nbcmbx, cul); _i = _i + 1)
                {
                    tmp = _i.ToString(cul);
                    var_combo = "CBXField" + tmp;
                    ((byte[])this.var_selectedfields)[int.Parse(tmp, cul) - 1] = (byte)((CEnhancedCombo)htControls["_" + var_combo.ToLower(cul)]).SelectedIndex;

                }
                _i = 0;
                for (; _i <= int.Parse(var_nbcmbx, cul) - 1; _i = _i + 1)
                {
                    tmp = _i.ToString(cul);
                    _j = _i + 1;
                    for (; _j <= int.Parse(var_nbcmbx, cul) - 1; _j = _j + 1)
                    {
                        var_j = _j.ToString(cul);
                        // The condition holds when slot i is not 0 and equals slot j. For example,
                        // selections {3, 0, 3} warn about Field1 and Field3; zeros may repeat
                        // freely.
                        if (!(CompareEqual(((byte[])var_selectedfields)[int.Parse(tmp, cul)].ToString(cul), "0") || !CompareEqual(((byte[])var_selectedfields)[int.Parse(tmp, cul)].ToString(cul), ((byte[])var_selectedfields)[int.Parse(var_j, cul)].ToString(cul))))
                        {
                            var_message = "The following fields are identical, plase correct them and resubmit.";
                            var_fields = "    Field" + (int.Parse(tmp, cul) + 1).ToString(cul) + "  and  Field" + (int.Parse(var_j, cul) + 1).ToString(cul) + ": Both fields point to -> " + ((string[])this.var_allfields)[((byte[])var_selectedfields)[int.Parse(tmp, cul)]];
                            var_warn = "Redundant fields found";

                            MessageBox.Show(var_message + "\r\n" + var_fields, var_warn, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            var_redundant = "true";
                            // This leaves only the inner loop. Later values of i can still raise
                            // further warnings, but any warning blocks the rebuild.
                            break;
                        }
                    }
                }
                if (!bool.Parse(var_redundant.ToLower(cul)))
                {
                    if (_checkdefault.Checked)
                    {
                        // With the default box checked, the selection is written to Fields.ini and
                        // loaded back into _table1. Then _csv_click prompts for an action file.
                        this.var_fieldsfilename = "Fields.ini";
                        _writefields();
                        _panel1.Visible = false;
                        _clear_click();
                        _initializetable1();
                        _table1.LoadCSV(this.var_fieldsfilename, ';', true, true);
                        _csv_click();
                    }
                    else
                    {
                        _clear_click();
                        _initializetable1();
                        _i = 0;
                        for (; _i <= int.Parse(var_nbcmbx, cul) - 1; _i = _i + 1)
                        {
                            tmp = _i.ToString(cul);
                            if (!CompareEqual(((byte[])var_selectedfields)[int.Parse(tmp, cul)].ToString(cul), "0"))
                            {
                                // Without the default, one string column, 100 wide, is added for
                                // each non-zero selection, in combo order.
                                _table1.AddCol(typeof(System.String), ((string[])this.var_allfields)[((byte[])var_selectedfields)[int.Parse(tmp, cul)]] ?? "", 100, false);
                            }
                        }
                    }
                    _preview.Text = "";
                    _table1.Visible = true;
                    _panel1.Visible = false;
                }
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_buttonok_click");
                return "";
            }
        }

        private string _help_click()
        {
            try
            {
                Other.Shell("help.html", "");
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_help_click");
                return "";
            }
        }

        private string _buttonfiltercancel_click()
        {
            try
            {
                _panelfilter.Visible = false;
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_buttonfiltercancel_click");
                return "";
            }
        }

        private string _cmbxtopic_selectionchanged(string var_index, string var_value)
        {

            try
            {
                _tbxtopic.Text = this._cmbxtopic.Text;
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_cmbxtopic_selectionchanged");
                return "";
            }
        }

        /// <summary>
        /// Turning off the input panel hides the soft keyboard once the thought box loses focus.
        /// </summary>
        private string _tbxthought_lostfocus()
        {
            try
            {
                this.inputPanel.Enabled = false;
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_tbxthought_lostfocus");
                return "";
            }
        }

        /// <summary>
        /// Calls _quit, puts an icon in the notification area, and shows the Today screen.
        /// _ni_click reverses this.
        /// </summary>
        private string _fileminimize_click()
        {
            try
            {
                _quit();
                _ni.Add();
                _hardware1.ShowTodayScreen();
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_fileminimize_click");
                return "";
            }
        }

        /// <summary>
        /// Applies a row filter on the chosen column of _table1's DefaultView. Empty text removes
        /// the filter.
        /// </summary>
        private string _buttonfilter_click()
        {
            try
            {
                if (_txtfilter.Text == "")
                {
                    _table1.dataTable.DefaultView.RowFilter = "";
                }
                else
                {
                    if (_chklike.Checked)
                    {
                        // Single quotes are doubled so the text stays one literal. For example,
                        // O'Neil becomes 'O''Neil'. The column name is bracketed so names with
                        // spaces still parse.
                        _table1.dataTable.DefaultView.RowFilter = "[" + _cmbxfilter.Items[_cmbxfilter.SelectedIndex] + "] = '" + _txtfilter.Text.Replace("'", "''") + "'";
                    }
                    else
                    {
                        // The '*' wildcards on both sides make LIKE match the text anywhere in the
                        // value.
                        _table1.dataTable.DefaultView.RowFilter = "[" + _cmbxfilter.Items[_cmbxfilter.SelectedIndex] + "] LIKE '*" + _txtfilter.Text.Replace("'", "''") + "*'";
                    }
                }
                _preview.Text = "";
                _panelfilter.Visible = false;
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_buttonfilter_click");
                return "";
            }
        }

        /// <summary>
        /// Writes the chosen field names as one ';'-joined line in ASCII to var_fieldsfilename
        /// inside b4pdir, replacing any existing file.
        /// </summary>
        string _writefields()
        {
            string var_tempfields = "";
            string var_sep = "";
            string tmp = "";
            try
            {
                double _i;

                var_sep = ";";
                // The first selection is always written, even when it is 0. Later ones are skipped
                // when 0. For example, {2, 0, 5} writes names 2 and 5.
                var_tempfields = ((string[])this.var_allfields)[((byte[])var_selectedfields)[0]] ?? "";
                _i = 1;
                for (; _i <= int.Parse(var_nbcmbx, cul) - 1; _i = _i + 1)
                {
                    tmp = _i.ToString(cul);
                    if (!CompareEqual(((byte[])var_selectedfields)[int.Parse(tmp, cul)].ToString(cul), "0"))
                    {
                        var_tempfields = var_tempfields + var_sep + ((string[])this.var_allfields)[((byte[])var_selectedfields)[int.Parse(tmp, cul)]];
                    }
                }

                htStreams.Add("file", new CStreamWriter(System.IO.Path.Combine(this.b4pdir, this.var_fieldsfilename), false, Encoding.ASCII));
                ((System.IO.StreamWriter)htStreams["file"]).WriteLine(var_tempfields);

                // Closing flushes the line to disk. Removing the "file" entry lets the next call
                // add a stream under the same key.
                if (htStreams.Contains("file"))
                {
                    ((IStream)htStreams["file"]).Close();
                    htStreams.Remove("file");
                    GC.Collect();
                }
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_writefields");
                return "";
            }
        }

        /// <summary>
        /// Adds the thought and topic from the text boxes as a new row of _table2. When
        /// var_updateth marks an edit, the row at var_actualrow is deleted first, so an edited
        /// thought ends up as a new row, not changed in place.
        /// </summary>
        private string _buttonthoughtsubmit_click()
        {
            try
            {
                if (var_updateth.ToLower(cul) == "true")
                {
                    _table2.dataTable.DefaultView[int.Parse(var_actualrow, cul)].Delete();
                    _table2.dataTable.AcceptChanges();
                }
                _table2.AddRow(new object[] { this._tbxthought.Text, this._tbxtopic.Text });
                var_updateth = "false";
                var_tosave = "true";
                _panelthought.Visible = false;
                _adjustscreen();
                _panel3.Visible = true;
                _tbxthought.Text = "";
                _tbxtopic.Text = "";
                // After the panel is reset and the boxes are cleared, _menusaveth_click is called
                // last.
                _menusaveth_click();
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_buttonthoughtsubmit_click");
                return "";
            }
        }

        /// <summary>
        /// Opens the setup panel with each field combo refilled and reset to index 0. The screen
        /// must be taller than it is wide, with 52 pixels allowed.
        /// </summary>
        private string _setup_click()
        {
            string tmp = "";
            string var_combo = "";
            try
            {
                double _i;


                // On a 240x320 screen, 240 > 268 is false, so setup opens. On a 320x240 screen,
                // 320 > 188 is true, so the user is told to switch to portrait.
                if (Screen.PrimaryScreen.Bounds.Width > Screen.PrimaryScreen.Bounds.Height - 52)
                {
                    MessageBox.Show("Setup screen cannot be used in Landscape mode\r\nPlease switch your PDA to portrait mode and restart the program", "", MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    _table1.Visible = false;
                    _i = 1;
                    for (; _i <= int.Parse(var_nbcmbx, cul); _i = _i + 1)
                    {
                        tmp = _i.ToString(cul);
                        var_combo = "CBXField" + tmp;
                        // The combo's propName without its first character is passed, and
                        // _fillcmbx puts "_" back in front to look the same control up again.
                        _fillcmbx(((IEnhancedControl)htControls["_" + var_combo.ToLower(cul)]).propName.Substring(1, ((IEnhancedControl)htControls["_" + var_combo.ToLower(cul)]).propName.Length - 1));
                        ((CEnhancedCombo)htControls["_" + var_combo.ToLower(cul)]).SelectedIndex = 0;
                    }
                    _panel1.Visible = true;
                }
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_setup_click");
                return "";
            }
        }

        private string _txtfilter_lostfocus()
        {
            try
            {
                this.inputPanel.Enabled = false;
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_txtfilter_lostfocus");
                return "";
            }
        }

        /// <summary>
        /// Loads an action file into _table1 with ';' as separator. _quitaction runs first, so
        /// unsaved actions are offered for saving before the load replaces them.
        /// </summary>
        private string _csv_click()
        {
            string var_msg = "";
            try
            {
                _quitaction();
                _preview.Text = "";
                _opendialog1.Filter = "CSV Files|*.txt";

                if (_opendialog1.ShowDialog() != DialogResult.Cancel)
                {
                    var_actionfile = _opendialog1.FileName;
                    _table1.LoadCSV(var_actionfile, ';', false, false);
                    // The count shown is taken from DefaultView, not from the table's raw rows.
                    var_msg = _table1.dataTable.DefaultView.Count.ToString(cul);
                    MessageBox.Show(var_msg + " Actions imported", "Next actions number", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                    _adjustscreen();
                    _table1.Visible = true;
                }
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_csv_click");
                return "";
            }

        }

        private string _buttonsortcancel_click()
        {
            try
            {
                _panelsort.Visible = false;
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_buttonsortcancel_click");
                return "";
            }
        }

        /// <summary>
        /// Closes the thought editor without adding a row. The layout is adjusted before _panel3 is
        /// shown again, as in _buttonthoughtsubmit_click.
        /// </summary>
        private string _buttonthoughtcancel_click()
        {
            try
            {
                _panelthought.Visible = false;
                _adjustscreen();
                _panel3.Visible = true;
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "_buttonthoughtcancel_click");
                return "";
            }
        }
    }
}
