// Does the host program's part: loads the plug-in, opens a drawing, selects all of it, clicks
// the plug-in's menu entry and prints the layers. Each line of the drawing is one polyline:
// "closed" or "open", then its vertices as x,y,bulge separated by spaces.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using CamBam.CAD;
using CamBam.UI;
using PolyRadius;

class Program
{
	static void Main(string[] args)
	{
		CamBamUI ui = new CamBamUI();
		CBInit.InitPlugin(ui);
		CADView view = (CADView)ui.ActiveView;
		Layer drawing = view.CADFile.CreateLayer("Drawing");
		foreach (string line in File.ReadAllLines(args[0]))
		{
			string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			Polyline poly = new Polyline { Closed = words[0] == "closed" };
			foreach (string vertex in words.Skip(1))
			{
				double[] v = vertex.Split(',').Select(n => double.Parse(n, CultureInfo.InvariantCulture)).ToArray();
				poly.Add(v[0], v[1], v[2]);
			}
			view.CADFile.Add(poly, drawing);
		}
		view.SelectedEntities = drawing.Entities.ToArray();
		ui.Menus.mnuPlugins.DropDownItems[0].PerformClick();

		foreach (Layer layer in view.CADFile.Layers.Skip(1))
		{
			Console.WriteLine("Layer \"" + layer.Name + "\" (" + layer.Color.Name + "):");
			foreach (Entity e in layer.Entities)
			{
				MText text = e as MText;
				Console.WriteLine(text != null
					? "  label \"" + text.Text + "\" at " + text.P1.X + ", " + text.P1.Y
					: "  points " + string.Join("  ", ((PointList)e).Points.Select(p => p.X + ", " + p.Y)));
			}
		}
	}
}
