/*
 * Extension parsers turn a string of plain digits into an int or a short, and return 0 for null,
 * empty or any non-digit text. For example "042" gives 42, while "-5" and " 12" give 0 because the
 * sign and the space fail the digit check.
 */
using System;
using System.Security.Cryptography;
using Script.UI;
using Script.Data.Manager;
using Script.Data.Enum;
using UnityEngine;

namespace Script.Utils
{
    internal static class DNUtil
    {
        public static int ToInt(this string str)
        {
            if(String.IsNullOrEmpty(str))
                return 0;

            foreach (char c in str)
            {
                if (false == Char.IsDigit(c))
                {
                    return 0;
                }
            }

            return  Int32.Parse(str);
        }
        public static short ToShort(this string str)
        {
            if(String.IsNullOrEmpty(str))
                return 0;

            foreach (char c in str)
            {
                if (false == Char.IsDigit(c))
                {
                    return 0;
                }
            }

            return short.Parse(str);
        }

    }
}
