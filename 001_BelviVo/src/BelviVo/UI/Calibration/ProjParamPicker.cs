/*
 * Edits a PROJ parameter string through a projection combo picker above a stack of labelled
 * textboxes, one per parameter, all inside a scrollable. Setting Value selects the projection from
 * the string's "proj" key and rebuilds the stack. Reading Value joins the stack's non-empty fields
 * back into a string. Picking another projection rebuilds the stack from that projection's
 * parameters. Textboxes are cached by key and reused across rebuilds. The Check button tests the
 * current string by building a Proj4 from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Proj4CSharp;
using static Proj4CSharp.Parameters;
using LanraVia.Db;
using LanraVia.Maps.Projection;

namespace BelviVo.UI.Calibration
{
	public class ProjParamPicker : IProjParamsPicker<ProjParams>
	{

		StackLayout _paramsStack;
		Scrollable _scrollable;

		IProjParamsPicker<Projdef> _projPicker;
		/// <summary>
		/// Widths shared by the projection picker (w1, w2) and each parameter field (w1, w3).
		/// </summary>
		int w1 = 120, w2 = 220, w3 = 60;
		/// <summary>
		/// Keyed by parameter name; GetField reuses an entry, so each textbox is subscribed to
		/// OnFieldChanged only once.
		/// </summary>
		Dictionary<string, LabelTextbox> allfields;
		Label _info;
		Button _check;

		ParameterMode _parametermode;
		public Control PickerControl { get { return _scrollable; } }
		public ProjParams Value
		{
			get
			{
				string projparams = "";
				using (var enumerator = _paramsStack.Items.GetEnumerator())
					while (enumerator.MoveNext())
					{
						LabelTextbox textbox = enumerator.Current.Control as LabelTextbox;
						if (textbox != null)
						{
							if (string.IsNullOrEmpty(textbox.Text))
								continue;
							// For example, fields proj=tmerc, k=0.9996 and an empty lat_0 give
							// "proj=tmerc k=0.9996"; the hidden proj field still counts, since
							// only empty text is skipped.
							projparams = projparams + " " + textbox.Label + "=" + textbox.Text;
						}
					}
				return new ProjParams { Source = projparams.Trim() };
			}
			set
			{
				// Any exception from parsing or rebuilding is swallowed without feedback.
				try
				{
					foreach (var x in Proj4CSharp.Proj4CSharp.SplitParametersValues(value.Source))
					{
						switch (x.Key)
						{
							case "proj": _projPicker.Value = new Projdef(x.Value); break;
						}
					}
					UpdateManualFields(value.Source);
				}
				catch (Exception)
				{
				}
			}
		}

		public event ProjParamsChangedDelegate<ProjParams> OnNewValue;

		void Init()
		{
			allfields = new Dictionary<string, LabelTextbox>();

			_paramsStack = StandardLayouts.CreateVerticalStack(3, new Eto.Drawing.Padding(0, 0, 0, 0));

			_info = new Label { Width = 350 };
			_check = new Imaging.SyncButton { Text = "Check" };
			_check.Click += btnCheckProjection;

			_projPicker = new ProjectionComboPicker(_parametermode,w1,w2);
			_projPicker.OnNewValue += EnsureOrthogonalProjdefCCT;
			_projPicker.PickerControl.Enabled = _parametermode == ParameterMode.All;

			var layout = StandardLayouts.CreateVerticalStack(_projPicker.PickerControl, _paramsStack,_info, _check);

			_scrollable = new Scrollable { Content = layout };
		}

		void UpdateManualFields(string parameters)
		{
			// Order is the given string's fields, then the message label, then each other key from
			// the first AllProjectionsDatum entry, filled with that entry's value.
			_paramsStack.Items.Clear();

			foreach (var x in Proj4CSharp.Proj4CSharp.SplitParametersValues(parameters).ToList())
			{
				_paramsStack.Items.Add(GetField(x));
			}

			_paramsStack.Items.Add(new Label { Text = Proj4CSharp.Proj4CSharp.MessageManualparameters });

			foreach (var x in Proj4CSharp.Proj4CSharp.SplitParametersValues(Proj4CSharp.Parameters.AllProjectionsDatum.First().ProjParams))
			{
				if (x.Key != "proj" && !Proj4CSharp.Proj4CSharp.SplitParametersValues(parameters).Any(p => p.Key == x.Key))
					_paramsStack.Items.Add(GetField(x));
			}
			// Reflects the rebuilt stack, including values taken from the template.
			_info.Text = Value.Source;
		}
		void SetManualFields()
		{
			try
			{
				// The instance is built only as a validity test; a failure's message is shown
				// instead.
				new LanraVia.Maps.Projection.Proj4(Value.Source);
				Helper.ShowMessage("Projection OK", MessageBoxType.Information);
			}
			catch (Exception ex)
			{
				Helper.ShowMessage(Proj4CSharp.Proj4CSharp.MesssageProjectionError + ex.Message, MessageBoxType.Warning);
			}
		}
		LabelTextbox GetField(KeyValuePair<string, string> x)
		{
			if (!allfields.ContainsKey(x.Key))
			{
				string hint = Proj4CSharp.Parameters.ParameterHint(x.Key);
				var textbox = new LabelTextbox(x.Key, "", w1, w3, false, x.Key != "proj", hint) { Visible = (x.Key != "proj") };
				textbox.OnNewValue += OnFieldChanged;
				allfields.Add(x.Key, textbox);
			}
			LabelTextbox field = allfields[x.Key];
			field.Text = x.Value;
			return field;
		}

		void btnCheckProjection(object sender, EventArgs e)
		{
			SetManualFields();
		}

		void EnsureOrthogonalProjdefCCT(Projdef projdef)
		{
			// Passes null when the picker has no projection.
			UpdateManualFields(_projPicker.Value?.ProjParams);
		}

		void OnFieldChanged(TextControl sender)
		{
			_info.Text = Value.Source;
		}

    }

  
}
