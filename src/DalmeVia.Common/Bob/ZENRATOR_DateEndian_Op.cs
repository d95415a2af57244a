using System;
using System.Linq;
using DrabeTix.Diagnostics.Tracing;
using System.Reflection;

namespace Bob
{
    /// <summary>
    /// Concept for the ZENRATOR:
    /// there are documents with the date in endianity: Year Month Day or Month Day Year or Day Month Year or even
    /// parts of the date on different positions.
    /// 
    /// If the date value contains year and month or day and month or day and year we can study it by looking on
    /// the results of rec (SPLEnd=0) which detects the date and the year info independently. If we look on the
    /// separatly found date values, we see that there are only three possible relations: year-month, day-month, day-year.
    /// So, we are able to study the endianity of the date by reading correct (learning) documents.
    /// (There are 6 possible relations but we read just two of that relation independently.)
    /// 
    /// We write the results back to the model store; the most frequent results are the most decisive results in our model.
    /// So at last we read the most decisive results and can use them for a correct reorganization of input date values.
    /// </summary>
    public class ZENRATOR_DateEndian_Op : ContSelfAdapt.ZENRATOR_Instance
    {
        #region private fields
        private DrabeTix.Diagnostics.Tracing.ITrace trace = DrabeTix.Diagnostics.Tracing.TraceManager.GetTracer(MethodInfo.GetCurrentMethod().DeclaringType);
        #endregion


        #region public instance methods
        public ZENRATOR_DateEndian_Op(string name)
            : base(name)
        {
        }

        // to disable localized datemodels, always use model of 'global' subdir!
        public override string GetInstRef(int ColIndex = -1)
        {
            return InstanceName + ".global.";
        }

        public void Learn(BobDateResult recResult, BobDateResult valResult, string layout)
        {
            char dayMonthOrder = DetermineDateMonthOrder(recResult, valResult);

            if (dayMonthOrder != (char)0)
            {
                // Both calls write into the same global storage, so each verdict is appended
                // twice.
                Learn(layout, dayMonthOrder);
                Learn("global", dayMonthOrder);
            }
        }

        private void Learn(string layout, char dayMonthOrder)
        {
            // read old model
            string modelString = GetCharModel(layout);
            string model = String.Empty;
            if (!String.IsNullOrEmpty(modelString))
                model = modelString;

            // update model
            model = UpdateModel(model, dayMonthOrder);
            trace.WriteFine("Date endian model updated to: " + model);
            // write back to model store
            SetCharModel(model, layout);
        }

        public BobStringResult Usage(string layout)
        {
            string endian = "";
            string model = GetCharModel(layout);
            if (String.IsNullOrEmpty(model))
                model = GetCharModel("global");
            if (!String.IsNullOrEmpty(model))
            {
                trace.WriteFine("Date endian uses model: " + model);
                int countD = model.Count(c => c == 'd');
                int countM = model.Count(c => c == 'm');
                int countY = model.Count(c => c == 'y');
                // A strict majority is required; a tie between the leading counts yields an empty
                // endian string.
                if (countD > countM && countD > countY)
                    endian = "DMY";
                else if (countM > countD && countM > countY)
                    endian = "MDY";
                else if (countY > countD && countY > countM)
                    endian = "YMD";
            }
            return new BobStringResult(InstanceName, endian);
        }
        #endregion


        #region private auxiliary methods
        /// <summary>
        /// Keeps only the last 10 verdict characters, dropping the oldest.
        /// </summary>
        private string UpdateModel(string model, char dayMonthOrder)
        {
            model += dayMonthOrder.ToString();
            if (model.Length > 10)
                model = model.Substring(1);
            return model;
        }

        // returns 0 if no information available, else char: 'd' or 'm' or 'y'
        private char DetermineDateMonthOrder(BobDateResult rec, BobDateResult val)
        {
            if (rec.DateEndian.Length > 0)
            {
                // case: year == year and day == month and month == day : endian with "YM"
                bool case1a = (rec.DateTime.Year == val.DateTime.Year);
                // Detects a year and day swap by comparing two-digit years, e.g. recognized
                // 2005-xx-12 against validated day 5 and year 2012.
                bool case1b = ((rec.DateTime.Year % 100) == val.DateTime.Day) && (rec.DateTime.Day == (val.DateTime.Year % 100));
                if (case1a && !case1b)
                {
                    if (rec.DateEndian.Contains("YM"))
                        return 'y';
                }
                else if (!case1a && case1b)
                {
                    if (rec.DateEndian.Contains("YM"))
                        return 'd';
                    else if (rec.DateEndian.Contains("DM"))
                        return 'y';
                }

                // case: day == day and month == month : endian with "DM"
                bool case2a = ((rec.DateTime.Day == val.DateTime.Day) && (rec.DateTime.Month == val.DateTime.Month));
                bool case2b = ((rec.DateTime.Day == val.DateTime.Month) && (rec.DateTime.Month == val.DateTime.Day));
                // When day equals month, both cases are true and no verdict is returned, since the
                // order cannot be told apart.
                if (case2a && !case2b)
                {
                    if (rec.DateEndian.Contains("DM"))
                        return 'd';
                    else if (rec.DateEndian.Contains("MD"))
                        return 'm';
                }
                else if (!case2a && case2b)
                {
                    if (rec.DateEndian.Contains("DM"))
                        return 'm';
                    else if (rec.DateEndian.Contains("MD"))
                        return 'd';
                }
            }

            return (char)0;
        }
        #endregion
    }
}
