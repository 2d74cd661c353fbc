/*
 * Compiles script text into a tree of expression objects, reading global declarations first, then
 * 'function' definitions, then statements. getToken feeds everything: it leaves the current text
 * in token, its Operator id in tokenId and the read position in index, and every parse method
 * works on that shared state. Statements and expressions are read by recursive descent, where
 * operator precedence follows the numeric order of Operator ids. Names resolve against script
 * functions, Format/Write/Print, host methods from the ExpessionContext, the
 * Date/System/Math/String/Debug groups and objects registered with SetExtern. Failures go through
 * setError, which returns null so each caller passes null upward; ErrorOffset, ErrorString,
 * ErrorType and ErrorPos then describe them. Globals and functions stay in the parser between
 * parse calls, while the Jump and the function locals are reset at the start of each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torlatec.Common.Utility;

using Torlatec.Common;

namespace Torlatec.Script
{
    /// <summary>
    /// Parses formulas.
    /// </summary>
    /// 
    public class parser
    {
        /// <summary>
        /// Pairs a name with a host object; SetExtern fills the list, and expIndicator matches the
        /// first part of a dotted name against Name, ignoring case, to build a property path on
        /// obj.
        /// </summary>
        public class ThisRef
        {
            public string Name;
            public object obj;
        }
        /// <summary>
        /// Contract for an object that lists extra fields, each described by a property name, an
        /// index and a CLR type.
        /// </summary>
        public interface ObjectWithUserDefinedFields
        {
            IEnumerable<UserDefinedField> UserFields { get; }
        }
        public interface UserDefinedField
        {
            string PropName { get; }
            int Index { get; }
            Type PropertyType { get; }
        }
        /// <summary>
        /// Parameters and locals of the function whose body is being parsed; null while top-level
        /// code is parsed, so expIndicator then finds names only in the globals held by locals.
        /// </summary>
        List<expressionLocals> functionLocals;
        /// <summary>
        /// Count of the keyword entries oprStr[1] to oprStr[14]; getToken compares words against
        /// exactly these, and seperator never matches a character at this position or below.
        /// </summary>
        const int NumberOfKeyWords = 14;
        /// <summary>
        /// seperator returns a character's position in this string and getToken casts it straight
        /// to Operator, so each character's position is its operator id; getToken tests for the
        /// comma by its value 23.
        /// </summary>
        const string seperators = "            \"       {};,()[]&|^=>><<!+-*/%\"\n\r\t";
        /// <summary>
        /// Script text of the current parse call; ErrorPos walks it up to error to compute row and
        /// column.
        /// </summary>
        string buf;
        /// <summary>
        /// Text of the current token; failure paths overwrite it with the rejected name or the
        /// exception message, which ErrorString returns.
        /// </summary>
        string token;
        /// <summary>
        /// Length of buf; getToken reports end of input once index reaches it.
        /// </summary>
        int len;
        /// <summary>
        /// Position in buf where the next getToken starts reading; it sits just past the current
        /// token.
        /// </summary>
        int index;
        /// <summary>
        /// Offset in buf where parsing failed, or 0 when there is no error; the loops in
        /// parseStatements and parseExpression stop once it is nonzero.
        /// </summary>
        int error;
        /// <summary>
        /// Number of leading entries in locals that RemoveLocalVariables keeps.
        /// </summary>
        int numberOfParameters;
        /// <summary>
        /// Kind of the first error recorded by setError; some failure paths assign it directly,
        /// replacing an earlier kind.
        /// </summary>
        CompileError compileError = CompileError.NoError;
        /// <summary>
        /// Id of the current token: NONE for a plain word or number, a keyword id from oprStr, a
        /// separator's position for a single symbol, or STRING for a quoted literal.
        /// </summary>
        Operator tokenId;
        /// <summary>
        /// When true, getToken keeps commas inside words, so 3,5 is one token, and expValue reads
        /// every numeric literal as a double.
        /// </summary>
        bool CommaAsPeriod; // Use comma as period when parsing doubles.
        /// <summary>
        /// List of local variables.
        /// </summary>
        List<expressionLocals> locals = new List<expressionLocals>();

        /// <summary>
        /// Script functions from every parse call on this parser; the list is never cleared, so
        /// later scripts can call functions defined earlier, and findFunction returns the first one
        /// with a matching name.
        /// </summary>
        List<expressionFunction> functions = new List<expressionFunction>();
        /// <summary>
        /// Host context whose MethodList supplies callable methods; it is null when the
        /// parameterless constructor is used, and every lookup through it then is skipped.
        /// </summary>
        ExpessionContext datasets;
        /// <summary>
        /// Objects registered with SetExtern; created on the first registration, so it stays null
        /// until then and dotted names cannot resolve to host objects.
        /// </summary>
        List<ThisRef> _thisRefs;
        /// <summary>
        /// Jump of the scope being parsed, handed to every statement list, loop, return, break and
        /// continue built in that scope.
        /// </summary>
        Jump codeJump;

        /*
         * function Max(int a, int b)
         * { 
         *   if (a > b)
         *      return a;
         *   return b;
        * }
        */
        expression parseFunction()
        {
            // The return type defaults to Int when no type keyword follows 'function', and the
            // same value seeds the type of the first parameter.
            var varType = ValueType.Int;
            // The current token is the 'function' keyword, so this reads either a type keyword or
            // the function name.
            string name = getToken();
            if (tokenId == Operator.INT) { varType = ValueType.Int; name = getToken(); }
            else if (tokenId == Operator.FLOAT) { varType = ValueType.Double; name = getToken(); }
            else if (tokenId == Operator.STRING) { varType = ValueType.String; name = getToken(); }
            else if (tokenId == Operator.DATE) { varType = ValueType.Date; name = getToken(); }
            // The name must be a plain word: a keyword, a symbol, empty text at end of input or a
            // dotted name is rejected.
            if (tokenId != 0 || name == string.Empty || name.Contains("."))
                return setError(CompileError.IlligalVariableName);

            // Read the token after the name, which must open the parameter list.
            getToken();
            if (tokenId != Operator.PARLEFT)
                return setError(CompileError.LeftParenthesisExpected);
            // Each function gets its own Jump and its own locals. The outer ones are put back only
            // after the body parses successfully; parse clears them before the next script.
            var saveCodeJmp = codeJump;
            codeJump = new Jump();

            var savelocals = functionLocals;
            functionLocals = new List<expressionLocals>();
            // Parameters are added to functionLocals before any body local, so they occupy its
            // first noOfParams entries.
            int noOfParams = 0;
            // Loops until the closing parenthesis; each pass of the inner loop reads a
            // comma-separated run of parameters.
            while (tokenId != Operator.PARRIGHT)
            {
                // Each parameter without a type keyword takes the type of the one before it:
                // function double F(a, int b, c) gives a as double and both b and c as int.
                var argType = varType;
                do
                {
                    var newl = declareVariable(functionLocals, argType);
                    if (newl == null)
                    {
                        // declareVariable returns null on ')' without recording an error, which is
                        // how an empty list '()' ends; any other null already carries an error.
                        if (tokenId == Operator.PARRIGHT)
                            break;
                        return null;
                    }
                    argType = newl.type;
                    // Read the token after the parameter name: a comma continues the run, ')' ends
                    // the list.
                    getToken();
                    noOfParams++;
                }
                while (tokenId == Operator.COMMA);
            }
            // Skip the ')' and expect the '{' that opens the body.
            getToken();
            if (tokenId != Operator.CURLYLEFT)
                return setError(CompileError.LeftCurlyBracketExpected);
            // read local variables
            getToken();
            // Body declarations are recognised by their keyword id alone, between NULL and
            // FUNCTION; each run of names ends at anything but a comma, followed by an optional
            // ';'.
            while (tokenId > Operator.NULL && tokenId < Operator.FUNCTION)
            {
                ValueType valueType;
                // Every id other than FLOAT, STRING and DATE falls to the last branch and gives
                // Int, which covers both the int and the declare keyword.
                if (tokenId == Operator.FLOAT)
                    valueType = ValueType.Double;
                else if (tokenId == Operator.STRING)
                    valueType = ValueType.String;
                else if (tokenId == Operator.DATE)
                    valueType = ValueType.Date;
                else
                    valueType = ValueType.Int;
                do
                {
                    // Locals share functionLocals with the parameters, so a local named like a
                    // parameter fails the duplicate check in declareVariable.
                    var newl = declareVariable(functionLocals, valueType);
                    if (newl == null)
                        return null; // Variable might already exist

                    getToken();
                    // A name followed by '[]' becomes an array; the declaration gives no size, as
                    // in int buf[].
                    if (tokenId == Operator.BRACKETLEFT)
                    {
                        /* Declare array */
                        getToken();
                        if (tokenId != Operator.BRACKETRIGHT)
                            return setError(CompileError.RightBracketExpected);
                        getToken();
                        newl.DeclareAsArray();
                    }
                } while (tokenId == Operator.COMMA);
                if (tokenId == Operator.SEMICOLON)
                    getToken();
            }
            // The body needs at least one statement: parseStatements returns null for '{}', which
            // is reported as SyntaxError.
            expression func = parseStatements();
            if (func == null)
                return setError(CompileError.SyntaxError);
            // The statements must end exactly at the closing '}'.
            if (tokenId != Operator.CURLYRIGHT)
                return setError(CompileError.RightCurlyBracketExpected);
            getToken();
            // The function gets this scope's Jump and locals before the outer ones come back;
            // parse adds it to functions only after this returns, so a call to its own name inside
            // the body does not resolve to it through findFunction.
            var f = new expressionFunction(func, codeJump, functionLocals, noOfParams, name, varType);
            codeJump = saveCodeJmp;
            functionLocals = savelocals;
            return f;
        }
        /// <summary>
        /// Linear search with culture-aware, case-insensitive comparison; the first match wins, so
        /// a function from an earlier parse call hides a later one with the same name.
        /// </summary>
        expressionFunction findFunction(string Name)
        {
            foreach (expressionFunction f in functions)
            {
                if (string.Equals(Name, f.Name, StringComparison.CurrentCultureIgnoreCase))
                    return f;
            }
            return null;
        }

        /// <summary>
        /// Returns list of local variables.
        /// </summary>
        public List<expressionLocals> LocalVariables
        {
            // Returns the parser's own list of globals, not a copy, so changes made by the caller
            // are seen by later parse calls.
            get { return locals; }
        }

        /// <summary>
        /// Returns a seperator from a character.
        /// </summary>
        static int seperator(char ch)
        {
            // Scans from the end of seperators down to position NumberOfKeyWords + 1, so the
            // highest position holding ch is returned; '>' and '<' each occur twice, and
            // getOperator fixes their final id anyway. A character not found gives -1.
            int i = seperators.Length;
            while ((i -= 1) > NumberOfKeyWords)
            {
                if (ch == seperators[i])
                {
                    switch (ch)
                    {
                        case '\n':
                        case '\r':
                        // Line breaks and tab return 0, which is still not negative, so they end a
                        // word in getToken.
                        case '\t': i = 0; break;
                    }
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Parser bound to a host context whose MethodList supplies extra callable methods;
        /// CommaAsPeriod stays false, so numbers without a '.' become integer constants.
        /// </summary>
        public parser(ExpessionContext ExpContext)
        {
            datasets = ExpContext;
        }
        /// <summary>
        /// Parser without host methods; CommaAsPeriod is set, so every numeric literal is read as a
        /// double and commas stay inside words.
        /// </summary>
        public parser()
        {
            CommaAsPeriod = true;
        }

        /// <summary>
        /// Registers, or replaces, the object behind a name usable as the first part of a dotted
        /// reference; names are resolved while parsing, so this must be called before parse.
        /// </summary>
        public void SetExtern(string Name, object obj)
        {
            if (_thisRefs == null)
                _thisRefs = new List<ThisRef>();
            // Matching here is exact, while expIndicator ignores case and takes the first match,
            // so registering 'Obj' and 'obj' gives two entries and the earlier one always wins.
            foreach (var _thisRef in _thisRefs)
            {
                if (_thisRef.Name == Name)
                {
                    _thisRef.obj = obj;
                    return;
                }
            }
            _thisRefs.Add(new ThisRef { Name = Name, obj = obj });
        }

        /// <summary>
        /// Declares variable from string.
        /// </summary>
        /// <param name="type">Value type</param>
        expressionLocals declareVariable(List<expressionLocals> variableList, ValueType type)
        {
            // Reads an optional type keyword and then the name; an explicit keyword overrides the
            // type passed in, and the new entry carries the resulting type back to the caller.
            var varName = getToken();
            // A ')' returns null without recording an error, letting parseFunction end a parameter
            // list.
            if (tokenId == Operator.PARRIGHT)
                return null;
            if (tokenId == Operator.INT) { type = ValueType.Int; varName = getToken(); }
            else if (tokenId == Operator.FLOAT) { type = ValueType.Double; varName = getToken(); }
            else if (tokenId == Operator.STRING) { type = ValueType.String; varName = getToken(); }
            else if (tokenId == Operator.DATE) { type = ValueType.Date; varName = getToken(); }
            if (tokenId != 0 || varName == string.Empty || varName.Contains("."))
            {
                // token is set back to the rejected text so ErrorString shows it.
                token = varName;
                setError(CompileError.IlligalVariableName);
                return null;
            }
            // Duplicates are checked only within variableList, so a function local may reuse a
            // global's name and then hides it in expIndicator.
            if (Locals.findVariable(varName, variableList) != null)
            {
                token = varName;
                setError(CompileError.VariableExists);
                return null;
            }
            return Locals.addVariable(varName, type, variableList);
        }

        /// <summary>
        /// Parses the formula returns a expression.
        /// </summary>
        /// <param name="s">Formula</param>
        /// <returns>Expression, or null on error</returns>
        public expressionStart parse(string s, ValueType returnType)
        {
            // Same as the three-argument form with NoReturnType false, so the result uses
            // returnType.
            return parse(s, returnType, false);
        }
        public expressionStart parse(string s, ValueType returnType, bool NoReturnType)
        {
            // Null or empty input returns null before any error field is reset, so the error
            // properties still describe the previous call.
            if (s == null)
                return null;
            len = s.Length;
            if (len == 0)
                return null;

            // Reset the per-call reading state; locals and functions are left as they are, so
            // globals and functions from earlier calls remain declared.
            buf = s;
            index = 0;
            error = 0;
            // compileError starts as NoError; setError records the first kind found.
            compileError = CompileError.NoError;
            // The top-level Jump carries the expected return type, which is replaced at the end
            // when NoReturnType is set.
            codeJump = new Jump();
            codeJump.type = returnType;
            // Top-level statements see only globals; parseFunction puts this null back after each
            // function.
            functionLocals = null;
            try
            {
                getToken();
                // Global declarations come first: a keyword id between NULL and FUNCTION starts
                // one, and the loop stops at the first other token.
                while (tokenId > Operator.NULL && tokenId < Operator.FUNCTION)
                {
                    ValueType valueType;
                    if (tokenId == Operator.FLOAT)
                    {
                        // getToken also gives a quoted literal the STRING id, so each branch
                        // compares the text with its keyword; a mismatch ends the declarations and
                        // the token is parsed as a statement.
                        if (string.Compare(token, "double", StringComparison.OrdinalIgnoreCase) != 0)
                            break;
                        valueType = ValueType.Double;
                    }
                    else if (tokenId == Operator.STRING)
                    {
                        if (string.Compare(token, "string", StringComparison.OrdinalIgnoreCase) != 0)
                            break;
                        valueType = ValueType.String;
                    }
                    else if (tokenId == Operator.DATE)
                    {
                        if (string.Compare(token, "date", StringComparison.OrdinalIgnoreCase) != 0)
                            break;
                        valueType = ValueType.Date;
                    }
                    else
                    {
                        // The declare keyword also lands here and, failing the 'int' text check,
                        // ends the declaration block.
                        if (string.Compare(token, "int", StringComparison.OrdinalIgnoreCase) != 0)
                            break;
                        valueType = ValueType.Int;
                    }
                    do
                    {
                        // locals is not cleared per call, so globals from earlier scripts are
                        // still in the list that declareVariable checks for duplicates.
                        var newl = declareVariable(locals, valueType);
                        if (newl == null)
                            return null;
                        getToken();
                        // A name followed by '[]' declares a global array; arrays take no initial
                        // value.
                        if (tokenId == Operator.BRACKETLEFT)
                        {
                            /* Declare array */
                            getToken();
                            if (tokenId != Operator.BRACKETRIGHT)
                                return (expressionStart)setError(CompileError.RightBracketExpected);
                            getToken();
                            newl.DeclareAsArray();
                        }
                        else if (tokenId == Operator.EQ)
                        {
                            //Global variable initialization
                            bool neg = false;
                            // Only a number, optionally preceded by a separate '-', may initialise
                            // a global; another variable or an expression is not accepted here.
                            string v = getToken();
                            // A "-" after "=" negates the number that follows.
                            if (tokenId == Operator.SUB)
                            {
                                neg = true;
                                v = getToken();
                            }
                            double b = NumberConvert.ToDouble(v);
                            if (double.IsNaN(b))
                                return (expressionStart)setError(CompileError.SyntaxError);
                            if (neg)
                                b = -b;
                            // Int globals take the truncated value, so int n = 2.7 stores 2 and
                            // int n = -3 stores -3; every other type stores the number in
                            // DblValue.
                            if (newl.type == ValueType.Int)
                                newl.intValue = (long)b;
                            else
                                newl.DblValue = b;
                            // Move past the number to the comma, ';' or next token.
                            getToken();
                        }
                    } while (tokenId == Operator.COMMA);
                    if (tokenId == Operator.SEMICOLON)
                        getToken();
                }
                // read functions
                int functionsStartIndex = functions.Count;
                // Then every 'function' definition; each is added before the next is parsed, so a
                // function can call only those defined before it or in earlier calls.
                // functionsStartIndex marks where this call's functions begin in the shared list.
                while (tokenId == Operator.FUNCTION)
                {
                    var f = parseFunction();
                    if (f == null)
                        return null;
                    functions.Add((expressionFunction)f);
                }
                // Then the statements; any token left afterwards, such as a stray '}' or ')',
                // means the input was not fully read and is a SyntaxError.
                var e = parseStatements();
                if (e == null)
                    return (expressionStart)setError(CompileError.SyntaxError);
                if (!string.IsNullOrWhiteSpace(token))
                    return (expressionStart)setError(CompileError.SyntaxError);
                // With NoReturnType the result type is the parsed expression's own expType instead
                // of the requested returnType.
                codeJump.type = NoReturnType ? e.expType : returnType;
                
                // The result receives the whole shared functions list together with the start
                // index of this call's functions and the SetExtern objects.
                return new expressionStart(_thisRefs, e, codeJump, functions, functionsStartIndex, codeJump.type);
            }
            catch (Exception ex)
            {
                // Any exception during parsing becomes CompileError.Exception at the current read
                // position, with the exception message as ErrorString.
                error = index;
                compileError = CompileError.Exception;
                token = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Remove all local variables (not script variables)
        /// </summary>
        public void RemoveLocalVariables()
        {
            // Removes entries from the end while more than numberOfParameters remain, so only the
            // first numberOfParameters globals are kept.
            var i = locals.Count;
            while (i > numberOfParameters)
                locals.RemoveAt((i -= 1));
        }

        /// <summary>
        /// Character position of error... else 0.
        /// </summary>
        public int ErrorOffset
        {
            // Holds the read position at the moment of failure, which is just past the token where
            // parsing stopped.
            get { return error; }
        }

        /// <summary>
        /// String that caused the error... else empty.
        /// </summary>
        public string ErrorString
        {
            // Returns the token field, which failure paths overwrite with the unknown name or the
            // exception message; after a successful parse it holds the final, blank token.
            get { return token; }
        }

        /// <summary>
        /// Compile error type if any.
        /// </summary>
        public CompileError ErrorType
        {
            get { return compileError; }
        }

        /// <summary>
        /// Returns row and col of error.
        /// </summary>
        public void ErrorPos(out int line, out int col)
        {
            int rw = 1;
            int c = 1;
            for (int i = 0; i < error; i++)
            {
                c++;
                if (buf[i] == '\n' || buf[i] == '\r')
                {
                    rw++;
                    c = 1;
                }
            }
            line = rw;
            col = c;
        }

        /// <summary>
        /// Keeps the first error kind but always moves error to the current position, and returns
        /// null so any expression-returning method can end with return setError(...); parse casts
        /// that null to expressionStart.
        /// </summary>
        expression setError(CompileError err)
        {
            if (compileError == CompileError.NoError)
                compileError = err;
            error = index;
            return null;
        }

        bool EOF
        {
            // True once the whole buffer is read; parseExpression accepts an assignment with
            // nothing after it only in this state.
            get { return index == len; }
        }

        /// <summary>
        /// returns token Name... if no Name empty string.
        /// </summary>
        string getToken()
        {
            /* Remove whitespace */
            tokenId = Operator.NONE;
            // The first loop skips blanks, line breaks and // comments and reads a quoted literal
            // whole; it stops at the first character of any other token.
            char ch = '\0';
            bool isComment = false;
            int startString = -1;
            int i;
            for (i = index; i < len; i++)
            {
                ch = buf[i];
                // A line break ends a comment; inside an unfinished quoted literal it stops the
                // scan instead, so a literal cannot span lines.
                if (ch == '\n' || ch == '\r')
                {
                    if (isComment)
                        isComment = false;
                    if (startString < 0)
                        continue;
                    break;
                }
                if (!isComment)
                {
                    if (ch == '"')
                    {
                        // The closing quote returns the text between the quotes with the STRING
                        // id; there is no escape character, so the literal ends at the next quote.
                        // For "ab" the token is ab and index moves past the second quote.
                        if (startString >= 0)
                        {
                            tokenId = Operator.STRING;
                            token = buf.Substring(startString + 1, i - startString - 1);
                            index = i + 1;
                            return token;
                        }
                        // Opening quote: remember where the literal starts and keep scanning.
                        startString = i;
                        continue;
                    }

                    // Outside a literal, a non-blank character either starts a // comment, skipped
                    // to the end of the line, or is where the token begins.
                    if (startString < 0 && ch != ' ' && ch != '\n' && ch != '\r' && ch != '\t')
                    {
                        if (ch == '/' && i + 1 < len && buf[i + 1] == '/')
                            isComment = true;
                        else
                            break;
                    }
                }
            }
            // Reaching the end after blanks, a comment or an unterminated literal yields an empty
            // token with id NONE, which callers treat as end of input.
            if (i == len) // End of buffer
            {
                index = i;
                return token = string.Empty;
            }

            int start2 = i;
            int sep;
            // A separator character forms a token on its own, e.g. '(' or '='; two-character
            // operators such as '<=' arrive as two tokens and getOperator joins them.
            if ((sep = seperator(ch)) >= 0 && tokenId == Operator.NONE)
            {
                tokenId = (Operator)sep;
                i++;
            }
            else
            {
                // Otherwise read up to the next separator, so dotted names such as Math.Sin and
                // numbers such as 1.5 stay one token; with CommaAsPeriod a comma is kept as well.
                while (i < len && ((sep = seperator(buf[i])) < 0 || (sep == 23 && CommaAsPeriod)))
                    i++;
            }

            token = buf.Substring(start2, i - start2);
            // The words and, or and xor become the &, | and ^ operators, with token replaced by
            // the symbol.
            if (string.Compare(token, "and", StringComparison.OrdinalIgnoreCase) == 0)
            {
                tokenId = Operator.AND;
                token = "&";
            }
            else if (string.Compare(token, "or", StringComparison.OrdinalIgnoreCase) == 0)
            {
                tokenId = Operator.OR;
                token = "|";
            }
            else if (string.Compare(token, "xor", StringComparison.OrdinalIgnoreCase) == 0)
            {
                tokenId = Operator.XOR;
                token = "^";
            }
            else
            {
                // A word matching oprStr[1] to oprStr[NumberOfKeyWords], ignoring case, gets that
                // keyword's id; any other word keeps NONE.
                for (int s = 1; s <= NumberOfKeyWords; s++)
                    if (string.Compare(token, oprStr[s], StringComparison.OrdinalIgnoreCase) == 0)
                        tokenId = (Operator)s;
            }

            // index moves past the token, so the next call starts after it.
            index = i;
            return token;
        }

        /// <summary>
        /// A statement of expressions
        /// parses all expressions whilst token is non empty...or an error.
        /// </summary>
        /// <returns>Expression</returns>
        expression parseStatements()
        {
            // Builds a singly linked chain of expressionList nodes in source order, one per
            // expression, each tied to the current codeJump.
            expressionList list = null;
            expressionList last = null;
            // Stops at end of input, at an error, or when parseExpression returns null at a token
            // that cannot start an expression, such as '}'; the caller checks that token.
            while (error == 0 && !string.IsNullOrWhiteSpace(token))
            {
                var ex = parseExpression();
                if (ex == null)
                    break;
                // The ';' after an expression is optional and consumed here.
                if (tokenId == Operator.SEMICOLON)
                    getToken();
                var el = new expressionList(ex, codeJump, ex.expType);
                if (last != null)
                    last.next = el;
                else
                    list = el;
                last = el;
            }
            if (error != 0)
                return null;
            // A single expression is returned without its list node; no expressions at all give
            // null, which callers report as an error.
            if (list != null && list.next == null)
                return list.ex;
            return list;
        }

        /// <summary>
        /// An expression calls multilple expressions until end of statement.
        /// </summary>
        /// <returns>Expression</returns>
        expression parseExpression()
        {
            // ex holds what is built so far; each pass either parses a whole if, while or for
            // statement and leaves, or reads one operand or one operator and combines it with ex,
            // until a token that cannot continue the expression.
            expression ex = null;

            while (error == 0 && !string.IsNullOrWhiteSpace(token))
            {
                if (tokenId == Operator.IF)
                {
                    ex = parseIf();
                    break;
                }
                if (tokenId == Operator.WHILE)
                {
                    ex = parseWhile();
                    break;
                }
                if (tokenId == Operator.FOR)
                {
                    ex = parseFor();
                    break;
                }
                if (tokenId == Operator.RETURN)
                {
                    // return takes the following expression; an empty return sets
                    // VariableExpected. The loop then goes on and normally stops at the ';'.
                    getToken();
                    ex = parseExpression();
                    if (ex != null)
                        ex = new Return(ex, codeJump);
                    else
                    {
                        compileError = CompileError.VariableExpected;
                        error = index;
                    }
                }
                else if (tokenId == Operator.BREAK || tokenId == Operator.CONTINUE)
                {
                    // break and continue take no operand and bind to the current scope's Jump.
                    var kw = tokenId;
                    getToken();
                    ex = new BreakOrContinue(kw, codeJump);
                }
                else if (tokenId == Operator.PARLEFT)
                {
                    // A parenthesised group is read by a nested call that stops at ')'; the loop
                    // then carries on, so (a + b) * c multiplies the group.
                    getToken();
                    ex = parseExpression();
                    if (tokenId != Operator.PARRIGHT)
                        return setError(CompileError.RightParenthesisExpected);
                    getToken();
                }
                else if (tokenId == Operator.STRING)
                {
                    // A quoted literal becomes a string constant.
                    ex = new ConstValue(token);
                    getToken();
                }
                else if (tokenId == Operator.NULL)
                {
                    // The null keyword becomes a constant holding a null string.
                    ex = new ConstValue((string)null);
                    getToken();
                }
                else if ((tokenId > Operator.NONE && tokenId <= Operator.COMMA) || (tokenId == Operator.PARRIGHT || tokenId == Operator.BRACKETRIGHT))
                    break; // for local etc    
                else if (tokenId != Operator.NONE)
                {
                    // Keywords that cannot start an expression, '{', '}', ';', ',', ')' and ']'
                    // ended the loop just above; any other id is an operator, read here together
                    // with a possible second character, so '<' followed by '=' gives LE.
                    Operator opr = getOperator();
                    // A ++ or -- with nothing before it is the prefix form: the next operand must
                    // be a variable, array element or property, and the result is returned at
                    // once.
                    if ((opr == Operator.PLUSPLUS || opr == Operator.MINUSMINUS) && ex == null)
                    {
                        // tmpindex keeps the position after the operator, reported if the operand
                        // turns out not to be assignable.
                        var tmpindex = index;
                        Operator op = opr;
                        ex = getNextExpression();
                        if (ex == null)
                        {
                            error = index;
                            return null;
                        }
                        if (ex is Locals)
                            ex = new assignment((Locals)ex, null, op, true);
                        else if (ex is expressionProperty)
                            ex = new assignmentProperty((expressionProperty)ex, null, opr, false);
                        else if (ex is ALocals)
                            ex = new ArrayAssignment((ALocals)ex, null, op, true);
                        else
                        {
                            compileError = CompileError.VariableExpectedBeforeOperator;
                            error = tmpindex;
                            return null;
                        }
                        return ex;
                    }
                    // Assignments, including postfix ++ and --, need a variable, array element or
                    // property on the left.
                    if (opr >= Operator.ASSIGNMENT && opr <= Operator.MINUSMINUS)
                    {
                        if (ex == null || 
                            (!(ex is Locals) && !(ex is ALocals) && !(ex is expressionProperty))
                            )
                        {
                            compileError = CompileError.VariableExpectedBeforeOperator;
                            error = index;
                            return null;
                        }
                        expression ass2 = null;
                        // Postfix i++ becomes i += with no right-hand side, and i-- becomes i -=
                        // likewise.
                        if (opr == Operator.PLUSPLUS)
                            opr = Operator.ASSIGNMENT_PLUS;
                        else if (opr == Operator.MINUSMINUS)
                            opr = Operator.ASSIGNMENT_MINUS;
                        else
                        {
                            // The right-hand side is read at the lowest precedence, so a = b + c *
                            // d takes the whole expression up to ';'.
                            ass2 = getAndOrExpression(opr);
                            if (ass2 == null)
                                error = index;
                        }
                        // An assignment must end the expression: only ';', ')' or end of input may
                        // follow, otherwise SemicolonExpected.
                        if (tokenId != Operator.SEMICOLON && tokenId != Operator.PARRIGHT)
                        {
                            if (!EOF)
                                return setError(CompileError.SemicolonExpected);
                        }
                        if (ex is Locals)
                            ex = new assignment((Locals)ex, ass2, opr, false);
                        else if (ex is expressionProperty)
                            ex = new assignmentProperty((expressionProperty)ex, ass2, opr, false);
                        else
                            ex = new ArrayAssignment((ALocals)ex, ass2, opr, false);
                        return ex;
                    }
                    else if (opr != Operator.NONE)
                    {
                        if (ex == null)
                        {
                            // A leading '-' negates a constant in place or wraps any other operand
                            // in UnaryMinus; a leading '+' is dropped; any other operator with no
                            // left operand is an error.
                            if (opr == Operator.SUB)
                            {
                                ex = getNextExpression();
                                if (ex == null)
                                    error = index;
                                else if (ex is ConstValue)
                                    ((ConstValue)ex).Negate();
                                else
                                    ex = new UnaryMinus(ex);
                            }
                            else if (opr == Operator.ADD)
                            {
                                ex = getNextExpression();
                                if (ex == null)
                                    error = index;
                            }
                            else
                            {
                                compileError = CompileError.VariableExpectedBeforeOperator;
                                error = index;
                            }
                        }
                        else if (opr <= Operator.SUB)
                        {
                            // &, |, ^, comparisons, + and - read their right operand through
                            // getAndOrExpression at that operator's precedence and combine left to
                            // right, so a - b - c becomes (a - b) - c while a + b * c reads b * c
                            // first; *, / and % go to getMultDivExpression.
                            var ass2 = getAndOrExpression(opr);
                            if (ass2 != null)
                                ex = new compareExpression(ex, ass2, opr);
                            else
                                error = index;
                        }
                        else
                            ex = getMultDivExpression(ex, opr);
                    }
                    else if (ex == null)
                        ex = getNextExpression();
                    else
                        error = index;
                }
                else if (ex == null)
                    ex = getNextExpression();
                else
                    error = index;
            }
            if (error != 0)
                return null;
            return ex;
        }

        /// <summary>
        /// returns (expression)
        /// parenthesis is set when condition statements are parsed, ex. if(..
        /// </summary>
        expression parseCondition()
        {
            // Requires '(' and ')' around the condition and leaves the token after ')' current.
            if (tokenId != Operator.PARLEFT)
                return setError(CompileError.LeftParenthesisExpected);
            getToken();
            var e = parseExpression();
            if (e == null)
                return null;
            if (tokenId != Operator.PARRIGHT)
                return setError(CompileError.RightParenthesisExpected);
            getToken();
            return e;
        }

        /// <summary>
        /// returns { statement }
        /// </summary>
        expression parseBody()
        {
            expression ex;
            // A braced body may hold several statements; without braces the body is one expression
            // followed by an optional ';'.
            if (tokenId == Operator.CURLYLEFT)
            {
                getToken();
                ex = parseStatements();
                if (ex == null)
                    return null;
                if (tokenId != Operator.CURLYRIGHT)
                    return setError(CompileError.RightCurlyBracketExpected);
                getToken();
            }
            else
            {
                ex = parseExpression();
                if (ex == null)
                    return null;
                if (tokenId == Operator.SEMICOLON)
                    getToken();
            }
            return ex;
        }

        /// <summary>
        /// if (expression) { statement }
        /// if (expression) { statement } else { statement }
        /// if (expression) expression;
        /// if (expression) expression; else expression;
        /// </summary>
        expression parseIf()
        {
            // Skip 'if'; the condition must parse to a compareExpression whose isCompare() holds,
            // so a bare variable or constant such as if (x) gives NotACompareStatement.
            getToken();
            var exp = parseCondition();
            if (exp == null)
                return null;
            if (!((exp is compareExpression) && ((compareExpression)exp).isCompare()))
                return setError(CompileError.NotACompareStatement);
            var ex = parseBody();
            if (ex == null)
                return null;
            expression ex2 = null;
            // An else is taken only directly after the body; an unbraced body stops at the else
            // keyword because parseExpression breaks on it.
            if (tokenId == Operator.ELSE)
            {
                getToken();
                ex2 = parseBody();
                if (ex2 == null)
                    return null;
            }
            return new IfElseExpression(exp, ex, ex2);
        }

        /// <summary>
        /// while (expression) { statement }
        /// while (expression) expression;
        /// while (true) { statement }
        /// while (true) expression;
        /// </summary>
        expression parseWhile()
        {
            // Skip 'while'; the same condition rule as in parseIf applies, and the loop shares the
            // current Jump with any break or continue in its body.
            getToken();
            var exp = parseCondition();
            if (exp == null)
                return null;
            if (!((exp is compareExpression) && ((compareExpression)exp).isCompare()))
                return setError(CompileError.NotACompareStatement);
            var ex = parseBody();
            if (ex == null)
                return null;
            return new WhileExpression(exp, ex, codeJump);
        }

        /// <summary>
        /// for ( expression; expression; expression) { statement }
        /// </summary>
        expression parseFor()
        {
            // Skip 'for' and require '('; starting with ';' leaves out the init part.
            getToken();
            if (tokenId != Operator.PARLEFT)
                return setError(CompileError.LeftParenthesisExpected);
            getToken();
            expression init = null;
            if (tokenId != Operator.SEMICOLON)
            {
                init = parseExpression();
                if (init == null)
                    return null;
            }
            if (tokenId == Operator.SEMICOLON)
                getToken();
            // The condition goes through parseCondition and so needs its own parentheses: for (i =
            // 0; (i < 10); i++).
            var exp = parseCondition();
            if (exp == null)
                return null;
            if (!((exp is compareExpression) && ((compareExpression)exp).isCompare()))
                return setError(CompileError.NotACompareStatement);
            // The ';' between the parts is optional, and the increment may be left out.
            if (tokenId == Operator.SEMICOLON)
                getToken();
            expression inc = null;
            if (tokenId != Operator.SEMICOLON && tokenId != Operator.PARRIGHT)
            {
                inc = parseExpression();
                if (inc == null)
                    return null;
            }
            if (tokenId == Operator.SEMICOLON)
                getToken();
            if (tokenId != Operator.PARRIGHT)
                return setError(CompileError.RightParenthesisExpected);
            getToken();
            var ex = parseBody();
            if (ex == null)
                return null;
            // Init, condition, increment and body share the enclosing scope's Jump.
            return new ForExpression(init, exp, inc, ex, codeJump);
        }

        /// <summary>
        /// printf("the number is %d", exp);
        /// </summary>
        expression parsePrint(byte typeOfFmt)
        {
            // Called with the '(' already consumed by expIndicator; the first argument must be a
            // quoted literal, and typeOfFmt is 0 for Print, 1 for Write and 2 for Format.
            if (tokenId != Operator.STRING)
                return setError(CompileError.StringExpected);
            var args = new List<expression>();
            var str = token;
            getToken();
            // Each further argument follows a comma and is a full expression.
            while (tokenId == Operator.COMMA)
            {
                getToken();
                var exp = parseExpression();
                if (exp == null)
                    return null;
                args.Add(exp);
            }
            int num = args.Count;
            // Each argument index, counting down from the argument count minus 1 to 0, must occur
            // in the format text as rendered by NumberConvert.ToString; otherwise
            // StringFormatError with the format as ErrorString.
            while ((num -= 1) >= 0)
            {
                if (!str.Contains(NumberConvert.ToString(num)))
                {
                    token = str;
                    return setError(CompileError.StringFormatError);
                }
            }
            if (tokenId != Operator.PARRIGHT)
                return setError(CompileError.RightParenthesisExpected);
            getToken();
            return new printFormat(str, args, typeOfFmt);
        }

        /// <summary>
        /// returns expression without priority sorted ex. '10 * 4 / 2'
        /// </summary>
        expression getMultDivExpression()
        {
            // Reads one operand and, when *, / or % follows, the rest of the product; these
            // operators have the highest ids, above SUB.
            var left = getNextExpression();
            if (left != null && tokenId > Operator.SUB)
                return getMultDivExpression(left, getOperator());
            return left;
        }

        /// <summary>
        /// returns expression without priority sorted ex. '10 * 4 / 2'
        /// </summary>
        expression getMultDivExpression(expression ex, Operator opr)
        {
            // Left-associative chain, so a * b / c becomes (a * b) / c; it stops once the current
            // id is SUB or lower, which covers + and -, comparisons, ';' and plain words.
            while (true)
            {
                var right = getNextExpression();
                if (right == null)
                {
                    error = index;
                    return null;
                }
                ex = new compareExpression(ex, right, opr);
                if (tokenId <= Operator.SUB)
                    break;
                opr = getOperator();
            }
            return ex;
        }

        /// <summary>
        /// returns expression with priority sorted ex. '10 * 4 / 2 + 5'
        /// </summary>
        expression getAddSubExpression(Operator opr)
        {
            // Returns one product term from getMultDivExpression; when the leading operator is SUB
            // or lower, any further operator above SUB is joined with a recursively read term.
            var left = getMultDivExpression();
            if (opr <= Operator.SUB)
            {
                while (left != null && tokenId > Operator.SUB)
                {
                    opr = getOperator();
                    var right = getAddSubExpression(opr);
                    if (right != null)
                        left = new compareExpression(left, right, opr);
                    else
                    {
                        error = index;
                        return null;
                    }
                }
            }
            return left;
        }

        /// <summary>
        /// returns expression with priority sorted ex. '10 * 4 / 2 + 5 == 5'
        /// </summary>
        expression getCompareExpression(Operator opr)
        {
            // Reads a term and, when the leading operator ranks below ADD, joins the following +
            // and - terms left to right: for x == a - b + c the right side becomes (a - b) + c.
            var left = getAddSubExpression(opr);
            if (opr < Operator.ADD)
            {
                while (left != null && tokenId >= Operator.ADD)
                {
                    opr = getOperator();
                    var right = getCompareExpression(opr);
                    if (right != null)
                        left = new compareExpression(left, right, opr);
                    else
                    {
                        error = index;
                        return null;
                    }
                }
            }
            return left;
        }

        /// <summary>
        /// returns expression with priority sorted ex. '10 * 4 / 2 + 5 == 5 * 8'
        /// </summary>
        expression getAndOrExpression(Operator opr)
        {
            // Reads an arithmetic expression and, when the leading operator ranks below EQ (an
            // assignment or &, |, ^), also takes following comparisons, so for a && b == c the
            // right operand is b == c; precedence thus rises from &, |, ^ through comparisons and
            // + - to * / %.
            var left = getCompareExpression(opr);
            if (opr < Operator.EQ)
            {
                while (left != null && tokenId >= Operator.EQ)
                {

                    opr = getOperator();
                    var right = getAndOrExpression(opr);
                    if (right != null)
                        left = new compareExpression(left, right, opr);
                    else
                    {
                        error = index;
                        return null;
                    }
                }
            }
            return left;
        }

        /// <summary>
        /// returns next expression ex. value, variable, local, function etc.
        /// </summary>
        expression getNextExpression()
        {
            // An empty token means input ended where an operand was expected; only the error kind
            // is set, and the callers that get null record the position.
            if (token == string.Empty)
            {
                compileError = CompileError.IncompleteCode;
                return null;
            }
            char ch = token[0];
            // A '(' stays current and is handed to parseExpression, whose '(' branch consumes it.
            if (ch == '(')
                return parseExpression();
            if (ch == ')')
            {
                compileError = CompileError.DidNotExceptRightParenthesis;
                return null;
            }

            bool neg = false;
            // A sign read as its own token applies to the operand after it: '+' is dropped, '-'
            // negates.
            if (ch == '-' || ch == '+')
            {
                neg = ch == '-';
                if (getToken() == string.Empty)
                {
                    compileError = CompileError.IncompleteCode;
                    return null;
                }
                ch = token[0];
            }

            expression ex;
            if (tokenId == Operator.STRING || tokenId == Operator.NULL)
            {
                // A sign before a string or null is refused; error is set without an error kind.
                if (neg)
                {
                    error = index;
                    return null;
                }
                if (tokenId == Operator.NULL)
                    token = null;
                ex = new ConstValue(token);
                getToken();
                return ex;
            }

            // A leading digit marks a number; anything else is a name, call or dotted reference.
            if (ch >= '0' && ch <= '9')
                ex = expValue();
            else
                ex = expIndicator();
            if (ex != null && neg)
            {
                // Constants are negated in place, so -5 stays a single ConstValue; other operands
                // are wrapped in UnaryMinus.
                if (ex is ConstValue)
                    ((ConstValue)ex).Negate();
                else
                    ex = new UnaryMinus(ex);
            }
            return ex;
        }

        /// <summary>
        /// Text for each Operator id, the position being the id, as getToken casts it; entries 1 to
        /// NumberOfKeyWords are the keywords getToken recognises, the rest are operator and bracket
        /// spellings.
        /// </summary>
        public static string[] oprStr = new string[]{"?", "if", "else", "while", "for",
            "return", "break", "continue", "null", // internal keywords
			"declare",
			"int", "double", "string", "date", "function",
			"=", "+=", "-=", "++", "--", "{", "}", ";", ",",
			"(", ")", "[", "]", "&", "|", "^", "==", ">", ">=", "<", "<=", "!=",
			"+", "-", "*", "/", "%", "\""
			};

        /// <summary>
        /// get user method call
        /// </summary>
        expression parseUserMethod(UserMethod method)
        {
            // Reads one argument expression up to ')'; for an empty list Foo() parseExpression
            // stops at ')' and returns null, so the call gets no argument, with method id 0 and no
            // member name.
            expression param = parseExpression();

            if (tokenId != Operator.PARRIGHT)
                return setError(CompileError.RightParenthesisExpected);
            getToken();
            return new ExpressionUserMethod(method, 0, null, param);
        }

        /// <summary>
        /// returns expression which is SystemMethod or a Local variable.
        /// </summary>
        expression expIndicator()
        {
            string objectId = string.Empty;
            long methodid = 0;
            byte type = 0;
            // Without a dot the word is a call or a variable; with dots it is a member of a
            // built-in group or a host method, or a property path on a SetExtern object.
            var splitted = token.Split('.');
            if (splitted.Length == 1)
            {
                // function call or local ?
                var name = token;
                // Read the token after the name to tell a call from a variable.
                getToken();
                if (tokenId == Operator.PARLEFT)
                {
                    // function
                    getToken();

                    // Script functions are tried first, then Format, Write and Print, then host
                    // methods, so a script function named Print hides the built-in one.
                    var fnc = findFunction(name);
                    if (fnc != null)
                    {
                        // Exactly numberOfParameters arguments are read, separated by commas; a
                        // missing comma gives CommaExpected and an extra argument fails at the ')'
                        // check.
                        var noOfFunctionParams = fnc.numberOfParameters;
                        var param = new expression[noOfFunctionParams];
                        for (int i = 0; i < noOfFunctionParams; i++)
                        {
                            var p = parseExpression();
                            if (p == null)
                                return null;
                            param[i] = p;
                            if ((i + 1) < noOfFunctionParams)
                            {
                                if (tokenId != Operator.COMMA)
                                    return setError(CompileError.CommaExpected);
                                getToken();
                            }
                        }
                        if (tokenId != Operator.PARRIGHT)
                            return setError(CompileError.RightParenthesisExpected);
                        getToken();
                        return new FunctionCall(fnc, param);
                    }

                    if (name.Equals("Format", StringComparison.OrdinalIgnoreCase))
                        return parsePrint(2);
                    if (name.Equals("Write", StringComparison.OrdinalIgnoreCase))
                        return parsePrint(1);
                    if (name.Equals("Print", StringComparison.OrdinalIgnoreCase))
                        return parsePrint(0);
                    if (datasets != null)
                    {
                        var methodList = datasets.MethodList;
                        if (methodList != null)
                        {
                            foreach (var m in methodList)
                            {
                                if (name.Equals(m.Name, StringComparison.OrdinalIgnoreCase))
                                    return parseUserMethod(m);
                            }
                        }
                    }
                    // Restore the name so ErrorString reports it.
                    token = name;
                    return setError(CompileError.FunctionDoesNotExist);
                }
                // handle local variable
                var variableLocal = functionLocals != null ? Locals.findVariable(name, functionLocals) : null;
                if (variableLocal == null)
                    variableLocal = Locals.findVariable(name, locals);
                if (variableLocal == null)
                {
                    token = name;
                    return setError(CompileError.VariableDoesNotExist);
                }
                expression index;
                // An array needs an index and a plain variable must not have one: name[expr] gives
                // ALocals, a bare name gives Locals.
                if (tokenId == Operator.BRACKETLEFT)
                {
                    if (!variableLocal.IsArray)
                    {
                        token = name;
                        return setError(CompileError.VariableIsNotArray);
                    }
                    getToken();
                    index = parseExpression();
                    if (index == null)
                        return null;
                    if (tokenId != Operator.BRACKETRIGHT)
                        return setError(CompileError.RightBracketExpected);
                    getToken();
                    return new ALocals(variableLocal, index);
                }

                if (variableLocal.IsArray)
                {
                    token = name;
                    return setError(CompileError.VariableIsArray);
                }
                return new Locals(variableLocal);
            }

            // The first part picks the group: Date, System, Math, String and Debug come first,
            // then host methods, then SetExtern names, each compared ignoring case.
            var name1 = splitted[0];
            int startIndex = 0;
            ThisRef thisRef = null;
            UserMethod userMethod = null;
            if (name1.Equals("Date", StringComparison.OrdinalIgnoreCase))
                type = 2;
            else if (name1.Equals("System", StringComparison.OrdinalIgnoreCase))
                type = 3;
            else if (name1.Equals("Math", StringComparison.OrdinalIgnoreCase))
                type = 4;
            else if (name1.Equals("String", StringComparison.OrdinalIgnoreCase))
                type = 5;
            else if (name1.Equals("Debug", StringComparison.OrdinalIgnoreCase))
                type = 6;
            else
            {
                if (datasets != null && datasets.MethodList != null)
                {
                    foreach (var m in datasets.MethodList)
                    {
                        if (name1.Equals(m.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            type = 7;
                            userMethod = m;
                            break;
                        }
                    }
                }
                if (type == 0 && _thisRefs != null)
                {
                    foreach (var _thisRef in _thisRefs)
                    {
                        if (string.Compare(_thisRef.Name, name1, StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            thisRef = _thisRef;
                            type = 1;
                            break;
                        }
                    }
                    // The exact word 'this' stands for the first object registered with SetExtern
                    // when no registered name matches.
                    if (type == 0 && string.Compare(name1, "this") == 0)
                    {
                        thisRef = _thisRefs.FirstOrDefault();
                        type = 1;
                    }
                }
                if (type == 0)
                    return setError(CompileError.FunctionDoesNotExist);
            }

            if (type > 0 && splitted.Length > startIndex + 1)
            {
                try
                {
                    // A host method resolves the member with FindToken, where 0 means unknown; the
                    // built-in groups parse it case-insensitively as a name in their functions
                    // enum, where an unknown name throws ArgumentException that becomes
                    // FunctionDoesNotExist. Debug accepts only Log.
                    objectId = splitted[startIndex + 1];
                    if (type == 7)
                    {
                        methodid = userMethod.FindToken(objectId);
                        if (methodid == 0)
                        {
                            token = objectId;
                            return setError(CompileError.FunctionDoesNotExist);
                        }
                    }
                    else if (type == 2)
                        methodid = (int)Enum.Parse(typeof(DateFunctions), objectId, true);
                    else if (type == 3)
                        methodid = (int)Enum.Parse(typeof(SystemFunctions), objectId, true);
                    else if (type == 4)
                        methodid = (int)Enum.Parse(typeof(MathFunctions), objectId, true);
                    else if (type == 5)
                        methodid = (int)Enum.Parse(typeof(StringFunctions), objectId, true);
                    else if (type == 6)
                    {
                        if (!objectId.Equals("Log", StringComparison.OrdinalIgnoreCase))
                            throw new ArgumentException();
                    }
                    else
                        methodid = 0;
                }
                catch (ArgumentException)
                {
                    token = objectId;
                    return setError(CompileError.FunctionDoesNotExist);
                }
            }
            else
                objectId = splitted[startIndex + 1];

            // Only property paths on SetExtern objects may have more than two parts, such as
            // this.Owner.Name; Math.A.B is refused.
            if (type != 1 && splitted.Length > startIndex + 2)
                return setError(CompileError.FunctionDoesNotExist);

            expression exp = null;
            expression exp2 = null;
            // Optional arguments in '(' or '[': empty brackets give a constant 0 as the first
            // argument, otherwise up to two comma-separated expressions, closed by either ')' or
            // ']'.
            getToken();
            if (tokenId == Operator.PARLEFT || tokenId == Operator.BRACKETLEFT)
            {
                getToken();
                if (tokenId == Operator.PARRIGHT || tokenId == Operator.BRACKETRIGHT)
                {
                    getToken();
                    exp = new ConstValue(0);
                }
                else
                {
                    exp = parseExpression();
                    if (exp == null)
                        return null;
                    if (tokenId == Operator.COMMA)
                    {
                        getToken();
                        exp2 = parseExpression();
                        if (exp2 == null)
                            return null;
                    }
                    if (tokenId == Operator.PARRIGHT || tokenId == Operator.BRACKETRIGHT)
                        getToken();
                }
            }

            if (type == 1)
            {
                // Property paths are checked here: Compile returns null on success or the text to
                // report, which becomes ErrorString with PropertyDoesNotExist.
                var ex = new expressionProperty(thisRef, splitted);
                var cerr = ex.Compile();
                if (cerr == null)
                    return ex;
                token = cerr;
                return setError(CompileError.PropertyDoesNotExist);
            }
            // Host method members take the id from FindToken and the member name; the built-in
            // groups take the id and their arguments, System taking none.
            if (type == 7)
                return new ExpressionUserMethod(userMethod, methodid, objectId, null);
            if (type == 2)
                return new expressionDate((int)methodid, exp);
            if (type == 3)
                return new expressionSystem((int)methodid);
            if (type == 4)
                return new expressionMath((int)methodid, exp, exp2);
            if (type == 5)
                return new expressionStringMethods((int)methodid, exp, exp2);
            if (type == 6)
                return new expressionDebug(exp, exp2);
            return null;
        }

        /// <summary>
        /// returns double or long value
        /// </summary>
        ConstValue expValue()
        {
            ConstValue ex;

            // With CommaAsPeriod, or when the token contains a '.', the literal is read as a
            // double and NaN is an error; otherwise NumberConvert.ToInt reads it, so 10 gives an
            // integer constant and 10.0 a double.
            if (CommaAsPeriod || token.Contains("."))
            {
                var v = NumberConvert.ToDoubleNoThousandSeperator(token);
                if (double.IsNaN(v))
                {
                    error = index;
                    return null;
                }
                ex = new ConstValue(v);
            }
            else
            {
                var v = NumberConvert.ToInt(token);
                ex = new ConstValue(v);
            }

            // Consume the number so the next operator or separator is current.
            getToken();
            return ex;
        }

        /// <summary>
        /// returns an operator and if multiple chars ex. '<', '<='
        /// </summary>
        Operator getOperator()
        {
            // Takes the current operator token and always reads the next one; a second character
            // that belongs to the operator is consumed too, so on return the current token follows
            // the whole operator.
            var opr = tokenId;
            var firstChar = token[0];
            // At end of input the id of the single character is returned unchanged.
            if (getToken() != string.Empty)
            {
                var nextChar = token[0];
                switch (firstChar)
                {
                    // '=' alone is ASSIGNMENT and '==' is EQ; for a = -1 the '-' is not joined, so
                    // the result is ASSIGNMENT.
                    case '=':
                        if (nextChar == '=')
                        {
                            getToken();
                            opr = Operator.EQ;
                        }
                        else
                            opr = Operator.ASSIGNMENT;
                        break;
                    // '>' and '<' get GT or LT explicitly, or GE and LE when '=' follows.
                    case '>':
                        if (nextChar == '=')
                        {
                            opr = Operator.GE;
                            getToken();
                        }
                        else
                            opr = Operator.GT;
                        break;
                    case '<':
                        if (nextChar == '=')
                        {
                            opr = Operator.LE;
                            getToken();
                        }
                        else
                            opr = Operator.LT;
                        break;
                    // '!=', '&&' and '||' only drop the second character and keep the first
                    // character's id, so '&&' means the same as '&'.
                    case '!':
                        if (nextChar == '=')
                            getToken();
                        break;
                    case '&':
                        if (nextChar == '&')
                            getToken();
                        break;
                    case '|':
                        if (nextChar == '|')
                            getToken();
                        break;
                    // '+=' and '++' are built from '+' here, and '-=' and '--' from '-' below; a
                    // lone '+' or '-' keeps its arithmetic id.
                    case '+':
                        if (nextChar == '=')
                        {
                            getToken();
                            opr = Operator.ASSIGNMENT_PLUS;
                        }
                        else if (nextChar == '+')
                        {
                            getToken();
                            opr = Operator.PLUSPLUS;
                        }
                        break;
                    case '-':
                        if (nextChar == '=')
                        {
                            getToken();
                            opr = Operator.ASSIGNMENT_MINUS;
                        }
                        else if (nextChar == '-')
                        {
                            getToken();
                            opr = Operator.MINUSMINUS;
                        }
                        break;
                }
            }
            return opr;
        }
    }
}
