/*
 * Models files and directories as tree items whose children are filled on demand by
 * setDirContents, which lists subdirectories first and then files. Each child gets this item as
 * Parent and a depth one greater than this item's, and is inserted into a binary search tree held
 * by the owning FileDialog_GUI and keyed by upper-cased, trimmed path. New consults that shared
 * tree first, so a path already seen yields the same object again. Changing view style or
 * expansion marks the owner's drawer and regions as not refreshed so they redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace FileDialog_GUI
{
    public class classTreeItem
    {
        public enum enuTreeItemType
        {
            file,
            directory,
            _num
        }
        /// <summary>
        /// Owning dialog, which holds the shared path tree and the drawing objects; both property
        /// setters and setDirContents dereference it.
        /// </summary>
        private FileDialog_GUI fdParent = null;
        private classDraw_Content.enuViewStyle _eViewStyle = classDraw_Content.enuViewStyle.Medium_icons;
        public enuTreeItemType eTreeItemType = enuTreeItemType.file;
        public classTreeItem Parent = null;
        public List<classTreeItem> lstContent = null;
        public string strName = "";
        public string strPath = "";
        public System.IO.FileInfo fileInfo = null;
        public classButton btn = null;
        /// <summary>
        /// Depth in the tree: 0 by default, and each child listed by setDirContents gets its
        /// parent's value plus one.
        /// </summary>
        public int intNumParents = 0;
        private bool bolExpanded = false;
        /// <summary>
        /// Private, so items are made through New, which checks the shared tree for an existing
        /// item first.
        /// </summary>
        private classTreeItem(ref FileDialog_GUI _fdParent)
        {
            fdParent = _fdParent;
        }
        /// <summary>
        /// Returns a cached item when the owner's tree already has this path, and otherwise a new
        /// item carrying only the path. It does not insert the item, so the caller must call
        /// Insert. setDirContents then overwrites Parent, name, depth and type on whichever object
        /// it gets back.
        /// </summary>
        public static classTreeItem New(ref FileDialog_GUI _fdParent, string strPath)
        {
            classTreeItem cTI = null;

            //first a cursory glance to see if there is an item already created
            if (_fdParent != null)
                if (_fdParent.TI_BinTree != null)
                {
                    cTI = _fdParent.TI_BinTree.Search(strPath);
                    if (cTI != null) return cTI;
                }

            
            //otherwise create a new one.
            cTI = new classTreeItem(ref _fdParent);
            cTI.strPath = strPath;
            return cTI;
        }
        public classDraw_Content.enuViewStyle eViewStyle
        {
            get { return _eViewStyle; }
            // Invalidates only on a real change, so setting the same style causes no redraw.
            set
            {
                if (_eViewStyle != value)
                {
                    _eViewStyle = value;
                    fdParent.cDrawer_DirTree.Refreshed = false;
                    fdParent.regContent.IsRefreshed = false;
                }
            }
            
        }
        public bool Expanded
        {
            get { return bolExpanded; }
            // Unlike eViewStyle, this invalidates even when the value is unchanged, and it also
            // marks the directory-tree region as stale.
            set
            {
                bolExpanded = value;
                fdParent.cDrawer_DirTree.Refreshed = false;
                fdParent.regDirTree.IsRefreshed = false;
                fdParent.regContent.IsRefreshed = false;
            }
        }

        /// <summary>
        /// Passes a null calling child, so every subdirectory goes through the New lookup.
        /// </summary>
        public void setDirContents()
        {
            classTreeItem cCallingChild = null;
            setDirContents(ref cCallingChild);
        }
        /// <summary>
        /// Rebuilds lstContent from nothing on each call. A caller can pass an existing child item;
        /// if its path matches a subdirectory ignoring case, that same object is added unchanged
        /// instead of being looked up or re-initialised.
        /// </summary>
        public void setDirContents(ref classTreeItem cCallingChild)
        {
            lstContent = new List<classTreeItem>();
            try
            {
                // Any exception, such as access denied or a missing directory, jumps to the empty
                // catch, leaving lstContent with the directories added before the failure; the
                // file pass still runs.
                List<string> Sub_DirEntries = Directory.GetDirectories(strPath).ToList();
                for (int i = 0; i < Sub_DirEntries.Count; i++)
                {
                    if (cCallingChild != null && String.Compare(cCallingChild.strPath.ToUpper(), Sub_DirEntries[i].ToUpper()) == 0)
                        lstContent.Add(cCallingChild);
                    else
                    {
                        classTreeItem cNew = classTreeItem.New(ref fdParent, Sub_DirEntries[i]);
                        cNew.Parent = this;
                        // Strips this item's path and one separator if present. For example,
                        // strPath "C:\Data" with entry "C:\Data\Logs" has '\' at index 7, so the
                        // substring starts at 8 and gives "Logs". With strPath "C:\" and entry
                        // "C:\Windows", index 3 is 'W', so it starts at 3 and gives "Windows".
                        cNew.strName = Sub_DirEntries[i].Substring(this.strPath.Length + (Sub_DirEntries[i][this.strPath.Length] == Path.DirectorySeparatorChar ? 1 : 0));
                        cNew.intNumParents = this.intNumParents + 1;
                        cNew.eTreeItemType = enuTreeItemType.directory;
                        // When the key already exists below the root, Insert puts a new node in
                        // the old one's place.
                        fdParent.TI_BinTree.Insert(ref cNew);
                        lstContent.Add(cNew);
                    }
                }
            }
            catch (Exception) { }

            try
            {
                List<FileInfo> fileList = new List<FileInfo>();
                DirectoryInfo di = new DirectoryInfo(strPath);
                string strFilePattern = "*.*";
                // The "*.*" pattern returns the directory's files without narrowing by extension.
                List<FileInfo> Sub_FileEntries = di.GetFiles(strFilePattern).ToList();
                for (int i = 0; i < Sub_FileEntries.Count; i++)
                {
                    classTreeItem cNew = classTreeItem.New(ref fdParent, Sub_FileEntries[i].FullName);
                    cNew.Parent = this;
                    cNew.strName = Sub_FileEntries[i].Name;
                    cNew.intNumParents = this.intNumParents + 1;
                    cNew.eTreeItemType = enuTreeItemType.file;
                    cNew.fileInfo = Sub_FileEntries[i];
                    fdParent.TI_BinTree.Insert(ref cNew);
                    lstContent.Add(cNew);
                }
                fileList.AddRange(Sub_FileEntries);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Unbalanced binary search tree mapping normalised paths to tree items. It uses
        /// String.Compare without options, which is culture-sensitive, so Search and Insert must
        /// normalise keys the same way.
        /// </summary>
        public class classBinTree
        {
            public class classBinTreeItem
            {
                public classBinTreeItem left = null;
                public classBinTreeItem right = null;
                public classBinTreeItem parent = null;
                public string key = "";
                public classTreeItem cTI = null;

                public classBinTreeItem() { }
                public classBinTreeItem(string strKey, ref classTreeItem _cTI)
                {
                    key = strKey;
                    cTI = _cTI;
                }

            }
            classBinTreeItem cRoot = null;
            /// <summary>
            /// Reused by Traverse, so the list it returns is cleared and refilled on the next call.
            /// </summary>
            List<classBinTreeItem> lstBinTreeTraversalResults = new List<classBinTreeItem>();
            public classBinTree() { }
            public classTreeItem Search(string strPath)
            {
                // Same upper-case and trim as Insert, so "c:\data " finds the key "C:\DATA".
                strPath = strPath.ToUpper().Trim();
                classBinTreeItem cCur = cRoot;
                while (cCur != null)
                {
                    int comparison = String.Compare(strPath, cCur.key);
                    if (comparison > 0)//go right
                        cCur = cCur.right;
                    else if (comparison < 0)//go left
                        cCur = cCur.left;
                    else// if comparison ==0
                        return cCur.cTI;
                }
                return null;
            }
            public void Insert(ref classTreeItem cTI_New)
            {
                // A null item is ignored, and the first item inserted becomes the root.
                if (cTI_New == null) return;
                if (cRoot == null)
                {
                    cRoot = new classBinTreeItem(cTI_New.strPath.ToUpper().Trim(), ref cTI_New);
                    return;
                }
                classBinTreeItem cCur = cRoot;
                string key_New = cTI_New.strPath.ToUpper().Trim();
                while (true)
                {
                    int comparison = String.Compare(key_New, cCur.key);
                    if (comparison > 0)//go right
                    {
                        if (cCur.right != null)
                            cCur = cCur.right;
                        else
                        {
                            cCur.right = new classBinTreeItem(key_New, ref cTI_New);
                            cCur.right.parent = cCur;
                            return;
                        }
                    }
                    else if (comparison < 0)//go left
                    {
                        if (cCur.left != null)
                            cCur = cCur.left;
                        else
                        {
                            cCur.left = new classBinTreeItem(key_New, ref cTI_New);
                            cCur.left.parent = cCur;
                            return;
                        }
                    }
                    else// if comparison ==0
                    {
                        // With a parent, the matching node is replaced by a new node holding the
                        // new item. When the match is the root, parent is null, so nothing changes
                        // and the root keeps its original item.
                        if (cCur.parent != null)
                        {
                            //we found our current copy
                            //grab its parent and substitute it with our new one
                            //then re-link any of its children it had accordingly
                            classBinTreeItem cNew = new classBinTreeItem(key_New, ref cTI_New);
                            if (cCur.parent.left == cCur)
                                cCur.parent.left = cNew;
                            else
                                cCur.parent.right = cNew;
                            //children are deeper in the tree, not moving, so we just grab its links
                            cNew.left = cCur.left;
                            cNew.right = cCur.right;
                            cNew.parent = cCur.parent;
                        }
                        return;
                    }
                }
            }
            /// <summary>
            /// Walks the whole tree recursively and returns its nodes in descending key order.
            /// </summary>
            public List<classBinTreeItem> Traverse()
            {
                lstBinTreeTraversalResults.Clear();
                Traverse_Recurse(ref cRoot);
                return lstBinTreeTraversalResults;
            }
                private void Traverse_Recurse(ref classBinTreeItem cBin)
                {
                    if (cBin == null) return;
                    // Visiting right, then self, then left reverses in-order order, so the
                    // greatest key comes first.
                    Traverse_Recurse(ref cBin.right);//greatest first
                    lstBinTreeTraversalResults.Add(cBin);
                    Traverse_Recurse(ref cBin.left);
                }
        }

    }
}
