/*
 * Builds toolbar buttons with a shared style and size, and sets a Tag that GroupedButtonToolbar
 * uses to group them.
 */
using BelviVo.UI.Icons;
using Eto.Drawing;
using Eto.Forms;
using System;
using System.Collections.Concurrent;


namespace BelviVo.UI.Controls
{
		public static class ToolbarExExtensions
		{
				public static StatusButton ToStatusButton(this object cmdObject,  string Group_Title = null)
				{
						// The argument must be a Command; if MenuText or ToolTip is empty, it is
						// filled from the other.
						Command command = (Command)cmdObject;

						if(string.IsNullOrEmpty(command.MenuText))
						{
								command.MenuText = command.ToolTip;
						}
						else
						{
								if(string.IsNullOrEmpty(command.ToolTip))
								{
										command.ToolTip = command.MenuText;
								}
						}

						StatusButton btn = new StatusButton(command.Image);
						btn.Command = command;
						btn.ToolTip = command.ToolTip;
						btn.Enabled = command.Enabled;
						btn.Size = EtoHelper.ButtomImageSize;
						btn.Style = "ii_URL";

						// A title of "Edit" gives the Tag "Kind_URLEdit", while no title gives an
						// empty Tag, so all untitled buttons share one group.
						btn.Tag = ((Group_Title != null) ? ("Kind_URL" + Group_Title) : string.Empty);
						// Keeps the button's Enabled state in step with the command's.
						command.EnabledChanged += (object S, EventArgs E) => { btn.Enabled = command.Enabled; };
						return btn;
				}

				public static Button CreateToolbarButton(object text, object tooltip, object image, string Group_Title = null)
				{
						var btn = new Button();
						// The text and tooltip arguments are cast to string, so they must be
						// strings or null.
						btn.Text = (string)text;
						btn.ToolTip = (string)tooltip;

						btn.Image = IconFactory.GetToolbarBitmap(image, 0, 2);
						btn.Style = "ii_URL";
						btn.Size = EtoHelper.ButtomImageSize;

						btn.Tag = ((Group_Title != null) ? ("Kind_URL" + Group_Title) : string.Empty);
						return btn;
				}

		}

}
