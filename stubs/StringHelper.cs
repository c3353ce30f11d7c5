// Stand-in for the maker's string helpers, which cannot be had: own code written from the
// callers in src/.
using System;

namespace ZENLARIX
{
    public static class StringHelper
    {
        /// <summary>How many of the items of text, split at separator, equal value.</summary>
        public static int Count(string text, string value, string separator)
        {
            if (text == null) return 0;
            int count = 0;
            foreach (string item in text.Split(new string[] { separator }, StringSplitOptions.None))
                if (item == value) count++;
            return count;
        }
    }
}
