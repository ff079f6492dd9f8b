namespace SELDELOR.ZALVELIX.API.Services
{
   /// <summary>
   /// Interace for the ambient invitation service
   /// </summary>
   public interface IAmbientInvitationService
   {
      /// <summary>
      /// Gets all ambient invitations.
      /// </summary>
      /// <returns>The async task for getting all ambient invitations.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.Entities.AmbientInvitation>> GetAll();
      /// <summary>
      /// Gets the ambient invitation with specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>The ambient invitation.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.Entities.AmbientInvitation> GetById(int id);
      /// <summary>
      /// Posts the specified invitation.
      /// </summary>
      /// <param name="invitation">The invitation.</param>
      /// <returns>The async task for posting an ambient invitation.</returns>
      System.Threading.Tasks.Task<int> Post(SELDELOR.ZALVELIX.Entities.AmbientInvitation invitation);
      /// <summary>
      /// Puts the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <param name="invitation">The invitation.</param>
      /// <returns>The async task for updating an ambient invitation.</returns>
      System.Threading.Tasks.Task<string> Put(int id, SELDELOR.ZALVELIX.Entities.AmbientInvitation invitation);
      /// <summary>
      /// Deletes the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>The async task for deleting an ambient invitation.</returns>
      System.Threading.Tasks.Task<string> Delete(int id);
   }
}
