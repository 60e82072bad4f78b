/*
 * Keeps a list of tips for each name and returns them in turn, remembering for each name which tip
 * comes next.
 */
using System.Collections.Generic;

namespace _ToolTip
{
	/// <summary>
	/// Tips kept by control name, given in turn
	/// </summary>
	public class classToolTip
	{
		private Dictionary<string, List<string>> dicTips = new Dictionary<string, List<string>>();
		private Dictionary<string, int> dicNext = new Dictionary<string, int>();

		public void Tip_Clear_All()
		{
			dicTips.Clear();
			dicNext.Clear();
		}

		public void Tip_set(string strName, string strTip)
		{
			if (!dicTips.ContainsKey(strName))
			{
				dicTips[strName] = new List<string>();
				dicNext[strName] = 0;
			}
			// Repeated tips are kept, so they come up more often.
			dicTips[strName].Add(strTip);
		}

		public string Tip_get(string strName)
		{
			// An unknown name gives an empty string.
			if (!dicTips.ContainsKey(strName)) return "";
			List<string> lstTips = dicTips[strName];
			int intNext = dicNext[strName];
			// With three tips the returned indexes run 0, 1, 2, 0.
			dicNext[strName] = (intNext + 1) % lstTips.Count;
			return lstTips[intNext];
		}
	}
}
