namespace SELDELOR.ZALVELIX.API.Services
{
   /// <summary>
   /// Interface for the Active Resident Service
   /// </summary>
   public interface IActiveResidentService
   {
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.Entities.ActiveResident> Get();
      System.Threading.Tasks.Task<string> Update(int id, SELDELOR.ZALVELIX.Entities.ActiveResident activeResident);
   }
}
