/*
 * Shows a truck's dimensions and weight as one label with an edit button. SetProfile must run
 * first: it hides the panel unless the profile is a truck, and stores that truck in _parameter.
 * The edit button opens a modal dialog with four text fields filled in the user's selected units.
 * On confirm, each field that parses overwrites its value on _parameter, the label is refreshed,
 * and OnNewValue is raised with that same object.
 */
using Eto.Drawing;
using Eto.Forms;
using Newtonsoft.Json.Linq;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Navi.Profiles;
using System;

namespace BelviVo.UI.Routing
{
    public class TruckParameterControl : Panel
    {
        public event ValueChangedDelegate OnNewValue;
        public delegate void ValueChangedDelegate(Truck truckparameter);


        public Truck Parameter { get { return _parameter; } }

        Truck _parameter = null;

        Label _label;
        Button _btnEdit;

        public TruckParameterControl()
        {
            _label = new Label();

            _btnEdit = new Button() { Text = AppResources.MenuEdit };
            // The current values are turned into text in the selected length and weight units, so
            // the fields show them in the units the user will type back.
            _btnEdit.Click += async (a, b) =>
            {

                LabelTextbox length = new LabelTextbox(AppResources.Length, Units.ToStringUnit(_parameter.Length, Lang.SelectedUnits.LENGTH), 110, 70);
                LabelTextbox width = new LabelTextbox(AppResources.Width, Units.ToStringUnit(_parameter.Width, Lang.SelectedUnits.LENGTH), 110, 70);
                LabelTextbox height = new LabelTextbox(AppResources.Height, Units.ToStringUnit(_parameter.Height, Lang.SelectedUnits.LENGTH), 110, 70);
                LabelTextbox weight = new LabelTextbox(AppResources.Weight, Units.ToStringUnit(_parameter.Weight, Lang.SelectedUnits.WEIGHTLoaded), 110, 70);

                StackLayout layout = StandardLayouts.CreateVerticalStack(length, width, height, weight);
                DialogEx dialog = new DialogEx(AppResources.TruckDialog1,string.Empty, layout, Lang.SelectedUnits.RouteProfileButton1,
                    () =>
                      {
                          double valuedouble;

                          // Text that ParseUnit rejects is skipped, so that dimension keeps its
                          // earlier value while the other fields are still applied.
                          if (Units.ParseUnit(length.Text, Lang.SelectedUnits.LENGTH, out valuedouble))
                          {
                              _parameter.Length = valuedouble;
                          }

                          if (Units.ParseUnit(width.Text, Lang.SelectedUnits.LENGTH, out valuedouble))
                          {
                              _parameter.Width = valuedouble;
                          }

                          if (Units.ParseUnit(height.Text, Lang.SelectedUnits.LENGTH, out valuedouble))
                          {
                              _parameter.Height = valuedouble;
                          }

                          if (Units.ParseUnit(weight.Text, Lang.SelectedUnits.WEIGHTLoaded, out valuedouble))
                          {
                              _parameter.Weight = valuedouble;
                          }


                          // The label is refreshed only after all four fields are handled, so it
                          // shows the combined result.
                          _label.Text = _parameter.ToString();

                          if (OnNewValue != null) OnNewValue(_parameter);
                      }, true, true);

                dialog.HideKeepOpen();
                await dialog.ShowModalAsync();

            };


            Content = StandardLayouts.CreateHorizontalStack(_label, 12, _btnEdit);
        }



        public void SetProfile(Profile profile)
        {
            // The panel is hidden first, so a non-truck profile leaves it invisible while
            // _parameter keeps any truck set before.
            this.Visible = false;
            if (profile.IsTruck)
            {
                _parameter = (Truck)profile.Truck;

                _label.Text = _parameter.ToString();
                this.Visible = true;
            }
        }
    }
}
