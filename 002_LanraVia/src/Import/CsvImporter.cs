/*
 * Reads a delimited text file into a list of typed objects, with the field and quote characters
 * taken from Settings. The first line is the header: the first string of each mapping pair is
 * looked up among the header fields, and if found, its column index is stored under the pair's
 * second string, a property name. Every later line becomes a new T made with its parameterless
 * constructor. Each mapped column is then written by reflection into the public property of that
 * name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Geo;
using LanraVia.Db;

namespace LanraVia.Import
{
    public class CsvImporter
    {
        public class Settings
        {
            public char FieldSep { get; set; } = ',';
            public char StringSep { get; set; } = '"';
        }

        private ReportProgressDelegate _reportProgress;
        private Settings _settings;

        public CsvImporter(ReportProgressDelegate reportprogress, Settings settings)
        {
            _settings = settings;
        }

        public async Task<List<T>> ImportCsv<T>(string file, List<Tuple<string, string>> csvtoclassmappings)
        {
            List<T> records = new List<T>();
            Dictionary<string, int> mapping = null;
                        
            try
            {
                string[] lines = File.ReadAllLines(file);

                foreach (string line in lines)
                {
                    List<string> fields;

                    // Quoted text may contain the field separator, so such lines are rebuilt
                    // first. Quote characters toggle an inside-quotes flag and are dropped, and
                    // separators inside quotes are swapped for a placeholder that survives the
                    // split. For example, a,"b,c",d becomes the three fields a, then b,c, then d.
                    if (line.Contains(_settings.StringSep))
                    {
                        bool isstringstart = false;
                        string workline = "";
                        string sub = "\u0001";

                        foreach (var c in line)
                        {
                            if (c == _settings.StringSep)
                            {
                                isstringstart = !isstringstart;
                            }
                            else if (c == _settings.FieldSep && isstringstart)
                            {
                                workline += sub;
                            }
                            else
                            {
                                workline += c;
                            }
                        }
                        fields = workline.Split(_settings.FieldSep).ToList();
                        for (int i = 0; i < fields.Count; i++)
                            fields[i] = fields[i].Replace(sub, _settings.FieldSep.ToString());
                    }
                    else {
                        fields = line.Split(_settings.FieldSep).ToList();
                    }

                    if (mapping == null)
                    {
                        mapping = new Dictionary<string, int>();
                        foreach (var kv in csvtoclassmappings)
                        {
                            // Header names must match exactly. Columns missing from the header are
                            // left out of the mapping, so their properties keep their default
                            // values.
                            int index = fields.IndexOf(kv.Item1);
                            if (index >= 0)
                                mapping.Add(kv.Item2, index);
                        }
                    }
                    else
                    {
                        object rec = Activator.CreateInstance(typeof(T));
                        
                        PropertyInfo[] props = rec.GetType().GetProperties();

                        DateTime dt;
                        int inum;
                        double dnum;

                        // A data row with fewer fields than a mapped column index makes the
                        // indexer throw, and that exception propagates to the caller.
                        foreach (var kv in mapping)
                        {
                            // A property name not found on T gives null, so every null-conditional
                            // check below fails and the column is skipped. Properties of any type
                            // other than DateTime, int, string and double are also skipped.
                            PropertyInfo prop = props.FirstOrDefault(p => p.Name == kv.Key);

                            if (prop?.PropertyType == typeof(DateTime))
                            {
                                // Dates and integers that fail to parse leave the property at its
                                // default instead of failing the whole row.
                                if (DateTime.TryParse(fields[kv.Value], out dt))
                                    prop.SetValue(rec, dt);
                            }
                            else if (prop?.PropertyType == typeof(int))
                            {
                                if (int.TryParse(fields[kv.Value], out inum))
                                    prop.SetValue(rec, inum);
                            }
                            else if (prop?.PropertyType == typeof(string))
                            {
                                prop.SetValue(rec, fields[kv.Value]);
                            }
                            else if (prop?.PropertyType == typeof(double))
                            {
                                double num = Units.StringToDouble(fields[kv.Value]);
                                prop.SetValue(rec, num);
                            }
                        }

                        if (rec as Waypoint != null)
                        {
                            double d = (rec as Waypoint).Lat;
                        }

                        records.Add((T)rec);
                    }
                }
            }
            catch (Exception e)
            {
                throw;
            }

            // An empty file or a file with only a header returns an empty list.
            return records;
        }
    }
}
