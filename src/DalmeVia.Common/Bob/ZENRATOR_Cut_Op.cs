/*
 * Learns, per layout, how a recognized field value relates to the longer text found by expanding
 * the field's zone on the page, and hands out the learned cut model. Learn pairs the recognized
 * value either with the expanded cell text or with itself and stores the updated model.
 * Deserialize loads the model for a layout, falling back to "global" when the layout has none.
 */
using System;
using System.Linq;
using ContSelfAdapt;
using DrabeTix.Diagnostics.Tracing;
using System.Reflection;
using ZENRATOR.IntelligentNormalization;
using ZENRATOR.Table;

namespace Bob
{
    public class ZENRATOR_Cut_Op : ZENRATOR_Instance
    {
        #region private fields
        private readonly ITrace trace = TraceManager.GetTracer(MethodInfo.GetCurrentMethod().DeclaringType);
        #endregion


        #region classes and methods
        public ZENRATOR_Cut_Op(string name)
            : base(name)
        {
        }

        public void Learn(BobStringResult field, GeowordStore page, string layout)
        {
            if (field.RawResult == null)
                return;

            string model = GetCharModel(layout);
            Cut c = Cut.Deserialize(model);
            // Only single-line results are expanded; multi-line results fall through and are
            // learned as unchanged.
            if (!field.RawResult.Contains("\n"))
            {
                Rectangle r = DataTranslator.ToRectangle(field.Zone);
                TableCell cell = page.ConstructExpandedCell(r, new ColumnDescription(field.Name), new ZENRATOR.Table.TableParams());
                // The expanded cell counts only when it is strictly longer and contains the
                // recognized text; then the field also receives the uncut value and zone, and the
                // return skips the identity learning below.
                if (cell.Value.Length > field.RawResult.Length && cell.Value.Contains(field.RawResult))
                {
                    c.Learn(field.RawResult, cell.Value);
                    model = c.Serialize();
                    SetCharModel(model, layout);
                    field.RawResultUncut = cell.Value;
                    field.ZoneUncut = DataTranslator.ToRectangle(cell.Zone);
                    return;
                }
            }
            // Otherwise the value is learned as mapping to itself, so the model still sees every
            // sample.
            c.Learn(field.RawResult, field.RawResult);
            model = c.Serialize();
            SetCharModel(model, layout);
        }

        public Cut Deserialize(string layout)
        {
            string model = GetCharModel(layout);
            if (string.IsNullOrEmpty(model))
                model = GetCharModel("global");
            return Cut.Deserialize(model);
        }
        #endregion
    }
}
