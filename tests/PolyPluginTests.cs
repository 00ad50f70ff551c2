/*
 * Drives the plug-in as the host would, through one shared UI where the plug-in is loaded once.
 * Each test gives the shared view a new drawing, adds and selects entities, clicks the one Plugins
 * entry, and reads back the logged text and the result layers. Show reads from whatever file Click
 * set last, so it must come after Click in each test.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CamBam.CAD;
using CamBam.UI;
using PolyRadius;
using Xunit;

public class PolyPluginTests
{
	// One host UI for the whole process, as PolyPlugin keeps the view of its first use.
	static readonly CamBamUI ui = new CamBamUI();
	static readonly CADView view = (CADView)ui.ActiveView;

	static PolyPluginTests()
	{
		// Loading runs only once, so the Plugins menu holds the single entry that every Click
		// presses.
		CBInit.InitPlugin(ui);
	}

	// Opens the drawing with these entities selected, clicks the entry and returns the log.
	static string Click(CADFile file, params Entity[] selected)
	{
		// A new file per call gives each test empty result layers, even though the view is shared.
		view.CADFile = file;
		Layer drawing = view.CADFile.CreateLayer("Drawing");
		foreach (Entity entity in selected)
		{
			view.CADFile.Add(entity, drawing);
		}
		view.SelectedEntities = selected;
		StringWriter log = new StringWriter();
		// Log lines go to standard output, so redirecting it before the click captures them.
		Console.SetOut(log);
		ui.Menus.mnuPlugins.DropDownItems[0].PerformClick();
		return log.ToString();
	}

	static Polyline Poly(bool closed, params double[] v)
	{
		Polyline poly = new Polyline { Closed = closed };
		// Values come in threes as x, y, bulge, so six values make two vertices.
		for (int i = 0; i < v.Length; i += 3)
		{
			poly.Add(v[i], v[i + 1], v[i + 2]);
		}
		return poly;
	}

	// A layer as "colour: labels | centres from left to right"
	static string Show(string name)
	{
		Layer layer = view.CADFile.Layers.Single(l => l.Name == name);
		// Points are sorted by X so the expected text does not depend on the order the plug-in
		// adds them.
		return layer.Color.Name + ": " + string.Join(" ", layer.Entities.Select(e => e is MText t
			? t.Text + "@" + t.P1.X + "," + t.P1.Y
			: "| " + string.Join(" ", ((PointList)e).Points.OrderBy(p => p.X).Select(p => p.X + "," + p.Y))));
	}

	[Fact]
	public void LoadAddsOneMenuEntry()
	{
		ToolStripItem entry = Assert.Single(ui.Menus.mnuPlugins.DropDownItems.Cast<ToolStripItem>());
		Assert.Equal("PolyRadius v1.2", entry.Text);
	}

	// The same outline both ways round: an outward arc of radius 5 and one of 6.25, an inward one of 6.25.
	[Theory]
	[InlineData(0, 0, .5, 10, 0, 1, 10, 10, 0, 0, 10, -.5)]
	[InlineData(0, 0, .5, 0, 10, 0, 10, 10, -1, 10, 0, -.5)]
	public void ClosedPolylineSplitsInnerAndOuterArcs(params double[] vertices)
	{
		// In the first row, bulge 1 over the chord 10,0 to 10,10 gives radius 10·2/4 = 5 at the
		// midpoint 10,5. Bulge 0.5 over a chord of 10 gives 10·1.25/2 = 6.25.
		string log = Click(new CADFile(), Poly(true, vertices));
		Assert.Contains("The minimum inner radius of the polyline #: 1 is: 5.00", log);
		Assert.Contains("The minimum outer radius of the polyline #: 1 is: 6.25", log);
		Assert.Equal("Red:  R=5.0@10,5", Show("Min internal Arcs"));
		Assert.Equal("Cyan:  R=6.25@-3.75,5", Show("Min external Arcs"));
		Assert.Equal("White:  R=6.25@5,3.75 | -3.75,5 5,3.75 10,5", Show("Other Arcs"));
	}

	[Fact]
	public void OpenPolylineCountsEveryArcAsInner()
	{
		string log = Click(new CADFile(), Poly(false, 0, 0, 1, 10, 0, -.5, 10, 10, 0));
		Assert.Contains("The minimum radius of the open polyline #: 1 is: 5.00", log);
		Assert.DoesNotContain("outer", log);
		Assert.Equal("Red:  R=5.0@5,0", Show("Min internal Arcs"));
		Assert.Equal("Cyan: ", Show("Min external Arcs"));
		Assert.Equal("White:  R=6.25@13.75,5 | 5,0 13.75,5", Show("Other Arcs"));
	}

	[Fact]
	public void ExistingLayerIsReusedAndNonPolylinePassedOver()
	{
		CADFile file = new CADFile();
		Layer existing = file.CreateLayer("Min internal Arcs");
		existing.Color = Color.Green;
		// The layer was made green beforehand, yet it is expected red afterwards, so the click
		// recolours it and reuses it without logging anything.
		Assert.Equal("", Click(file, new PointList()));
		Assert.Same(existing, file.Layers.Single(l => l.Name == "Min internal Arcs"));
		Assert.Equal("Red: ", Show("Min internal Arcs"));
		Assert.Equal("White: ", Show("Other Arcs"));
	}
}
