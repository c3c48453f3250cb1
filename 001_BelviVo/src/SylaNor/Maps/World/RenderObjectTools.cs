using SylaNor.Maps;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SylaNor.Maps.World
{
    /// <summary>
    /// A number of static helper functions to manage lists of IRenderObjects
    /// </summary>
    public class RenderObjectTools
    {
        /// <summary>
        /// Dispose a list of renderobjects, and the elements if necessary
        /// </summary>
        /// <param name="list"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void DisposeAll(List<IRenderObject> list)
        {
          // Null or empty input is a no-op. Each element is disposed before the list is emptied,
          // so the caller's list ends up empty but reusable. If one Dispose throws, the later
          // elements stay undisposed and the list is not cleared.
          if (list != null && list.Count > 0)
          {
            for (int i = 0; i < list.Count; i++)
            {
              list[i].Dispose();
            }
            list.Clear();
          }
        }

        /// <summary>
        /// Add an IRenderObject to a list of IRenderObjects when it is not already present in the list
        /// </summary>
        /// <param name="list"></param>
        /// <param name="o"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void AddUnique(List<IRenderObject> list, object o)
        {
            // Duplicates are judged by List.Contains, which uses the element's Equals. o must be
            // an IRenderObject or null; anything else throws InvalidCastException.
            if (!list.Contains((IRenderObject)o))
            {
                list.Add((IRenderObject)o);
            }
        }

        /// <summary>
        /// Remove and dispose an IRenderObject from a list of IRenderObjects
        /// </summary>
        /// <param name="list"></param>
        /// <param name="o"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void RemoveAndDispose(List<IRenderObject> list, object o)
        {
            // Only an object that was found and removed is disposed. An object not in the list is
            // left alone and stays with its owner. Only the first occurrence is removed.
            if (list.Remove((IRenderObject)o))
            {
                ((IRenderObject)o).Dispose();
            }
        }

        /// <summary>
        /// set the visibility for all elements of a list of IRenderObjects
        /// </summary>
        /// <param name="list"></param>
        /// <param name="v"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetHidden(List<IRenderObject> list, bool v)
        {
          if(list==null || list.Count==0) return;
          foreach(IRenderObject ro in list) ro.Hidden = v;
        }

        /// <summary>
        /// check the visibility for the first element of a list of IRenderObjects
        /// </summary>
        /// <param name="list"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsFirstHidden(List<IRenderObject> list)
        {
          // A null or empty list reports not hidden. Only the first element is read, so the answer
          // speaks for the whole list only when SetHidden was applied to all of them.
          if(list == null || list.Count == 0) return false;
          return list.FirstOrDefault().Hidden;
        }

        /// <summary>
        /// set the IsMouseOver flag for all elements of list of IRenderObjects
        /// </summary>
        /// <param name="list"></param>
        /// <param name="v"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetMouseOver(List<IRenderObject> list, bool v)
        {
          if(list==null || list.Count==0) return;
          foreach(IRenderObject ro in list) ro.IsMouseOver = v;
        }

        /// <summary>
        /// calls the AddChild function of all elements of a list of IRenderObjects
        /// </summary>
        /// <param name="list"></param>
        /// <param name="o"></param>
        /// <param name="c"></param>
        /// <param name="change_entity"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ApplyBinding(List<IRenderObject> list, object o, Imaging.IntRect c, bool change_entity = true)
        {
          if(list == null || list.Count == 0) return;

          // The same object o becomes a child of every element.
          foreach(IRenderObject ro in list)
            ro.AddChild((IRenderObject)o, c, change_entity);
        }

        /// <summary>
        /// Forwards a source change to every element in list order. A null or empty list is a
        /// no-op.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void NotifyAll(List<IRenderObject> list, object o, LanraVia.Db.WhatsChanging w)
        {
          if(list == null || list.Count == 0) return;

          foreach(IRenderObject ro in list)
            ro.OnSourceChanged(o, w);
        }

        /// <summary>
        /// calls the ResetMarks function of all mapmark elements of a list of IRenderObjects
        /// </summary>
        /// <param name="list"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void RefreshMarkers(List<IRenderObject> list)
        {
            if(list == null || list.Count == 0) return;
            // Elements that are not MapmarksRendererWorld are skipped.
            foreach(MapmarksRendererWorld mmw in from r in list where r is MapmarksRendererWorld select r as MapmarksRendererWorld)
                mmw.ResetMarks();
        }

        /// <summary>
        /// Gather all IMarkEx objects of all mapmark elements of a list of IRenderObjects
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<LanraVia.Db.IMarkEx> CollectMarkerItems(List<IRenderObject> list)
        {
            // Always returns a new list, never null; a null input gives an empty list. Marks come
            // out in list order.
            List<LanraVia.Db.IMarkEx> marks = new List<LanraVia.Db.IMarkEx>();
            if (list != null)
            {
                foreach (MapmarksRendererWorld ro in from r in list where r is MapmarksRendererWorld select r as MapmarksRendererWorld)
                    marks.AddRange(ro.GetNotInternalMarks());
            }
            return marks;
        }

        /// <summary>
        /// Render according to the list of IRenderObjects
        /// </summary>
        /// <param name="list"></param>
        /// <param name="shader_params"></param>
        /// <param name="renderlast"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Render(List<IRenderObject> list, List<Tuple<string, object>> shader_params, bool renderlast)
        {
            if (list == null || list.Count == 0)
                return;

            // An exception from any object ends this pass for the remaining objects and does not
            // reach the caller.
            try
            {
                // Each call draws only the objects whose RenderLast equals renderlast. A full
                // frame therefore takes two calls, first with false and then with true, so
                // RenderLast objects are drawn over the rest.
                foreach (IRenderObject ro in from x in list where x.RenderLast == renderlast select x)
                {
                    ro.Render(shader_params);
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
