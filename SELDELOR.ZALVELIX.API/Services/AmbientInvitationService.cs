/*
 * Provides create, read, update and delete for ambient invitations over the shared ABBYContext and
 * returns entities directly. Inserts bypass EF's key generation: Post writes the row with raw SQL
 * under IDENTITY_INSERT, so the Id supplied by the caller is stored as given. Reads return null
 * and writes return -1 or an error message when a caught exception is logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data.Entity;
using SELDELOR.ZALVELIX.Entities;

namespace SELDELOR.ZALVELIX.API.Services
{
	public class AmbientInvitationService : ServiceBase, IAmbientInvitationService
	{
		public AmbientInvitationService(ABBYContext context) : base(context)
		{ }

		public async Task<IEnumerable<AmbientInvitation>> GetAll()
		{
			IEnumerable<AmbientInvitation> invitations = null;

			try
			{
				await Task.Run(() =>
				{
					// AsEnumerable does not run the query here; it runs when the caller enumerates
					// the result.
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
		/// The method runs synchronously and wraps its result with Task.FromResult.
		/// </summary>
		public Task<int> Post(AmbientInvitation invitation)
		{
			var newId = -1;

			try
			{
				// Rather than using Post the EF-way, directly perform a SQL insert since we must maintain the Id of the invitations
				//	as enumerated from actual Sedna code
				Context.AmbientInvitation.Add(invitation);
				// Only an explicit false becomes 0; true, and null if the property allows it,
				// become 1.
				var isRandom = (invitation.IsExecuteRandom != false) ? 1 : 0;

				// The Id is written as a literal, while Message goes through the @p0 parameter
				// with null turned into an empty string. IDENTITY_INSERT is switched on and off
				// within the same batch.
				var sql = "SET IDENTITY_INSERT dbo.AmbientInvitations ON " +
						  $"INSERT INTO dbo.AmbientInvitations (Id, [Message], IsExecuteRandom) VALUES ({invitation.Id}, @p0, {isRandom}) " +
						  "SET IDENTITY_INSERT dbo.AmbientInvitations OFF";

				Context.Database.ExecuteSqlCommand(sql, invitation.Message ?? string.Empty);

				// The returned id is the one the caller supplied, not one generated by the
				// database.
				newId = invitation.Id;
			}
			catch (ApplicationException ex)
			{
				// Only ApplicationException is caught; SQL errors such as a duplicate Id reach the
				// caller.
				LogException("AmbientInvitationService.Post", ex);
			}

			return Task.FromResult(newId);
		}

		public async Task<string> Put(int id, AmbientInvitation invitation)
		{
			string errMsg = null;

			try
			{
				var existingInvitation = await Context.AmbientInvitation.FirstOrDefaultAsync(el => el.Id == id);

				// An unknown id is skipped and returns null, like a successful update.
				if (existingInvitation != null)
				{
					existingInvitation.Message = invitation.Message;
					existingInvitation.IsExecuteRandom = invitation.IsExecuteRandom;

					await Context.SaveChangesAsync();
				}
			}
			catch (Exception ex)
			{
				// The inner exception's message is preferred when present because it carries the
				// underlying cause.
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
				var existingInvitation = await Context.AmbientInvitation.FindAsync(id);

				if (existingInvitation != null)
				{
					Context.AmbientInvitation.Remove(existingInvitation);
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
