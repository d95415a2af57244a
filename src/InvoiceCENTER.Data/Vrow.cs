/*
 * Vrow builds a row snapshot from a map of field names to string values. It keeps a copy of the
 * values, optional Field copies, the VENDORID value, and a signature built from the visible
 * fields.
 */
namespace InvoiceCENTER.Data
{
    using System;
    using System.Linq;

    using DrabeTix.Data.Xml;
    using DrabeTix.Diagnostics.Tracing;

    using System.Collections.Generic;


    using CymeVio;

    public class Vrow
    {
        public string VisibilitySignature;
        public string VID;
        public Dictionary<string, string> DBvalues;
        public Dictionary<string, Field> RevertFlds;
        public override string ToString()
        {
            // Aggregate has no seed, so an empty DBvalues throws.
            return DBvalues.Select(d => { return d.Key + "_" + d.Value; }).Aggregate((lin, n) =>
            {
                return lin + " " + n;
            });
        }
        public static Vrow Create(IEnumerable<string> VisibleVcols, Dictionary<string, string> DBFieldAtName, Dictionary<string, Field> RvFieldAtName, Boolean CreateEmpty = false)
        {
            Vrow r = null;
            // Returns null when VENDORID is empty unless CreateEmpty is set; a missing VENDORID
            // key throws.
            if (CreateEmpty || DBFieldAtName["VENDORID"] != "")
            {
                r = new Vrow();
                r.DBvalues = DBFieldAtName.ToDictionary(dk => dk.Key, dv => dv.Value);
                if (RvFieldAtName != null)
                {
                    r.RevertFlds = RvFieldAtName.ToDictionary(dk => dk.Key, dv => dv.Value);
                }
                r.VID = DBFieldAtName["VENDORID"];               
                // Values are joined in DBvalues enumeration order, so visible A=1 and B=2 give
                // "1;2". If no field is visible, Aggregate throws.
                r.VisibilitySignature = r.DBvalues.Where(f =>VisibleVcols.Contains(f.Key)).Select(f => f.Value).Aggregate((f, next) => { return f + ";" + next; } );      
            }            
            return r;
        }
    }
}
