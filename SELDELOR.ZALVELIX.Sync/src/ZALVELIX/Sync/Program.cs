/*
 * Creates a MediaSync.Engine with CreateJsonFile set to false and runs Execute once.
 */
namespace SELDELOR.ZALVELIX.Sync
{
    class Program
    {
        static void Main()
        {
            var engine = new MediaSync.Engine() { CreateJsonFile = false };
            engine.Execute();
        }
    }
}
