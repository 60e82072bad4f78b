/*
 * Holds rectangles with attached objects and answers hit tests against a point or a rectangle.
 * Both searches walk a copy ordered by left edge and stop once the remaining left edges lie past
 * the query, so only the leading part of the list is checked.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace FileDialog_GUI
{
    public class classSweepAndPrune
    {
        public class classElement
        {
            public Rectangle rec = new Rectangle();
            public object obj = null;
            public object tag = null;
        }

        public List<classElement> lstElements = new List<classElement>();
        private List<classElement> lstSorted = null;

        public void Add(ref classElement cElement)
        {
            lstElements.Add(cElement);
            lstSorted = null;
        }

        public void Reset()
        {
            lstSorted = null;
        }

        // elements by rec.Left, rebuilt when elements were added or removed since
        private List<classElement> Sorted
        {
            get
            {
                // Only a count change triggers the rebuild; if an element's rec is moved in place,
                // Reset must be called first or the order is stale.
                if (lstSorted == null || lstSorted.Count != lstElements.Count)
                    lstSorted = lstElements.OrderBy(ele => ele.rec.Left).ToList();
                return lstSorted;
            }
        }

        public classElement Search(Point pt)
        {
            List<classElement> lstSearch = Sorted;
            // For example, with left edges 10, 40, 60 and pt.X 50, only the first two are tested,
            // and the first match in left-edge order wins.
            for (int i = 0; i < lstSearch.Count && lstSearch[i].rec.Left <= pt.X; i++)
                if (lstSearch[i].rec.Contains(pt)) return lstSearch[i];
            return null;
        }

        public List<classElement> Search(Rectangle rec)
        {
            List<classElement> lstSearch = Sorted;
            List<classElement> lstFound = new List<classElement>();
            // Rectangle.Right is exclusive, so an element starting exactly at rec.Right cannot
            // intersect and the scan ends there.
            for (int i = 0; i < lstSearch.Count && lstSearch[i].rec.Left < rec.Right; i++)
                if (lstSearch[i].rec.IntersectsWith(rec)) lstFound.Add(lstSearch[i]);
            return lstFound;
        }
    }
}
