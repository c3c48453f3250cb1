using Eto.Drawing;
using Eto.Forms;
using LanraVia.Geo;
using System;

namespace BelviVo.UI
{
    /// <summary>
    /// Stepper control pour les coordonnées polaires : cap, angles, etc.
    /// getter = setter = degrés par défaut.
    /// Exemple : Windrose 180° = Sud
    /// </summary>
    public class CircleStepper : StackLayout
    {
        Label label;
        Color _textColor;
        Drawable drawable;
        /// <summary>
        /// le cercl eva s'afficher là-dedans
        /// </summary>
        Panel panel;

        // Déclaration de l'événement
        public event ValueChangedDelegate OnNewValue;

        public delegate void ValueChangedDelegate(Control sender);

        /// <summary>
        /// Set from code, the value is stored as given: no range check, no repaint, no OnNewValue.
        /// </summary>
        double _value;
        /// <summary>
        /// En degrés.
        /// </summary>
        public double Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        bool _printCOurse = true;
        /// <summary>
        /// Whether to represent the course in the control.
        /// Otherwise the windrose form is shown.
        /// </summary>
        public bool PrintCOurse
        {
            get
            {
                return _printCOurse;
            }
            set
            {
                _printCOurse = value;
            }
        }


        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }

            set
            {
                base.Enabled = value;
                drawable.Update(panel.Bounds);
            }
        }

        /// <summary>
        /// The stepper with a caption above it (width wide when above 0) and a first value; width2
        /// is the size of the circle as the callers give it.
        /// </summary>
        public CircleStepper(string text, double value, int width = 0, int width2 = 0) : this()
        {
            label = new Label { Text = text };
            if (width > 0)
                label.Width = width;
            Items.Insert(0, label);
            Value = value;
        }

        public CircleStepper()
        {
            var sl = new StackLayout();
            sl.Orientation = Orientation.Vertical;
            sl.VerticalContentAlignment = VerticalAlignment.Center;
            Items.Add(sl);

            drawable = new Drawable();
            var size = 70;
            drawable.Width = size;
            drawable.Height = size;
            panel = new Panel();
            panel.Content = drawable;
            sl.Items.Add(panel);

            // Integer halves: with size 70 the center is (35, 35) and the needle length r is 32,
            // leaving room for the 3-pixel dot at its tip.
            var center = new PointF(size / 2, size / 2);
            double r = size / 2 - 3;
            var font = new Font(SystemFont.Default, 10);
            drawable.MouseUp += (s, e) =>
            {
                // Only the primary button sets a heading; other buttons are swallowed without
                // changing it.
                if (e.Buttons != MouseButtons.Primary)
                {
                    e.Handled = true;
                    return;
                }
                var mouseNw = e.Location;
                var x = mouseNw.X - center.X;
                // Screen y grows downward, so atan2 plus 90 puts 0 at the top and turns clockwise:
                // a click straight above gives -90 + 90 = 0, one to the left gives 180 + 90 = 270.
                var y = mouseNw.Y - center.Y;
                //https://fr.wikipedia.org/wiki/Fonction_atan2
                Value = Math.Atan2(y, x) / Math.PI * 180 + 90;
                //Warning: in the range of the function, 
                //you will have negative values 
                //If that's the case, update your value
                if (Value < 0)
                {
                    // Clicks in the upper-left quarter give -90 to 0, e.g. -45 becomes 315, so the
                    // stored value stays in [0, 360).
                    Value = 360 + Value;
                }
                if (OnNewValue != null)
                    OnNewValue(sender: this);
                ((Control)s).Invalidate();
                e.Handled = true;
            };

            //Cadran
            drawable.Paint += (s, e) =>
            {
                var mycolor = Colors.LightGrey;
                e.Graphics.FillEllipse(mycolor, this.panel.Bounds);

                //déplace le zéro de 90 degrés pour affichge Nord vers le haut
                var angle = (Value + 90) * Math.PI / 180d;
                // Inverse of the click mapping: Value 0 points up, 90 points right.
                var x1 = (float)(center.X - r * Math.Cos(angle));
                var y1 = (float)(center.Y - r * Math.Sin(angle));
                var pt = new PointF(x1, y1);
                var mygraph = e.Graphics;

                Color mblue = Colors.Blue;
                mygraph.DrawLine(mblue, center, pt);
                int circlR = 3;
                mygraph.FillEllipse(mblue, x1 - circlR, y1 - circlR, 2 * circlR + 1, 2 * circlR + 1);

                //le nombre sur la flèche
                var txtsize = font.Size;
                //la place du nombre
                var txtY = size / 2 - txtsize;
                float txtX;
                // The label goes on the half away from the needle: right of center when it points
                // west, at the left edge otherwise, 25 pixels down.
                if (Value >= 180)
                {
                    txtX = size / 2 + txtsize;
                }
                else
                {
                    txtX = 3;
                }
                var txt = PrintCOurse ? Units.ToStringCourse(Value)//compass rose
                                        : Units.ToStringCourseWindrose(Value);//180° = South
                e.Graphics.DrawText(font, Colors.Black, txtX, txtY, txt);

                // Drawn last so the translucent grey covers needle and text.
                if (!this.Enabled)
                {
                    e.Graphics.FillEllipse(Color.FromArgb(100, 100, 100, 100), this.panel.Bounds);
                }
            };
        }
    }
}
