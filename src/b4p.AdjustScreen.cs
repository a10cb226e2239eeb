/*
 * Sizes and positions the controls on the form's panels to fit the primary screen: the main table
 * view, a setup panel, sort and filter panels, a second table view with its edit panel, and a tree
 * view. The method first picks one of two size sets according to the usable screen height. It then
 * places each panel's controls from top to bottom, deriving each control's Top and Left from
 * controls placed before it. The statement order therefore matters. The shared measurements live
 * in local strings that are reparsed at every use.
 */
namespace Dbasic
{
	using System;
    using System.Windows.Forms;
		using System.Drawing.Drawing2D;

    public partial class b4p
    {
		  /// <summary>
		  /// Sets sizes and positions on the form's controls and always returns an empty string,
		  /// whether the layout finishes or an exception is caught. It reads the screen size on
		  /// each call, so calling it again reapplies the layout from scratch.
		  /// </summary>
		  private string _adjustscreen()
		  {
				// Every working measurement is held as a string and round-tripped through
				// ToString(cul) and Double.Parse(..., cul), so the same culture formats and parses
				// each value. Each "== \"\" ? 0" guard maps a value still at its empty initial
				// value to 0.
				string windowheight = "";
				string windowwidth = "";
				string gap = "";
				string objheight = "";
				string top = "";
				string iIdx = "";
				string spacer = "";
				string halfwidth = "";
				string colwidth = "";
				string labelheight = "";
				string headingheight = "";
				string tmpheight = "";
				string scale = "";
				try
				{
					// The usable height is the primary screen height less 52 pixels, and the width
					// is the full screen width. For an 800x600 screen this gives windowheight
					// "548" and windowwidth "800", the example used in the comments below.
					windowheight = (Screen.PrimaryScreen.Bounds.Height - 52).ToString(cul);
					windowwidth =  Screen.PrimaryScreen.Bounds.Width.ToString(cul);

					// Both branches below overwrite this value, so the 2 never reaches the layout.
					gap = "2";
					// The test uses the same height expression as windowheight. Above 400 pixels
					// the large set applies: objheight 46, labelheight 40, gap 8, top 8, spacer 52
					// and headingheight 46. Otherwise the small set uses about half those values.
					// The 548-pixel example takes this branch.
					if (Screen.PrimaryScreen.Bounds.Height - 52 > 400)
					{
						objheight = "46";
						labelheight = "40";
						gap = "8";
						top = "8";
						spacer = "52";
						headingheight = "46";

						// These widths must be set before the layout code, because the Left values
						// and the centring margins below are computed from them.
						_buttondelna.Width = 180;
						_btnfilter.Width = 120;
						_btnsort.Width = 120;

						// Widths for the setup panel's check boxes, the seven label and combo-box
						// rows, the note label and the OK and cancel buttons.
						_checkloaddefault.Width = 350;
						_label10.Width = 290;
						_label1.Width = 100;
						_cbxfield1.Width = 270;
						_label2.Width = 100;
						_cbxfield2.Width = 270;
						_label3.Width = 100;
						_cbxfield3.Width = 270;
						_label4.Width = 100;
						_cbxfield4.Width = 270;
						_label5.Width = 100;
						_cbxfield5.Width = 270;
						_label6.Width = 100;
						_cbxfield6.Width = 270;
						_label7.Width = 100;
						_cbxfield7.Width = 270;
						_label9.Width = 350;
						_label9.Height = 34;
						_checkdefault.Width = 240;
						_buttonok.Width = 80;
						_buttonsetupcancel.Width = 100;

						// Widths for the sort panel's rows and buttons, and below them the filter
						// panel's rows, check box and buttons.
						_label18.Width = 80;
						_cmbxsort.Width = 260;
						_label17.Width = 100;
						_cmbxsortorder.Width = 130;
						_buttonsort.Width = 90;
						_buttonsortcancel.Width = 90;

						_labelfield.Width = 80;
						_cmbxfilter.Width = 260;
						_label16.Width = 70;
						_txtfilter.Width = 280;
						_chklike.Width = 210;
						_buttonfilter.Width = 90;
						_buttonfiltercancel.Width = 90;
						// Widths for the second view's top buttons and for the thought panel's
						// labels, text boxes and topic combo box.
						_buttondelete.Width = 120;
						_buttonedit.Width = 120;
						_buttonnew.Width = 120;
						_buttonthoughtcancel.Width = 120;
						_buttonthoughtsubmit.Width = 120;
						_labelth.Width = 260;
						_label13.Width = 110;
						_tbxthought.Width = 340;
						_label14.Width = 410;
						_cmbxtopic.Width = 340;
						_label20.Width = 110;
						_tbxtopic.Width = 340;

					}
					else
					{
						// The small set: control heights 23, label heights 20, gap and margin 4,
						// spacer 10 and heading allowance 23, with most widths halved from the
						// large branch.
						objheight = "23";
						labelheight = "20";
						gap = "4";
						top = "4";
						spacer = "10";
						headingheight = "23";

						_buttondelna.Width = 90;
						_btnfilter.Width = 60;
						_btnsort.Width = 60;

						_checkloaddefault.Width = 165;
						_label10.Width = 145;
						_label1.Width = 50;
						_cbxfield1.Width = 135;
						_label2.Width = 50;
						_cbxfield2.Width = 135;
						_label3.Width = 50;
						_cbxfield3.Width = 135;
						_label4.Width = 50;
						_cbxfield4.Width = 135;
						_label5.Width = 50;
						_cbxfield5.Width = 135;
						_label6.Width = 50;
						_cbxfield6.Width = 135;
						_label7.Width = 50;
						_cbxfield7.Width = 135;
						_label9.Width = 175;
						_label9.Height = 17;
						_checkdefault.Width = 120;
						_buttonok.Width = 40;
						_buttonsetupcancel.Width = 50;

						_label18.Width = 40;
						_cmbxsort.Width = 130;
						_label17.Width = 50;
						_cmbxsortorder.Width = 65;
						_buttonsort.Width = 60;
						_buttonsortcancel.Width = 60;

						_labelfield.Width = 40;
						_cmbxfilter.Width = 130;
						_label16.Width = 35;
						_txtfilter.Width = 140;
						_chklike.Width = 105;
						_buttonfilter.Width = 60;
						_buttonfiltercancel.Width = 60;
						_labelth.Width = 260;
						_label13.Width = 110;
						_tbxthought.Width = 340;
						_label14.Width = 410;
						_cmbxtopic.Width = 340;
						_label20.Width = 110;
						_tbxtopic.Width = 340;
						// The thought-panel widths are assigned a second time in this branch.
						// These later values replace the ones set just above, leaving half the
						// large-screen widths.
						_buttondelete.Width = 60;
						_buttonedit.Width = 60;
						_buttonnew.Width = 60;
						_buttonthoughtcancel.Width = 60;
						_buttonthoughtsubmit.Width = 60;
						_labelth.Width = 130;
						_label13.Width = 55;
						_tbxthought.Width = 170;
						_label14.Width = 205;
						_cmbxtopic.Width = 170;
						_label20.Width = 55;
						_tbxtopic.Width = 170;
					}


					// The main view panel covers the whole usable area from the top-left corner.
					_panel4.Top = 0;
					_panel4.Left = 0;
					_panel4.Width = (int)(windowwidth == ""?0:Double.Parse(windowwidth ,cul));
					_panel4.Height = (int)(windowheight == ""?0:Double.Parse(windowheight ,cul));

					// The leftover width is split into four equal gaps: before, between and after
					// the three top buttons. At 800 wide: (800 - (180+120+120)) / 4 = 95, so the
					// Lefts are 95, 370 and 585, with 95 left over on the right.
					halfwidth = Math.Round(((windowwidth == ""?0:Double.Parse(windowwidth ,cul))-(_buttondelna.Width + _btnfilter.Width + _btnsort.Width))/4, 0).ToString(cul);
					_buttondelna.Top = (int)(top == ""?0:Double.Parse(top ,cul));
					_buttondelna.Height = (int)(objheight == ""?0:Double.Parse(objheight ,cul));
					_buttondelna.Left = (int)(halfwidth == ""?0:Double.Parse(halfwidth ,cul));
					
					_btnfilter.Top = (int)(top == ""?0:Double.Parse(top ,cul));
					_btnfilter.Height = (int)(objheight == ""?0:Double.Parse(objheight ,cul));
					// Each button starts one gap past the right edge of the button before it, so
					// _buttondelna must be placed first.
					_btnfilter.Left = (int)(_buttondelna.Left + _buttondelna.Width + (halfwidth == ""?0:Double.Parse(halfwidth ,cul)));
					
					_btnsort.Top = (int)(top == ""?0:Double.Parse(top ,cul));
					_btnsort.Height = (int)(objheight == ""?0:Double.Parse(objheight ,cul));
					_btnsort.Left = (int)(_btnfilter.Left + _btnfilter.Width + (halfwidth == ""?0:Double.Parse(halfwidth ,cul)));


					// The preview label sits below the button row with a margin above and below
					// it: 8 + 46 + 8 = 62 on the large set.
					_preview.Top = (int)((top == ""?0:Double.Parse(top ,cul)) + (objheight == ""?0:Double.Parse(objheight ,cul)) + (top == ""?0:Double.Parse(top ,cul)));
					_preview.Left = (int)(top == ""?0:Double.Parse(top ,cul));
					_preview.Height = (int)(labelheight == ""?0:Double.Parse(labelheight ,cul));
					// The left margin is reused on the right, so the label is centred. At 800 wide
					// the width is 784.
					_preview.Width = (int)((windowwidth == ""?0:Double.Parse(windowwidth ,cul)) - 2 * _preview.Left);

					_table1.Left = (int)(top == ""?0:Double.Parse(top ,cul));
					_table1.Width = (int)((windowwidth == ""?0:Double.Parse(windowwidth ,cul)) - 2 * _table1.Left);
					// The table starts one margin below the preview label: 62 + 40 + 8 = 110.
					_table1.Top = (int)(_preview.Top + _preview.Height + (top == ""?0:Double.Parse(top ,cul)));
					// The height is the window less the button row, the preview label, three
					// margins and the spacer: 548 - (46 + 40 + 24 + 52) = 386. The table's bottom
					// is then at 496, leaving the 52-pixel spacer free at the bottom.
					_table1.Height = (int)((windowheight == ""?0:Double.Parse(windowheight ,cul)) - ((objheight == ""?0:Double.Parse(objheight ,cul)) + _preview.Height + 3 * (top == ""?0:Double.Parse(top ,cul)) + (spacer == ""?0:Double.Parse(spacer ,cul))));

					// headingheight is subtracted from the table width, and the rest is shared
					// equally by the data columns. With 784 wide and 3 columns: (784 - 46) / 3 =
					// 246. The division is in doubles, so a table with no columns does not throw
					// here.
					colwidth = Math.Round((_table1.Width - (headingheight == ""?0:Double.Parse(headingheight ,cul)))/_table1.dataTable.Columns.Count, 0).ToString(cul);

					iIdx = "0";
					// Visits column indexes 0 to Count - 1. The counter is a string that is
					// reparsed each pass. With zero columns the body never runs.
					while (Double.Parse(iIdx ,cul) <= (_table1.dataTable.Columns.Count) - 1)
					{
						// The column style at index i is looked up, its MappingName is read, and
						// the width is then set on the style found by that name. This needs
						// TableStyles[0] to exist with at least as many column styles as the data
						// table has columns; otherwise an exception goes to the catch.
						_table1.TableStyles[0].GridColumnStyles[_table1.TableStyles[0].GridColumnStyles[(int)(iIdx == ""?0:Double.Parse(iIdx ,cul))].MappingName].Width = (int)(colwidth == ""?0:Double.Parse(colwidth ,cul));
						iIdx = (Double.Parse(iIdx ,cul) + 1).ToString(cul);
					}

					// Each panel is refreshed once its children are placed, so the new layout is
					// repainted.
					_panel4.Refresh();

					_panel1.Top = 0;
					_panel1.Left = 0;
					_panel1.Width = (int)(windowwidth == ""?0:Double.Parse(windowwidth ,cul));
					_panel1.Height = (int)(windowheight == ""?0:Double.Parse(windowheight ,cul));
					// On the setup panel, gaps and heights are multiplied by 0.8 so the seven rows
					// take less height: 40 * 0.8 = 32 for label heights, and 8 * 0.8 = 6.4 for row
					// gaps.
					scale = "0.8";
					_checkloaddefault.Top = (int)((gap == ""?0:Double.Parse(gap ,cul)) * (scale == ""?0:Double.Parse(scale ,cul)));
					_checkloaddefault.Left = (int)((gap == ""?0:Double.Parse(gap ,cul)) * 2);
					_checkloaddefault.Height = (int)((labelheight == ""?0:Double.Parse(labelheight ,cul)) * (scale == ""?0:Double.Parse(scale ,cul)));

					// The 1-pixel rule sits a quarter gap below the check box, at 6 + 32 + 2 = 40
					// on the large set. _label10 follows half a gap below the check box, at 42.
					_labellinesetup.Top = (int)((_checkloaddefault.Top + _checkloaddefault.Height) + ((gap == ""?0:Double.Parse(gap ,cul))/4));
					_labellinesetup.Left = (int)(gap == ""?0:Double.Parse(gap ,cul));
					_labellinesetup.Width = (int)(_panel1.Width - 2 * (gap == ""?0:Double.Parse(gap ,cul)));
					_labellinesetup.Height = 1;

					_label10.Top = (int)((_checkloaddefault.Top + _checkloaddefault.Height) + ((gap == ""?0:Double.Parse(gap ,cul)) / 2));
					_label10.Height = (int)((labelheight == ""?0:Double.Parse(labelheight ,cul)) * (scale == ""?0:Double.Parse(scale ,cul)));
					_label10.Left = (int)((gap == ""?0:Double.Parse(gap ,cul)) * 2);

					// Centres each label/combo pair, with one gap between the two controls. At 800
					// wide: (800 - (100 + 270 + 8)) / 2 = 211. All seven rows share this Left
					// because they use the same widths.
					halfwidth = Math.Round((_panel1.Width - (_label1.Width + _cbxfield1.Width + (gap == ""?0:Double.Parse(gap ,cul))))/2, 0).ToString(cul);
					// The fractional gap is kept in tmpheight but cut off when cast to Top. Row 1
					// gets 42 + 32 + 6.4 = 80.4, so its Top is 80. Each following row is 38 pixels
					// lower: 118, 156 and so on up to 308.
					tmpheight = (_label10.Top + _label10.Height + (gap == ""?0:Double.Parse(gap ,cul)) * (scale == ""?0:Double.Parse(scale ,cul))).ToString(cul);
					_label1.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_label1.Height = (int)((labelheight == ""?0:Double.Parse(labelheight ,cul)) * (scale == ""?0:Double.Parse(scale ,cul)));
					_label1.Left = (int)(halfwidth == ""?0:Double.Parse(halfwidth ,cul));
					_cbxfield1.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_cbxfield1.Height = (int)((labelheight == ""?0:Double.Parse(labelheight ,cul)) * (scale == ""?0:Double.Parse(scale ,cul)));
					_cbxfield1.Left = (int)(_label1.Left + _label1.Width + (gap == ""?0:Double.Parse(gap ,cul)));

					// Each row is measured from the actual Top and Height of the row above, so
					// rounding does not build up across the seven rows.
					tmpheight = (_cbxfield1.Top + _cbxfield1.Height + (gap == ""?0:Double.Parse(gap ,cul)) * (scale == ""?0:Double.Parse(scale ,cul))).ToString(cul);
					_label2.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_label2.Height = (int)((labelheight == ""?0:Double.Parse(labelheight ,cul)) * (scale == ""?0:Double.Parse(scale ,cul)));
					_label2.Left = (int)(halfwidth == ""?0:Double.Parse(halfwidth ,cul));
					_cbxfield2.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_cbxfield2.Height = (int)((labelheight == ""?0:Double.Parse(labelheight ,cul)) * (scale == ""?0:Double.Parse(scale ,cul)));
					_cbxfield2.Left = (int)(_label2.Left + _label2.Width + (gap == ""?0:Double.Parse(gap ,cul)));

					tmpheight = (_cbxfield2.Top + _cbxfield2.Height + (gap == ""?0:Double.Parse(gap ,cul)) * (scale == ""?0:Double.Parse(scale ,cul))).ToString(cul);
					_label3.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_label3.Height = (int)((labelheight == ""?0:Double.Parse(labelheight ,cul)) * (scale == ""?0:Double.Parse(scale ,cul)));
					_label3.Left = (int)(halfwidth == ""?0:Double.Parse(halfwidth ,cul));
					_cbxfield3.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_cbxfield3.Height = (int)((labelheight == ""?0:Double.Parse(labelheight ,cul)) * (scale == ""?0:Double.Parse(scale ,cul)));
					_cbxfield3.Left = (int)(_label3.Left + _label3.Width + (gap == ""?0:Double.Parse(gap ,cul)));

					tmpheight = (_cbxfield3.Top + _cbxfield3.Height + (gap == ""?0:Double.Parse(gap ,cul)) * (scale == ""?0:Double.Parse(scale ,cul))).ToString(cul);
					_label4.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_label4.Height = (int)((labelheight == ""?0:Double.Parse(labelheight ,cul)) * (scale == ""?0:Double.Parse(scale ,cul)));
					_label4.Left = (int)(halfwidth == ""?0:Double.Parse(halfwidth ,cul));
					_cbxfield4.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_cbxfield4.Height = (int)((labelheight == ""?0:Double.Parse(labelheight ,cul)) * (scale == ""?0:Double.Parse(scale ,cul)));
					_cbxfield4.Left = (int)(_label4.Left + _label4.Width + (gap == ""?0:Double.Parse(gap ,cul)));

					tmpheight = (_cbxfield4.Top + _cbxfield4.Height + (gap == ""?0:Double.Parse(gap ,cul)) * (scale == ""?0:Double.Parse(scale ,cul))).ToString(cul);
					_label5.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_label5.Height = (int)((labelheight == ""?0:Double.Parse(labelheight ,cul)) * (scale == ""?0:Double.Parse(scale ,cul)));
					_label5.Left = (int)(halfwidth == ""?0:Double.Parse(halfwidth ,cul));
					_cbxfield5.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_cbxfield5.Height = (int)((labelheight == ""?0:Double.Parse(labelheight ,cul)) * (scale == ""?0:Double.Parse(scale ,cul)));
					_cbxfield5.Left = (int)(_label5.Left + _label5.Width + (gap == ""?0:Double.Parse(gap ,cul)));

					tmpheight = (_cbxfield5.Top + _cbxfield5.Height + (gap == ""?0:Double.Parse(gap ,cul)) * (scale == ""?0:Double.Parse(scale ,cul))).ToString(cul);
					_label6.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_label6.Height = (int)((labelheight == ""?0:Double.Parse(labelheight ,cul)) * (scale == ""?0:Double.Parse(scale ,cul)));
					_label6.Left = (int)(halfwidth == ""?0:Double.Parse(halfwidth ,cul));
					_cbxfield6.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_cbxfield6.Height = (int)((labelheight == ""?0:Double.Parse(labelheight ,cul)) * (scale == ""?0:Double.Parse(scale ,cul)));
					_cbxfield6.Left = (int)(_label6.Left + _label6.Width + (gap == ""?0:Double.Parse(gap ,cul)));

					tmpheight = (_cbxfield6.Top + _cbxfield6.Height + (gap == ""?0:Double.Parse(gap ,cul)) * (scale == ""?0:Double.Parse(scale ,cul))).ToString(cul);
					_label7.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_label7.Height = (int)((labelheight == ""?0:Double.Parse(labelheight ,cul)) * (scale == ""?0:Double.Parse(scale ,cul)));
					_label7.Left = (int)(halfwidth == ""?0:Double.Parse(halfwidth ,cul));
					_cbxfield7.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_cbxfield7.Height = (int)((labelheight == ""?0:Double.Parse(labelheight ,cul)) * (scale == ""?0:Double.Parse(scale ,cul)));
					_cbxfield7.Left = (int)(_label7.Left + _label7.Width + (gap == ""?0:Double.Parse(gap ,cul)));

					// The note label follows a full, unscaled gap below the last row (340 + 8 =
					// 348) and keeps the fixed height set in the branch above.
					_label9.Top = (int)(_cbxfield7.Top + _cbxfield7.Height + (gap == ""?0:Double.Parse(gap ,cul)));
					_label9.Left = (int)((gap == ""?0:Double.Parse(gap ,cul)) * 2);

					// Four equal gaps around the check box and two buttons, as in the top row:
					// (800 - (240 + 100 + 80)) / 4 = 95, giving Lefts of 95, 430 and 625.
					halfwidth = Math.Round(((_panel1.Width - (_checkdefault.Width + _buttonsetupcancel.Width + _buttonok.Width))/4.0), 0).ToString(cul);
					tmpheight = (_label9.Top + _label9.Height + (gap == ""?0:Double.Parse(gap ,cul))).ToString(cul);
					_checkdefault.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_checkdefault.Height = (int)((labelheight == ""?0:Double.Parse(labelheight ,cul)) * (scale == ""?0:Double.Parse(scale ,cul)));
					_checkdefault.Left = (int)(halfwidth == ""?0:Double.Parse(halfwidth ,cul));
					_buttonsetupcancel.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_buttonsetupcancel.Height = (int)((objheight == ""?0:Double.Parse(objheight ,cul)) * (scale == ""?0:Double.Parse(scale ,cul)));
					_buttonsetupcancel.Left = (int)(_checkdefault.Left + _checkdefault.Width + (halfwidth == ""?0:Double.Parse(halfwidth ,cul)));
					_buttonok.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_buttonok.Height = (int)((objheight == ""?0:Double.Parse(objheight ,cul)) * (scale == ""?0:Double.Parse(scale ,cul)));
					_buttonok.Left = (int)(_buttonsetupcancel.Left + _buttonsetupcancel.Width + (halfwidth == ""?0:Double.Parse(halfwidth ,cul)));

					_panel1.Refresh();

					// The sort panel is inset by one margin on all sides. In landscape the height
					// starts at 65% of the window (356 for 548), or at 45% otherwise. This
					// starting value is replaced further down by a height fitted to the panel's
					// contents.
					_panelsort.Top = (int)(top == ""?0:Double.Parse(top ,cul));
					_panelsort.Left = (int)(top == ""?0:Double.Parse(top ,cul));
					_panelsort.Width = (int)((windowwidth == ""?0:Double.Parse(windowwidth ,cul)) - 2 * _panelsort.Left);
					if ((windowwidth == ""?0:Double.Parse(windowwidth ,cul)) > (windowheight == ""?0:Double.Parse(windowheight ,cul)))
					{
						_panelsort.Height = (int)((windowheight == ""?0:Double.Parse(windowheight ,cul)) * 0.65);
					}
					else
					{
						_panelsort.Height = (int)(Math.Round((windowheight == ""?0:Double.Parse(windowheight ,cul)) * 0.45, 0));
					}

					// Centres the field label/combo pair: (784 - (80 + 260 + 8)) / 2 = 218. The
					// order row below is centred separately because its widths differ.
					halfwidth = Math.Round(((_panelsort.Width - (_label18.Width + _cmbxsort.Width + (top == ""?0:Double.Parse(top ,cul))))/2), 0).ToString(cul);
					_label18.Top = (int)((top == ""?0:Double.Parse(top ,cul)) * 2);
					_label18.Left = (int)(halfwidth == ""?0:Double.Parse(halfwidth ,cul));
					_label18.Height = (int)(labelheight == ""?0:Double.Parse(labelheight ,cul));
					_cmbxsort.Top = (int)((top == ""?0:Double.Parse(top ,cul)) * 2);
					_cmbxsort.Height = (int)(labelheight == ""?0:Double.Parse(labelheight ,cul));
					_cmbxsort.Left = (int)(_label18.Left + _label18.Width + (top == ""?0:Double.Parse(top ,cul)));
					halfwidth = Math.Round(((_panelsort.Width - (_label17.Width + _cmbxsortorder.Width + (top == ""?0:Double.Parse(top ,cul))))/2), 0).ToString(cul);
					// The second row sits two margins below the first: 16 + 40 + 16 = 72.
					_label17.Top = (int)(_label18.Top + _label18.Height + (top == ""?0:Double.Parse(top ,cul)) * 2);
					_label17.Left = (int)(halfwidth == ""?0:Double.Parse(halfwidth ,cul));
					_label17.Height = (int)(labelheight == ""?0:Double.Parse(labelheight ,cul));
					_cmbxsortorder.Top = (int)(_label18.Top + _label18.Height + (top == ""?0:Double.Parse(top ,cul)) * 2);
					_cmbxsortorder.Height = (int)(labelheight == ""?0:Double.Parse(labelheight ,cul));
					_cmbxsortorder.Left = (int)(_label17.Left + _label17.Width + (top == ""?0:Double.Parse(top ,cul)));

					// Three equal gaps around two buttons: (784 - 180) / 3 = 201.33, rounded to
					// 201. The cancel button is placed left of the sort button, at 201, and the
					// sort button at 492.
					halfwidth = Math.Round(((_panelsort.Width - (_buttonsort.Width + _buttonsortcancel.Width))/3.0), 0).ToString(cul);
					// The buttons sit one and a half margins below the order row: 72 + 40 + 12 =
					// 124.
					_buttonsort.Top = (int)(_label17.Top + _label17.Height + (top == ""?0:Double.Parse(top ,cul)) * 1.5);
					_buttonsort.Height = (int)(objheight == ""?0:Double.Parse(objheight ,cul));
					_buttonsortcancel.Top = (int)(_label17.Top + _label17.Height + (top == ""?0:Double.Parse(top ,cul)) * 1.5);
					_buttonsortcancel.Height = (int)(objheight == ""?0:Double.Parse(objheight ,cul));
					_buttonsortcancel.Left = (int)(halfwidth == ""?0:Double.Parse(halfwidth ,cul));
					_buttonsort.Left = (int)(_buttonsortcancel.Left + _buttonsortcancel.Width + (halfwidth == ""?0:Double.Parse(halfwidth ,cul)));

					// The panel shrinks to end two margins below the buttons: 124 + 46 + 16 = 186.
					tmpheight = (_buttonsort.Top + _buttonsort.Height + (top == ""?0:Double.Parse(top ,cul)) * 2).ToString(cul);
					_panelsort.Height = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));

