/*
 * Parses a qualifier text into a left operand, an operator object and a list of right operands,
 * and checks them against the primitive, relation and entity types reachable from the project.
 * Assigning QualifierString resets the parse state and runs Parse. Parse splits the text with
 * GetExpressionParts and GetNextArgument and then runs a chain of Check methods. Errors are never
 * thrown for bad syntax: each step writes lastError, later steps may overwrite or clear it, and
 * callers read the outcome through GetLastError.
 */
using System;
using System.Text;
using System.Collections;
using System.Globalization;
using AlraVia.Cafe.Exceptions;
using AlraVia.Customization.Model.WS;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.Adc;


using AlraVia.Customization.Model.DataDict.WSExternal;

using ServicesWS = AlraVia.Customization.Model.WS;


namespace AlraVia.Customization.Model.Project.WS
{
    /// <summary>
    /// Holds the result of the most recent parse. The public setters of the component properties
    /// change the parts directly without any check, and the QualifierString getter reads those
    /// parts when it rebuilds the text.
    /// </summary>
    public class QualifierParser
    {
        /// <summary>
        /// Raw qualifier text: replaced by the assigned value after each parse, or by the rebuilt
        /// text when the getter reassembles it.
        /// </summary>
        private string                             qualifierString;
        /// <summary>
        /// Table of operator keys that GetExpressionParts searches; it also supplies the display
        /// names used in error messages.
        /// </summary>
        private QualifierOperators                 operators = new QualifierOperators ();
        /// <summary>
        /// Operator key exactly as matched in the text, or "isA" for the isA form; the rebuilt
        /// string writes it after the optional 'c' marker.
        /// </summary>
        private string                             operatorString;
        private bool                               caseInsensitive;
        /// <summary>
        /// Either the None marker, meaning no operator has been recognised yet, or the operator
        /// object found by GetExpressionParts or ParseIsa. GetExpressionParts relies on it still
        /// being None when its key search starts, and the QualifierString setter resets it to make
        /// that hold.
        /// </summary>
        private object                             compOperator = QualifierOperators.CompareQualifierExt.Operator.None;
        private QualifierArgument                  leftOperand;
        /// <summary>
        /// Arguments after the operator, in text order; for the isA form it holds the single entity
        /// type argument.
        /// </summary>
        private ArrayList                          rightOperandList;
        /// <summary>
        /// Message of the latest failed step, where String.Empty means no error. Several methods
        /// set it on failure and others reset it on success, so only its value when Parse returns
        /// is meaningful.
        /// </summary>
        private string                             lastError = string.Empty;
        private string                             externalEntityTypeIdentifier = "";
        /// <summary>
        /// Used only by CheckParameters, to turn identifiers in its warning text into display form.
        /// </summary>
        private IQualifierTypeExternalIdentifierConverter qualifierTypeExternalIdentifierConverter = null;
        /// <summary>
        /// Source of all type lookups. When null, every lookup list is empty, so any bracketed
        /// identifier fails to resolve.
        /// </summary>
        private IProject                           project = null;

        /// <summary>
        /// Creates a parser with no project and no converter: property paths cannot resolve, and
        /// CheckParameters must not reach its warning branch, which calls the converter.
        /// </summary>
        public QualifierParser()
        {
            this.rightOperandList = new ArrayList ();
        }

        /// <summary>
        /// Creates a parser ready for lookups; no text is parsed until QualifierString is assigned.
        /// </summary>
        public QualifierParser(IProject project, IQualifierTypeExternalIdentifierConverter qualifierTypeExternalIdentifierConverter)
        {
            this.rightOperandList = new ArrayList();
            this.project = project;
            this.qualifierTypeExternalIdentifierConverter = qualifierTypeExternalIdentifierConverter;
        }

        public QualifierParser(string qualifierString, IProject project, string externalEntityTypeIdentifier, IQualifierTypeExternalIdentifierConverter qualifierTypeExternalIdentifierConverter)
        {
            this.rightOperandList = new ArrayList();
            this.project = project;
            this.externalEntityTypeIdentifier = externalEntityTypeIdentifier;
            // Parses at once. The project is assigned before this line because the lookups in
            // Parse read it, while the converter is needed only later by CheckParameters.
            this.QualifierString = qualifierString;
            this.qualifierTypeExternalIdentifierConverter = qualifierTypeExternalIdentifierConverter;
        }

        //---------------------------------------------------------------------
        // PUBLIC METHODS ---------------------------------------------------------------------------------------

        #region QualifierString
        /// <summary>
        ///     gets qualifier string constructed from left operand,
        /// </summary>
        public string QualifierString
        {
            // Reassembles the text from the current parts only when lastError is null. Otherwise
            // it returns the stored text, as assigned or as last rebuilt.
            get
            {
                if (this.lastError == null)
                {
                    StringBuilder buf = new StringBuilder ();

                    // The isA form leaves LeftOperand null, so neither left text nor its trailing
                    // space is written.
                    if (this.LeftOperand != null)
                    {
                        buf.Append (this.LeftOperand.GetStringRepresentation ());
                        buf.Append (" ");
                    }

                    // The marker sits directly before the operator, with no space. Example: left
                    // text L, case-insensitive, operator key K and one right operand R give "L cK
                    // R".
                    if (this.CaseInsensitive == true)
                    {
                        buf.Append ('c');
                    }

                    buf.Append (this.OperatorString);

                    foreach (QualifierArgument arg in this.RightOperandList)
                    {
                        buf.Append (" ");
                        buf.Append (arg.GetStringRepresentation ());
                    }

                    // Caches the rebuilt text in the field that the other branch returns.
                    this.qualifierString = buf.ToString ();
                    return this.qualifierString;
                }
                
                // Turns a null text into an empty string, so this branch does not return null.
                if (this.qualifierString == string.Empty || this.qualifierString == null) this.qualifierString = "";

                return this.qualifierString;
            }

            // Clears every parsed part before Parse so nothing from an earlier qualifier survives.
            // The Boolean result of Parse is dropped, so success must be read through
            // GetLastError. A null value makes Trim in Parse throw NullReferenceException.
            set
            {
                this.qualifierString = null;
                this.compOperator = QualifierOperators.CompareQualifierExt.Operator.None;
                this.operatorString = null;
                this.caseInsensitive = false;
                this.leftOperand = null;
                this.rightOperandList = new ArrayList ();
                this.lastError = String.Empty;
                
                Parse (value);

                // Stores the text as given, untrimmed, whether or not parsing succeeded.
                this.qualifierString = value;
            }
        }
        #endregion
        #region OperatorString
        /// <summary>
        ///     gets string representation of operator
        /// </summary>
        public string OperatorString
        {
            get {return this.operatorString;}
            set {this.operatorString = value;}
        }
        #endregion
        #region CaseInsensitive
        /// <summary>
        ///     gets whether search is case sensitive or insensitive
        /// </summary>
        public bool CaseInsensitive
        {
            get {return this.caseInsensitive;}
            set {this.caseInsensitive = value;}
        }
        #endregion
        #region Operator
        /// <summary>
        ///     gets used operator for searching
        /// </summary>
        public object Operator
        {
            // Holds either the None marker or an operator object; CompareOperator gives the typed
            // view.
            get {return this.compOperator;}
            set {this.compOperator = value;}
        }
        #endregion
        #region CompareOperator
        /// <summary>
        ///     gets used QualifierItemCompare operator
        /// </summary>
        public QualifierItemCompareInternal.Operator CompareOperator
        {
            get 
            {
                // Returns null while the operator is the None marker or any object that is not a
                // QualifierItemCompareInternal.Operator, so callers must test for null.
                if (this.compOperator is QualifierItemCompareInternal.Operator)
                    return this.compOperator as QualifierItemCompareInternal.Operator;

                return null;
            }
        }
        #endregion
        #region LeftOperand
        /// <summary>
        ///     gets left operand of qualifier
        /// </summary>
        public QualifierArgument LeftOperand
        {
            get {return this.leftOperand;}
            // Setting it bypasses parsing, and no check is run on the new value.
            set {this.leftOperand = value;}
        }
        #endregion
        #region RightOperandList
        /// <summary>
        ///     gets list of operand arguments
        /// </summary>
        public ArrayList RightOperandList
        {
            get {return this.rightOperandList;}
            // Replacing the list bypasses parsing; ReadLeftAndRightOperands later clears whatever
            // list is held here in place.
            set {this.rightOperandList = value;}
        }
        #endregion

