// Stand-in for the B83 expression parser (BigInteger flavour): a small recursive-descent evaluator over AFramework.BigInteger.
using System;
using System.Collections.Generic;
using AFramework;

namespace B83.ExpressionParserBigInteger
{
    /// <summary>A parsed expression; Value evaluates it (named constants are read each time).</summary>
    public class Expression
    {
        private readonly Func<BigInteger> mEvaluate;

        internal Expression(Func<BigInteger> evaluate)
        {
            mEvaluate = evaluate;
        }

        public BigInteger Value
        {
            get { return mEvaluate(); }
        }
    }

    /// <summary>
    /// Whole-number expressions: numbers, named constants, + - * /, ^ (power, right-associative,
    /// binds tighter than unary minus), parentheses and unary minus. Division truncates.
    /// </summary>
    public class ExpressionParser
    {
        private readonly Dictionary<string, Func<BigInteger>> mConsts = new Dictionary<string, Func<BigInteger>>();
        private string mText;
        private int mPos;

        public void AddConst(string name, Func<BigInteger> value)
        {
            mConsts[name] = value;
        }

        public Expression EvaluateExpression(string aExp)
        {
            mText = aExp ?? "";
            mPos = 0;
            Func<BigInteger> root = ParseSum();
            SkipSpaces();
            if (mPos < mText.Length)
            {
                throw Error("unexpected '" + mText[mPos] + "'");
            }
            return new Expression(root);
        }

        // sum := product (('+' | '-') product)*
        private Func<BigInteger> ParseSum()
        {
            Func<BigInteger> left = ParseProduct();
            while (true)
            {
                Func<BigInteger> a = left;
                if (Accept('+'))
                {
                    Func<BigInteger> b = ParseProduct();
                    left = () => a() + b();
                }
                else if (Accept('-'))
                {
                    Func<BigInteger> b = ParseProduct();
                    left = () => a() - b();
                }
                else
                {
                    return left;
                }
            }
        }

        // product := unary (('*' | '/') unary)*
        private Func<BigInteger> ParseProduct()
        {
            Func<BigInteger> left = ParseUnary();
            while (true)
            {
                Func<BigInteger> a = left;
                if (Accept('*'))
                {
                    Func<BigInteger> b = ParseUnary();
                    left = () => a() * b();
                }
                else if (Accept('/'))
                {
                    Func<BigInteger> b = ParseUnary();
                    left = () => a() / b();
                }
                else
                {
                    return left;
                }
            }
        }

        // unary := ('-' | '+') unary | power
        private Func<BigInteger> ParseUnary()
        {
            if (Accept('-'))
            {
                Func<BigInteger> operand = ParseUnary();
                return () =>
                {
                    BigInteger zero = 0L;
                    return zero - operand();
                };
            }
            if (Accept('+'))
            {
                return ParseUnary();
            }
            return ParsePower();
        }

        // power := primary ('^' unary)?
        private Func<BigInteger> ParsePower()
        {
            Func<BigInteger> baseValue = ParsePrimary();
            if (!Accept('^'))
            {
                return baseValue;
            }
            Func<BigInteger> exponent = ParseUnary();
            return () => Power(baseValue(), exponent().ToLong());
        }

        // primary := number | name | '(' sum ')'
        private Func<BigInteger> ParsePrimary()
        {
            SkipSpaces();
            if (Accept('('))
            {
                Func<BigInteger> inner = ParseSum();
                if (!Accept(')'))
                {
                    throw Error("missing ')'");
                }
                return inner;
            }
            int start = mPos;
            if (mPos < mText.Length && char.IsDigit(mText[mPos]))
            {
                while (mPos < mText.Length && char.IsDigit(mText[mPos]))
                {
                    mPos++;
                }
                BigInteger number = new BigInteger(mText.Substring(start, mPos - start));
                return () => number;
            }
            while (mPos < mText.Length && (char.IsLetterOrDigit(mText[mPos]) || mText[mPos] == '_'))
            {
                mPos++;
            }
            if (mPos == start)
            {
                throw Error(mPos < mText.Length ? "unexpected '" + mText[mPos] + "'" : "unexpected end");
            }
            string name = mText.Substring(start, mPos - start);
            Func<BigInteger> value;
            if (!mConsts.TryGetValue(name, out value))
            {
                throw Error("unknown name '" + name + "'");
            }
            return value;
        }

        private static BigInteger Power(BigInteger value, long exponent)
        {
            BigInteger result = 1L;
            if (exponent < 0)
            {
                return 0L;
            }
            for (long i = 0; i < exponent; i++)
            {
                result = result * value;
            }
            return result;
        }

        private bool Accept(char c)
        {
            SkipSpaces();
            if (mPos < mText.Length && mText[mPos] == c)
            {
                mPos++;
                return true;
            }
            return false;
        }

        private void SkipSpaces()
        {
            while (mPos < mText.Length && char.IsWhiteSpace(mText[mPos]))
            {
                mPos++;
            }
        }

        private Exception Error(string message)
        {
            return new FormatException("Expression \"" + mText + "\": " + message + " at " + mPos);
        }
    }
}