					_panelsort.Refresh();

					// The filter panel follows the same scheme as the sort panel: inset by one
					// margin, a provisional height of 75% or 60% of the window, then resized to
					// its contents.
					_panelfilter.Top = (int)(top == ""?0:Double.Parse(top ,cul));
					_panelfilter.Left = (int)(top == ""?0:Double.Parse(top ,cul));
					_panelfilter.Width = (int)((windowwidth == ""?0:Double.Parse(windowwidth ,cul)) - 2 * _panelfilter.Left);
					if ((windowwidth == ""?0:Double.Parse(windowwidth ,cul)) > (windowheight == ""?0:Double.Parse(windowheight ,cul)))
					{
						_panelfilter.Height = (int)((windowheight == ""?0:Double.Parse(windowheight ,cul)) * 0.75);
					}
					else
					{
						_panelfilter.Height = (int)(Math.Round((windowheight == ""?0:Double.Parse(windowheight ,cul)) * 0.6, 0));
					}

					// Each row is centred on its own widths. The field row gives (784 - 348) / 2 =
					// 218, and the text row gives (784 - 358) / 2 = 213.
					halfwidth = Math.Round(((_panelfilter.Width - (_labelfield.Width + _cmbxfilter.Width + (top == ""?0:Double.Parse(top ,cul))))/2), 0).ToString(cul);
					_labelfield.Top = (int)((top == ""?0:Double.Parse(top ,cul)) * 2);
					_labelfield.Height = (int)(labelheight == ""?0:Double.Parse(labelheight ,cul));
					_labelfield.Left = (int)(halfwidth == ""?0:Double.Parse(halfwidth ,cul));
					_cmbxfilter.Top = (int)((top == ""?0:Double.Parse(top ,cul)) * 2);
					_cmbxfilter.Height = (int)(labelheight == ""?0:Double.Parse(labelheight ,cul));
					_cmbxfilter.Left = (int)(_labelfield.Left + _labelfield.Width + (top == ""?0:Double.Parse(top ,cul)));
					halfwidth = Math.Round(((_panelfilter.Width - (_label16.Width + _txtfilter.Width + (top == ""?0:Double.Parse(top ,cul))))/2), 0).ToString(cul);
					_label16.Top = (int)((_labelfield.Top + _labelfield.Height + (top == ""?0:Double.Parse(top ,cul)) * 2));
					_label16.Height = (int)(labelheight == ""?0:Double.Parse(labelheight ,cul));
					_label16.Left = (int)(halfwidth == ""?0:Double.Parse(halfwidth ,cul));
					_txtfilter.Top = (int)((_labelfield.Top + _labelfield.Height + (top == ""?0:Double.Parse(top ,cul)) * 2));
					_txtfilter.Height = (int)(labelheight == ""?0:Double.Parse(labelheight ,cul));
					_txtfilter.Left = (int)(_label16.Left + _label16.Width + (top == ""?0:Double.Parse(top ,cul)));

