/*
 * Plain JSON data holder for a list of module licences, a timestamp and a free-text comment, each
 * mapped by Newtonsoft.Json to a fixed property name.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Imaging
{
    public class ModuleCatalog2
    {
        private List<ModuleLicense> allModules;
        private DateTime datetime;
        private string comment;

        [JsonProperty(PropertyName = "AllModules")]
        public List<ModuleLicense> AllModules
        {
            get
            {
                return this.allModules;
            }
            set
            {
                this.allModules = value;
            }
        }
        /// <summary>
        /// ModuleSyncService compares this value with the loaded catalogue's, and a downloaded
        /// catalogue replaces the saved file only when its Datetime is later.
        /// </summary>
        [JsonProperty(PropertyName = "Datetime")]
        public DateTime Datetime
        {
            get
            {
                return this.datetime;
            }
            set
            {
                this.datetime = value;
            }
        }
        [JsonProperty(PropertyName = "Comment")]
        public string Comment
        {
            get
            {
                return this.comment;
            }
            set
            {
                this.comment = value;
            }
        }
    }
}
