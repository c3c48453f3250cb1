/*
 * Lays out controls as one horizontal table row and can copy its button groups into a context
 * menu. The constructor gives each null entry an empty stretching cell and each non-button its own
 * cell. Buttons are packed into horizontal StackLayout cells, and a new one starts whenever a
 * button's string Tag differs from the previous button's. BuildContextMenu reads back the
 * StackLayout cells of that first row and adds each button's Command as a menu item, so it depends
 * on the layout the constructor set.
 */
using Eto.Drawing;
using Eto.Forms;
using BelviVo.UI.Icons;
using LanraVia.Localization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelviVo.UI.Controls
{
		public class GroupedButtonToolbar : Panel
		{
				private int SPACING = 1;
				private Padding padding = 3;

				public GroupedButtonToolbar(float themeColor, params Control[] controls)
				{
						TableRow tableRow = new TableRow();
						string tag = "";
						StackLayout stackLayout = null;

						Control[] contents = controls;

						TableLayout tl = new TableLayout();
						tl.Padding = padding;
						tl.Spacing = new Size(16, 0);
						// A positive themeColor is used as a grayscale level; zero or a negative
						// value leaves the background transparent.
						tl.BackgroundColor = themeColor > 0 ? Color.FromGrayscale(themeColor) : Colors.Transparent; ;
						foreach(Control ch in contents)
						{
								if(ch == null)
								{
										tableRow.Cells.Add(new TableCell(null, true));
										continue;
								}

								if(!(ch is Button))
								{
										tableRow.Cells.Add(ch);
										continue;
								}

								ch.BackgroundColor = Colors.Transparent;

								string tag1 = ch.Tag as string;
								// Null and non-button entries do not close the current group, so a
								// later button with the same Tag joins the earlier StackLayout.
								if(stackLayout == null || tag != tag1)
								{
										tag = tag1;

										stackLayout = new StackLayout
										{
												Orientation = Orientation.Horizontal,
												Padding = 0,
												Spacing = SPACING,
												VerticalContentAlignment = VerticalAlignment.Center
										};

										tableRow.Cells.Add(stackLayout);
								}

								stackLayout.Items.Add(ch);
						}

						tl.Rows.Add(tableRow);
						this.Content = tl;
				}


				public void BuildContextMenu(ContextMenuEx contextMenu, bool show_show)
				{
						var btnList = (this.Content as TableLayout).Rows[0].Cells.Where(tc => tc.Control is StackLayout).GetEnumerator();

						ButtonMenuItem btn_more = contextMenu.Items.GetSubmenu(AppResources.TextToolbar, 0, true, true);
						ButtonMenuItem btn_current=null;
						string title=null;

						try
						{
								while(btnList.MoveNext())
								{
										List<Button> buttons = (btnList.Current.Control as StackLayout).Children.Select(c => c as Button).ToList();
										title = (string)buttons.First().Tag ?? "";

										// Groups whose Tag ends in "-" are left out of the menu.
										if(title.EndsWith("-"))
										{
												continue;
										}

										// With show_show, every group goes straight into the
										// toolbar submenu after a separator; otherwise each group
										// gets its own submenu named by its Tag.
										if(show_show)
										{
												btn_current = btn_more;
												btn_current.Items.Add(new SeparatorMenuItem());
										}
										else
										{
												btn_current = btn_more.Items.GetSubmenu(title, 0, true, true);
										}

										Command btnCommand = null;
										foreach(Button btn in buttons)
										{
												btnCommand = btn.Command as Command;

												// This changes the shared Command as well, so its
												// menu text becomes the tooltip wherever else it is
												// used.
												btnCommand.MenuText = btnCommand.ToolTip;

												btn_current.Items.Add(btnCommand.CreateMenuItem());
										}
								}

						}
						finally
						{

								if(btnList != null)
								{
										btnList.Dispose();
								}
						}
				

						}

						/// <summary>
						/// The control must have a parent whenever its size changes, since the
						/// parent's width is read.
						/// </summary>
						protected override void OnSizeChanged(EventArgs e)
						{
								base.OnSizeChanged(e);
								_ = Parent.Width;
						}

				}



}
