// dotnet run --project example -- [scene] [steps...]: boots at Title, goes to the scene, runs the
// steps and prints what the screen shows.
using System;

namespace Example
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Console.OutputEncoding = System.Text.Encoding.UTF8;
			Host h = new Host();
			int rc = 0;
			try
			{
				h.Go(args);
			}
			catch (Exception e)
			{
				Console.WriteLine("error" + (h.Current == null ? "" : " in step " + h.Current) + ": " + e.GetType().Name + ": " + e.Message);
				Console.WriteLine(e.StackTrace);
				rc = 1;
			}
			Console.Write(h.Report());
			return rc;
		}
	}
}