					// The check box starts one margin right of the text row's label: 213 + 8 =
					// 221. Its Top is one margin below the text box, at 72 + 40 + 8 = 120.
					_chklike.Top = (int)((_txtfilter.Top + _txtfilter.Height + (top == ""?0:Double.Parse(top ,cul))));
					_chklike.Height = (int)(labelheight == ""?0:Double.Parse(labelheight ,cul));
					_chklike.Left = (int)((halfwidth == ""?0:Double.Parse(halfwidth ,cul)) + (top == ""?0:Double.Parse(top ,cul)));

					_buttonfilter.Top = (int)(_chklike.Top + _chklike.Height + (top == ""?0:Double.Parse(top ,cul)) * 2);
					_buttonfiltercancel.Top = (int)(_chklike.Top + _chklike.Height + (top == ""?0:Double.Parse(top ,cul)) * 2);
					_buttonfilter.Height = (int)(objheight == ""?0:Double.Parse(objheight ,cul));
					_buttonfiltercancel.Height = (int)(objheight == ""?0:Double.Parse(objheight ,cul));
					// The two buttons get three equal gaps, as on the sort panel. Because
					// halfwidth is used for Left, the Tops and heights are set before this value
					// is replaced.
					halfwidth = Math.Round(((_panelfilter.Width - (_buttonfilter.Width + _buttonfiltercancel.Width))/3.0), 0).ToString(cul);
					_buttonfiltercancel.Left = (int)(halfwidth == ""?0:Double.Parse(halfwidth ,cul));
					_buttonfilter.Left = (int)(_buttonfiltercancel.Left + _buttonfiltercancel.Width + (halfwidth == ""?0:Double.Parse(halfwidth ,cul)));