        /// <summary>
        /// Handles the isA form, whose right side must be one bracketed entity type identifier. It
        /// leaves LeftOperand null and adds a single PropertyType argument that holds the
        /// identifier.
        /// </summary>
        private bool ParseIsa (string rightOperandString)
        {
            // Operator and OperatorString are set before validation, so they stay on isA even when
            // the method fails.
            this.Operator      = QualifierItemCompareInternal.instanceOf;
            this.OperatorString = "isA";

            // Two characters or fewer cannot hold brackets plus a name: "[]" is rejected here,
            // while "[P]", with length 3, passes.
            if (rightOperandString.Length <= 2)
            {
                lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.IncorrectUseOfOperator", "isA");
                lastError = lastError + " " + ServicesWS.DorraTecWS.GetString ("QualifierParser.ErrorText.MissingRecordType");
                return false;
            }

            if (!(rightOperandString[0] == '[' && rightOperandString[rightOperandString.Length-1] == ']'))
            {
                lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.IncorrectUseOfOperator", "isA");
                lastError = lastError + " " + ServicesWS.DorraTecWS.GetString ("QualifierParser.ErrorText.RecordTypeNotEnclosed");
                return false;
            }
            
            // Example: "[Person]" becomes "Person", which must equal an entity type identifier
            // exactly, case included.
            rightOperandString = rightOperandString.Substring (1, rightOperandString.Length - 2);

            if (this.GetEntityType (rightOperandString) == null)
            {
                lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.IdentifierNoRecordType", rightOperandString);
                return false;
            }
            
            // add entity type to right operand list
            QualifierArgument arg = new QualifierArgument();
            // Only the identifier is stored; the PropertyType and DataType of this argument are
            // not set here.
            arg.ArgumentType = QualifierArgumentType.PropertyType;
            arg.Tokens.Add (rightOperandString);
            this.RightOperandList.Add (arg);

            return true;
        }

        /// <summary>
        ///  Check argument type of qualifier
        /// </summary>
        ///         
        private bool CheckDataType(QualifierArgument arg, QualifierArgument toCheck)
        {
            // arg is one right operand and toCheck is the first typed argument. The
            // case-insensitive rule is checked first, then type compatibility, and a literal arg
            // may have its DataType changed to that of toCheck.
            if (this.CaseInsensitive == true && arg.ArgumentType == QualifierArgumentType.PropertyType)
            {
                IPrimitiveType primitiveType = null;
                // Fails for a property of a non-string type, and for a string property whose last
                // path token names a primitive type that is not case-insensitive searchable. A
                // string property whose last token finds no primitive type, such as a relation,
                // passes.
                if (arg.DataType == DataType.String && (primitiveType = this.GetPrimitiveType  (arg.Tokens[arg.Tokens.Count - 1] as string)) != null && primitiveType.IsCaseInsensitiveSearchable == false
                    || arg.DataType != DataType.String)
                {
                    lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.IncorrectUseOfOperator", "c" + this.OperatorString);
                    lastError = lastError + " " + ServicesWS.DorraTecWS.GetString ("QualifierParser.ErrorText.CaseInSensitiveOpNotAllowed");
                    return false;
                }
            }

            // Parameter arguments match no case and pass; their type is not checked.
            switch (arg.ArgumentType)
            {
                case QualifierArgumentType.PropertyType:
                    // Two properties must have exactly the same data type; no widening applies
                    // between properties.
                    if (arg.DataType != toCheck.DataType)
                    {
                        lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.PropertyDataTypeNotMatch", toCheck.DataType.ToString (), toCheck.GetStringRepresentation (), arg.DataType.ToString (), arg.GetStringRepresentation ());
                        return false;
                    }
                    break;

                case QualifierArgumentType.Literal:
                    // A double-quoted literal is String. It passes if its text converts to the
                    // type of toCheck, and it is then retyped. Example: against an Integer
                    // property, "42" passes EvaluateType and becomes Integer, while "abc" fails.
                    if (arg.DataType == DataType.String)
                    {
                        if (this.EvaluateType (arg.Tokens[0] as string, toCheck.DataType) == false)
                        {
                            lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.LiteralDataTypeNotMatch", arg.Tokens[0], toCheck.DataType.ToString (), toCheck.GetStringRepresentation ());
                            return false;
                        }
                        else
                        {
                            arg.DataType = toCheck.DataType;
                        }
                    }
                    else
                    {
                        if (arg.DataType != toCheck.DataType)
                        {
                            // Integer literals widen to Decimal: 5 against a Decimal property is
                            // retyped, but 5.5 against an Integer property fails.
                            if (arg.DataType == DataType.Integer && toCheck.DataType == DataType.Decimal)
                            {
                                arg.DataType = DataType.Decimal;
                            }
                            else
                            {
                                lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.LiteralDataTypeNotMatch", arg.Tokens[0], toCheck.DataType.ToString (), toCheck.GetStringRepresentation ());
                                return false;
                            }
                        }
                    }
                    break;
            }
            return true;
        }

