/*
 * Rejects low-confidence recognition results and derives a document state from its fields. Good
 * fields and alternatives whose confidence is below the threshold are set to Empty, and the method
 * recurses through nested fields. Table states are adjusted after their children. The
 * document-level state and confidence are kept in instance fields, and SetStates resets them on
 * each call before the walk.
 */
using DrabeTix.Data.Xml;

namespace DrabeTix.Art.Engine
{
    public class FieldsRejecter
    {
        #region variables
        DataState documentState = DataState.good;
        int documentConfidence = 100;
        int fieldRejectThreshold = 50;

        public int FieldRejectThreshold
        {
            get { return fieldRejectThreshold; }
            set { fieldRejectThreshold = value; }
        }

        #endregion

        public void SetStates( Document document )
        {
            // A document with no fields keeps its previous state.
            if( document.Fields.Count == 0 )
            {
                return;
            }

            // Resets the totals so that one instance can be reused across documents.
            documentState = DataState.good;
            documentConfidence = 100;

            SetStates( document.Fields );

            document.State = documentState;
        }

        private void SetStates( FieldCollection fields )
        {
            foreach( IField fld in fields )
            {
                if( fld.State == DataState.good )
                {
                    // Uses a strict comparison: with a threshold of 50, a confidence of 49 becomes
                    // Empty and 50 stays good. Tables are exempt here and are judged by their rows
                    // further down.
                    if( fld.Confidence < fieldRejectThreshold )
                    {
                        if( !( fld is DrabeTix.Data.Xml.Table ) )
                        {
                            fld.State = DataState.Empty;
                        }
                    }
                }

                // Alternatives use the same threshold but have no table exemption.
                foreach( IField alternative in fld.Alternatives )
                {
                    if( alternative.State == DataState.good )
                    {
                        if( alternative.Confidence < fieldRejectThreshold )
                        {
                            alternative.State = DataState.Empty;
                        }
                    }
                }

                // Set docment state
                switch( fld.State )
                {
                    // Mixed always takes precedence, so once set it is never replaced.
                    case DataState.mixed:

                        if( documentState != DataState.mixed )
                        {
                            documentState = DataState.mixed;
                        }

                        break;

                    // Empty replaces only good, so a document that is already mixed stays mixed.
                    case DataState.Empty:

                        if( documentState == DataState.good )
                        {
                            documentState = DataState.Empty;
                        }

                        break;
                }

                // Set confidence
                if( fld.State != DataState.Error )
                {
                    if( fld.Confidence < documentConfidence )
                    {
                        documentConfidence = fld.Confidence;
                    }
                }

                // Nested fields are processed before the table check below, so their rejections
                // are already applied.
                SetStates( fld.Fields );

                // Special case for tables
                // If a table contains a empty row then the table must also be maked as empty
                if( fld is DrabeTix.Data.Xml.Table )
                {
                    bool emptyRowFound = false;

                    foreach( IField row in ( fld as DrabeTix.Data.Xml.Table ).Rows )
                    {
                        if( row.State == DataState.Empty )
                        {
                            emptyRowFound = true;
                        }
                    }

                    // A table that is still good becomes Empty if any of its rows is Empty.
                    if( fld.State == DataState.good & emptyRowFound == true )
                    {
                        fld.State = DataState.Empty;
                    }
                }
            }
        }
    }
}