					// The final height ends two margins below the buttons: (120 + 40 + 16) + 46 +
					// 16 = 238.
					tmpheight = (_buttonfilter.Top + _buttonfilter.Height + (top == ""?0:Double.Parse(top ,cul)) * 2).ToString(cul);
					_panelfilter.Height = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));

					_panelfilter.Refresh();

					_trppc.Refresh();

					// The second view's panel covers the usable area like _panel4, with its three
					// top buttons spaced in four equal gaps: (800 - 360) / 4 = 110.
					_panel3.Top = 0;
					_panel3.Left = 0;
					_panel3.Width = (int)(windowwidth == ""?0:Double.Parse(windowwidth ,cul));
					_panel3.Height = (int)(windowheight == ""?0:Double.Parse(windowheight ,cul));
					halfwidth = Math.Round(((windowwidth == ""?0:Double.Parse(windowwidth ,cul)) - (_buttondelete.Width + _buttonedit.Width + _buttonnew.Width))/4, 0).ToString(cul);

					_buttondelete.Top = (int)(top == ""?0:Double.Parse(top ,cul));
					_buttondelete.Height = (int)(objheight == ""?0:Double.Parse(objheight ,cul));
					_buttondelete.Left = (int)(halfwidth == ""?0:Double.Parse(halfwidth ,cul));
					
					_buttonedit.Top = (int)(top == ""?0:Double.Parse(top ,cul));
					_buttonedit.Height = (int)(objheight == ""?0:Double.Parse(objheight ,cul));
					_buttonedit.Left = (int)(_buttondelete.Left + _buttondelete.Width + (halfwidth == ""?0:Double.Parse(halfwidth ,cul)));

					_buttonnew.Top = (int)(top == ""?0:Double.Parse(top ,cul));
					_buttonnew.Height = (int)(objheight == ""?0:Double.Parse(objheight ,cul));
					_buttonnew.Left = (int)(_buttonedit.Left + _buttonedit.Width + (halfwidth == ""?0:Double.Parse(halfwidth ,cul)));


					// The preview label sits at button height plus two margins, 46 + 16 = 62,
					// matching the first view.
					_previewth.Top = (int)((objheight == ""?0:Double.Parse(objheight ,cul)) + 2 * (top == ""?0:Double.Parse(top ,cul)));
					_previewth.Left = (int)(top == ""?0:Double.Parse(top ,cul));
					_previewth.Height = (int)(labelheight == ""?0:Double.Parse(labelheight ,cul));
					// The width is derived from _preview.Left rather than _previewth.Left, so
					// _preview must already be placed. Both margins are equal here.
					_previewth.Width = (int)((windowwidth == ""?0:Double.Parse(windowwidth ,cul)) - 2 * _preview.Left);

					_table2.Top = (int)(_previewth.Top + _previewth.Height + (top == ""?0:Double.Parse(top ,cul)));
					// Uses the same height formula as _table1, and so also ends the spacer height
					// above the bottom.
					_table2.Height = (int)((windowheight == ""?0:Double.Parse(windowheight ,cul)) - ((objheight == ""?0:Double.Parse(objheight ,cul)) + _previewth.Height + 3 * (top == ""?0:Double.Parse(top ,cul)) + (spacer == ""?0:Double.Parse(spacer ,cul))));
					_table2.Left = (int)(top == ""?0:Double.Parse(top ,cul));
					_table2.Width = (int)(_panel3.Width - 2 * _table2.Left);

					// Column widths are computed and applied the same way as for _table1, with the
					// same table-style requirements.
					colwidth = Math.Round((_table2.Width - (headingheight == ""?0:Double.Parse(headingheight ,cul)))/_table2.dataTable.Columns.Count, 0).ToString(cul);

					iIdx = "0";
					while (Double.Parse(iIdx ,cul) <= (_table2.dataTable.Columns.Count) - 1)
					{
						_table2.TableStyles[0].GridColumnStyles[_table2.TableStyles[0].GridColumnStyles[(int)(iIdx == ""?0:Double.Parse(iIdx ,cul))].MappingName].Width = (int)(colwidth == ""?0:Double.Parse(colwidth ,cul));
						iIdx = (Double.Parse(iIdx ,cul) + 1).ToString(cul);
					}

					_panel3.Refresh();

					// In landscape the provisional height is the full window height, otherwise
					// three quarters of it. It is replaced below by a fitted height.
					_panelthought.Top = (int)(top == ""?0:Double.Parse(top ,cul));
					_panelthought.Left = (int)(top == ""?0:Double.Parse(top ,cul));
					_panelthought.Width = (int)((windowwidth == ""?0:Double.Parse(windowwidth ,cul)) - 2 * _panelthought.Left);
					if ((windowwidth == ""?0:Double.Parse(windowwidth ,cul)) > (windowheight == ""?0:Double.Parse(windowheight ,cul)))
					{
						_panelthought.Height = (int)(windowheight == ""?0:Double.Parse(windowheight ,cul));
					}
					else
					{
						_panelthought.Height = (int)(Math.Round(3 * (windowheight == ""?0:Double.Parse(windowheight ,cul)) / 4, 0));
					}

					// Centres the heading label: (784 - 260) / 2.0 = 262.
					halfwidth = Math.Round((_panelthought.Width - _labelth.Width)/2.0, 0).ToString(cul);
					_labelth.Top = (int)(top == ""?0:Double.Parse(top ,cul));
					_labelth.Height = (int)(labelheight == ""?0:Double.Parse(labelheight ,cul));
					_labelth.Left = (int)(halfwidth == ""?0:Double.Parse(halfwidth ,cul));
					// The call is made after the label is sized and placed, and passes the control
					// looked up by name together with _flb.alCenter.
					_flb.TextAlignment((Control)CEnhancedObject.GetControlStringOrRef("LabelTH"),  (int)_flb.alCenter);

					// The rule is placed 2 pixels above the heading's bottom edge (8 + 40 - 2 =
					// 46), so it overlaps the label's last two rows.
					_labellineeditthought.Top = (int)(_labelth.Top + _labelth.Height - 2);
					_labellineeditthought.Left = (int)(top == ""?0:Double.Parse(top ,cul));
					_labellineeditthought.Width = (int)(_panelthought.Width - 2 * (top == ""?0:Double.Parse(top ,cul)));
					_labellineeditthought.Height = 1;

					// The Left of the first label also anchors the later labels, and its right
					// edge plus one margin anchors the text boxes and the topic combo box. (784 -
					// (110 + 340 + 8)) / 2 = 163, so the inputs start at 163 + 110 + 8 = 281.
					halfwidth = Math.Round(((_panelthought.Width - (_label13.Width + _tbxthought.Width + (top == ""?0:Double.Parse(top ,cul))))/2), 0).ToString(cul);
					tmpheight = (_labelth.Top + _labelth.Height + (top == ""?0:Double.Parse(top ,cul))).ToString(cul);
					_label13.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_label13.Height = (int)(labelheight == ""?0:Double.Parse(labelheight ,cul));
					_label13.Left = (int)(halfwidth == ""?0:Double.Parse(halfwidth ,cul));
					_tbxthought.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_tbxthought.Height = (int)(labelheight == ""?0:Double.Parse(labelheight ,cul));
					_tbxthought.Left = (int)(_label13.Left + _label13.Width + (top == ""?0:Double.Parse(top ,cul)));
					// Each row starts one margin below the row above: 56, 104, 152 and 200 on the
					// large set.
					tmpheight = (_label13.Top + _label13.Height + (top == ""?0:Double.Parse(top ,cul))).ToString(cul);
					_label14.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_label14.Height = (int)(labelheight == ""?0:Double.Parse(labelheight ,cul));
					_label14.Left = (int)(halfwidth == ""?0:Double.Parse(halfwidth ,cul));

					tmpheight = (_label14.Top + _label14.Height + (top == ""?0:Double.Parse(top ,cul))).ToString(cul);
					_cmbxtopic.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_cmbxtopic.Height = (int)(labelheight == ""?0:Double.Parse(labelheight ,cul));
					_cmbxtopic.Left = (int)(_label13.Left + _label13.Width + (top == ""?0:Double.Parse(top ,cul)));
					tmpheight = (_cmbxtopic.Top + _cmbxtopic.Height + (top == ""?0:Double.Parse(top ,cul))).ToString(cul);
					_label20.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_label20.Height = (int)(labelheight == ""?0:Double.Parse(labelheight ,cul));
					_label20.Left = (int)(halfwidth == ""?0:Double.Parse(halfwidth ,cul));
					_tbxtopic.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_tbxtopic.Height = (int)(labelheight == ""?0:Double.Parse(labelheight ,cul));
					_tbxtopic.Left = (int)(_label13.Left + _label13.Width + (top == ""?0:Double.Parse(top ,cul)));

					// The button gaps use _panelfilter.Width. That panel was given the same inset
					// and width as this one, so at 800 wide: (784 - 240) / 3 = 181.
					halfwidth = Math.Round(((_panelfilter.Width - (_buttonthoughtcancel.Width + _buttonthoughtsubmit.Width))/3.0), 0).ToString(cul);
					tmpheight = (_label20.Top + _label20.Height + (top == ""?0:Double.Parse(top ,cul)) * 2).ToString(cul);
					_buttonthoughtcancel.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_buttonthoughtsubmit.Top = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));
					_buttonthoughtcancel.Height = (int)(objheight == ""?0:Double.Parse(objheight ,cul));
					_buttonthoughtsubmit.Height = (int)(objheight == ""?0:Double.Parse(objheight ,cul));
					_buttonthoughtcancel.Left = (int)(halfwidth == ""?0:Double.Parse(halfwidth ,cul));
					_buttonthoughtsubmit.Left = (int)(_buttonthoughtcancel.Left + _buttonthoughtcancel.Width + (halfwidth == ""?0:Double.Parse(halfwidth ,cul)));

					// The panel height is fitted to end two margins below the buttons: (200 + 40 +
					// 16) + 46 + 16 = 318.
					tmpheight = (_buttonthoughtcancel.Top + _buttonthoughtcancel.Height + (top == ""?0:Double.Parse(top ,cul)) * 2).ToString(cul);
					_panelthought.Height = (int)(tmpheight == ""?0:Double.Parse(tmpheight ,cul));

					_panelthought.Refresh();

					_thoughts.Refresh();

					// The tree panel is sized to the usable area. Its Top and Left are not set
					// here.
					_paneltree.Height = (int)(windowheight == ""?0:Double.Parse(windowheight ,cul));
					_paneltree.Width = (int)(windowwidth == ""?0:Double.Parse(windowwidth ,cul));
					// The tree panel is brought in front of its sibling controls before it is
					// refreshed.
					_paneltree.BringToFront();
					_paneltree.Refresh();
					_labeltreeview.Top = (int)(top == ""?0:Double.Parse(top ,cul));
					_labeltreeview.Left = (int)(top == ""?0:Double.Parse(top ,cul));
					// The heading and rule widths come straight from the screen width, which
					// equals windowwidth, less a margin on each side: 800 - 16 = 784.
					_labeltreeview.Width = (int)((Screen.PrimaryScreen.Bounds.Width - 2 * (top == ""?0:Double.Parse(top ,cul))));
					_labeltreeview.Height = (int)(labelheight == ""?0:Double.Parse(labelheight ,cul));
					_flb.TextAlignment((Control)CEnhancedObject.GetControlStringOrRef("LabelTreeView"),  (int)_flb.alCenter);
					_labellinetreeview.Top = (int)((_labeltreeview.Top + _labeltreeview.Height) + ((top == ""?0:Double.Parse(top ,cul))/4));
					_labellinetreeview.Left = (int)(top == ""?0:Double.Parse(top ,cul));
					_labellinetreeview.Width = (int)(((Screen.PrimaryScreen.Bounds.Width - 2 * (top == ""?0:Double.Parse(top ,cul)))));
					_labellinetreeview.Height = 1;
					// The tree starts one margin below the rule. The heading ends at 48, the rule
					// is at 48 + 2 = 50, so the tree's Top is 51 + 8 = 59. Its Left is indented
					// two margins, at 16, and its width is 768.
					_tree.Top = (int)((_labellinetreeview.Top + _labellinetreeview.Height) + (top == ""?0:Double.Parse(top ,cul)));
					_tree.Left = (int)((top == ""?0:Double.Parse(top ,cul)) * 2);
					_tree.Width = (int)(((Screen.PrimaryScreen.Bounds.Width - 4 * (top == ""?0:Double.Parse(top ,cul)))));
					// The height recomputes the usable height from the screen and leaves the
					// spacer free at the bottom: 548 - (51 + 8 + 52) = 437.
					_tree.Height = (int)(((Screen.PrimaryScreen.Bounds.Height - 52) - ((_labellinetreeview.Top + _labellinetreeview.Height) + (top == ""?0:Double.Parse(top ,cul)) + (spacer == ""?0:Double.Parse(spacer ,cul)))));
					_tree.Refresh();

					_formtree.Refresh();

					// The layout finishes by returning an empty string. Callers cannot tell this
					// outcome apart from the error path by the return value.
					return "";
				}
				catch(Exception ex)
				{
					// Any exception, such as a failed parse, a missing table style or column
					// style, or an unset control, is passed to ShowError with this method's name.
					// Controls already changed before the failure keep their new sizes and
					// positions.
					ShowError(ex, "_adjustscreen");
					return "";
				}
			}
			}
}
