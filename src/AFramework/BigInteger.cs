using System;
using System.Globalization;
using UnityEngine;

namespace AFramework
{
    /// <summary>
    /// A whole number of any size for gold, damage and HP. Saved as its decimal text, e.g.
    /// {"mValue":"1500"}. Values never change in place: every operator returns a new object.
    /// </summary>
    [Serializable]
    public class BigInteger : ISerializationCallbackReceiver
    {
        /// <summary>
        /// Units for ToDisplayString: each step is a thousand times the one before. After T come
        /// two-letter units, aa, ab ... az, ba ...
        /// </summary>
        private static readonly string[] sUnits = { "", "K", "M", "B", "T" };

        [SerializeField]
        private string mValue = "0";

        /// <summary>
        /// The number mValue holds, read again whenever mValue is not the very text it was read
        /// from (a copy that set only the saved field).
        /// </summary>
        [NonSerialized]
        private System.Numerics.BigInteger mNumber;
        [NonSerialized]
        private string mNumberText;

        public BigInteger()
        {
            SetNumber(System.Numerics.BigInteger.Zero);
        }

        public BigInteger(long value)
        {
            SetNumber(value);
        }

        public BigInteger(BigInteger value)
        {
            SetNumber(value.Number);
        }

        /// <summary>
        /// Parses decimal text such as "1500" or "-20".
        /// </summary>
        public BigInteger(string value)
        {
            SetNumber(System.Numerics.BigInteger.Parse(value.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture));
        }

        private BigInteger(System.Numerics.BigInteger value)
        {
            SetNumber(value);
        }

        private System.Numerics.BigInteger Number
        {
            get
            {
                if (!ReferenceEquals(mNumberText, mValue))
                {
                    mNumber = string.IsNullOrEmpty(mValue)
                        ? System.Numerics.BigInteger.Zero
                        : System.Numerics.BigInteger.Parse(mValue, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
                    mNumberText = mValue;
                }
                return mNumber;
            }
        }

        private void SetNumber(System.Numerics.BigInteger value)
        {
            mNumber = value;
            mValue = value.ToString(CultureInfo.InvariantCulture);
            mNumberText = mValue;
        }

        public void OnBeforeSerialize()
        {
            // mValue is written with every new value, so it is always ready to save.
        }

        public void OnAfterDeserialize()
        {
            mNumberText = null;
        }

        public static implicit operator BigInteger(long value)
        {
            return new BigInteger(value);
        }

        /// <summary>
        /// Drops the fraction: (BigInteger)1.9f is 1.
        /// </summary>
        public static explicit operator BigInteger(double value)
        {
            return new BigInteger(new System.Numerics.BigInteger(value));
        }

        public static BigInteger operator +(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.Number + b.Number);
        }

        public static BigInteger operator -(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.Number - b.Number);
        }

        public static BigInteger operator *(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.Number * b.Number);
        }

        public static BigInteger operator *(BigInteger a, int b)
        {
            return new BigInteger(a.Number * b);
        }

        public static BigInteger operator *(int a, BigInteger b)
        {
            return new BigInteger(a * b.Number);
        }

        /// <summary>
        /// The product with the fraction dropped: 15 * 1.1f is 16. The float counts to six
        /// decimals, so 1.1f is taken as 1.1 rather than 1.10000002.
        /// </summary>
        public static BigInteger operator *(BigInteger a, float b)
        {
            System.Numerics.BigInteger scaled = new System.Numerics.BigInteger(Math.Round(b * 1000000.0));
            return new BigInteger(a.Number * scaled / 1000000);
        }

        public static BigInteger operator *(float a, BigInteger b)
        {
            return b * a;
        }

        /// <summary>
        /// Whole-number division: 7 / 2 is 3.
        /// </summary>
        public static BigInteger operator /(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.Number / b.Number);
        }

        public static bool operator <(BigInteger a, BigInteger b)
        {
            return a.Number < b.Number;
        }

        public static bool operator >(BigInteger a, BigInteger b)
        {
            return a.Number > b.Number;
        }

        public static bool operator <=(BigInteger a, BigInteger b)
        {
            return a.Number <= b.Number;
        }

        public static bool operator >=(BigInteger a, BigInteger b)
        {
            return a.Number >= b.Number;
        }

        public static BigInteger Max(BigInteger a, BigInteger b)
        {
            return a >= b ? a : b;
        }

        /// <summary>
        /// Throws when the value does not fit in a long.
        /// </summary>
        public long ToLong()
        {
            return (long)Number;
        }

        public float ToFloat()
        {
            return (float)Number;
        }

        public override string ToString()
        {
            return Number.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Short text for the screen, as ToShortDisplayString. With keepFull set, values below a
        /// million show every digit instead: 12345 stays "12345" rather than "12.3K".
        /// </summary>
        public string ToDisplayString(bool keepFull = false)
        {
            if (keepFull && System.Numerics.BigInteger.Abs(Number) < 1000000)
            {
                return ToString();
            }
            return ToShortDisplayString();
        }

        /// <summary>
        /// Below 1000 the whole number; above, the leading digits with one decimal (cut, not
        /// rounded) and a unit: 1500 is "1.5K", 12345678 is "12.3M", 10^15 is "1.0aa".
        /// </summary>
        public string ToShortDisplayString()
        {
            string digits = System.Numerics.BigInteger.Abs(Number).ToString(CultureInfo.InvariantCulture);
            string sign = Number.Sign < 0 ? "-" : "";
            int group = (digits.Length - 1) / 3;
            if (group == 0)
            {
                return sign + digits;
            }
            int lead = digits.Length - group * 3;
            return sign + digits.Substring(0, lead) + "." + digits[lead] + GetUnit(group);
        }

        private static string GetUnit(int group)
        {
            if (group < sUnits.Length)
            {
                return sUnits[group];
            }
            int index = group - sUnits.Length;
            return ((char)('a' + index / 26 % 26)).ToString() + (char)('a' + index % 26);
        }
    }
}
