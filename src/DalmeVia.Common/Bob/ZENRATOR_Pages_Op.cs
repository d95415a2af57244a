/*
 * Keeps, per layout, a table of counts keyed by (distance from first page, distance from last
 * page), both capped at farOff, with key (0,0) holding the overall count. Tables are stored as
 * DataContract XML text through SetCharModel and read back by GetVariableDict. Usage looks up the
 * table for the document's template and condenses it into a score from -3 to 3: its size says how
 * strongly counts gather at particular page positions, its sign says whether counts closer to the
 * last pages outweigh those closer to the first. Usage also returns the document's source count as
 * an extra field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

using ContSelfAdapt;

using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;

namespace Bob
{
    //These Operators are used to learn an analyze a certain pageNo-statistics on fields
    //The pageNo-statistics will either modulate this* fields confidence or, if the situation is crystal clear,
    //will give a full-cream prediction on the preceding process to skip (parts of it like fulltexting a complete document
    //This* means the field of the form were the statistics got collected from the recognition path
    
    //WARNING: 'SET'- and 'Learn'- traces are very sensible on large document populations (>0.5 million)

    //The 'SubContract'-Bob field (the undermost node of the wordy path) were the results are found. Used as Process/Pre-Processing 'ZENRATOR-Instance'-operator
    public class ZENRATOR_Pages_Op : ZENRATOR_Instance
    {
        //variable that determines how large the offset from the ends may be for the usage of the statistics (FarOff) 
        public static int farOff = 3;

        private ITrace trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);

        public ZENRATOR_Pages_Op(string name) : base(name)
        {
        }

        public void Learn(CompactField[] recData, ZENRATOR_TempReaderExt tempReader, CompactField[] valData, string layout)
        {
            // SingleOrDefault gives null when no validated field carries this instance's name and
            // throws when more than one does.
            CompactField valField = valData.Where(f => f.Name == InstanceName).SingleOrDefault();

            List<CompactField> LOCALTmpFields = new List<CompactField>();
            if (!LOCALTmpFields.Any())
            {
                trace.WriteFinest(string.Format("ZENRATOR_FunctionsPagesAnalyse, field {0}: no overall pageNo in TmpFields", InstanceName));
                return;
            }

            int pageTotal = LOCALTmpFields[0].Page;
            //Lots of PDFs dont seem to know how many pages they really have when extraction pool runs
            //therefore not using such statistics up there
            if (pageTotal == 0)
            {
                trace.WriteFinest(string.Format("ZENRATOR_FunctionsPagesAnalyse, field {0}: overall pageNo in TmpFields is zero", InstanceName));
                return;
            }

            // Counts only when a layout is given and the validated field has a page index of 0 or
            // more, a non-empty rectangle and a normed or raw value.
            if (!string.IsNullOrEmpty(layout) && valField != null && valField.Page >= 0)
            {
                var rect = valField.Rect;
                if (!rect.IsEmpty)
                {
                    string valueString = valField.NormedValue;
                    string rawValueString = valField.RawValue;

                    if (!string.IsNullOrEmpty(valueString) || !string.IsNullOrEmpty(rawValueString))
                    {
                        Dictionary<Tuple<int, int>, int> VariableDict = GetVariableDict(layout);
                        // Distances are 1-based and capped at farOff: with farOff 3 and 10 pages,
                        // page index 0 gives front 1 and back 10 capped to 3; index 8 gives front
                        // 3 and back 2.
                        int pageNoFront = (valField.Page + 1) > farOff ? farOff : (valField.Page + 1);
                        int pageNoBack = (pageTotal - valField.Page) > farOff ? farOff : (pageTotal - valField.Page);
                        trace.WriteFinest(string.Format("ZENRATOR_FunctionsPagesAnalyse, Relation {0}, field {1}: pageNo:{2}, overallPages:{3}, pageNoBackwards:{4}", layout, InstanceName, pageNoFront, pageTotal, pageNoBack));
                        IncrCounter(VariableDict, pageNoFront, pageNoBack);
                        // Every counted field also bumps (0,0), the total that Usage measures all
                        // its thresholds against.
                        IncrCounter(VariableDict, 0, 0);//overall counter
                        SaveVariableDict(VariableDict, layout);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one at key (i,j), starting a missing key at 1.
        /// </summary>
        private void IncrCounter(Dictionary<Tuple<int, int>, int> PagesCountDict, int i, int j)
        {
            Tuple<int, int> t = new Tuple<int, int>(i, j);
            if (!PagesCountDict.Keys.Contains(t))
            {
                PagesCountDict[t] = 1;
            }
            else
            {
                PagesCountDict[t] += 1;
            }
        }

        private void SaveVariableDict(Dictionary<Tuple<int, int>, int> VariableDict, string Relation)
        {
            // The XML is written into the stream, rewound and read back as text, so the table can
            // be stored as a character model under the relation name and parsed as UTF-8 by
            // GetVariableDict.
            DataContractSerializer ser = new DataContractSerializer(typeof(Dictionary<Tuple<int, int>, int>));
            string model;
            using (MemoryStream ms = new MemoryStream())
            {
                using (StreamReader sr = new StreamReader(ms))
                {
                    ser.WriteObject(ms, VariableDict);
                    ms.Position = 0;
                    model = sr.ReadToEnd();
                }
            }
            SetCharModel(model, Relation);
        }

        private Dictionary<Tuple<int, int>, int> GetVariableDict(string Relation, ZENRATOR_Instance Instc)
        {
            //deserialize PagesCountDict --------------------------
            Dictionary<Tuple<int, int>, int> VariableDict = new Dictionary<Tuple<int, int>, int>();
            string model = null;
            model = GetCharModel(Relation);
            if (model != null && model != "")
            {
                using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(model.ToCharArray())))
                {
                    XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(ms, Encoding.UTF8, new XmlDictionaryReaderQuotas(), null);
                    DataContractSerializer ser = new DataContractSerializer(typeof(Dictionary<Tuple<int, int>, int>));
                    VariableDict = (Dictionary<Tuple<int, int>, int>)ser.ReadObject(reader);
                }
            }
            return VariableDict;
        }

        //data for usage -------------

        public BobIntegerResult Usage(BobRuntimeDocument bobRuntimeDocument)
        {
            int resultValue = 0;
            var xmlDoc = bobRuntimeDocument.PoolDoc;

            // Without a template no table is looked up and the score stays 0.
            if (bobRuntimeDocument.Template != "")
            {
                Dictionary<Tuple<int, int>, int> varDict = GetVariableDict(bobRuntimeDocument.Template);

                if (trace.IsFinestEnabled)
                {
                    foreach (var t in varDict.Keys)
                    {
                        trace.WriteFinest(string.Format("PagesCountDict of relation {0}, field {1}: pageNo={2}, pageNoBackward={3}, cnt={4}", bobRuntimeDocument.Template, InstanceName, t.Item1, t.Item2, varDict[t]));
                    }
                }

                bool endsAreBackwards = false;

                // (0,0) holds the number of counted fields; a zero total leaves the score at 0.
                int overallCounter = getCounter(varDict, 0, 0);
                if (overallCounter > 0)
                {
                    // Front and end counts leave out (0,0) and every key with equal distances such
                    // as (3,3), since neither comparison holds for them.
                    int frontPageCnt = getFrontCount(varDict);
                    int endPageCnt = getEndCount(varDict);
                    // Front 40 against end 60 marks the ends as backwards, which later makes the
                    // score negative.
                    if (endPageCnt > frontPageCnt)//end/frontpages
                    {
                        endsAreBackwards = true;
                    }

                    // count*50 >= total means at least 2 percent; with total 100, a (3,3) count of
                    // 2 gives 100 >= 100 and score 3.
                    if (getCounter(varDict, 3, 3) * 50 >= overallCounter)//triple exact hit is more than 2 percent
                    {
                        resultValue = 3;
                    }
                    else if (endsAreBackwards)
                    {
                        // With farOff 3 this sums (1,3) and (2,3): fields at most two pages from
                        // the front and at least three from the back.
                        if (getCounterSum(varDict, 1, farOff - 1, farOff, farOff) * 50 >= overallCounter)//pages from front and back are max farOff
                        {
                            resultValue = 2;
                        }
                        else
                        {
                            resultValue = 1;
                        }
                    }
                    else if (getCounterSum(varDict, farOff, farOff, 1, farOff - 1) * 50 >= overallCounter)//pages from front and back are max farOff
                    {
                        // Reached when (3,1) plus (3,2), fields at least three pages from the
                        // front and at most two from the back, reach 2 percent of the total.
                        resultValue = 2;
                    }
                    else
                    {
                        resultValue = 1;
                    }

                    // The sign carries the direction, so a backwards layout passing only the
                    // summed 2 percent check gives -2.
                    if (endsAreBackwards == true)
                    {
                        resultValue = -resultValue;
                    }
                }
            }

            BobIntegerResult myResult = new BobIntegerResult(InstanceName);
            myResult.IntValue = resultValue;

            //Add as additional output number of pages = Sources.Count
            CompactField cf = new CompactField(InstanceName, "nofPages")
            {
                Page = (short)xmlDoc.Sources.Count
            };
            // The page count travels in the Page value, cast to short, of an extra field named
            // "nofPages" added to the result.
            myResult.TempResultsCF.Add(cf);


            return myResult;
        }

        /// <summary>
        /// Sums counts over the inclusive ranges iStart..iEnd and jStart..jEnd; missing keys add 0,
        /// and a range whose start exceeds its end adds nothing.
        /// </summary>
        private int getCounterSum(Dictionary<Tuple<int, int>, int> VariableDict, int iStart, int iEnd, int jStart, int jEnd)
        {
            int sum = 0;
            for (int i = iStart; i <= iEnd; i++)
            {
                for (int j = jStart; j <= jEnd; j++)
                {
                    sum += getCounter(VariableDict, i, j);
                }
            }

            return sum;
        }

        /// <summary>
        /// Missing pairs read as 0 instead of throwing, so callers can ask for keys that were never
        /// counted.
        /// </summary>
        private int getCounter(Dictionary<Tuple<int, int>, int> VariableDict, int i, int j)
        {
            Tuple<int, int> t = new Tuple<int, int>(i, j);
            if (VariableDict.Keys.Contains(t))
            {
                return VariableDict[t];
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Sums counts where the front distance is smaller than the back one, i.e. fields closer to
        /// the first pages.
        /// </summary>
        private int getFrontCount(Dictionary<Tuple<int, int>, int> VariableDict)
        {
            int sum = 0;
            foreach (Tuple<int, int> t in VariableDict.Keys)
            {
                if (t.Item1 < t.Item2)
                {
                    sum += VariableDict[t];
                }
            }
            return sum;
        }

        /// <summary>
        /// Sums counts where the front distance is larger than the back one, i.e. fields closer to
        /// the last pages.
        /// </summary>
        private int getEndCount(Dictionary<Tuple<int, int>, int> VariableDict)
        {
            int sum = 0;
            foreach (Tuple<int, int> t in VariableDict.Keys)
            {
                if (t.Item1 > t.Item2)
                {
                    sum += VariableDict[t];
                }
            }
            return sum;
        }

        private Dictionary<Tuple<int, int>, int> GetVariableDict(string relation)
        {
            //deserialize PagesCountDict --------------------------
            Dictionary<Tuple<int, int>, int> VariableDict = new Dictionary<Tuple<int, int>, int>();
            // When nothing is stored for the relation, deserialization is skipped and the table
            // starts empty.
            string model = GetCharModel(relation);
            if (model != null && model != "")
            {
                VariableDict = new Dictionary<Tuple<int, int>, int>();
                using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(model.ToCharArray())))
                {
                    XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(ms, Encoding.UTF8, new XmlDictionaryReaderQuotas(), null);
                    DataContractSerializer ser = new DataContractSerializer(typeof(Dictionary<Tuple<int, int>, int>));
                    VariableDict = (Dictionary<Tuple<int, int>, int>)ser.ReadObject(reader);
                }
            }
            for (var i = 1; i <= farOff; i++)
            {
                for (var j = 1; j <= farOff; j++)
                {
                    Tuple<int, int> t = new Tuple<int, int>(i, -j);
                    if (!VariableDict.Keys.Contains(t))
                    {
                        VariableDict[t] = 0;
                    }
                }
            }
            return VariableDict;
        }
    }
}
