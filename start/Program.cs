using System;
using System.Globalization;
using UnityEngine;

// Starts the game in the engine stand-in and plays it from typed commands, one a line.
Scene.Build ();
Engine.Frame (0.02f);
string line;
while ((line = Console.ReadLine ()) != null) {
  var a = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
  switch (a.Length == 0 ? "" : a[0]) {
  case "click": Scene.Click (a[1], a.Length > 2 ? int.Parse (a[2]) : 0); break;
  case "back": Scene.Back (); break;
  case "wait": Scene.Wait (float.Parse (a[1], CultureInfo.InvariantCulture)); break;
  case "drag": Scene.Drag (a[1], float.Parse (a[2], CultureInfo.InvariantCulture)); break;
  case "show": Scene.Show (); break;
  default: Console.WriteLine ("Commands: click NAME [N], back, wait SECONDS, drag NAME X, show"); break;
  }
}
Engine.Close ();
