using SELDELOR.Abby.MediaSync;

namespace SELDELOR.Abby.Sync
{
   /// <summary>
   /// Static, so the class is never instantiated; only Main runs.
   /// </summary>
   internal static class Program
   {
      private static void Main()
      {
         // JSON output disabled before the single run.
         Engine engine = new Engine { CreateJsonFile = false};
         engine.Execute();
      }
   }
}
