/*
 * Reads and writes Role rows through the shared Context, using the same pattern as the other
 * services. Reads return null when an ApplicationException is caught. Post returns -1 on any
 * exception. Put and Delete return null unless an exception occurs, in which case they return its
 * message.
 */
using SELDELOR.Abby.Entities;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Threading.Tasks;

namespace SELDELOR.Abby.API.Services
{
	/// <summary>
	/// Contract that RoleService implements. A null string from Put or Delete means no exception,
	/// not necessarily that a row was found.
	/// </summary>
	public interface IRoleService
	{
		Task<IEnumerable<Role>> GetAll();
		Task<Role> GetById(int id);
		Task<int> Post(Role role);
		Task<string> Put(int id, Role role);
		Task<string> Delete(int id);
	}

	public class RoleService : ServiceBase, IRoleService
	{
		public RoleService(AbbyContext context) : base(context) { }

		public async Task<IEnumerable<Role>> GetAll()
		{
			IEnumerable<Role> roles = null;
			try
			{
				// Assigning the DbSet does not fetch rows. The query runs when the caller
				// enumerates roles.
				await Task.Run(() => {
					roles = Context.Role;
				});
			}
			catch (ApplicationException ex)
			{
				LogException("RoleService.GetAll", ex);
			}

			return roles;
		}

		public async Task<Role> GetById(int id)
		{
			Role role = null;
			try
			{
				role = await Context.Role.FirstOrDefaultAsync(r => r.Id == id);
			}
			catch (ApplicationException ex)
			{
				LogException("RoleService.GetById", ex);
			}

			return role;
		}

		/// <summary>
		/// Returns the id the database assigned, or -1 if an exception is thrown.
		/// </summary>
		public async Task<int> Post(Role role)
		{
			int newId = -1;
			try
			{
				Context.Role.Add(role);
				await Context.SaveChangesAsync();
				newId = role.Id;
			}
			catch (Exception ex)
			{
				LogException("RoleService.Post", ex);
			}

			return newId;
		}

		public async Task<string> Put(int id, Role role)
		{
			string errMsg = null;
			try
			{
				var selected = await Context.Role.FirstOrDefaultAsync(r => r.Id == id);

				if (selected != null)
				{
					// Description is the only field Put copies from the incoming role.
					selected.Description = role.Description;
					await Context.SaveChangesAsync();
				}
			}
			catch (Exception ex)
			{
				errMsg = ex.InnerException?.Message ?? ex.Message;
				LogException("RoleService.Put", ex);
			}

			return errMsg;
		}

		public async Task<string> Delete(int id)
		{
			string errMsg = null;
			try
			{
				var selected = await Context.Role.FindAsync(id);

				if (selected != null)
				{
					Context.Role.Remove(selected);
					await Context.SaveChangesAsync();
				}
			}
			catch (Exception ex)
			{
				// An inner exception's message is preferred because it usually carries the
				// database error text.
				errMsg = ex.InnerException?.Message ?? ex.Message;
				LogException("RoleService.Delete", ex);
			}

			return errMsg;
		}
	}
}