        #region Parse (string comparisonString)
        /// <summary>
        ///     gets all components of qualifier
        /// </summary>
        /// <param name="comparisonString">qualifier to decompose</param>
        private bool Parse (string comparisonString)
        {
            // Starts clean, so the tests of lastError further down see only messages from this
            // run. Parse returns false at the first failure, with the reason left in lastError.
            this.lastError = "";

            string temp = comparisonString.Trim ();

            if (temp == "")
            {
                lastError = ServicesWS.DorraTecWS.GetString ("QualifierParser.ErrorText.ComparisonStringEmpty");
                return false;
            }

            // The first three characters are compared case-insensitively, so any text starting
            // with isa, ISA or IsA goes to ParseIsa. The Length test keeps Substring(0,3) in
            // range.
            if (temp.Length > 2 && temp.Substring (0,3).ToLower(CultureInfo.InvariantCulture).Equals ("isa"))
            {
                return this.ParseIsa (temp.Substring(3).Trim());
            }

            // Receives the left operand first and the right operands after it, in text order.
            ArrayList qualifierArguments = new ArrayList ();

            if (GetExpressionParts (temp, qualifierArguments) == true)
            {
                // GetExpressionParts can return true after a right operand failed to parse,
                // because its loop simply stops at that argument and leaves the message in
                // lastError; this test catches it. Example: a property, an operator and the
                // unquoted text 12x give only the left operand plus the invalid-literal message.
                if (this.lastError == "")
                {
                    // check if a valid query operator was found
                    if (this.Operator is QualifierItemCompareInternal.Operator)
                    {
                        // From here on, LeftOperand is the first argument and RightOperandList
                        // holds the rest.
                        this.ReadLeftAndRightOperands            (qualifierArguments);

                        // Null and IsDefined take no right operand and skip every type check
                        // below.
                        if (this.CompareOperator.Equals (QualifierItemCompareInternal.Null))
                        {
                            if (this.CheckIsNullOperator (this.LeftOperand, this.CompareOperator, this.RightOperandList) == false) return false;
                            return true;
                        }
                        else if (this.CompareOperator.Equals (QualifierItemCompareInternal.IsDefined))
                        {
                            if (this.CheckIsDefinedOperator (this.LeftOperand, this.CompareOperator, this.RightOperandList) == false) return false;
                            return true;
                        }

                        // The type of the first property argument is copied onto every parameter
                        // argument. Example: with [Age] on one side and <minAge> on the other, the
                        // parameter gets the property type of Age; with no property argument,
                        // parameters get null.
                        IPropertyType propertyType = null;
                        foreach (QualifierArgument arg in qualifierArguments)
                        {
                            if (arg.ArgumentType == QualifierArgumentType.PropertyType)
                            {
                                propertyType = arg.PropertyType;
                                break;
                            }
                        }
                        foreach (QualifierArgument arg in qualifierArguments)
                        {
                            if (arg.ArgumentType == QualifierArgumentType.Parameter)
                                arg.PropertyType = propertyType;
                        }


                        // The first property or literal, left or right, sets the type the others
                        // are checked against. A parameter on the left takes no part, so with <p>,
                        // an operator and 5, the literal 5 is the reference and is checked against
                        // itself.
                        QualifierArgument firstTypedArgument = GetFirstTypedArgument (qualifierArguments);
                        // The checks run in this order and stop at the first failure, so its
                        // message is the one left in lastError. CheckFirstTypedArgument must come
                        // first because several later checks read firstTypedArgument.DataType
                        // without a null test.
                        if (this.CheckFirstTypedArgument                    (firstTypedArgument) == false ||
                            this.CheckArgumentTypeForBooleanOperator        (firstTypedArgument, this.Operator)     == false ||
                            this.CheckPropertyTypeExistance                 (qualifierArguments) == false ||
                            this.CheckLikeOperator                          (firstTypedArgument, this.Operator)     == false ||
                            this.CheckRightOperands                         (this.Operator, this.RightOperandList, firstTypedArgument) == false ||
                            this.CheckBetweenOperator                       (this.Operator, this.RightOperandList)  == false ||
                            this.CheckCaseInsensitiveOperands               (this.Operator, qualifierArguments)     == false)
                        {
                            return false;
                        }
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return false;

            return true;
        }
        #endregion
        #region GetFirstTypedArgument
        /// <summary>
        ///     get first property or literal from left part
        /// </summary>
        /// <param name="qualifierArguments">list of arguments</param>
        private QualifierArgument GetFirstTypedArgument (ArrayList qualifierArguments)
        {
            // Returns null when every argument is a parameter, e.g. two parameters around an
            // operator; CheckFirstTypedArgument reports that case.
            QualifierArgument firstTypedArguemt = null;
            foreach (QualifierArgument arg in qualifierArguments)
            {
                if (arg.ArgumentType == QualifierArgumentType.PropertyType || arg.ArgumentType == QualifierArgumentType.Literal)
                {
                    firstTypedArguemt = arg;
                    break;
                }
            }

            return firstTypedArguemt;
        }
        #endregion
        #region ReadLeftAndRightOperands
        /// <summary>
        ///     read left operand and right operand(s)
        /// </summary>
        /// <param name="qualifierArguments">list of arguments</param>
        private void ReadLeftAndRightOperands (ArrayList qualifierArguments)
        {
            // Rebuilds both from the argument list, so the left operand is always list element 0.
            // RightOperandList is cleared in place rather than replaced.
            this.LeftOperand = null;
            this.RightOperandList.Clear ();

            foreach (QualifierArgument arg in qualifierArguments)
            {
                if (this.LeftOperand == null)
                {
                    this.LeftOperand = arg;
                }
                else
                {
                    RightOperandList.Add (arg);
                }
            }
        }
        #endregion
        #region CheckRightOperands
        /// <summary>
        ///     check if right operands are valid regarding the number of arguments and data types
        /// </summary>
        /// <param name="qualifierOperator">compare operator</param>
        /// <param name="rightOperands">argument list</param>
        /// <param name="firstTypedArgument">left operand of qualifier</param>
        private bool CheckRightOperands (object qualifierOperator, ArrayList rightOperands, QualifierArgument firstTypedArgument)
        {
            // Zero right operands is an error for every operator that reaches this check. With
            // zero operands the loop below has nothing to check, and the false result stands.
            bool result = true;

            if (rightOperands.Count == 0)
            {
                lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.NoRightSideArgument", this.operators.GetDisplayName (qualifierOperator));
                result = false;
            }
            // More than one right operand is allowed only for Between and In. The operator is
            // compared by reference against those two instances, because both sides are typed
            // object.
            if (1 < rightOperands.Count && qualifierOperator != QualifierItemCompareInternal.Between && qualifierOperator != QualifierItemCompareInternal.In)
            {
                lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.SyntaxOnlyOneArgument", this.operators.GetDisplayName (qualifierOperator));
                result = false;
            }
            else
            {
                // Each right operand is checked against the first typed argument, and the loop
                // stops at the first mismatch. Between with three operands passes the count test
                // here and is caught by CheckBetweenOperator.
                foreach (QualifierArgument arg in rightOperands)
                {
                    if (CheckDataType (arg, firstTypedArgument)  == false)
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }
        #endregion
        #region CheckFirstTypedArgument
        /// <summary>
        ///     check first property or literal from left part
        /// </summary>
        /// <param name="firstTypedArgument">first property or literal</param>
        private bool CheckFirstTypedArgument (QualifierArgument firstTypedArgument)
        {
            bool result = true;
            // Null means only parameters were found, so no type can be derived. A first typed
            // argument of type Object is refused with the long-string message.
            if (null == firstTypedArgument)
            {
                lastError = ServicesWS.DorraTecWS.GetString ("QualifierParser.ErrorText.CannotGetTypeOfExpression");
                lastError += "\n";
                lastError += ServicesWS.DorraTecWS.GetString ("QualifierParser.ErrorText.CannotGetTypeOfExpression.2");
                result = false;
            }
            else if (firstTypedArgument.DataType == DataType.Object)
            {
                lastError = ServicesWS.DorraTecWS.GetString ("QualifierParser.ErrorText.LongStringNotAllowed");
                result = false;
            }
            return result;
        }
        #endregion
        #region CheckArgumentTypeForBooleanOperator
        /// <summary>
        ///     for booleans, only = and <> are allowed
        /// </summary>
        /// <param name="firstTypedArgument">left operand</param>
        /// <param name="qualifierOperator">used operator</param>
        private bool CheckArgumentTypeForBooleanOperator (QualifierArgument firstTypedArgument, object qualifierOperator)
        {
            bool result = true;
            // Example: a Boolean property with any operator other than Equal or NotEqual, such as
            // a less-than comparison, fails here.
            if (firstTypedArgument.DataType == DataType.Boolean && false == qualifierOperator.Equals (QualifierItemCompareInternal.Equal) && false == qualifierOperator.Equals (QualifierItemCompareInternal.NotEqual))
            {
                lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.OnlyEqualAndNotEqualAllowed", this.operators.GetDisplayName (qualifierOperator));
                result = false;
            }
            return result;
        }
        #endregion
        #region CheckIsNullOperator
        /// <summary>
        ///     if qualifier operator is null it must not be used with property of type external relation
        /// </summary>
        /// <param name="leftOperand">left operand</param>
        /// <param name="qualifierOperator">used operator</param>
        /// <param name="rightOperands">right operands</param>
        private bool CheckIsNullOperator (QualifierArgument leftOperand, object qualifierOperator, ArrayList rightOperands)
        {
            // Called only from Parse after it has matched Null, so the operator test below holds
            // there. LeftOperand is not null at that point, because GetExpressionParts adds it
            // before it can return true.
            bool result = true;
            if (qualifierOperator == QualifierItemCompareInternal.Null)
            {
                // Any right operand is an error. Otherwise, a left operand whose property type is
                // a relation with SourceType External is refused.
                if (0 < rightOperands.Count)
                {
                    lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.NoFurtherArguments", this.operators.GetDisplayName (qualifierOperator));
                    result = false;
                }
                else if (null != leftOperand.PropertyType && leftOperand.PropertyType is IRelationType && ((IModelItem)leftOperand.PropertyType).SourceType == SourceType.External)
                {
                    this.lastError = ServicesWS.DorraTecWS.GetString ("QualifierParser.ErrorText.IsNullNotAllowedWithExternalRelation");
                    result = false;
                }
            }
            return result;
        }
        #endregion
        #region CheckLikeOperator
        /// <summary>
        ///     check if Like operator is used correctly
        /// </summary>
        /// <param name="firstTypedArgument">left operand</param>
        /// <param name="qualifierOperator">used operator</param>
        private bool CheckLikeOperator (QualifierArgument firstTypedArgument, object qualifierOperator)
        {
            bool result = true;
            // Like needs the first typed argument to be String, so an Integer property on the left
            // fails.
            if (qualifierOperator == QualifierItemCompareInternal.Like && firstTypedArgument.DataType != DataType.String)
            {
                this.lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.LikeAllowedWithString", this.operators.GetDisplayName (qualifierOperator));
                result = false;
            }
            return result;
        }
        #endregion
        #region CheckBetweenOperator
        /// <summary>
        ///     check if between operator has two operands
        /// </summary>
        /// <param name="qualifierOperator">used operator</param>
        /// <param name="rightOperands">right operand</param>
        private bool CheckBetweenOperator (object qualifierOperator, ArrayList rightOperands)
        {
            bool result = true;
            // Between accepts exactly two right operands, or a single one if it is a parameter;
            // any other count fails.
            if (qualifierOperator == QualifierItemCompareInternal.Between && 2 != rightOperands.Count)
            {
                if (rightOperands.Count == 1)
                {
                    QualifierArgument arg = rightOperands [0] as QualifierArgument;
                    if (arg.ArgumentType != QualifierArgumentType.Parameter)
                    {
                        lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.SyntaxOnlyTwoArguments", this.operators.GetDisplayName (qualifierOperator));
                        result = false;
                    }
                }
                else
                {
                    lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.SyntaxOnlyTwoArguments", this.operators.GetDisplayName (qualifierOperator));
                    result = false;
                }
            }
            return result;
        }
        #endregion
        #region CheckIsDefinedOperator
        /// <summary>
        ///     check if is defined operator is used correctly
        /// </summary>
        /// <param name="leftOperand">left operand</param>
        /// <param name="qualifierOperator">used operator</param>
        /// <param name="rightOperands">right operand(s)</param>
        private bool CheckIsDefinedOperator (QualifierArgument leftOperand, object qualifierOperator, ArrayList rightOperands)
        {
            bool result = true;
            // IsDefined takes no right operand and is valid only on a parameter, i.e. a parameter
            // followed by the operator alone.
            if (qualifierOperator == QualifierItemCompareInternal.IsDefined)
            {
                if (0 < rightOperands.Count)
                {
                    lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.NoFurtherArguments", this.operators.GetDisplayName (qualifierOperator));
                    result = false;
                }
                else if (leftOperand.ArgumentType != QualifierArgumentType.Parameter)
                {
                    this.lastError = ServicesWS.DorraTecWS.GetString ("QualifierParser.ErrorText.IsDefinedOnlyAllowedWithParameter");
                    result = false;
                }
            }
            return result;
        }
        #endregion
        #region CheckPropertyTypeExistance
        /// <summary>
        ///     check if identifiers for property or literal reference to valid property or relation names
        /// </summary>
        /// <param name="qualifierArguments">qualifier arguments</param>
        private bool CheckPropertyTypeExistance (ArrayList qualifierArguments)
        {
            // Catches property arguments that GetNextArgument returned without a resolved type,
            // which happens when the last path token is neither a primitive type nor a relation
            // with a property mapping. It stops at the first such argument, and the message names
            // that argument's first token.
            bool result = true;
            string identifier;
            foreach (QualifierArgument arg in qualifierArguments)
            {
                if (arg.ArgumentType == QualifierArgumentType.PropertyType && null == arg.PropertyType)
                {
                    identifier = arg.Tokens[0] as String;
                    
                    this.lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.IdentifierNoAttributeOrRelation", identifier);
                    result = false;
                    break;
                }
            }
            return result;
        }
        #endregion
        #region CheckCaseInsensitiveOperands
        /// <summary>
        ///     check if operands for case insensitive operator are strings
        /// </summary>
        /// <param name="qualifierOperator">used operator</param>
        /// <param name="operands">operand(s)</param>
        private bool CheckCaseInsensitiveOperands (object qualifierOperator, ArrayList operands)
        {
            // Covers the left operand as well as the right ones, which CheckDataType alone does
            // not. Only property arguments resolved to a primitive type are examined.
            bool result = true;

            if (this.CaseInsensitive)
            {
                // The loop does not stop at a failure, so when several properties fail, the
                // message of the last one remains.
                foreach (QualifierArgument arg in operands)
                {
                    if (arg.ArgumentType == QualifierArgumentType.PropertyType && null != arg.PropertyType && arg.PropertyType is IPrimitiveType)
                    {
                        IPrimitiveType primitiveType = arg.PropertyType as IPrimitiveType;
                        if (!primitiveType.IsCaseInsensitiveSearchable)
                        {
                            string propertyTypeName = ExternalDataDictionariesUtil.ExtractPropertyTypeDisplayIdentifier(primitiveType.Identifier);

                            lastError = ServicesWS.DorraTecWS.FormatString("QualifierParser.ErrorText.OperandNotCaseInsensitiveSearchable", propertyTypeName, operators.GetDisplayName(qualifierOperator));
                            
                            result = false;
                        }
                    }
                }
            }

            return result;
        }
        #endregion

        /// <summary>
        ///     splits the qualifier into left operand, operator and right operands
        /// </summary>
        /// <param name="temp">qualifier to split</param>
        /// <param name="list">receives the operands</param>
        /// <returns>True if all elements successfully located, otherwise false</returns>
        private bool GetExpressionParts (string temp, ArrayList list)
        {
            // Works through the text from front to back: left argument, optional 'c' marker,
            // operator key, then right arguments until the text is used up or one fails. It
            // returns false for an unreadable left operand or a missing or unknown operator, but
            // true after a failing right operand, leaving that to the caller's lastError test.
            int              nextPosition;

            // The left operand is read with String as the expected type, which affects only the
            // wording of an error for an unquoted literal.
            QualifierArgument leftOperand = GetNextArgument (temp, out nextPosition, DataType.String);

            if (leftOperand == null)
            {
                return false;
            }

            // nextPosition is the index just past the argument; the rest is trimmed so the next
            // token starts at index 0.
            temp = temp.Substring (nextPosition).Trim ();

            // Example: "[Age]" alone leaves nothing for an operator.
            if (temp == "")
            {
                lastError = ServicesWS.DorraTecWS.GetString ("QualifierParser.ErrorText.InvalidOperator");
                return false;
            }

            list.Add (leftOperand);

            // A leading 'c' marks the comparison as case-insensitive; the key that follows is then
            // matched without it. CaseInsensitive is not reset here, only by the QualifierString
            // setter.
            if (temp[0] == 'c')
            {
                this.CaseInsensitive = true;
                temp = temp.Substring (1).Trim();
            }

            if (temp == "")
            {
                lastError = ServicesWS.DorraTecWS.GetString ("QualifierParser.ErrorText.InvalidOperator");
                return false;
            }

            // Takes the first key, in the table's enumeration order, that the text starts with.
            // "<" and ">" are passed over when an '=' follows, so "<=" and ">=" are not cut short.
            // Example: for ">= 5" the key ">" is skipped, and ">=" matches if the table holds it.
            foreach (string key in operators.Keys)
            {            
                nextPosition = temp.IndexOf (key);
                if (nextPosition != -1 && nextPosition == 0 && 
                    ((key == ">" || key == "<") == false || (temp.Length <= 1 || temp[1] != '=')))
                {
                    this.Operator      = operators.LookupOperator (key).CompareQualifierOperator;
                    this.OperatorString = key;
                    temp                = temp.Substring (key.Length).Trim ();
                    break;
                }
            }

            // None still set means no key matched; the setter's reset makes this test valid for
            // each new text.
            if (this.Operator.Equals (QualifierOperators.CompareQualifierExt.Operator.None))
            {
                lastError = ServicesWS.DorraTecWS.GetString ("QualifierParser.ErrorText.InvalidOperator");
                return false;
            }

            // Right operands are read only for internal compare operators; for any other operator
            // object the list holds the left operand alone.
            if (this.Operator is QualifierItemCompareInternal.Operator)
            {
                do
                {
                    nextPosition = 0;

                    // The left operand's data type only shapes the error for a bad unquoted
                    // literal. A failed argument ends the loop without returning false, and its
                    // message stays in lastError. Empty text after the operator gives null without
                    // a message, leaving only the left operand.
                    QualifierArgument rightOperand = GetNextArgument (temp, out nextPosition, leftOperand.DataType);
                    if (rightOperand != null)
                    {
                        list.Add (rightOperand);
                    }
                    else
                    {
                        break;
                    }

                    temp = temp.Substring (nextPosition).Trim ();

                } while (temp.Length > 0);
            }

            return true;
        }
        #region GetNextArgument
        /// <summary>
        /// Reads one argument from the start of compString and sets nextPosition to the index just
        /// past it. '&lt;' starts a parameter, '[' a property path, a quote a quoted literal, and
        /// anything else an unquoted literal up to the next whitespace. It returns null for empty
        /// text or a syntax error, but a property path whose last token cannot be resolved is still
        /// returned, with PropertyType unset.
        /// </summary>
        private QualifierArgument GetNextArgument (string compString, out int nextPosition, DataType expectedLiteralType)
        {
            QualifierArgument arg = new QualifierArgument ();
            bool isValid = false;
            nextPosition = 0;
            if (compString == "")
            {
                return null;
            }

            // String is the default type: parameters keep it, and properties and literals
            // overwrite it once resolved.
            arg.DataType = DataType.String;

            int bracketPosition = 0;
            if (compString[0] == '<')
            {
                arg.ArgumentType = QualifierArgumentType.Parameter;
                if (compString.Length >= 2)
                {
                    // Searches for the closing bracket from index 1. Example: "<Id> x" gives
                    // bracketPosition 3, name "Id" and nextPosition 4, while "< >" trims to an
                    // empty name and fails.
                    bracketPosition = compString.IndexOf ('>', 1);
                    if (bracketPosition != -1)
                    {
                        string parameterName = compString.Substring(1, bracketPosition - 1).Trim();
                        nextPosition = bracketPosition + 1;
                        if (parameterName.Length == 0)
                        {
                            lastError = ServicesWS.DorraTecWS.GetString ("QualifierParser.ErrorText.NoParameterName");
                            return null;
                        }
                        arg.Tokens.Add (parameterName);
                        isValid = true;
                    }
                }

                if (!isValid)
                {
                    lastError = ServicesWS.DorraTecWS.GetString ("QualifierParser.ErrorText.MissingClosingParameterBracket");
                    return null;
                }
            }
            else
            if (compString[0] == '[')
            {
                arg.ArgumentType = QualifierArgumentType.PropertyType;
                // At least three characters are needed for a bracket pair around a name, so "[]"
                // and "[" fail with the syntax message.
                if (compString.Length >= 3)
                {
                    string propertyTokensString = compString.Substring (1);

                    // Collects one token per bracket pair, with pairs joined by ".[". nextPosition
                    // counts the brackets of each token plus one for each dot. Example: "[A].[Bc]
                    // x" yields tokens A and Bc, with nextPosition going 3, then 4, then 8, the
                    // index of the space after the last bracket.
                    bool doContinue = false;
                    while (!doContinue)
                    {
                        bracketPosition = propertyTokensString.IndexOf(']', 0);
                        if (bracketPosition == -1)
                        {
                            lastError = ServicesWS.DorraTecWS.GetString ("QualifierParser.ErrorText.MissingClosingQuotationMark");
                            isValid   = false;
                            return null;
                        }
                        else
                        {
                            isValid = true;
                            arg.Tokens.Add                      (propertyTokensString.Substring(0, bracketPosition));
                            nextPosition = nextPosition + (bracketPosition+2);
                            propertyTokensString = propertyTokensString.Substring(bracketPosition + 1);
                            // The length test needs room for ".[" and at least one more character;
                            // otherwise the path ends after the current token.
                            if (propertyTokensString.Length >= 3 && propertyTokensString[0] == '.' && propertyTokensString[1] == '[')
                            {
                                propertyTokensString = propertyTokensString.Substring (2);
                                nextPosition = nextPosition + 1;
                            }
                            else
                            {
                                doContinue = true;
                            }
                        }
                    }
                }
                else
                {
                    lastError = ServicesWS.DorraTecWS.GetString ("QualifierParser.ErrorText.InvalidPropertySyntax");
                    return null;
                }


                // Tokens are resolved one by one against every type in the project, not against
                // the type reached by the previous token. Each inner token must be some relation
                // identifier, and the last must be a primitive type or a relation.
                if (isValid)
                {
                    for (int i = 0; i < arg.Tokens.Count && isValid != false; i++)
                    {
                        string currentIdentifier = arg.Tokens[i] as string;

                        if (i == (arg.Tokens.Count-1))
                        {
                            IPrimitiveType primitiveType;
                            // A primitive type wins over a relation with the same identifier
                            // because it is tried first.
                            if ((primitiveType = GetPrimitiveType (currentIdentifier)) != null)
                            {
                                arg.DataType = primitiveType.DataType;
                                arg.PropertyType = primitiveType;
                            }
                            else
                            {
                                IRelationType relationType;
                                if ((relationType = GetRelationType (currentIdentifier)) != null)
                                {
                                    // A relation gives the argument the data type of the target
                                    // property of the item that GetSingleItem returns from its
                                    // property mappings. Without such a mapping, isValid turns
                                    // false, but the argument is still returned below with its
                                    // PropertyType unset.
                                    IPropertyMapping propertyMapping = ((IModelItemCollection) relationType.PropertyMappings).GetSingleItem () as IPropertyMapping;
                                    if (null != propertyMapping)
                                    {
                                        arg.DataType = propertyMapping.TargetPropertyType.DataType;
                                        arg.PropertyType = relationType;
                                    }
                                    else
                                    {
                                        lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.InvalidRelation",((IModelItem) relationType).Identifier);
                                        isValid = false;
                                    }
                                }
                                else
                                {
                                    // isValid false stops the loop, but the argument is still
                                    // returned with PropertyType unset. A later literal that
                                    // parses can clear this message, so the missing type is caught
                                    // again by CheckPropertyTypeExistance.
                                    lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.IdentifierNoAttributeOrRelation", currentIdentifier);
                                    isValid = false;
                                }
                            }
                        }
                        else
                        {
                            IRelationType relationType;
                            // An inner token that is not a relation makes the whole argument fail
                            // at once.
                            if ((relationType = GetRelationType (currentIdentifier)) == null)
                            {
                                lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.IdentifierNoRelation", currentIdentifier);
                                isValid = false;
                                return null;
                            }
                        }
                    }
                }
            }
            else
            {
                arg.ArgumentType = QualifierArgumentType.Literal;
                // A double quote makes a String literal. A single quote makes a Date, Time or
                // DateTime literal, decided when the closing quote is found.
                if ('\'' == compString[0] || '\"' == compString[0])
                {
                    char closingQuotationMark = compString[0];
                    // A lone quote character fails the length test and is reported as invalid
                    // below.
                    if (compString[0] == closingQuotationMark && compString.Length >= 2)
                    {
                        string currentLiteral = "";
                        int i;
                        for (i = 1; i < compString.Length; i++)
                        {
                            if (compString[i] == '\\')                             // check if it is an escape sequence
                            {
                                // Only \" inside a double-quoted literal is an escape: the quote
                                // is kept and skipped. Any other backslash is copied as it is and
                                // the next character is read normally, so in a single-quoted
                                // literal a backslash before ' still lets that quote close it.
                                // Example: "a\"b" reads as a"b.
                                if (i + 1 < compString.Length)
                                {
                                    if (compString[i+1] == '"' && closingQuotationMark == '"')
                                    {
                                        currentLiteral = currentLiteral + compString[i+1];
                                        i++;
                                    }
                                    else
                                    {
                                        currentLiteral = currentLiteral + compString[i];
                                    }
                                }
                                else
                                {
                                    // A backslash as the very last character has nothing to escape
                                    // and fails.
                                    lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.InvalidLiteralOfType", "String/Date");
                                    lastError += "\n" + ServicesWS.DorraTecWS.GetString ("QualifierParser.ErrorText.InvalidEscapeSequence");
                                    return null;
                                }
                            }
                            else
                            {
                                if (compString[i] == closingQuotationMark)
                                {
                                    if (closingQuotationMark == '"')
                                    {
                                        arg.DataType = DataType.String;
                                        break;
                                    }

                                    // Tried in the order Date, Time, DateTime. Each failed
                                    // EvaluateType may set lastError, so a success clears it; that
                                    // reset also drops any message left by an earlier argument.
                                    if (EvaluateType (currentLiteral, DataType.Date) == true)
                                    {
                                        arg.DataType = DataType.Date;
                                        lastError = String.Empty;
                                        break;
                                    }
                                    if (EvaluateType (currentLiteral, DataType.Time) == true)
                                    {
                                        arg.DataType = DataType.Time;
                                        lastError = String.Empty;
                                        break;
                                    }
                                    if (EvaluateType (currentLiteral, DataType.DateTime) == true)
                                    {
                                        arg.DataType = DataType.DateTime;
                                        lastError = String.Empty;
                                        break;
                                    }
                                    // No type matched, so the literal is rejected and
                                    // GetExpressionParts stops reading further arguments.
                                    lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.InvalidLiteralOfType", "DateTime/Date/Time");
                                    return null;
                                }
                                else
                                {
                                    currentLiteral = currentLiteral + compString[i];
                                }
                            }
                        }
                        // i below the length means the closing quote was found, and nextPosition
                        // points just past it. Example: "'12:30' x" ends at i 6 with nextPosition
                        // 7, and 12:30 fails the Date test and becomes a Time.
                        if (i < compString.Length)
                        {
                            isValid = true;
                            arg.Tokens.Add (currentLiteral);
                            nextPosition = i+1;
                        }
                    }
                    else
                    {
                        isValid = false;
                    }

                    // Reached when the quote never closes or the text is too short; the message
                    // names the expected literal kinds according to the quote type.
                    if (isValid == false)
                    {
                        if (closingQuotationMark == '"')
                        {
                            lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.InvalidLiteralOfType", "String");
                        }
                        else
                        {
                            lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.InvalidLiteralOfType", "Date/Time/DateTime");
                        }
                        return null;
                    }
                }
                else
                {
                    // An unquoted literal runs up to the first whitespace, so nextPosition ends on
                    // that whitespace or at the end of the text.
                    while (nextPosition < compString.Length && !Char.IsWhiteSpace (compString[nextPosition]))
                    {
                        nextPosition++;
                    }

                    arg.Tokens.Add              (compString.Substring (0, nextPosition));

                    // Boolean, Integer and Decimal are tried in that order, and each success
                    // clears the messages that the earlier failures wrote. Example: "12.5" fails
                    // Boolean and Integer and becomes Decimal under a culture using '.' as decimal
                    // separator, while "abc" fails all three.
                    if (EvaluateType (arg.Tokens[0] as string, DataType.Boolean) == true)
                    {
                        lastError = "";
                        arg.DataType = DataType.Boolean;
                    }
                    else if (EvaluateType (arg.Tokens[0] as string, DataType.Integer) == true)
                    {
                        lastError = "";
                        arg.DataType = DataType.Integer;
                    }
                    else if (EvaluateType (arg.Tokens[0] as string, DataType.Decimal) == true)
                    {
                        lastError = "";
                        arg.DataType = DataType.Decimal;
                    }
                    else
                    {
                        // The error names the type the caller expected: String for a left operand,
                        // the left operand's type for a right one.
                        string displayName = AlraVia.Customization.Model.DorraTec.GetDisplayNameForEnumValue(expectedLiteralType);
                        lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.InvalidLiteralOfType", displayName);
                        return null;
                    }
                }
            }
            return arg;
        }
        #endregion
        #region GetPrimitiveType
        /// <summary>
        /// Linear, case-sensitive search by exact identifier over a list rebuilt from the project
        /// on each call. Returns null if nothing matches or there is no project.
        /// </summary>
        private IPrimitiveType GetPrimitiveType (string identifier)
        {
            IPrimitiveType primitiveType = null;
            foreach (IPrimitiveType type in this.AllPrimitiveTypes)
            {
                if (identifier.Equals (type.Identifier))
                {
                    primitiveType = type;
                    break;
                }
            }

            return primitiveType;
        }
        #endregion
        #region GetRelationType
        /// <summary>
        /// Same search over relation types; the first match in project order is returned.
        /// </summary>
        private IRelationType GetRelationType (string identifier)
        {
            
            foreach (IRelationType type in this.AllRelationTypes)
            {
                if (identifier.Equals (type.Identifier))
                {
                    return type;
                }
            }
            return null;
        }
        #endregion
        #region GetEntityType
        /// <summary>
        /// Exact identifier match among the referenced entity types of the project; ParseIsa uses
        /// it to validate the isA target.
        /// </summary>
        private IEntityType GetEntityType (string identifier)
        {

            foreach (IEntityType type in this.AllEntityTypes)
            {
                if (identifier == type.Identifier)
                {
                    return type;
                }
            }
            return null;
        }
        #endregion
        #region EvaluateType (string literal, DataType dataType)
        /// <summary>
        /// Tests whether literal can be read as dataType without keeping the value. Most failures
        /// set lastError, but the Date space test and the year tests for Date and Time return false
        /// without a message, and success leaves lastError unchanged. String and Object accept any
        /// text, and types without a case are refused.
        /// </summary>
        private bool EvaluateType (string literal, DataType dataType)
        {
            bool result = true;

            switch (dataType)
            {
                case DataType.Integer:
                    try
                    {
                        // The first character must be a digit or sign, which rejects for example
                        // leading spaces before int.Parse is called. Values beyond the int range
                        // make int.Parse throw OverflowException, which is reported as not Integer.
                        if (literal.Length > 0 && (Char.IsDigit (literal[0]) || literal[0] == '-' || literal[0] == '+'))
                        {
                            int.Parse (literal);
                        }
                        else
                        {
                            lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.InvalidLiteralOfType", "Integer");
                            result = false;
                        }
                    }
                    catch (FormatException)
                    {
                        lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.InvalidLiteralOfType", "Integer");
                        result = false;
                    }
                    catch (OverflowException)
                    {
                        lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.InvalidLiteralOfType", "Integer");
                        result = false;
                    }
                    break;
                case DataType.Boolean:
                {
                    try
                    {
                        // The prefix test hands the decision to bool.Parse, so "trueish" passes
                        // the prefix test and is then refused by the parse. Upper case passes, but
                        // a leading space fails the prefix test.
                        if (literal.ToLower ().StartsWith("false") || literal.ToLower ().StartsWith("true"))
                        {
                            bool.Parse (literal);
                        }
                        else
                        {
                            lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.InvalidLiteralOfType", "bool");
                            result = false;
                        }
                    }
                    catch (FormatException)
                    {
                        lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.InvalidLiteralOfType", "bool");
                        result = false;
                    }
                    break;
                }
                case DataType.Decimal:
                {
                    try
                    {
                        // Accepts an optional leading sign and a decimal point under the current
                        // culture; thousands separators, exponents and surrounding spaces are
                        // refused. In GetNextArgument, whole numbers within the int range are
                        // taken by the Integer test first, so only larger whole numbers end up as
                        // Decimal.
                        decimal.Parse (literal, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint);
                    }
                    catch (FormatException)
                    {
                        lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.InvalidLiteralOfType", "Decimal");
                        result = false;
                    }
                    break;
                }

                case DataType.DateTime:
                {
                    try
                    {
                        // Uses the current culture with default styles, so the text may carry a
                        // date, a time or both.
                        DateTime.Parse (literal);
                    }
                    catch (FormatException)
                    {
                        lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.InvalidLiteralOfType", "DateTime");
                        result = false;
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.InvalidLiteralOfType", "DateTime");
                        result = false;
                    }
                    break;
                }
                case DataType.Date:
                {
                    try
                    {
                        // A Date literal must contain no space and must carry a real date. With
                        // NoCurrentDateDefault, a time-only text parses to year 1 and is refused
                        // here, which leaves it for the Time test.
                        result = -1 == literal.IndexOf(' ');
                        if (result == true)
                        {
                            DateTime dateTime = DateTime.Parse(literal, CultureInfo.CurrentCulture.DateTimeFormat, DateTimeStyles.NoCurrentDateDefault);
                            result = dateTime.Year != 1;
                        }
                    }
                    catch (FormatException)
                    {
                        lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.InvalidLiteralOfType", "Date");
                        result = false;
                    }
                    break;
                }
                case DataType.Time:
                {
                    try
                    {
                        // The reverse test: only text without a date part parses to year 1.
                        // Example: "12:30" is a Time, while text that includes a date is not.
                        DateTime dateTime = DateTime.Parse (literal, CultureInfo.CurrentCulture.DateTimeFormat, DateTimeStyles.NoCurrentDateDefault);
                        result = dateTime.Year == 1;
                    }
                    catch (FormatException)
                    {
                        this.lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.InvalidLiteralOfType", "Time");
                        result = false;
                    }
                    break;
                }
                case DataType.String:
                case DataType.Object:
                    result = true;
                    break;

                // Any other data type is refused with a generic message.
                default:
                    lastError = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ErrorText.InvalidLiteral");
                    result = false;
                    break;
            }
            return result;
        }
        #endregion

        #region AllPrimitiveTypes
        /// <summary>
        /// Builds a fresh list on every read from the primitive descriptors of each referenced
        /// entity type in the project. Repeats are skipped, so a type shared by several entity
        /// types appears once; the list is empty without a project.
        /// </summary>
        private ArrayList AllPrimitiveTypes
        {
            get 
            {
                ArrayList types = new ArrayList ();

                if (this.Project != null)
                {
                    foreach (IProjectEntityType projectEntityType in this.Project.ProjectEntityTypes)
                    {
                        IEntityType entityType = projectEntityType.ReferencedEntityType;
                        if (null != entityType)
                        {
                            foreach (IPrimitiveDescriptor primitiveDescriptor in entityType.PrimitiveDescriptors)
                            {
                                IPrimitiveType type = ((IPropertyDescriptor) primitiveDescriptor).PropertyType as IPrimitiveType;
                                if (!types.Contains (type))
                                    types.Add (type);
                            }                    
                        }
                    }
                }

                return types;
            }
        }
        #endregion
        #region AllRelationTypes
        /// <summary>
        /// Built the same way from the relation descriptors, again skipping repeats.
        /// </summary>
        private ArrayList AllRelationTypes
        {
            get 
            {
                ArrayList types = new ArrayList ();

                if (this.Project != null)
                {
                    foreach (IProjectEntityType projectEntityType in this.Project.ProjectEntityTypes)
                    {
                        IEntityType entityType = projectEntityType.ReferencedEntityType;
                        if (null != entityType)
                        {
                            foreach (IRelationDescriptor relationDescriptor in entityType.RelationDescriptors)
                            {
                                IRelationType type = ((IPropertyDescriptor) relationDescriptor).PropertyType as IRelationType;
                                if (!types.Contains (type))
                                    types.Add (type);
                            }                    
                        }
                    }
                }
                return types;
            }
        }
        #endregion
        #region AllEntityTypes
        /// <summary>
        /// Lists each non-null referenced entity type without removing repeats; GetEntityType
        /// returns the first match, so repeats do not change its result.
        /// </summary>
        private ArrayList AllEntityTypes
        {
            get 
            {
                ArrayList types = new ArrayList ();

                if (this.Project != null)
                {
                    foreach (IProjectEntityType projectEntityType in this.Project.ProjectEntityTypes)
                    {
                        IEntityType entityType = projectEntityType.ReferencedEntityType;
                        if (entityType != null)
                        {
                            types.Add (entityType);
                        }
                    }
                }
                return types;
            }
        }
        #endregion

        #region Project
        /// <summary>
        ///     Gets IProject
        /// </summary>
        public IProject Project
        {
            // Set only through a constructor; there is no setter.
            get { return this.project; }
        }
        #endregion
        #region GetLastError
        /// <summary>
        /// Wraps the current message in a ModelException for the caller to throw or report, and
        /// returns null when lastError is String.Empty.
        /// </summary>
        internal ModelException GetLastError()
        {
            if (this.lastError != string.Empty)
                return new ModelException(this.lastError);
            return null;
        }
        #endregion

        /// <summary>
        /// Returns a warning when a single-token property is compared with a single parameter of a
        /// different name; otherwise it returns null. Example: [Name] against &lt;Title&gt; gives a
        /// warning naming Title and Name. The warning goes through the converter, so the parser
        /// must have been built with one.
        /// </summary>
        public string CheckParameters ()
        {
            string returnString = null;
            if (this.leftOperand != null && this.leftOperand.ArgumentType == QualifierArgumentType.PropertyType && 1 == this.rightOperandList.Count)
            {
                QualifierArgument rightOperand = rightOperandList[0] as QualifierArgument;
                if (rightOperand.ArgumentType == QualifierArgumentType.Parameter && 1 == this.leftOperand.Tokens.Count)
                {
                    string leftParameterName = (string) this.leftOperand.Tokens[0];
                    string rightParameterName = (string) rightOperand.Tokens[0];
                    // The comparison is ordinal and case-sensitive, so a parameter <name> against
                    // the property [Name] also warns.
                    if (leftParameterName != rightParameterName)
                    {
                        returnString = ServicesWS.DorraTecWS.FormatString ("QualifierParser.ParameterNameWarning", rightParameterName, leftParameterName);
                        // Identifiers in the warning are taken as delimited by single quotes when
                        // they are converted to display form.
                        returnString = this.qualifierTypeExternalIdentifierConverter.ConvertToDisplayIdentifiers(returnString, "'", "'");
                    }
                }
            }
            return returnString;
        }

    }
} // /end of namespace AlraVia.Customization.Model.Project.WS
