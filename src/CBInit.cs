/*
 * Adds a plugin menu entry whose click creates a fresh PolyPlugin and runs it, so each click
 * rescans the current selection.
 */
using System;
using System.Windows.Forms;
using CamBam.UI;

namespace PolyRadius
{
	public class CBInit
	{
		public static void InitPlugin(CamBamUI ui)
		{
			ToolStripMenuItem plugin = new ToolStripMenuItem();
			plugin.Text = "PolyRadius v1.2";
			plugin.Click += plugin_clicked;
			ui.Menus.mnuPlugins.DropDownItems.Add(plugin);
		}

		public static void plugin_clicked(object sender, EventArgs e)
		{
			var poly = new PolyPlugin();
			poly.main();
		}
	}
}
