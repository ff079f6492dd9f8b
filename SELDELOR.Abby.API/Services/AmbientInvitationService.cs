/*
 * Exposes create, read, update and delete operations for AmbientInvitation entities through the
 * shared Context. Reads return the entities themselves rather than mapped models. Post writes with
 * raw SQL so that the caller's own Id is kept, while Put and Delete go through SaveChangesAsync.
 * Put and Delete return the error message or null, and the reads and Post catch only
 * ApplicationException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.Data.Entity;
using SELDELOR.Abby.Entities;

namespace SELDELOR.Abby.API.Services
{
    public class AmbientInvitationService : ServiceBase, IAmbientInvitationService
    {
        public AmbientInvitationService(AbbyContext context) : base(context) { }

        /// <summary>
        /// AsEnumerable does not run the query, so it executes when the caller enumerates the
        /// result, after the Task.Run has finished.
        /// </summary>
        public async Task<IEnumerable<AmbientInvitation>> GetAll()
        {
            IEnumerable<AmbientInvitation> invitations = null;

            try
            {
                await Task.Run(() => {
                    invitations = Context.AmbientInvitation.AsEnumerable();
                });
            }
            catch (ApplicationException ex)
            {
                LogException("AmbientInvitationService.GetAll", ex);
            }

            return invitations;
        }

        public async Task<AmbientInvitation> GetById(int id)
        {
            AmbientInvitation invitation = null;

            try
            {
                invitation = await Context.AmbientInvitation.FirstOrDefaultAsync(el => el.Id == id);
            }
            catch (ApplicationException ex)
            {
                LogException("AmbientInvitationService.GetById", ex);
            }

            return invitation;
        }

        /// <summary>
        /// Runs synchronously and wraps the result in Task.FromResult. The row is written by
        /// ExecuteSqlCommand, not by SaveChanges.
        /// </summary>
        public Task<int> Post(AmbientInvitation invitation)
        {
            int newId = -1;

            try
            {
                // it's an unfortunate fact of life, but EF6 does not support identity insert directly
                // the following hack enables inserting records with an existing Id
                Context.AmbientInvitation.Add(invitation);
                // Maps a nullable bool to the bit value: true gives 1, and both false and null
                // give 0.
                var transfer = (int)(invitation.IsExecuteRandom == true ? 1 : 0);
                var cmd = "SET IDENTITY_INSERT dbo.AmbientInvitations ON " +
                    "INSERT INTO dbo.AmbientInvitations (Id, [Message], IsExecuteRandom) VALUES (@p0, @p1, @p2) " +
                    "SET IDENTITY_INSERT dbo.AmbientInvitations OFF";

                // Passes the values as @p0, @p1 and @p2 in this order, and sends a null Message as
                // an empty string.
                Context.Database.ExecuteSqlCommand(cmd, invitation.Id, invitation.Message ?? string.Empty, transfer);

                newId = invitation.Id;
            }
            catch (ApplicationException ex)
            {
                LogException("AmbientInvitationService.Post", ex);
            }
    
            return Task.FromResult(newId);
        }

        /// <summary>
        /// Copies only Message and IsExecuteRandom. An unknown id returns null, the same as
        /// success.
        /// </summary>
        public async Task<string> Put(int id, AmbientInvitation invitation)
        {
            string errMsg = null;

            try
            {
                var invite = await Context.AmbientInvitation.FirstOrDefaultAsync(el => el.Id == id);
                if (invite != null)
                {
                    invite.Message = invitation.Message;
                    invite.IsExecuteRandom = invitation.IsExecuteRandom;

                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.InnerException?.Message ?? ex.Message;
                LogException("AmbientInvitationService.Put", ex);
            }

            return errMsg;
        }

        public async Task<string> Delete(int id)
        {
            string errMsg = null;

            try
            {
                // FindAsync returns an invitation the context already tracks without querying the
                // database, and a missing id leaves nothing to delete.
                var invitation = await Context.AmbientInvitation.FindAsync(id);
                if (invitation != null)
                {
                    Context.AmbientInvitation.Remove(invitation);
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.InnerException?.Message ?? ex.Message;
                LogException("AmbientInvitationService.Delete", ex);
            }

            return errMsg;
        }
    }
}
