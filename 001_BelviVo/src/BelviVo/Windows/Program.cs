/*
 * Windows entry point: registers Eto styles, then runs the application on the WPF platform with
 * the command-line arguments.
 */
using System;

using Eto;
using Eto.Wpf;       // needs reference to Eto.Wpf.dll

namespace BelviVo.Windows
   {
   public class Program
      {
      [STAThread]
      public static void Main (string [] args)
         {
         EtoStuff.RegisterStyles ();
         new QvxApp (new Eto.Wpf.Platform (), args).Run ();
         } // Main
      }
   }
