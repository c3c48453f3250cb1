/*
 * Tracks WPO commands and applies the current version's permissions to them and to menus. Each
 * command is registered once in a static list shared by all callers. rXy pushes a version to every
 * registered command, so a command registered later misses earlier pushes. IXY maps a data type to
 * a feature and asks the actual version. VXx removes menu items the actual version disallows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Db.EnumsConsts;
using BelviVo;
using QvxInterfaces;

namespace nP
{
    public class kPF
    {
        private static List<WPO> commands;

        public kPF() : base()
        {
            wqj.KAwEMz();
        }

        static kPF()
        {
            wqj.KAwEMz();
            commands = new List<WPO>();
        }

        public static void qXK(object a)
        {
            WPO command = (WPO)a;
            if (!commands.Contains(command))
            {
                commands.Add(command);
            }
        }

        public static void rXy(object a)
        {
            foreach (WPO command in commands)
            {
                command.SetAllowed((kPu)a);
            }
        }

        public static cPx hXm(eDatatypes a)
        {
            if (a == eDatatypes.Projects)
            {
                return cPx.Projects;
            }
            if (a == eDatatypes.Drawings)
            {
                return cPx.Drawings;
            }
            return cPx.None;
        }

        public static bool IXY(eDatatypes a)
        {
            cPx feature = hXm(a);
            return ((kPu)QvxApp.ActualVersion).EqO7(feature);
        }

        public static void VXx(object a)
        {
            // When the OEM config shows disallowed controls, the menu is left unchanged.
            if (QvxApp.OemConfig.ShowControlsNotAllowed)
            {
                return;
            }
            try
            {
                Collection<MenuItem> items = (Collection<MenuItem>)a;
                // Walks backward so RemoveAt does not shift items still to be visited.
                for (int index = items.Count - 1; index >= 0; index--)
                {
                    bool allowed = true;
                    WPO command = items[index].Command as WPO;
                    if (command != null)
                    {
                        allowed = ((kPu)QvxApp.ActualVersion).BqOV(command.Allowed);
                    }
                    else if (items[index] is ButtonMenuItem)
                    {
                        // Button items without a WPO command are removed only when their text
                        // starts with a fixed prefix; other items stay.
                        allowed = !items[index].Text.StartsWith(GqN.tDvw(7558));
                    }
                    if (!allowed)
                    {
                        items.RemoveAt(index);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
