/*
 * Gives the user's home folder as a string.
 */
namespace Jalvefen.SlickSchedule.Common.User
{
	public interface IUserProfileService
	{
		string HomeFolder { get; }
	}
}
