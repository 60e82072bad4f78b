/*
 * Caches icons per file extension, keyed in upper case so ".txt" and ".TXT" share an entry; Search
 * returns null on a miss and Insert overwrites.
 */
using System.Collections.Generic;
using System.Drawing;

namespace FileDialog_GUI
{
    public static class classFileIcons
    {
        private static Dictionary<string, Icon> dicIcons = new Dictionary<string, Icon>();

        public static Icon Search(string strExtension)
        {
            Icon cIcon = null;
            dicIcons.TryGetValue(strExtension.ToUpper(), out cIcon);
            return cIcon;
        }

        public static void Insert(string strExtension, ref Icon cIcon)
        {
            dicIcons[strExtension.ToUpper()] = cIcon;
        }
    }
}
