/*
 * Pairs a key with a string dictionary and stamps Date with local time at construction; public
 * setters allow later changes.
 */
using System;
using System.Collections.Generic;

namespace Cyvito.Models
{
    public class SerializedLogMessage
    {
        public string Key { get; set; }
        public Dictionary<string,string> Value { get; set; }
        public DateTime Date { get; set; }
        
        public SerializedLogMessage(string key, Dictionary<string,string> val)
        {
            this.Key = key;
            this.Value = val;
            this.Date = DateTime.Now;
        }
    }
}
