/*
 * Adapts the custom helper to the IScriptHelper interface that validation scripts receive. The
 * error calls pass straight through to the helper. SetConfirmed and SetVisible act on the business
 * field that the helper resolves, and SetConfirmed also updates the field's "Confirmed"
 * annotation. ScriptingExtension builds one instance in Initialize and passes it to every script
 * it runs.
 */
using System;
using System.Collections.Generic;
using Lorvidex.Data;
using Lorvidex.Services;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime.ScriptingHost;
using DalmeVia.Common;
using Table = DrabeTix.Data.Xml.Table;

namespace Module.Validation.CustomExtension
{
    public class ScriptHelperImpl : IScriptHelper
    {
        /// <summary>
        /// Fixed at construction, so a later change to the extension's CustomHelper property does
        /// not reach this object.
        /// </summary>
        private Lorvidex.Services.ICustomHelper customHelper;

        public ScriptHelperImpl(Lorvidex.Services.ICustomHelper customHelper)
        {
            this.customHelper = customHelper;
        }

        public void ClearError(IField field)
        {
            customHelper.ClearError(field);
        }

        public string GetErrorText(IField field)
        {
            return customHelper.GetErrorText(field);
        }

        public bool HasError(IField field)
        {
            return customHelper.HasError(field);
        }

        public void SetError(IField field, string message)
        {
            customHelper.SetError(field, message);
        }

        public void SetConfirmed(IField field, bool confirmed)
        {
            // The cast means SetConfirmed and SetVisible need the concrete CustomHelper; any other
            // ICustomHelper throws InvalidCastException here. A null business field skips only
            // this step, and the annotation below is still updated.
            XmlBusinessField bfield = ((CustomHelper)customHelper).GetBusinessField(field);
            if (bfield != null)
                bfield.IsConfirmed = confirmed;
            Annotation ann = field.Annotations["Confirmed"];
            // A missing annotation is added only when confirming, so unconfirming a field that
            // never had one adds nothing. An existing annotation is overwritten instead, so "true"
            // or "false" appears at most once.
            if (ann == null)
            {
                if (confirmed)
                    field.Annotations.Add(new Annotation(field.OwnerDataPool, "Confirmed", "true"));
            }
            else
            {
                // bool.ToString gives "True" or "False", so lowering keeps the value in the same
                // "true" spelling used when the annotation is added.
                ann.Value = confirmed.ToString().ToLower();
            }
        }

        public void SetVisible(IField field, bool visible)
        {
            BusinessField bfield = ((CustomHelper)customHelper).GetBusinessField(field);
            // Unlike SetConfirmed, a null business field leaves everything unchanged.
            if (bfield != null)
            {
                // A table is shown or hidden through showTable with 1 or 0, and its IsVisible flag
                // is not set.
                if (field is Table)
                {
                    if (bfield.Document != null)
                        bfield.Document.showTable(visible ? 1 : 0);
                }
                else
                {
                    bfield.IsVisible = visible;
                    // IsVisible is set even when the field has no document; only the Fields list
                    // update is skipped then.
                    if (bfield.Document == null)
                        return;
                    // The index check keeps Fields free of duplicates: the field is added only
                    // when absent and removed only when present, so repeated calls with the same
                    // value do nothing.
                    int index = bfield.Document.Fields.IndexOf(bfield);
                    if (visible)
                    {
                        if (index >= 0)
                            return;
                        bfield.Document.Fields.Add(bfield);
                        // Positions are recalculated only after adding; removal below only raises
                        // a "Fields" change notification.
                        bfield.Document.RefreshFieldPositions();
                    }
                    else
                    {
                        if (index < 0)
                            return;
                        bfield.Document.Fields.Remove(bfield);
                        bfield.Document.SendPropertyChanged("Fields");
                    }
                }
            }
        }
    }
}
