/*
 * Supplies the work items store wrapper instance.
 */
namespace RaltaZa.Helpers.TeamFoundation
{
	public interface ITeamFoundationWorkItemsStoreFactory
	{
		ITeamFoundationWorkItemsStore GetWorkItemStoreWrapper();
	}
}
