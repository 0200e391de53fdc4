// Does Revit's part for the add-in, on the Revit stand-in (stubs/RevitAPI): starts MCApp on a controlled
// application, lists the ribbon panel's buttons and, given a button name (e.g. About, Help, "Open Sample Model"),
// creates that button's command class from its assembly by the class name the button holds, as Revit does,
// and calls Execute on a small in-memory model.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DORRENO.Revit.ModelChecker.MCShell;

static class Program
{
	static int Main(string[] args)
	{
		string folder = Path.GetDirectoryName(typeof(MCApp).Assembly.Location);
		Application revit = new Application("2017", "20170223_1515(x64)");
		UIControlledApplication controlled = new UIControlledApplication(revit);
		try
		{
			Console.WriteLine("MCApp.OnStartup: " + new MCApp().OnStartup(controlled));
		}
		catch (Exception ex)
		{
			Console.WriteLine("MCApp.OnStartup failed: " + ex.GetType().FullName + ": " + ex.Message);
		}

		foreach (RibbonPanel panel in controlled.GetRibbonPanels(Tab.AddIns))
		{
			Console.WriteLine("Panel '" + panel.Name + "':");
			foreach (PushButton b in panel.GetItems().OfType<PushButton>())
				Console.WriteLine("  " + b.Name.Replace("\n", " ") + " -> " + Path.GetFileName(b.AssemblyName) + " " + b.ClassName + " (availability " + b.AvailabilityClassName + ")");
		}
		if (args.Length == 0)
			return 0;

		string wanted = string.Join(" ", args);
		PushButton button = controlled.GetRibbonPanels(Tab.AddIns).SelectMany(p => p.GetItems()).OfType<PushButton>().FirstOrDefault(b => b.Name.Replace("\n", " ") == wanted);
		if (button == null)
		{
			Console.WriteLine("No button named '" + wanted + "' on the ribbon.");
			return 1;
		}

		// A small model: a level, a wall type and two walls
		Document doc = new Document(Path.Combine(folder, "Host Model.rvt"), revit);
		Level level = doc.Add(new Level { Name = "Level 1" }, BuiltInCategory.OST_Levels);
		WallType wallType = doc.Add(new WallType { Name = "Generic - 200mm" }, BuiltInCategory.OST_Walls);
		for (int i = 0; i < 2; i++)
		{
			Wall wall = doc.Add(new Wall { LevelId = level.Id, Location = new LocationCurve(Line.CreateBound(new XYZ(0, i * 10, 0), new XYZ(20, i * 10, 0))) }, BuiltInCategory.OST_Walls);
			wall.ChangeTypeId(wallType.Id);
		}

		UIApplication uiApp = new UIApplication(revit);
		uiApp.ActiveAddInId = new AddInId(new Guid(XDocument.Load(Path.Combine(folder, "RMC2017.addin")).Descendants("AddInId").First().Value));
		uiApp.ActiveUIDocument = new UIDocument(doc);

		Assembly addin = Assembly.LoadFrom(button.AssemblyName);
		IExternalCommandAvailability availability = (IExternalCommandAvailability)addin.CreateInstance(button.AvailabilityClassName);
		Console.WriteLine(button.AvailabilityClassName + ".IsCommandAvailable: " + availability.IsCommandAvailable(uiApp, new CategorySet()));

		IExternalCommand command = (IExternalCommand)addin.CreateInstance(button.ClassName);
		string message = "";
		try
		{
			Console.WriteLine(button.ClassName + ".Execute: " + command.Execute(new ExternalCommandData(uiApp), ref message, new ElementSet()) + " " + message);
		}
		catch (Exception ex)
		{
			Console.WriteLine(button.ClassName + ".Execute failed: " + ex.GetType().FullName + ": " + ex.Message);
		}
		return 0;
	}
}
