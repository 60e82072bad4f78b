/*
 * Turns a pipe-separated filter string of alternating labels and search patterns into a list of
 * label/pattern items.
 */
using System;
using System.Collections.Generic;

namespace FileDialog_GUI
{
    public class classFileFilterItem
    {
        public string SearchPattern = "*.*";
        public string Label = "All Files (*.*)";

        public classFileFilterItem(string strSearchPattern, string strLabel)
        {
            SearchPattern = strSearchPattern;
            Label = strLabel;
        }
        public static List<classFileFilterItem> Parse(string strFilter)
        {
            string[] strItems = strFilter.Split('|');
            List<classFileFilterItem> lstFilterItems = new List<classFileFilterItem>();
            // An odd piece count returns an empty list rather than a partial one: "Text|*.txt|All"
            // yields nothing, while "Text|*.txt|All|*.*" yields two items.
            if (strItems.Length % 2 == 0)
            { // must have same number of labels as searchpatterns
                for (int i = 0; i < strItems.Length / 2; i++)
                {
                    // Even indexes hold labels and odd indexes hold patterns, so pair i reads
                    // pieces 2i and 2i+1.
                    string strLabel = strItems[i * 2];
                    string strSearchPattern = strItems[(i * 2) + 1];
                    lstFilterItems.Add(new classFileFilterItem(strSearchPattern, strLabel));
                }
            }
            return lstFilterItems;
        }
    }
}
