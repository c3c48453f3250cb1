/*
 * Builds a details panel where the user picks which Covid-19 figure (cases, recovered or deaths)
 * the shared GlobalCasesLayer shows; each pick updates that static mode and asks the command
 * manager to refresh the layer's marked selection.
 */
#nullable enable
using Eto.Forms;
using BelviVo;
using BelviVo.UI;
using BelviVo.UI.Xplorer;
using LanraVia.Db;
using System.Collections.Generic;
using Eto.Drawing;

namespace SylaNor.Maps.Source.Covid19
{

	public class MoreInfoCovid : MoreInfoNone
	{
		public MoreInfoCovid(object details) {
			// A direct cast, so any other argument type throws InvalidCastException.
			var da = (DetailsControl)details;
			var t19 = new Label { Text = Localiztion.Text("[Covid19Title]") };
			var picker = new OptionPicker<eMode>(Localiztion.Text("[Mode]"),0,0,0)
				{	ValueLabels = new List<string> {Localiztion.Text("[Cases]"), Localiztion.Text("[Recovered]"),Localiztion.Text("[Deaths]")},
				Values = new List<eMode>{ eMode.Cases, eMode.Recovered, eMode.Deaths},
				};
			picker.SelectedItem = GlobalCasesLayer.Mode;
			// The handler writes the static mode first, so the update that follows sees the new
			// value.
			picker.OnNewValue += async v => {
				GlobalCasesLayer.Mode = v;
				await QvxApp.CommandManager.UpdateAfterChange(new Selection(GlobalCasesLayer.MarkexForUpdate));
				};
			var wh = new WikiHelpButton("Covid-19");
			var t = new TableLayout{Padding = new Padding(0, 0, 0, 12), Spacing = new Size(3,3)};

			t.Rows.Add(StandardLayouts.CreateHorizontalStack(new Padding(0), picker, wh));
			t.Rows.Add(t19);
			Content = t;
			}

		}

	}
