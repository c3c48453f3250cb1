/*
 * Builds Eto.Forms tables, stacks, labels and panels from loosely typed arguments, using fixed
 * padding, spacing and gray backgrounds. CreateTableFromRows and the stack builders read their
 * params arrays by runtime type. Controls and rows become children, while Size, Padding, int,
 * float and alignment values set properties of the layout being built. CreateSingleStack and
 * CreateSpacedStack forward to CreateHorizontalStack, which shares the private Items helper with
 * CreateVerticalStack. Argument order matters, because a later setting of the same kind overwrites
 * an earlier one.
 */
using System;
using Eto.Drawing;
using Eto.Forms;

namespace BelviVo.UI
{
  public class StandardLayouts
  {
    public static TableLayout CreateDefaultTable()
    {
      var tb = new TableLayout();
      tb.Padding = new Padding(3);
      tb.Spacing = new Size(0, 0);
      tb.BackgroundColor = Color.FromGrayscale(0.85f);
      return tb;
    }

    public static TableLayout CreateLabelTable(object a)
    {
      var tb = new TableLayout();
      tb.Padding = new Padding(15);
      tb.BackgroundColor = Color.FromGrayscale(1f);
      var r = new TableRow(new Eto.Forms.Label()
      {
        Text = (string)a,
        VerticalAlignment = Eto.Forms.VerticalAlignment.Center
      });
      r.ScaleHeight = false;
      tb.Rows.Add(r);

      return tb;
    }

    public static Control CreateSingleStack(object a)
    {
      // The 0 is boxed as an int, so Items treats it as a spacing value rather than a child,
      // giving a stack with no gap.
      return CreateHorizontalStack(a, 0);
    }

    public static Control CreateSpacedStack(object a, object b)
    {
      // The trailing 6 sets the spacing to the value CreateHorizontalStack already uses.
      return CreateHorizontalStack(a, b, 6);
    }

    public static TableLayout CreateTableFromRows(params object[] rows)
    {
      var tb = new TableLayout();
      tb.Padding = 6;
      tb.Spacing = new Size(3, 3);

      if (rows != null)
      {
        foreach (var item in rows)
        {
          if (item == null)
          {
            tb.Rows.Add(null as TableRow);
            continue;
          }

          if (item is TableRow)
          {
            tb.Rows.Add(item as TableRow);
            continue;
          }

          // Size and Padding entries replace the table's spacing or padding instead of adding a
          // row; for example, new Size(0, 0) removes the 3x3 gap.
          if (item is Size)
          {
            tb.Spacing = (Size)item;
            continue;
          }

          if (item is Padding)
          {
            tb.Padding = (Padding)item;
            continue;
          }

          // Any other type passes through the as cast, so a value that is not a Control reaches
          // Rows.Add as null.
          tb.Rows.Add(item as Control);
        }
      } // if rows 

      return tb;
    }

    public static Label CreateTextLabel(object a)
    {
      var lbl = new Label() { Text = (string)a, VerticalAlignment = VerticalAlignment.Center };
      return lbl;
    }

    public static Label CreateHeaderLabel(object a)
    {
      var lbl = new Label() { Text = (string)a, VerticalAlignment = Eto.Forms.VerticalAlignment.Center, Height = 23 };
      return lbl;
    }
  
    public static Panel CreateTitledPanel(object a, int f = 0)
    {
      // The cast and ToUpper throw if a is null or is not a string.
      var lbl = new Eto.Forms.Label() { Text = ((string)a).ToUpper() };

      var p = new Eto.Forms.Panel()
      {
        Content = lbl,
        Padding = 6,
        BackgroundColor = Color.FromGrayscale(0.85f)
      };

      
      // A width of zero or below leaves the panel's width unset.
      if (f > 0)
        p.Width = f;

      return p;
    }

    public static StackLayout CreateVerticalStack(params object[] items)
    {
      var tb = new StackLayout();
      tb.Padding = 6;
      tb.Spacing = 6;
      tb.Orientation = Orientation.Vertical;
      Items(tb, items);
      return tb;
    }

    public static StackLayoutItem CreateStackItem(object a)
    {
      // The cast throws for anything other than a Control; the item is centered and does not take
      // extra space.
      return new StackLayoutItem((Control)a, VerticalAlignment.Center, false);
    }

    public static StackLayoutItem CreateExpandedStackItem(object a)
    {
      return new StackLayoutItem((Control)a, VerticalAlignment.Stretch, true);
    }

    public static StackLayout CreateHorizontalStack(params object[] items)
    {
      var tb = new StackLayout();
      tb.Padding = new Padding(0);
      tb.Spacing = 6;
      tb.Orientation = Orientation.Horizontal;
      tb.VerticalContentAlignment = VerticalAlignment.Center;
      Items(tb, items);
      return tb;
    }

    /// <summary>
    /// Checks run in order and each match skips the rest. Numeric types must match exactly: a
    /// double such as 0.5 matches neither the int nor the float branch, so it is ignored like any
    /// other unmatched type.
    /// </summary>
    private static void Items(object a, params object[] items)
    {
      if (items == null)
        return;

      foreach (var item in items)
      {
        if (item is StackLayoutItem)
        {
          ((StackLayout)a).Items.Add(item as StackLayoutItem);
          continue;
        }

        if (item is Control)
        {
          ((StackLayout)a).Items.Add((Control)item as Control);
          continue;
        }

        if (item is Padding)
        {
          ((StackLayout)a).Padding = (Padding)item;
          continue;
        }

        // An int sets the spacing, so passing 0 removes the gap between items.
        if (item is int)
        {
          ((StackLayout)a).Spacing = (int)item;
          continue;
        }

        // A float is read as a grayscale level, from 0 for black to 1 for white, and applied as
        // the background.
        if (item is float)
        {
          ((StackLayout)a).BackgroundColor = Color.FromGrayscale((float)item);
          continue;
        }

        if (item is Eto.Forms.HorizontalAlignment)
        {
          ((StackLayout)a).HorizontalContentAlignment = (Eto.Forms.HorizontalAlignment)item;
          continue;
        }

        if (item is Eto.Forms.VerticalAlignment)
        {
          ((StackLayout)a).VerticalContentAlignment = (Eto.Forms.VerticalAlignment)item;
          continue;
        }

        // A null entry becomes an empty expanding item that absorbs leftover space, pushing its
        // neighbors apart.
        if (item == null)
        {
          ((StackLayout)a).Items.Add(new StackLayoutItem() { Expand = true });
          continue;
        }

      } // foreach items 

    }
  }


  /// <summary>
  /// An empty Panel subclass that adds no behavior of its own.
  /// </summary>
  public class TestControl : Panel
  {
    public TestControl()
    {
        
    }
  } // class
}
