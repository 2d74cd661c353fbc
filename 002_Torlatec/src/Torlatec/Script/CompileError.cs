/*
 * Lists the error codes a script compile can report, with NoError marking success. Members without
 * values run from SyntaxError 0 to Exception 25, and NoError is pinned at 26, so
 * default(CompileError) is SyntaxError, not NoError.
 */
using System;

namespace Torlatec.Script
{
    public enum CompileError:int
    {
        SyntaxError,
        IncompleteCode,
        DidNotExceptRightParenthesis,
        VariableExpectedBeforeOperator,
        VariableExpected,
        IlligalVariableName,
        VariableExists,
        VariableIsNotArray,
        VariableIsArray,
        NotACompareStatement,
        RightBracketExpected,
        LeftBracketExpected,
        RightCurlyBracketExpected,
        LeftCurlyBracketExpected,
        RightParenthesisExpected,
        LeftParenthesisExpected,
        SemicolonExpected,
        CommaExpected,
        SymbolDoesNotExist,
        FunctionDoesNotExist,
        IndicatorDoesNotExist,
        VariableDoesNotExist,
        StringExpected,
        StringFormatError,
        PropertyDoesNotExist,
        Exception,
        /// <summary>
        /// Compilation found no error.
        /// </summary>
        NoError = 26
    }
}
