using SELDELOR.Abby.MediaSync;

namespace SELDELOR.Abby.Sync
{
   /// <summary>
   /// Abstract so the class is never instantiated; only static Main runs.
   /// </summary>
   internal abstract class Program
   {
      private static void Main()
      {
         // JSON output disabled before the single run.
         Engine engine = new Engine { CreateJsonFile = false};
         engine.Execute();
      }
   }
}
