/*
 * Builds and checks customer reference numbers that end in a Luhn-style mod-10 check digit.
 * CalculateCustomerRef zero-pads the three IDs, reverses the joined digits, appends the check
 * digit from CalculateCheckDigit and adds dashes. ValidateCustomerRef removes the dashes and runs
 * IsValidChecksum, which doubles every second digit from the right. For a 12-digit value that is
 * the same set of positions CalculateCheckDigit doubles, so references built here pass.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace VelteVo.Accounts
{
    public static class Mod10Helper
    {
        /// <summary>
        /// Calculates Mod10 check digit from source string and returns customer ref in format xx-xxxx-xxxxxx-x
        /// Source string format: 2-bytes vendorid, 4-bytes agencyid, 6-bytes accountid (LSB for all numerical fields)
        /// </summary>
        public static string CalculateCustomerRef(long vendorID, long agencyID, long accountID)
        {
            //reverse padded values
            string value = 
                ReverseString(String.Format("{0}{1}{2}"
                    ,accountID.ToString("000000")
                    ,agencyID.ToString("0000")
                    ,vendorID.ToString("00")
                    ));

            //add chesum to the value
            string number = value + CalculateCheckDigit(value).ToString();

            //format
            return System.Text.RegularExpressions.Regex.Replace(number, @"^(\d{2})(\d{4})(\d{6})(\d{1})$", "$1-$2-$3-$4");
        }

        /// <summary>
        /// Validate number
        /// </summary>
        public static bool ValidateCustomerRef(string number)
        {
            // A null argument throws at Trim. Spaces inside the string are not removed, and any
            // character other than a digit makes the check fail.
            return IsValidChecksum(number.Trim().Replace("-", String.Empty));
        }

        static string ReverseString(string str)
        {
            if (str == null)
                return "";
            string retStr = "";
            for (int i = (str.Length - 1); (i >= 0); i--)
            {
                retStr += str[i];
            }
            return retStr;
        }

        static bool IsValidChecksum(string number)
        {
            // Adding moduli[d] to d gives the Luhn value of a doubled digit, for example 7 + (-2)
            // = 5, which is 14 with 9 taken off.
            int[] moduli = { 0, 1, 2, 3, 4, -4, -3, -2, -1, 0 };
            int sum = 0;
            var digits = number.ToCharArray();

            for (int i = digits.Length - 1; i > -1; i--)
            {
                int digit = digits[i] - 48;                                 // 0...9
                if (digit < 0 || digit > 9) return false;
                sum += digit;
                if ((i - digits.Length) % 2 == 0) sum += moduli[digit];     // line up to 2
            }

            // An empty string gives a sum of 0 and so counts as valid.
            return sum % 10 == 0;
        }

        static int CalculateCheckDigit(string value)
        {
            int total = 0;
            for (int i = value.Length - 1; i >= 0; i--)
            {
                int a = 0, m = 0;
                int.TryParse(value[i].ToString(), out a);
                // Doubles digits at odd 0-based indices from the left. For "103200654000" the
                // undoubled digits add to 14 and the doubled ones to 5 (the 5 becomes 10, then 1),
                // so the total is 19 and the check digit is 1, giving "10-3200-654000-1".
                int s = a * (((i + 1) % 2) == 0 ? 2 : 1);
                // A doubled value above 9 has 9 taken off, which equals the sum of its two digits.
                total += s <= 9 ? s : (m = s - 9);
            }

            // Returns the amount that brings the total up to the next multiple of 10, or 0 when it
            // already is one.
            return (total % 10) == 0 ? 0 : 10 - (total % 10);
        }
    }
}
