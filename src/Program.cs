/*
 * Starts formGridMethod on a single-threaded apartment thread.
 */
using System;
using System.Windows.Forms;

namespace GridMethod
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new formGridMethod());
		}
	}
}
