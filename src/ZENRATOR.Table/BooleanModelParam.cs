/*
 * Keeps a bounded history of tri-state observations (true, false or unknown) and counts them to
 * make a yes/no decision. Add appends an entry and drops the oldest once
 * StatisticsNumber.HistorySize is reached. Update recounts the entries, and Decide reads only
 * those counts, so it reflects the history as of the last Update or Deserialize, not later Adds.
 * Serialize writes one character per entry, oldest first. Deserialize rebuilds the queue from that
 * text and recounts, and Clone uses that round trip to produce an independent copy.
 */
using System;
using System.Collections.Generic;

namespace ZENRATOR.Table {
    public class BooleanModelParam {
        Queue<bool?> history = new Queue<bool?>(StatisticsNumber.HistorySize);
        /// <summary>
        /// Counts as of the last Update; all zero for a new instance until Update or Deserialize
        /// runs.
        /// </summary>
        int cntTrue, cntFalse, cntNeutral;

        public BooleanModelParam() {
        }

        public BooleanModelParam(bool? startValue)
            : this() {
            Add(startValue);
        }

        public void Add(bool? b) {
            if (history.Count >= StatisticsNumber.HistorySize)
                history.Dequeue();
            history.Enqueue(b);
        }

        public bool Decide {
            // True only when at least one true and no false has been counted; unknown entries are
            // ignored, so "+0+" decides true while "+-" or an empty history decides false.
            get { return cntTrue > 0 && cntFalse == 0; }
        }

        public string Dump() {
            return Serialize();
        }

        public void Update() {
            cntTrue = 0;
            cntFalse = 0;
            cntNeutral = 0;
            foreach (bool? b in history) {
                if (b == true)
                    cntTrue++;
                else if (b == false)
                    cntFalse++;
                else
                    cntNeutral++;
            }
        }

        public BooleanModelParam Clone() {
            String serialstring = Serialize();
            var newParam = new BooleanModelParam();
            newParam.Deserialize(TableModel.CurrentModelVersion, serialstring);
            return newParam;
        }

        public string Serialize() {
            var temp = new char[history.Count];
            var i = 0;
            foreach (bool? param in history) {
                if (param == true)
                    temp[i] = '+';
                else if (param == false)
                    temp[i] = '-';
                else
                    temp[i] = '0';
                i++;
            }
            return new string(temp);
        }

        public void Deserialize(int modelVersion, string str) {
            history = new Queue<bool?>(StatisticsNumber.HistorySize);
            foreach (char c in str) {
                switch (c) {
                    case '+':
                        history.Enqueue(true);
                        break;
                    case '-':
                        history.Enqueue(false);
                        break;
                    case '0':
                        history.Enqueue(null);
                        break;
                    default:
                        // Any other character throws; Update is then not reached, so the counts
                        // keep their previous values.
                        throw new ArgumentOutOfRangeException("Cannot deserialize to BooleanModelParam: " + str);
                }
            }
            Update();
        }
    }
}
