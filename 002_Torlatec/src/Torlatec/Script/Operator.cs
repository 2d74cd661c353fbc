/*
 * Token and operator codes for the script language, covering keywords, type names, assignments,
 * brackets and punctuation, logic, comparisons and arithmetic. NONE is 0 and the default.
 */
namespace Torlatec.Script
{
    public enum Operator:int
    {
        NONE,
        IF,
        ELSE,
        WHILE,
        FOR,
        RETURN,
        BREAK,
        CONTINUE,
        NULL,
        DECLARE,
        INT,
        FLOAT,
        STRING,
        DATE,
        FUNCTION,
        ASSIGNMENT,
        ASSIGNMENT_PLUS,
        ASSIGNMENT_MINUS,
        PLUSPLUS,
        MINUSMINUS,
        CURLYLEFT,
        CURLYRIGHT,
        SEMICOLON,
        COMMA,
        PARLEFT,
        PARRIGHT,
        BRACKETLEFT,
        BRACKETRIGHT,
        AND,
        OR,
        XOR,
        EQ,
        GT,
        GE,
        LT,
        LE,
        NE,
        ADD,
        SUB,
        MULT,
        DIV,
        MODULUS
    }
}
