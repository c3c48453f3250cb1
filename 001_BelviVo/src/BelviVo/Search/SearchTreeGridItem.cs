/*
 * Wraps a mark (through IMarkEx) as one row of a search result grid, turning its data into display
 * text for each column. Every property reads the wrapped mark or its vector when it is asked for,
 * so nothing is cached. When the mark lacks the data, a property returns an empty string or zero.
 * MapScale and DistanceMeter give raw numbers beside the formatted text.
 */
using Eto.Drawing;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using BelviVo.UI.Xplorer;
using System;

namespace BelviVo.Search
{
    public class SearchTreeGridItem : ListPresenterItem
    {
        public SearchTreeGridItem(IMarkEx a)
            : base(a)
        {
        }

        protected override Image Icon
        {
            get { return GridImages.GetItemImage(MarkEx.Mark); }
        }
        public override string NameStatus
        {
            get
            {
                string db = string.Empty;
                // Marks that DbHelper reports as new get a prefix of the localized text in
                // brackets, followed by a space.
                if (DbHelper.IsNewMark(Mark))
                    db = "[" + AppResources.AppBarNewText + "] ";
                return db + Mark.Name;
            }
        }
        public string MapScaleFormatted
        {
            get
            {
                if (!(MarkEx.Mark is MapItem))
                    return string.Empty;
                int scale = (MarkEx.Mark as MapItem).Scale;
                // "#,0" groups thousands with no decimals under the current culture, e.g. 25000
                // becomes "25,000".
                return scale.ToString("#,0");
            }
        }
        public int MapScale
        {
            get
            {
                if (!(MarkEx.Mark is MapItem))
                    return 0;
                return (MarkEx.Mark as MapItem).Scale;
            }
        }
        public string Source
        {
            get
            {
                // A mark with an Id of zero or less has no source; otherwise an explicit Source
                // wins over the database name lookup.
                if (MarkEx.Mark.Id <= 0)
                    return string.Empty;
                if (!string.IsNullOrEmpty(MarkEx.Mark.Source))
                    return MarkEx.Mark.Source;
                return DbHelper.GetDatabaseName(MarkEx, true);
            }
        }
        public string Info
        {
            get
            {
                if (string.IsNullOrEmpty(MarkEx.Mark.Info))
                    return string.Empty;
                // Carriage returns become " , " so info fits on one line; "a\r\nb" becomes "a ,
                // \nb".
                return MarkEx.Mark.Info.Replace("\r", " , ");
            }
        }
        public string Location
        {
            get
            {
                IMarkPoint pm = MarkEx.Mark as IMarkPoint;
                if (pm == null)
                    return string.Empty;
                return Units.ToStringCoo(pm.Coordinate);
            }
        }
        public string Distance
        {
            get
            {
                if (MarkEx.Vector == null)
                    return string.Empty;
                return MarkEx.Vector.Info;
            }
        }

        public double DistanceMeter
        {
            get 
            {
                // The explicit cast requires any non-null Vector to be a LocationVector; a null
                // Vector yields 0 metres.
                LocationVector V = (LocationVector)MarkEx.Vector;
                if (V == null)
                    return 0;
                return V.Distance; 
            }
        }

    }
}
