/*
 * Stores arbitrary objects under 2D points in an unbalanced binary search tree and returns all
 * objects stored at an exact point. Insert and Search both key each node by the text "X;Y" built
 * by getPointString and walk down with string.Compare, so both must build keys the same way for
 * lookups to find inserted points. Points with equal keys share one node and its data list, and
 * the root field is the only state the methods share.
 */
namespace Math3
{
    public class classPointTree
    {
        
        public class classPointTreeElement
        {
            public System.Drawing.PointF ptf;
            public classPointTreeElement left = null;
            public classPointTreeElement right = null;

            public classPointTreeElement YTreeRoot = null;

            public System.Collections.Generic.List<object> lstData = new System.Collections.Generic.List<object>();

            /// <summary>
            /// Each node starts with one payload, and later inserts at the same key append to
            /// lstData.
            /// </summary>
            public classPointTreeElement(System.Drawing.PointF _ptf, ref object obj)
            {
                ptf = _ptf;
                lstData.Add(obj);
            }
        }

        /// <summary>
        /// Null until the first Insert, and Search treats null as an empty tree.
        /// </summary>
        private classPointTreeElement cRoot = null;

        public void Insert(System.Drawing.PointF ptf, ref object data)
        {
            if(cRoot == null)
            {
                cRoot = new classPointTreeElement(ptf, ref data);
            }
            else
            {
                classPointTreeElement tmp = cRoot;
                string ptfS = getPointString(ptf);

                // Keys order as text, not as numbers: "10;0" compares below "9;0", so it goes left
                // of a "9;0" node. Tree depth depends on insertion order, since nothing rebalances
                // it.
                while(true)
                {
                    string tmpS = getPointString(tmp.ptf);
                    int re = string.Compare(ptfS, tmpS);

                    if (re > 0)
                    {
                        if (tmp.right != null)
                            tmp = tmp.right;
                        else
                        {
                            tmp.right = new classPointTreeElement(ptf, ref data);
                            break;
                        }

                    }
                    else if(re < 0)
                    {
                        if (tmp.left != null)
                            tmp = tmp.left;
                        else
                        {
                            tmp.left = new classPointTreeElement(ptf, ref data);
                            break;
                        }
                    }
                    else
                    {
                        // An equal key means the same point text, so the payload joins the
                        // existing node instead of adding another node.
                        tmp.lstData.Add(data);
                        break;
                    }
                }
            }
        }

        private string getPointString(System.Drawing.PointF ptf)
        {
            // Both floats use current-culture formatting, and the ';' keeps X and Y apart, so X=1,
            // Y=23 gives "1;23" while X=12, Y=3 gives "12;3".
            return (ptf.X.ToString() + ";" + ptf.Y.ToString());
        }

        

        public System.Collections.Generic.List<object> Search(System.Drawing.Point pt)
        {
            // Integer coordinates are converted to floats so that they build the same key as an
            // equal PointF passed to Insert.
            System.Drawing.PointF ptf = new System.Drawing.PointF(pt.X, pt.Y);
            return Search(ptf);
        }

        public System.Collections.Generic.List<object> Search(System.Drawing.PointF ptf)
        {
            if (cRoot == null)
                return new System.Collections.Generic.List<object>();

            string ptfS = getPointString(ptf);

            classPointTreeElement tmp = cRoot;

            while (true)
            {
                string tmpS = getPointString(tmp.ptf);
                int re = string.Compare(ptfS, tmpS);

                if (re > 0)
                {
                    if (tmp.right != null)
                        tmp = tmp.right;
                    else
                    {
                        return new System.Collections.Generic.List<object>();
                    }

                }
                else if (re < 0)
                {
                    if (tmp.left != null)
                        tmp = tmp.left;
                    else
                    {
                        return new System.Collections.Generic.List<object>();
                    }

                }
                else
                {
                    // Returns the node's own list, so changes the caller makes to it show up in
                    // later searches.
                    return tmp.lstData;
                }
            }
        }
    }
}
